/*
 * Moves the controlled character to a named child of this object, wrapped in a fade-to-black
 * sequence. Teleport starts a coroutine that fades out, moves Elenna if the player controls her
 * and the main Player otherwise, restores the camera, waits, then fades back in.
 */
using System.Collections;
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class Teleporter : MonoBehaviour
{
	public static Teleporter	Instance		= null;
	
	private void Awake()
	{
		// Singleton set in Awake; whichever Teleporter wakes last is the one used.
		Instance = this;
	}
	
	public void Teleport(string strDestinationName, float fFadeINTime = 0.5f, float fFadeOUTTime = 0.6f, float fStayBlackTime = 1.0f)
	{
		StartCoroutine(BeginTeleport(strDestinationName, fFadeINTime, fFadeOUTTime, fStayBlackTime));
	}
	
	private void TeleportInternal(string strDestinationName)
	{
		// Destinations must be children of this object, found by name.
		Transform destination = transform.FindChild(strDestinationName);
		if (destination == null)
		{
			Debug.LogWarning("Teleporter::Teleport --> Destination not found !");
			return;
		}

		// Only one character is moved: Elenna when the player controls her, otherwise the main
		// Player.
		if (!WorldGame.Instance.ElennaNPC.IsControlledByPlayer())
		{
			WorldGame.Instance.Player.transform.position = destination.position;
			WorldGame.Instance.Player.transform.rotation = destination.rotation;
		}
		else if (WorldGame.Instance.ElennaNPC.IsControlledByPlayer())
		{
			WorldGame.Instance.ElennaNPC.transform.position = destination.position;
			WorldGame.Instance.ElennaNPC.transform.rotation = destination.rotation;
		}
		
		// The camera is restored immediately (0 s) after the jump.
		WorldGame.Instance.Cam.Restore(0.0f, true);
	}
	
	/// <summary>
	/// With defaults: fade to black for 0.5 s, wait 0.5 s, move, stay black 1.0 s, then start a 0.6
	/// s fade back that is not waited on. With all zeros, the move happens in the same frame as
	/// Teleport. A missing destination still runs the fades.
	/// </summary>
	IEnumerator BeginTeleport(string strTeleport, float fFadeINTime, float fFadeOUTTime, float fStayBlackTime)
	{
		if (fFadeINTime > 0)
		{
			UIRoot.Get().FadeToBlack(fFadeINTime);
		}
		
		if (fFadeINTime > 0)
		{
			yield return new WaitForSeconds(fFadeINTime);
		}
		
		TeleportInternal(strTeleport);
		
		if (fStayBlackTime > 0)
		{
			yield return new WaitForSeconds(fStayBlackTime);
		}
		
		if (fFadeOUTTime > 0)
		{
			UIRoot.Get().FadeToTransparent(fFadeOUTTime);
		}
	}
}
