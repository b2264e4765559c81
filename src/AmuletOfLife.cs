/*
 * On enable, sets a static flag and stores the artifact's first value. On both enable and disable,
 * it sends the Player-tagged object a message to reset only its maximum health to the rank-based
 * value.
 */
using UnityEngine;

public class AmuletOfLife : ArtifactBehaviour
{
    public static bool EnabledAbility = false;
    public static int value1;

    public override void EnableArtifactBehaviour()
    {
        EnabledAbility = true;
        value1 = m_pArtifact.GetValue1();
        GameObject.FindGameObjectWithTag("Player").SendMessage("OnResetHealthOnlyMax", GameplaysManager.Instance.MaxPlayerHealthBasedOnRank() );
    }

    public override void DisableArtifactBehaviour()
    {
        EnabledAbility = false;
        GameObject.FindGameObjectWithTag("Player").SendMessage( "OnResetHealthOnlyMax", GameplaysManager.Instance.MaxPlayerHealthBasedOnRank() );
    }
}
