/*
 * A lever that plays a down animation when pressed and reports the press to a parent SwitchGroup.
 * The group decides whether the press was correct by setting Triggered. If it stays false,
 * CheckIfOk raises the lever again after 0.3 s. ForceDownSafe locks a lever down, for example when
 * a solved state is restored.
 */
using UnityEngine;
using System.Collections;

public class Switch : MonoBehaviour
{
    [HideInInspector]
    public bool Triggered;

    private Animation   m_pAnim;
    private SwitchGroup m_pGroup;
	
    // Use this for initialization
	private void Start () 
    {
        m_pAnim     = GetComponentInChildren<Animation>();
        m_pGroup    = GetComponentInParent<SwitchGroup>();
	}
    
    private void OnSwitchPress()
    {
        // Presses are ignored while camera input is off, such as during cutscenes, and while the
        // lever is already Triggered.
        if (!WorldGame.Instance.Cam.InputEnabled)
        {
            // This interaction is too early.
            return;
        }

        if (Triggered)
        {
            return;
        }

        m_pAnim.Play("SwitchDown@");
        GameAudioManager.Instance.PlaySound("lever_down");

        // Notify parent.
        if (m_pGroup != null)
        {
            m_pGroup.SwitchDown(this);
        }

        StartCoroutine(CheckIfOk());
    }

    private IEnumerator CheckIfOk()
    {
        // The group has set Triggered by now if the press was correct; otherwise the lever goes
        // back up with a sound.
        yield return new WaitForSeconds(.3f);

        if (!Triggered)
        {
            Reset();
        }
    }


    /// <summary>
    /// Used by the group's reset: only triggered levers are raised, with no sound.
    /// </summary>
    public void ResetIfDown()
    {
        if (Triggered)
        {
            m_pAnim.Play("SwitchUp@");
            Triggered = false;
        }
    }

    public void Reset()
    {
        if (Triggered)
        {
            return;
        }

        m_pAnim.Play("SwitchUp@");
        GameAudioManager.Instance.PlaySound("lever_up");
    }

    public void ForceDownSafe()
    {
        // The coroutine runs on GameManager, so it does not depend on this component's own
        // coroutines. It waits until Start has set m_pAnim, then disables the SphereCollider so
        // the lever cannot be pressed again.
        GameManager.Instance.StartCoroutine(ForceDownTask());
    }

    private IEnumerator ForceDownTask()
    {
        while (m_pAnim == null)
        {
            yield return new WaitForEndOfFrame();
        }

        GetComponent<SphereCollider>().enabled = false;
        Triggered = true;
        m_pAnim.Play("SwitchDown@");
    }
}
