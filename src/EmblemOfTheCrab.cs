using UnityEngine;

/// <summary>
/// Artifact hooks that do nothing on enable or disable.
/// </summary>
public class EmblemOfTheCrab : ArtifactBehaviour
{
    public override void EnableArtifactBehaviour()
    {

    }

    public override void DisableArtifactBehaviour()
    {

    }
}
