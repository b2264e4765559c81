/*
 * Sets a static ability flag and stores the artifact's first value on enable; disabling clears
 * only the flag and leaves the stored value.
 */
using UnityEngine;

public class AmuletOfIron : ArtifactBehaviour
{
    public static bool EnabledAbility = false;
    public static float value1;

    public override void EnableArtifactBehaviour()
    {
        EnabledAbility = true;
        value1 = m_pArtifact.GetValue1();
    }

    public override void DisableArtifactBehaviour()
    {
        EnabledAbility = false;
    }
}
