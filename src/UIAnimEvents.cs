/*
 * Animation event handlers that play the first listed particle effect or a named sound.
 */
using UnityEngine;

public class UIAnimEvents : MonoBehaviour
{
	public ParticleSystem[] FXToPlay;

	public void PlayFXAtAnimTime()
	{
		if (null != FXToPlay[0])
		{
			FXToPlay[0].Play();
		}
	}

	public void PlayAudioclipAtAnimTime(string name)
	{
		GameAudioManager.Instance.PlaySound(name);
	}
}
