/*
 * Blocks a path: entering idles the player, locks camera input and shows a dialog. CompleteDialog
 * then turns the player around, steps them back 1.5 units and re-enables the trigger 0.7 s later.
 */
using UnityEngine;
using System.Collections;

public class PathBlocker : MonoBehaviour
{
    public Dialog dialog;

    void CompleteDialog()
    {
        // The collider is off first so the backward step cannot re-enter the trigger.
        collider.enabled = false;
        WorldGame.Instance.Player.enabled = false;
        WorldGame.Instance.Player.enabled = true;
        WorldGame.Instance.Player.GetController().Move(WorldGame.Instance.Player.transform.forward * -1.5f);

        WorldGame.Instance.Cam.InputEnabled = true;
        WorldGame.Instance.Player.transform.Rotate(new Vector3(0, 180, 0));

        WorldGame.Instance.Cam.Restore();
        StartCoroutine(ActivateCollider());
    }

    IEnumerator ActivateCollider()
    {
        yield return new WaitForSeconds(0.7f);
        collider.enabled = true;
    }

    void OnTriggerEnter(Collider other)
    {
        // The player is recognized by name substring.
        if (!other.name.Contains("Player")) { return; }
        if (WorldGame.Instance.Player.enabled == false) { return; }

        WorldGame.Instance.Player.State = WorldPlayer.States.IDLE;
        WorldGame.Instance.Cam.InputEnabled = false;

        DialogsManager.Instance.ShowDialog(dialog, gameObject);
    }


}
