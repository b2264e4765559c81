/*
 * Waits for the audio manager singleton, then two seconds more, before playing this object's audio
 * in 3D.
 */
using UnityEngine;
using System.Collections;

public class Delayed3DSound : MonoBehaviour
{
	IEnumerator Start ()
	{
		while (GameAudioManager.Instance == null)
			yield return new WaitForEndOfFrame ();
		
		yield return new WaitForSeconds(2f);
		GameAudioManager.Instance.Play3DSound (audio);
	}

}
