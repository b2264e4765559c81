/*
 * Plays or stops this object's looping AudioSource depending on whether the camera is within the
 * source's maxDistance, and mutes it while sound is disabled or master time is paused. The
 * distance check is throttled, and each source is spread randomly in time so that all sources do
 * not check in the same frame.
 */
using UnityEngine;

public class WorldAmbientSound : MonoBehaviour
{
    protected AudioSource myAudioSource;
    protected Transform  myListener;
    protected float     maxDistance;
    protected float     nextUpdateTime = -1f;

    void Start ()
    {
        myAudioSource   = gameObject.GetComponent<AudioSource>();
        myListener      = WorldGame.Instance.Cam.transform;
        maxDistance     = myAudioSource.maxDistance;
        nextUpdateTime  = TimeManager.Instance.MasterSource.TotalTime;	
    }

    void Update ()
    {
        // Muting is checked every frame, apart from the throttled distance check.
        myAudioSource.mute = !GameAudioManager.Instance.SoundsEnabled || TimeManager.Instance.MasterSource.IsPaused;

        float totalTime = TimeManager.Instance.MasterSource.TotalTime;

        if (totalTime > nextUpdateTime)
        {
            // Make some kind of random so they dont play all together and have noticiable CPU consumption
            nextUpdateTime = totalTime + 0.1f + (float)UnityEngine.Random.Range(0, 4) * 0.016f;
            // Squared distances are compared, so no square root is needed; the limit is squared to
            // match.
            float distanceToListener = (myListener.position - transform.position).sqrMagnitude;

            if (distanceToListener <= (maxDistance * maxDistance))
            {
                if (!myAudioSource.isPlaying)
                    myAudioSource.Play();
            }
            else
            {
                if (myAudioSource.isPlaying)
                    myAudioSource.Stop();
            }
        }    
    }
}
