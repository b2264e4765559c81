/*
 * Moves into and out of a bow session behind half-second fades, with coroutines run on
 * WorldGame.Instance. Starting hides the spot's icon and the player and places Elenna at
 * ElennaPos; ending closes the session, restores the icon and puts the player back at ExitPos with
 * the camera reset.
 */
using UnityEngine;
using System.Collections;

public class BowSpot : MonoBehaviour
{
	public Transform	ElennaPos;
	public Transform	ExitPos;

    public GameObject BowIcon;

	public void StartBowSession()
	{
		WorldGame.Instance.StartCoroutine(StartSession());
	}

	IEnumerator StartSession()
    {
		WorldGame.Instance.CurrentBowSpot = this;
        BowIcon.SetActive(false);

        WorldGame.Instance.HUD.gameObject.SetActive(false);
        UIRoot.Instance.FadeToBlack(0.5f);
        yield return new WaitForSeconds(0.5f);
        // The HUD is turned back on while the screen is black, before OpenBowSession.
        WorldGame.Instance.HUD.gameObject.SetActive(true);

        WorldGame.Instance.Player.gameObject.SetActive(false);
        WorldGame.Instance.ElennaNPC.transform.position = ElennaPos.position;
        WorldGame.Instance.ElennaNPC.transform.rotation = ElennaPos.rotation;

		UIRoot.Instance.FadeToTransparent(0.5f);
		WorldGame.Instance.OpenBowSession();
	}

	public void EndBowSession()
	{
		WorldGame.Instance.StartCoroutine(EndSession());
	}

	IEnumerator EndSession()
	{
        // BowHUD is hidden before the fade begins.
        WorldGame.Instance.BowHUD.gameObject.SetActive(false);
		UIRoot.Instance.FadeToBlack(0.5f);
		yield return new WaitForSeconds(0.5f);

		WorldGame.Instance.CloseBowSession();
        BowIcon.SetActive(true);

		// Get back the player
        WorldGame.Instance.Player.gameObject.SetActive(true);
		WorldGame.Instance.Player.transform.position = ExitPos.position;
		WorldGame.Instance.Player.transform.rotation = ExitPos.rotation;
		WorldGame.Instance.Cam.Restore(0.0f, true);
		UIRoot.Instance.FadeToTransparent(0.5f);
	}
}
