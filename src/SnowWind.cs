/*
 * Shows a wind particle effect while the player is inside the trigger. On entry the effect plays
 * according to the set chance, and replays are scheduled every 20 to 30 seconds; these replays
 * always play. Leaving hides the effect and stops the schedule.
 */
using UnityEngine;

public class SnowWind : MonoBehaviour
{
    public ParticleSystem windFX;
    public int probability = -1;

    protected float nextReactivateTime = -1f;

    void OnTriggerEnter(Collider other)
    {
        if (!other.name.Contains("Player"))
            return;

        // A negative probability skips the roll and always plays.
        if (probability < 0)
        {
            ActivateFx();
        }
        else
        {
            // With probability 30, the draw from 0 to 99 must be 70 or more, which is 30 values in
            // 100. A probability of 0 never plays.
            if (Random.Range(0, 100) >= (100 - probability))
            {
                ActivateFx();
            }
        }

        // Scheduled whether or not the first roll played.
        nextReactivateTime = TimeManager.Instance.MasterSource.TotalTime + 20f + UnityEngine.Random.Range(0f, 10f);
    }

    void OnTriggerExit(Collider other)
    {
        if (!other.name.Contains("Player"))
            return;

        windFX.gameObject.SetActive(false);

        // -1 fails the check in Update, which ends the replays.
        nextReactivateTime = -1f;
    }

    void ActivateFx()
    {

        windFX.gameObject.SetActive(true);
        windFX.Play();
    }

    void Update()
    {
        if( nextReactivateTime > 0f)
        {
            float time = TimeManager.Instance.MasterSource.TotalTime;
            if(time > nextReactivateTime)
            {
                ActivateFx();
                nextReactivateTime = time + 20f + UnityEngine.Random.Range(0f, 10f);
            }
        }
    }
}
