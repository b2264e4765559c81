/*
 * Moves its object along Transform waypoints, each step using Lerp, Slerp or MoveTowards at its
 * own speed. Update moves toward the current step and calls NextStep once within 0.5 units.
 * NextStep advances or reverses the index and applies Once, PingPong or Loop at the ends. A camera
 * can also be kept looking at a target every frame.
 */
using UnityEngine;

public class MovingTarget : MonoBehaviour
{
    // Ping pong = If we reach the end of the path, we reverse
    public enum MovingTargetTypes
    {
        Once, PingPong, Loop
    }

    [System.Serializable]
    public class MoveStep
    {
        public enum MoveStepTypes
        {
            Lerp, Slerp, MoveTowards
        }

        public MoveStepTypes MoveStepType;
        public Transform MoveStepPos;
        public float MoveSpeed;
    }

    public MovingTargetTypes MovingType;

    public MoveStep[] Path;

    MoveStep m_pNextStep;
    bool m_bReverse = false;
    /// <summary>
    /// Starting at -1 makes the first NextStep land on index 0.
    /// </summary>
    int m_iCurrentIndex = -1;

    public Transform LookTarget;
    public Camera LookCamera;

    void Start()
    {
        m_iCurrentIndex = -1; NextStep();
    }

    void Update()
    {
        float fDist = Vector3.Distance(transform.position, m_pNextStep.MoveStepPos.position);

        // A step is reached within 0.5 units, and that frame does no movement.
        if (fDist < 0.5f) { NextStep(); return; }

        if (m_pNextStep.MoveStepType == MoveStep.MoveStepTypes.Lerp)
        {
            // Lerp and Slerp move a fraction of the remaining distance each frame and so slow near
            // the point; MoveTowards moves MoveSpeed units per second.
            transform.position = Vector3.Lerp(transform.position, m_pNextStep.MoveStepPos.position, TimeManager.deltaTime * m_pNextStep.MoveSpeed);
        }else if (m_pNextStep.MoveStepType == MoveStep.MoveStepTypes.Slerp)
        {
            transform.position = Vector3.Slerp(transform.position, m_pNextStep.MoveStepPos.position, TimeManager.deltaTime * m_pNextStep.MoveSpeed);
        }else if (m_pNextStep.MoveStepType == MoveStep.MoveStepTypes.MoveTowards)
        {
            transform.position = Vector3.MoveTowards(transform.position, m_pNextStep.MoveStepPos.position, TimeManager.deltaTime * m_pNextStep.MoveSpeed);
        }

        if (LookTarget != null && LookCamera != null)
        {
            LookCamera.transform.LookAt(LookTarget);
        }
    }

    void NextStep()
    {
        if (m_bReverse) {
            m_iCurrentIndex--;
        } else {
            m_iCurrentIndex++;
        }

        // The ends are -1 and Path.Length + 1. With 3 steps, index 3 keeps Path[2] as the step,
        // and the next call reaches 4, where Loop jumps to 0.
        if (m_iCurrentIndex == -1 || m_iCurrentIndex == (Path.Length + 1))
        {
            if (MovingType == MovingTargetTypes.Once)
            {
                m_bReverse = false;
                // Once turns the component off, so Update stops moving the object.
                enabled = false;
                return;
            }

            if (MovingType == MovingTargetTypes.Loop)
            {
                m_bReverse = false;
                m_iCurrentIndex = 0;
            }
            else if (MovingType == MovingTargetTypes.PingPong)
            {
                m_bReverse = !m_bReverse;
            }
        }

        // An index outside the path keeps the previous step.
        if (m_iCurrentIndex < 0 || m_iCurrentIndex >(Path.Length - 1))
        {
            return;
        }

        m_pNextStep = Path[m_iCurrentIndex];
    }

}
