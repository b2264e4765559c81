using UnityEngine;

/// <summary>
/// On enable, sets a static flag, stores the artifact's three values and shows the oak emblem on
/// the player's shield. Disabling clears the flag and hides the emblem.
/// </summary>
public class EmblemOfTheOak : ArtifactBehaviour
{
    public static bool EnabledAbility = false;

    public static float value1;
    public static float value2;
    public static float value3;

    public override void EnableArtifactBehaviour()
    {
        EnabledAbility = true;

        value1 = m_pArtifact.GetValue1();
        value2 = m_pArtifact.GetValue2();
        value3 = m_pArtifact.GetValue3();

        WorldGame.Instance.Player.ArtifactsGfxManager.EnableShieldEmblem(Artifact.ArtifactTypes.EmblemOfTheOak);
    }

    public override void DisableArtifactBehaviour()
    {
        EnabledAbility = false;

        // The emblem is hidden only when the player's graphics manager is present.
        if (WorldGame.Instance.Player.ArtifactsGfxManager != null)
        {
            WorldGame.Instance.Player.ArtifactsGfxManager.DisableShieldEmblem();
        }
    }
}
