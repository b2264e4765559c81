/*
 * Base for artifact effects: SetArtifact supplies the data that subclasses read when their Enable
 * and Disable hooks switch the effect.
 */
using UnityEngine;

public class ArtifactBehaviour
{
    protected Artifact m_pArtifact;

    public void SetArtifact( Artifact pArtifact)
    {
        m_pArtifact = pArtifact;
    }


    public virtual void EnableArtifactBehaviour()
    {
    }

    public virtual void DisableArtifactBehaviour()
    {
    }
}
