/*
 * Plays a popup's open and close clips on its AnimatedObj child and reports the close to UIRoot
 * once the close clip has had time to finish. Open hides the run button, restarts the open clip
 * and locks world input. Close plays the close clip and starts a delayed report, while ForceClose
 * reports at once with no animation. IsClosing stops a second Close from starting another report.
 */
using UnityEngine;
using System.Collections;

public class UIAnimatedPopup : MonoBehaviour
{
	private Animation m_pAnim;
	private float m_fAnimTimer;
	[HideInInspector]
	public float Delay = 0;
	[HideInInspector]
	public int Priority = 0;
	[HideInInspector]
	public bool IsClosing = false;
    
    private GameObject m_pMenu;
    
    private void Awake()
    {
        m_pMenu = transform.FindChild("AnimatedObj").gameObject;
		m_pAnim = m_pMenu.GetComponent<Animation>();
		
		if (m_pAnim != null)
        {
            m_pAnim.clip = m_pAnim.GetClip("QuestMenuOpen@");
            // Puts the close clip's time at its end, so the close state starts out finished.
            m_pAnim["QuestMenuClose@"].time = m_pAnim.GetClip("QuestMenuClose@").length;
        }
    }

	private void OnEnable()
	{
        if (m_pAnim != null)
        {
            m_pAnim.clip = m_pAnim.GetClip("QuestMenuOpen@");
            m_pAnim["QuestMenuOpen@"].time = 0.0f;
            m_pAnim.Sample();
            // Sampling at time 0 and then rewinding shows the open clip's first frame at once,
            // before any play.
            m_pAnim.Rewind();
        }
    }
    
    public void Open()
    {
		WorldGame.Instance.HUD.RunButton.gameObject.SetActive(false);
        IsClosing = false;
        if (m_pMenu == null)
        {
            m_pMenu = transform.FindChild("AnimatedObj").gameObject;
            m_pAnim = m_pMenu.GetComponent<Animation>();
        }
        if (m_pAnim != null)
        {
            m_pAnim.clip = m_pAnim.GetClip("QuestMenuOpen@");
            m_pAnim["QuestMenuOpen@"].time = 0.0f;
            m_pAnim.Sample();
            m_pAnim.Rewind();
            m_pAnim.Play("QuestMenuOpen@");
        }
		WorldGame.Instance.LockInput();
    }
    
    public void Close()
	{
        if (IsClosing)
            return;
        IsClosing = true;
        if (m_pAnim != null)
        {
            m_pAnim.clip = m_pAnim.GetClip("QuestMenuClose@");
            m_pAnim["QuestMenuClose@"].time = 0.0f;
            m_pAnim.Sample();
            m_pAnim.Rewind();
            m_pAnim.Play();
        }

		m_fAnimTimer = TimeManager.Instance.MasterSource.TotalTime;

		// Started on WorldGame so that the wait continues even if this popup is deactivated.
		WorldGame.Instance.StartCoroutine(CloseDelayed());
    }
    
	private IEnumerator CloseDelayed()
	{
		if (m_pAnim != null && TimeManager.time - m_fAnimTimer < m_pAnim.clip.length)
		{
			yield return new WaitForSeconds(m_pAnim.clip.length);
		}
		
		UIRoot.Instance.PopupClosed(this);
		IsClosing = false;
	}

    public void ForceClose()
    {
        IsClosing = false;
        UIRoot.Instance.PopupClosedForced(this);
    }
}
