/*
 * Keeps a gold bonus percentage in static state while the artifact is enabled, and turns a base
 * amount into the extra gold it adds.
 */
using UnityEngine;

public class AmuletOfGold : ArtifactBehaviour
{
    static float m_fGoldBoost;

    public override void EnableArtifactBehaviour()
    {
        m_fGoldBoost = m_pArtifact.GetValue1();
    }

    public override void DisableArtifactBehaviour()
    {
        m_fGoldBoost = 0;
    }

    public static int CalculateIncrease(int iFromValue)
    {
        if (m_fGoldBoost <= 0)
        {
            return 0;
        }

        // Rounds up: 155 with a boost of 10 gives 15.5, so 16 extra.
        int iIncrease = Mathf.CeilToInt(iFromValue * m_fGoldBoost * 0.01f);

        return iIncrease;
    }
}
