/*
 * Plays a scenic camera sequence when the player enters the trigger. Start removes the object if
 * it was already watched, unless DontSave is set. OnTriggerEnter locks camera input and runs
 * StartPanorama, which places the characters, plays the camera clip and hides the HUD for its
 * length. Afterwards it restores input, updates achievements, saves the watched flag and removes
 * or deactivates itself. The static IsInPanorama flag blocks a second panorama while one runs.
 */
using UnityEngine;
using System.Collections;

public class Panorama : MonoBehaviour
{
    public static bool IsInPanorama = false;
    public bool DontSave;

    public string PanoramaName;
    public AnimationClip PanoramaCamAnimation;
    public Transform playerForcedTr;   
    public Transform ElennaForcedTr;    
    public bool DestroyAfter;

    float m_fTimer;
    float m_fTimeout;

    void Start()
    {
        // The flag is stored as a string under the object's name plus "Watched" and parsed back.
        bool watched = bool.Parse(DataManager.GetGenericData(name + "Watched", false));
        if (!DontSave && watched)
        {
            GameObject.Destroy(gameObject);
        }

        // The inspector value is replaced by the localized string for the object's name.
        PanoramaName = LocalizationsManager.GetLocaleString(gameObject.name);
    }

    void OnTriggerEnter(Collider kCollider)
    {
        if (IsInPanorama) { return; }

        if (kCollider.gameObject.layer != LayerMask.NameToLayer("PLAYER")) { return; }

        WorldGame.Instance.Cam.InputEnabled = false;
        // Requires a child named panorama_fx.
        transform.FindChild("panorama_fx").gameObject.SetActive(false);

        // Running on UIRoot keeps the coroutine independent of this object's active state.
        UIRoot.Instance.StartCoroutine(StartPanorama());
    }

    IEnumerator StartPanorama()
    {
        IsInPanorama = true;
        GameAudioManager.Instance.PlayMusic("Interface/eagle_view");

        if (playerForcedTr != null)
        {
            WorldGame.Instance.Player.transform.position = playerForcedTr.position;
            WorldGame.Instance.Player.transform.rotation = playerForcedTr.rotation;

            // The camera starts 2 units behind the player along the panorama's forward axis.
            WorldGame.Instance.Cam.transform.position = WorldGame.Instance.Player.transform.position - (transform.forward * 2);            

        }


        WorldGame.Instance.Cam.animation.clip = PanoramaCamAnimation;
        WorldGame.Instance.Cam.animation.Play();
        
        WorldGame.Instance.Player.State = WorldPlayer.States.IDLE;

        if (ElennaForcedTr != null)
        {
            WorldGame.Instance.ElennaNPC.gameObject.GetComponent<Follower>().StayStill = true;
            WorldGame.Instance.ElennaNPC.gameObject.GetComponent<Follower>().TeleportInstant = false;
            WorldGame.Instance.ElennaNPC.transform.position = ElennaForcedTr.position;
            WorldGame.Instance.ElennaNPC.transform.rotation = ElennaForcedTr.rotation;
        }

        m_fTimer = Time.realtimeSinceStartup;
        m_fTimeout = WorldGame.Instance.Cam.animation.clip.length;

        WorldGame.Instance.HUD.gameObject.SetActive(false);
        WorldGame.Instance.GenericHUD.ShowPanoramaNotice(PanoramaName);

        // The wait equals the camera clip's length in scaled time.
        yield return new WaitForSeconds(m_fTimeout);
        IsInPanorama = false;

        WorldGame.Instance.HUD.gameObject.SetActive(true);
        
        WorldGame.Instance.Cam.InputEnabled = true;

        CheckAchievements();

        if (ElennaForcedTr != null)
        {
            WorldGame.Instance.ElennaNPC.gameObject.GetComponent<Follower>().TeleportInstant = true;
            WorldGame.Instance.ElennaNPC.gameObject.GetComponent<Follower>().StayStill = false;
        }

        if (!DontSave)
        {
            DataManager.SetGenericData(name + "Watched", true);
        }

        if(DestroyAfter) {
            GameObject.Destroy(gameObject);
        }
        else {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Achievements are chosen by substrings of the object name.
    /// </summary>
    void CheckAchievements()
    {
        if(name.Contains("SnapjawSight"))
        {
            AchievementsManager.Instance.AddStep("DiscoverSnapjawSight", 1);
        }
        else if(name.Contains("FrostwindRiver"))
        {
            AchievementsManager.Instance.AddStep("DiscoverFrostwindRiver", 1);
        }
    }
}
