/*
 * Drives scripted story moments, mostly from parameterless handler methods. The coroutines run on
 * GameManager's instance or on this component and step through fades, camera switches, bow
 * sessions and NPC activation with fixed delays. Start runs once per level load, guarded by a
 * static flag, and uses completed quests to decide which Raymond objects stay in the scene. The
 * attach and detach handlers move the Player-tagged object on and off this object's anchor
 * transforms. The last two handlers parent the main camera to the spawner for a rotation and later
 * hand it to Stage.
 */
using UnityEngine;
using System.Collections;

public class EposSpecificEvents : MonoBehaviour
{
    public Transform eposGrabAnchor;
    public Transform eposGrabAnchorTop;

	/// <summary>
	/// Because this flag is static, every instance shares it. Once one Start finishes, later
	/// instances skip the quest checks until that instance is destroyed with its level.
	/// </summary>
	static bool started = false;
	bool ownsStart = false;

    void SetTomPlayer()
    {
        // The coroutine runs on GameManager's component, so disabling or destroying this object
        // does not stop it.
        GameManager.Instance.StartCoroutine(SetTomPlayerInEpos1Battlefields());
    }

	IEnumerator SetTomPlayerInEpos1Battlefields(){
		yield return new WaitForEndOfFrame();

		WorldGame.Instance.Player.gameObject.SetActive(true);
		WorldGame.Instance.Player.transform.position = new Vector3(226, -15f, 58f);
		WorldGame.Instance.Player.transform.rotation = Quaternion.Euler(0, 146f, 0);

		WorldGame.Instance.ElennaNPC.SetControlledByPlayer(false, true);
		// The offset moves Elenna 999 units along each axis, out of the play area, while leaving
		// her active.
		WorldGame.Instance.ElennaNPC.transform.position += new Vector3(999f, 999f, 999f);

		WorldGame.Instance.Player.enabled = true;
        // After one more frame, activation and the control switch are applied again so they hold
        // once that frame's updates have run.
        yield return new WaitForEndOfFrame();
        WorldGame.Instance.Player.gameObject.SetActive(true);
		WorldGame.Instance.ElennaNPC.SetControlledByPlayer(false, true);
		WorldGame.Instance.ElennaNPC.EnableController();
        // The gate name is set before saving so that the saved data records this arrival point.
        GameData.LastGateName = "TP_ReunitedWithTom";
        DataManager.SavePlayerData();
	}

    void Start()
    {
		if (started) {
			return;
		}
		// GameObject.Find sees only active objects. If the quest is finished, the bat versions of
		// Raymond are removed; otherwise the base-camp Raymond is hidden.
		GameObject investigateValleyQuest = GameObject.Find ("00_InvestigateArea");
		if (investigateValleyQuest != null && QuestManager.Instance.HasCompleted(investigateValleyQuest.GetComponent<Quest>())) {
			GameObject raymondWithBats = GameObject.Find ("Raymond_WithBats");
			GameObject batsRaymond = GameObject.Find ("BatsRaymond");

			if (raymondWithBats != null) {
				Destroy (raymondWithBats);
			}
			if (batsRaymond != null) {
				Destroy (batsRaymond);
			}
		} else {
			Transform baseCamp = GameObject.Find ("NPCs").transform.FindChild ("Raymond_BaseCamp");
			if (baseCamp != null) {
				baseCamp.gameObject.SetActive (false);
			}
		}
		// This check runs after the branch above. When both quests are complete, the bat objects
		// are removed and the base-camp Raymond is destroyed.
		GameObject questBeforeRaymondBase = GameObject.Find ("05_ReportToRaymondAfterView");
		if (questBeforeRaymondBase != null && QuestManager.Instance.HasCompleted(questBeforeRaymondBase.GetComponent<Quest>())) {
			Destroy (GameObject.Find ("NPCs").transform.FindChild ("Raymond_BaseCamp").gameObject);
		}
		
		started = true;
		ownsStart = true;
    }

    void OnDestroy()
    {
        if (ownsStart)
            started = false;
    }

    void DestroyRaymondBsseCamp()
    {
        Destroy(GameObject.Find("NPCs").transform.FindChild("Raymond_BaseCamp").gameObject);
    }

    void ReEnableStuffAfterRaymond()
    {
        GameManager.Instance.StartCoroutine(ReEnableStuffAfterRaymondTask());
    }

