/*
 * Shows or hides gfxMdl by the player's straight-line distance, checking at a randomized interval
 * instead of every frame.
 */
using System;

using UnityEngine;
using Ionic.Zip;




public class NPC_Culler : MonoBehaviour
{
    public GameObject gfxMdl;
    protected float nextUpdateTime = 0;
    public float visibleDistance = 75;

    void OnEnable()
    {
        nextUpdateTime = TimeManager.Instance.MasterSource.TotalTime;
    }
    // Update is called once per frame
    void Update()
    {
        float curTotalTime = TimeManager.Instance.MasterSource.TotalTime;
        if (curTotalTime < nextUpdateTime) return;

        // The next check comes 0.12 to 0.22 s later (integer Range 0 to 5, times 0.02), which
        // spreads different NPCs' checks over different frames.
        nextUpdateTime = curTotalTime + 0.12f + 0.02f * UnityEngine.Random.Range(0, 6);

        Vector3 playerDist = WorldGame.Instance.Player.transform.position - transform.position;
        float playerDistMag = playerDist.magnitude;
        // Beyond visibleDistance (75 by default) the model hides; at or within that distance it
        // shows.
        if (playerDistMag > visibleDistance)
        {
            gfxMdl.SetActive(false);
        }
        else
        {
            gfxMdl.SetActive(true);
        }
    }
}
