/*
 * Tutorial step that teaches camera rotation. Each frame it keeps camera input on and shows the
 * help object again after idle time. It adds up how much the camera's x angle changes, and once
 * enough rotation has built up it stops the player and moves on with Next().
 */
using UnityEngine;

public class UIMoveCameraTutorial : Tutorial
{
    public UITextField Text;
    public GameObject HelpObject;

    private float m_fTimeSpentOk = 0f;
    private float m_fTimeSpentIdle = 0f;

    private bool	m_bOk = false;

    private Quaternion	m_kPrevRot;


    private void Start()
    {
        // Starting at 7.5 makes the first help prompt appear after about half a second, once the
        // timer passes 8.
        m_fTimeSpentIdle = 7.5f;
        Text.text = LocalizationsManager.GetLocaleString("tutorial_move_camera");
        HelpObject.SetActive(false);

        m_kPrevRot = WorldGame.Instance.Cam.transform.rotation;

        WorldGame.Instance.Cam.ResetDeltaMultiplier();
    }

    private void Update()
    {
        WorldGame.Instance.Cam.InputEnabled = true;

        m_fTimeSpentIdle += TimeManager.deltaTime;

        if (m_fTimeSpentIdle > 8f)
        {
            m_fTimeSpentIdle = 0f;
            HelpObject.SetActive(false);
            HelpObject.SetActive(true);
        }

        // we want to be sure player has taken some action to rotate the camera around.
        float offset = Mathf.Abs(WorldGame.Instance.Cam.transform.rotation.eulerAngles.x - m_kPrevRot.eulerAngles.x);
        // Each frame adds at most 1, so at least 36 frames of rotation are needed. A wrap such as
        // 359 to 1 gives 358, which is clamped to 1.
        offset = Mathf.Clamp(offset, 0, 1);
        m_fTimeSpentOk += offset;

        m_kPrevRot = WorldGame.Instance.Cam.transform.rotation;

        if(m_fTimeSpentOk > 35f)
        {
            // Setting the total to -1 keeps the next frame from passing the threshold again.
            m_fTimeSpentOk = -1f;

            WorldGame.Instance.Player.Stop();
            m_bOk = false;
            Next();
        }
    }
}
