/*
 * Breaks a rock barrier when a non-Normal arrow hits its trigger: the intact model is swapped for
 * an animated one, the camera cuts to FragileRocksCam, and the fallen state is saved under this
 * object's name plus "RocksFallen". On load, LoadRocksStatus applies the saved state through
 * RefreshStatus, so rocks already broken appear fallen and cannot be triggered again. An optional
 * quest message is sent after the sequence ends.
 */
using UnityEngine;
using System.Collections;

public class FragileRocks : MonoBehaviour
{
    public GameObject FragileRocks_Anim;
    public GameObject FragileRocks_End;
    public GameObject FragileRocks_Start;
    public GameObject Particles;
    public GameObject MagmaPointModel;
    public Transform FragileRocksCam;

    public string QuestMsgToSend;


    SphereCollider m_pTriggerCollider;


    /// <summary>
    /// Only objects with an Arrow component count, and Normal arrows are ignored; other types get
    /// OnImpact before the rocks fall.
    /// </summary>
    private void OnTriggerEnter(Collider kArrow)
    {
        Arrow kArrowClass = kArrow.gameObject.GetComponent<Arrow>();
        if (kArrowClass == null)
        {
            return;
        }

        if (kArrowClass.ArrowType == Arrow.ArrowTypes.Normal)
        {
            return;
        }
        
        kArrowClass.OnImpact(this.gameObject);

        RocksFall();
    }

	private void Start()
    {
        Particles.SetActive(false);
        
        // The collider must be cached before LoadRocksStatus, because RefreshStatus uses it.
        m_pTriggerCollider = GetComponent<SphereCollider>();

        LoadRocksStatus();
	}

    private void LoadRocksStatus()
    {
        bool RocksFall = bool.Parse(DataManager.GetGenericData(name + "RocksFallen", false));
        RefreshStatus(RocksFall);
    }

    /// <summary>
    /// true means fallen: end model shown, start and magma models hidden, trigger off so it cannot
    /// fire again; the animated model is hidden in both states.
    /// </summary>
    private void RefreshStatus(bool bValue)
    {
        FragileRocks_Anim.SetActive(false);
        FragileRocks_End.SetActive(bValue);
        FragileRocks_Start.SetActive(!bValue);
        m_pTriggerCollider.enabled = !bValue;

        MagmaPointModel.SetActive(!bValue);
    }

    private void SaveRocksStatus()
    {
        DataManager.SetGenericData(name + "RocksFallen", true);
        RefreshStatus(true);
    }

    private void RocksFall()
    {
        CameraManager.Instance.StartShake(CameraManager.ShakeTypes.Random, 0.028f, 0.700f, 0.1f, 0.1f, true, true);
        FragileRocks_Start.SetActive(false);
        // Switching the animated model off and then on re-enables it even if it was already
        // active.
        FragileRocks_Anim.SetActive(false);
        FragileRocks_Anim.SetActive(true);
		
		MagmaPointModel.SetActive(false);

        StartCoroutine(ShowEnd());

    }

    private IEnumerator ShowEnd()
    {
        WorldGame.Instance.Cam.InputEnabled = false;
        WorldGame.Instance.HUD.gameObject.SetActive(false);
        WorldGame.Instance.BowHUD.gameObject.SetActive(false);
        
        yield return new WaitForSeconds(1.0f);

        WorldGame.Instance.Cam.StartCamAnim(FragileRocksCam, 4.0f, 2.0f);

        // fTime is the clip length plus 1 s, and the wait below adds one more: a 3 s clip gives a
        // 5 s wait after the camera starts.
        float fTime = FragileRocks_Anim.GetComponent<Animation>().clip.length + 1.0f;

        Particles.SetActive(true);

        yield return new WaitForSeconds(fTime + 1.0f);

        
        WorldGame.Instance.Cam.InputEnabled = true;
        WorldGame.Instance.HUD.gameObject.SetActive(!Elenna.BowEnabled);
        WorldGame.Instance.BowHUD.gameObject.SetActive(Elenna.BowEnabled);

        // The fallen state is saved only after the sequence ends, when input is back.
        SaveRocksStatus();
        
        // With no quest message the coroutine ends here, and the particles stay in the scene.
        if (string.IsNullOrEmpty(QuestMsgToSend))
        {
            yield break;
        }

        yield return new WaitForSeconds(1.0f);

        QuestManager.Instance.Notify("QuestMsgEvent", QuestMsgToSend, false);
        QuestManager.Instance.SaveActiveQuests();
        Destroy(Particles);
    }
}
