/*
 * Turns the object each frame to face the same way as the main camera, keeping its up axis
 * matching the camera's up.
 */
using UnityEngine;

public class BillboardObject : MonoBehaviour
{
    private Transform m_pCamera;

    // Update is called once per frame
    void Update()
    {
        if (m_pCamera == null)
            m_pCamera = GameObject.FindGameObjectWithTag("MainCamera").transform;

        transform.LookAt(transform.position + m_pCamera.rotation * -Vector3.back,
            m_pCamera.rotation * Vector3.up);
    }
}
