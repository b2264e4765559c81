/*
 * Declaration only, for AmuletOfRestoration.Update (dead code): the floating-number helper of the
 * unused battle framework. It logs the number, since that framework's HUD is not in this game.
 */
using UnityEngine;

public static class HUDText
{
	public static void NegativeText(Transform target, int value)
	{
		Debug.Log("HUDText " + target.name + " " + value);
	}
}
