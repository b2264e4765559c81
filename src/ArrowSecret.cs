/*
 * Runs a one-time reveal sequence that moves SecretObject to SecretEndingPos while a camera shot
 * plays, and remembers the discovery in saved data under this object's name plus "Discovered".
 * TriggerSecret starts the timed coroutine, which sets m_kPosToReach, and Update then steps the
 * object toward that target every frame. On a later load, Start reads the saved flag and places
 * the object at its end pose at once, with no camera shot.
 */
using UnityEngine;
using System.Collections;

public class ArrowSecret : MonoBehaviour
{
    public GameObject DisableWhenDiscovered;
    public Transform SecretObject;
    public Transform SecretEndingPos;
    public float MoveSpeed      = 1.0f;

    public float SecretCamDuration;
    public Transform SecretCamPos;
    private Transform m_kPosToReach;

    private bool Discovered;

    /// <summary>
    /// Starts the reveal as a coroutine so its waits can span several frames.
    /// </summary>
    private void TriggerSecret()
    {
        StartCoroutine(TriggerSecretTask());
    }

    /// <summary>
    /// Timeline: input and both HUDs off, 0.5 s pause, camera shot toward SecretCamPos, 1 s later
    /// the object starts moving, and 5 s after that control returns, about 6.5 s in all.
    /// </summary>
    private IEnumerator TriggerSecretTask()
    {
        Discover();
        
        WorldGame.Instance.Cam.InputEnabled = false;
        WorldGame.Instance.HUD.gameObject.SetActive(false);
        WorldGame.Instance.BowHUD.gameObject.SetActive(false);
        
        yield return new WaitForSeconds(0.5f);

        WorldGame.Instance.Cam.StartCamAnim(SecretCamPos, 5.0f, 2.5f);
        yield return new WaitForSeconds(1.0f);

        m_kPosToReach = SecretEndingPos;
        
        yield return new WaitForSeconds(5.0f);
        
        WorldGame.Instance.Cam.InputEnabled = true;
        // Only one HUD comes back: BowHUD when Elenna.BowEnabled is true, HUD otherwise.
        WorldGame.Instance.HUD.gameObject.SetActive(!Elenna.BowEnabled);
        WorldGame.Instance.BowHUD.gameObject.SetActive(Elenna.BowEnabled);

    }

    /// <summary>
    /// The saved flag is written only when Start did not already load it as true.
    /// </summary>
    private void Discover()
    {
        if (DisableWhenDiscovered != null)
        {
            DisableWhenDiscovered.SetActive(false);
        }

        if (!Discovered)
        {
            DataManager.SetGenericData(name + "Discovered", true);
        }
    }

    private void Start()
    {
    
        // The stored value is parsed as text, so it must be "True" or "False".
        Discovered = bool.Parse(DataManager.GetGenericData(name + "Discovered", false)); 
        if (Discovered)
        {
            Discover();

            SecretObject.transform.  position = SecretEndingPos.position; 
            SecretObject.transform.  rotation = SecretEndingPos.rotation; 
        }
    }

    /// <summary>
    /// A null m_kPosToReach means nothing is moving.
    /// </summary>
    private void Update()
    {
        if (m_kPosToReach == null)
        {
            return;
        }


        // MoveSpeed sets both steps: with MoveSpeed 1 the object moves 1 unit and turns 1 degree
        // per second.
        SecretObject.position = Vector3.MoveTowards(SecretObject.position, m_kPosToReach.position, TimeManager.deltaTime * MoveSpeed);
        SecretObject.rotation = Quaternion.RotateTowards(SecretObject.rotation, m_kPosToReach.rotation, TimeManager.deltaTime * MoveSpeed);

        // MoveTowards and RotateTowards return the exact target once within one step, so this
        // check is reached and movement stops.
        if (SecretObject.position == m_kPosToReach.position && SecretObject.rotation == m_kPosToReach.rotation)
        {
            m_kPosToReach = null;
        }
    }

    

    

}
