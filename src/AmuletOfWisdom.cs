/*
 * Keeps an experience bonus percentage in static state while the artifact is enabled, and turns a
 * base amount into the extra experience it adds.
 */
using UnityEngine;

public class AmuletOfWisdom : ArtifactBehaviour
{
    static float m_fXpBoost;

    public override void EnableArtifactBehaviour()
    {
        m_fXpBoost = m_pArtifact.GetValue1();
    }

    public override void DisableArtifactBehaviour()
    {
        m_fXpBoost = 0;
    }

    public static int CalculateIncrease(int iFromValue)
    {
        if (m_fXpBoost <= 0)
        {
            return 0;
        }

        // Rounds up: 90 with a boost of 15 gives 13.5, so 14.
        int iIncrease = Mathf.CeilToInt(iFromValue * m_fXpBoost * 0.01f);

        return iIncrease;
    }
}