	IEnumerator ReEnableStuffAfterRaymondTask(){
		CutscenesManager.Instance.EndCutscene ();

		UIRoot.Instance.FadeToBlack(0.5f);

		// The 0.51 s wait outlasts the 0.5 s fade, so the bow session closes behind a black
		// screen.
		yield return new WaitForSeconds (0.51f);

		WorldGame.Instance.CloseBowSession();

		yield return new WaitForSeconds (0.51f);
		// The cutscene camera is turned off before the world camera is turned on, so only one of
		// them drives Main Camera.
		GameObject.Find ("Main Camera").GetComponent<CutsceneCamera> ().enabled = false;
		GameObject.Find ("Main Camera").GetComponent<WorldCamera> ().enabled = true;
		GameObject.Find ("Main Camera").GetComponent<WorldCamera> ().InputEnabled = true;
		DialogsManager.Instance.IsInDialog = false;
		GameplaysManager.Instance.currentGameplayType = GameplaysManager.GameplayTypes.OpenWorld;
		UIRoot.Instance.FadeToTransparent(1f);
	}

    void QuitBowAndPlayCutscene()
    {
        // This coroutine runs on this component and stops if this object is disabled.
        StartCoroutine(QuitBowAndPlayCutsceneTask());
    }

	IEnumerator QuitBowAndPlayCutsceneTask(){
		WorldGame.Instance.BowHUD.gameObject.SetActive (false);
		yield return new WaitForSeconds (0.5f);
		UIRoot.Instance.FadeToBlack (0.5f);
		// Timeline: 0.5 s after hiding the HUD the fade starts, and 0.6 s later (1.1 s in total)
		// the screen is black when the swap happens.
		yield return new WaitForSeconds (0.6f);
		WorldGame.Instance.ElennaNPC.DisableBow ();
		// Transform lookup on the NPCs parent also finds the inactive child.
		GameObject.Find ("NPCs").transform.FindChild ("Raymond_BaseCamp").gameObject.SetActive (true);
		CutscenesManager.Instance.PlayCutscene ("cutscene_raymond_saved");

		Destroy (GameObject.Find ("Raymond_WithBats"));
		Elenna.BowDiscovered = true;
	}

    void CamToElenna()
    {
        CutscenesManager.Instance.OnUnlockCutscene();
    }

    void EnableElennaBow()
    {
        GameManager.Instance.StartCoroutine(EnableBowDelay());
    }

    IEnumerator EnableBowDelay()
    {
        yield return new WaitForSeconds(0.3f);
		GameObject.Find("Main Camera").GetComponent<CutsceneCamera>().enabled = false;
        WorldGame.Instance.Cam.enabled = true;
        WorldGame.Instance.OpenBowSession();
        WorldGame.Instance.Cam.InputEnabled = true;
        WorldGame.Instance.BowHUD.HideTopLeft();
        // Elenna takes only the marker's rotation. The camera takes both position and rotation
        // from bowCam before RestoreLastRot.
        WorldGame.Instance.ElennaNPC.transform.rotation = GameObject.Find("elennaPosRaymondBats").transform.rotation;
        WorldGame.Instance.Cam.transform.position = GameObject.Find("bowCam").transform.position;
        WorldGame.Instance.Cam.transform.rotation = GameObject.Find("bowCam").transform.rotation;
        WorldGame.Instance.Cam.RestoreLastRot();
    }

    void OnAttachTomToEpos()
    {
        GameObject tom = GameObject.FindGameObjectWithTag("Player");
        // Parenting to the anchor and zeroing the local pose snaps the player onto the anchor, and
        // the player then moves with it.
        tom.transform.parent = eposGrabAnchor;
        tom.transform.localPosition = Vector3.zero;
        tom.transform.localRotation = Quaternion.identity;

    }

    void OnAttachTomToEposTop()
    {
        GameObject tom = GameObject.FindGameObjectWithTag("Player");
        tom.transform.parent = eposGrabAnchorTop;
        tom.transform.localPosition = Vector3.zero;
        tom.transform.localRotation = Quaternion.identity;
    }

    void OnDetachTomToEpos()
    {
        GameObject tom = GameObject.FindGameObjectWithTag("Player");
        // Assigning the parent directly keeps the player's current world position and rotation.
        tom.transform.parent = null;
    }

    void OnEposRotateSpawn()
    {
        Debug.Log("rotate spawn");
        GameObject spawner = GameManager.Instance.currentMonsterSpawnerGO;
        // The camera is parented first so that it swings with the spawner's 40-degree turn about
        // Y. It stays a child until OnEposEndOfCutscene.
        GameObject.FindGameObjectWithTag("MainCamera").transform.parent = spawner.transform;
        spawner.transform.Rotate(0f, 40f, 0f);
    }

    void OnEposEndOfCutscene()
    {
        // The camera goes to Stage, not back to the parent it had before.
        GameObject.FindGameObjectWithTag("MainCamera").transform.parent = GameObject.Find("Stage").transform;
    }
}
