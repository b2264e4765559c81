/*
 * Sends a tap on the hand to the secret codes page for its hidden artifact, and turns off the
 * hand's sphere and collider once that artifact has a level above 0.
 */
using UnityEngine;

public class StoneHand : MonoBehaviour
{
	public Artifact.ArtifactTypes HiddenArtifact;
	public GameObject sphere;
	private void OnStoneHandTap()
	{
		// A hand with no artifact ignores taps.
		if(HiddenArtifact == Artifact.ArtifactTypes.None)
			return;
		// These statics tell the secret codes page where it was opened from and which artifact to
		// show.
		UISecretCodesMenu.FromStoneHand = true;
		UIArtifactItem.LastCodeArtifact = ArtifactsManager.Instance.GetArtifact(HiddenArtifact);
		UIManager.Instance.GoToPage("SecretCodesMenu");				
	}
	
	private void OnDisableSphere()
	{
		gameObject.collider.enabled = false;
		if(sphere != null)
		{
			Destroy(sphere);
		}
	}
	
	private void Start()
	{
		// At start, an artifact already levelled above 0 makes the hand inert straight away.
		if(ArtifactsManager.Instance.GetArtifact(HiddenArtifact).ArtifactLevel > 0)
		{
			OnDisableSphere();
		}
	}
}
