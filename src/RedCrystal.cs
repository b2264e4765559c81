/*
 * A breakable crystal whose pieces stay frozen until DestroyCrystal runs. That call spawns a
 * one-second tap effect, grants 3 to 14 experience and lets the child rigidbodies fall. Four
 * seconds later Update freezes the pieces, turns their colliders off and sinks the object,
 * destroying it 0.2 units below where it broke.
 */
using UnityEngine;

public class RedCrystal : MonoBehaviour
{
    public GameObject TapEffect;

    /// <summary>
    /// -1 means not yet broken and also blocks a second DestroyCrystal.
    /// </summary>
    float m_fDestroyTimer = -1;
    bool disabledRB = false;
    float m_fStartPosy = -1;

    void DestroyCrystal()
    {
        if (m_fDestroyTimer != -1) { return; }
        
        Destroy(GameObject.Instantiate(TapEffect, transform.position, Quaternion.identity) as GameObject, 1);
        GameData.AddExp(Random.Range(3, 15));

        Rigidbody[] vRigid = GetComponentsInChildren<Rigidbody>();
        for (int iIndex = 0; iIndex < vRigid.Length; iIndex++)
        {
            vRigid[iIndex].isKinematic = false;
            vRigid[iIndex].useGravity = true;
        }

        m_fDestroyTimer = TimeManager.time;
        m_fStartPosy = transform.position.y;
    }

	// Use this for initialization
	void Start () {
        Rigidbody[] vRigid = GetComponentsInChildren<Rigidbody>();
        for (int iIndex = 0; iIndex < vRigid.Length; iIndex++)
        {
            vRigid[iIndex].useGravity = false;
            vRigid[iIndex].isKinematic = true;            
        }
	}

    void DisableRB()
    {
        Rigidbody[] vRigid = GetComponentsInChildren<Rigidbody>();
        for (int iIndex = 0; iIndex < vRigid.Length; iIndex++)
        {
            vRigid[iIndex].useGravity = false;
            vRigid[iIndex].isKinematic = true;
            vRigid[iIndex].collider.enabled = false;
            
        }
    }
	// Update is called once per frame
	void Update () {

        if (m_fDestroyTimer > 0 && TimeManager.time - m_fDestroyTimer > 4)
        {

            if (!disabledRB)
            {
                DisableRB();
                disabledRB = true;
            }

            // It sinks at one unit per second toward 3 below, but is destroyed at 0.2 below, so
            // about 0.2 s.
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, m_fStartPosy - 3, transform.position.z), TimeManager.deltaTime * 1);

            if (transform.position.y < (m_fStartPosy - 0.2f))
            {
                GameObject.Destroy(gameObject);
            }
        }
	}
}
