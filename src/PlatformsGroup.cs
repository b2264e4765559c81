/*
 * Rotates a platform group through a loop of target rotations taken from the children of
 * Positions, named "pos0", "pos1" and so on. Start caches the children and snaps to StartPos.
 * CyclePos runs a camera shot, advances the index and sets m_kNextPos. Update then rotates toward
 * that target until it is reached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlatformsGroup : MonoBehaviour 
{
    public int StartPos;
    public Transform Positions;

    public float MoveSpeed = 1.5f;

    private Transform[] m_aPositions;
    private Transform m_kNextPos;
    private int m_iCurrentIndex;

    private void Start()
    {
        

        // Children must be named pos0 to pos(n-1); FindChild returns null for a missing name,
        // leaving a null entry in the array.
        m_aPositions = new Transform[Positions.childCount];

        // Cache positions.
        for (int i = 0; i < Positions.childCount; ++i)
        {
            m_aPositions[i] = Positions.FindChild("pos" + i);
        }


        // StartPos must be within 0 to childCount-1. Position and rotation are both set here, but
        // later cycles only rotate.
        m_iCurrentIndex = StartPos;
        transform.position = m_aPositions[m_iCurrentIndex].position;
        transform.rotation = m_aPositions[m_iCurrentIndex].rotation;
    }

    private void Update()
    {
        if (m_kNextPos == null)
        {
            return;
        }

        // Turns MoveSpeed degrees per second; with the default 1.5, a 90-degree change takes 60 s.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, m_kNextPos.rotation, TimeManager.deltaTime * MoveSpeed);

        if (transform.rotation == m_kNextPos.rotation)
        {
            m_kNextPos = null;
            return; 
        }

    }

    

    public void CyclePos(Transform pCamTarget)
    {
        StartCoroutine(CyclePosTask(pCamTarget));
    }

    /// <summary>
    /// Same timing as the other camera sequences: hide HUDs, 0.5 s, camera shot, 1 s, start
    /// rotating, 5 s, restore control.
    /// </summary>
    private IEnumerator CyclePosTask(Transform pCamTarget)
    {
        WorldGame.Instance.Cam.InputEnabled = false;
        WorldGame.Instance.HUD.gameObject.SetActive(false);
        WorldGame.Instance.BowHUD.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        WorldGame.Instance.Cam.StartCamAnim(pCamTarget, 5.0f, 2.5f);
        yield return new WaitForSeconds(1.0f);

        CyclePosInternal();

        yield return new WaitForSeconds(5.0f);

        WorldGame.Instance.Cam.InputEnabled = true;
        WorldGame.Instance.HUD.gameObject.SetActive(!Elenna.BowEnabled);
        WorldGame.Instance.BowHUD.gameObject.SetActive(Elenna.BowEnabled);

    }

    private void CyclePosInternal()
    {
        // Increments, then wraps: with three children, index 2 becomes 3 and then 0.
        if ((m_iCurrentIndex += 1) == Positions.childCount)
        {
            m_iCurrentIndex = 0;
        }
        
        m_kNextPos = m_aPositions[m_iCurrentIndex];
    }


}
