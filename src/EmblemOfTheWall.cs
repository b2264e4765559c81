/*
 * While enabled, keeps a static flag and three values and shows the wall emblem. CheckActivation
 * lets callers pass in incoming shield damage; a random roll can cancel it to zero, with sound and
 * flash effects.
 */
using UnityEngine;

public class EmblemOfTheWall : ArtifactBehaviour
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

        WorldGame.Instance.Player.ArtifactsGfxManager.EnableShieldEmblem(Artifact.ArtifactTypes.EmblemOfTheWall);
    }

    public override void DisableArtifactBehaviour()
    {
        EnabledAbility = false;

        if (WorldGame.Instance.Player.ArtifactsGfxManager != null)
        {
            WorldGame.Instance.Player.ArtifactsGfxManager.DisableShieldEmblem();
        }
    }

    /// <summary>
    /// Returns the damage unchanged when the ability is off; otherwise it rolls once per call.
    /// </summary>
    public static int CheckActivation(int currentShieldDamage)
    {
        if (!EnabledAbility)
        {
            return currentShieldDamage;
        }

        int result = currentShieldDamage;

        // The integer range gives 0 to 99, so value1 acts as a percent chance: with 25, rolls 0 to
        // 24 trigger. At 100 or more every roll triggers, and at 0 or less none do.
        bool triggered = (Random.Range(0, 100) < value1);

        Debug.Log("emblem of the wall" + value1);
        if (triggered)
        {
            // A triggered block zeroes the damage, plays the emblem sound, and shows a critical
            // flash and a zero-damage shield effect on the player.
            result = 0;
            GameAudioManager.Instance.PlaySound("emblem_wall", 1f);

            Vector3 v3Offset = new Vector3( 0f, 0f, 0f );

            EffectsManager.Instance.OnCriticalFlash();
            EffectsManager.Instance.OnShieldDamage(WorldGame.Instance.PlayerChar, 0, true );
        }

        return result;
    }
}
