/*
 * Keeps static gold and experience bonus percentages while the artifact is enabled, both taken
 * from its first value. It turns a base amount into the extra each bonus adds, and a zero or
 * negative bonus adds nothing.
 */
using UnityEngine;

public class AmuletOfTheExplorer : ArtifactBehaviour
{
    static float m_fGoldBoost;
    static float m_fXpBoost;

    public override void EnableArtifactBehaviour()
    {
        m_fGoldBoost = m_pArtifact.GetValue1();
        m_fXpBoost = m_pArtifact.GetValue1();
    }

    public override void DisableArtifactBehaviour()
    {
        m_fGoldBoost = 0;
        m_fXpBoost = 0;
    }

    public static int CalculateGoldIncrease(int iFromValue)
    {
        if (m_fGoldBoost <= 0)
        {
            return 0;
        }

        int iIncrease = Mathf.CeilToInt(iFromValue * m_fGoldBoost * 0.01f);

        return iIncrease;
    }

    public static int CalculateXpIncrease(int iFromValue)
    {
        if (m_fXpBoost <= 0)
        {
            return 0;
        }

        // Rounds up: 40 with a boost of 5 gives 2.0, so 2, and 41 gives 2.05, so 3.
        int iIncrease = Mathf.CeilToInt(iFromValue * m_fXpBoost * 0.01f);

        return iIncrease;
    }
}
