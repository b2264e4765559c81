/*
 * On enable, sets a static flag, stores the artifact's first value and shows this emblem on the
 * player's shield. Disabling clears the flag and hides the emblem.
 */
using UnityEngine;

public class EmblemOfNanook : ArtifactBehaviour
{
    public static bool EnabledAbility = false;
    public static float value1;

    public override void EnableArtifactBehaviour()
    {
        EnabledAbility = true;
        value1 = m_pArtifact.GetValue1();
        WorldGame.Instance.Player.ArtifactsGfxManager.EnableShieldEmblem(Artifact.ArtifactTypes.EmblemOfNanook);
    }

    public override void DisableArtifactBehaviour()
    {
        EnabledAbility = false;

        // Hiding is skipped when the player's graphics manager is absent.
        if (WorldGame.Instance.Player.ArtifactsGfxManager != null)
        {
            WorldGame.Instance.Player.ArtifactsGfxManager.DisableShieldEmblem();
        }
    }
}
