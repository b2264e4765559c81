/*
 * Holds the handlers for scripted story moments, one parameterless private method per event, none
 * of which is called inside the class. Each handler works on its own: it reports an achievement,
 * swaps scene objects assigned in the inspector, plays sounds and effects, shakes the camera, or
 * moves the player through the Teleporter. The only shared state is those inspector fields: the
 * bell trio is used by both bell handlers, and the goblin fence pair by the explosion. Where a
 * menu or tutorial follows, timing is handled by coroutines.
 */
using UnityEngine;
using System;
using System.Collections;
using Object = UnityEngine.Object;

public class SpecificEvents : MonoBehaviour
{
	private void CompleteNanook_GCA()
	{
		// Reports one step of the achievement to the achievement singleton.
		GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.CompleteNanook_ID,1);	
	}


	//RECOVER THE MEDALLION OF UTHUK
	private void TeleportToBaseCampAfterKrazbalBattle()
	{
		// These fade timings (0.5 in, 0.6 out, 1.0 black) are the same as Teleporter.Teleport's
		// defaults.
		Teleporter.Instance.Teleport("TP_BaseCampBridge",0.5f,0.6f,1.0f);
		// The recorded gate differs from the teleport target: later readers of LastGateName get
		// TP_BaseCamp, not the bridge. Nothing is saved here, unlike NanookChangeGateForcer.
		GameData.LastGateName = "TP_BaseCamp";
	}
	

	
	//SAVE BRENDAN
		private void SaveBrendan_GCA()
	{
		GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.SaveBrendan_ID,1);	
	}
	
	
	//RECOVER SATCHEL
	private void RecoverSatchel_GCA()
	{
	}

	
	// NEWBIES SHAKE

    public GameObject Persistent_Fragment_AmuletOfLife;
    
    private void ShakeCamForLevelUp()
    {
        // Short, small downward shake: intensity 0.06, duration 0.15, with 0.1 for each of the two
        // timing arguments.
        CameraManager.Instance.StartShake(CameraManager.ShakeTypes.MoreDown, 0.06f, 0.15f, 0.1f, 0.1f, true,true);
    }
    
    // COLLECT FIRST ARTIFACT
	private void CollectFirstArtifact()
	{
        // Artifacts are enabled before one is dropped, and the dropped type goes straight to the
        // HUD.
        ArtifactsManager.Instance.EnableArtifacts();
        Artifact.ArtifactTypes artifact = ArtifactsManager.Instance.DropArtifactTapping();
        WorldGame.Instance.GenericHUD.CollectedArtifact(artifact);
        // The fragment is hidden before its persistent status is saved, so the stored state
        // records it as gone. It is destroyed only after the save has read it.
        Persistent_Fragment_AmuletOfLife.SetActive(false);
        GameUtils.SavePersistentStatus(Persistent_Fragment_AmuletOfLife);
        Destroy(Persistent_Fragment_AmuletOfLife);
        // The coroutine runs on GameManager because Unity stops coroutines whose owner is disabled
        // or destroyed.
        GameManager.Instance.StartCoroutine(ShowArtifactMenuAfter());
    }

	/// <summary>
	/// The popup opens after 1 s, and the Amulets sub-menu is selected 1 s later, 2 s after the
	/// artifact drop in all.
	/// </summary>
	private IEnumerator ShowArtifactMenuAfter()
	{
		yield return new WaitForSeconds(1.0f);
		UIRoot.Instance.OpenPopup("EquipmentPopup");
		yield return new WaitForSeconds(1.0f);
		WorldGame.Instance.EquipmentMenu.ShowMenu(UIEquipmentPopup.SubMenus.Amulets);

	}
	
	
	// DEAD TRUNK (WM)
	
	public GameObject DeadTrunkBlocker;
	public GameObject DeadTrunkBridge;
	
	private void ShakeCam()
	{
	}
	
	private void DeadTrunkFallen ()
	{
		// The blocker is replaced by a walkable bridge in one step.
		DeadTrunkBlocker.SetActive(false);
		DeadTrunkBridge.SetActive(true);
	}
	
	
	// RESTORE SILT GIANT HEART (SG)
	
	public GameObject CliffToUnHide;
	
	private void ReactivateCliff()
	{
		// A missing reference is skipped rather than throwing.
		if (CliffToUnHide != null)
		{
			CliffToUnHide.SetActive(true);
		}
	}
	
	
	// ELENNA SAY HELLO (WM)
	
	private void ElennaSayHello()
	{
		// Crossfades the first Animator found on this object or its children into the wave over
		// 0.1 s.
		GetComponentInChildren<Animator>().CrossFade("Elenna_Wave",0.1f);
	}
	
	
	// COLLECTABLES TUTORIAL
	
	private void ShowCollectablesTutorial ()
	{
	}
	
	/// <summary>
	/// Timeline: the tutorial shows at 0.3 s, QuestMenu closes at 3.8 s, and the tutorial is
	/// notified with ActivateStuff at 4.3 s.
	/// </summary>
	private IEnumerator ShowCollectablesTutorialTask ()
	{
		yield return new WaitForSeconds(0.3f);
		TutorialsManager.Instance.ShowTutorial("Collectables_Tutorial");
		yield return new WaitForSeconds(3.5f);
		UIRoot.Instance.ClosePopup("QuestMenu");
		yield return new WaitForSeconds(0.5f);
		TutorialsManager.Instance.NotifyTutorial("Collectables_Tutorial","ActivateStuff");
	}
	
	// PROLOGUE
	
	private void PlayPrologueMusic()
	{
		// Stopping first makes the open-world music start fresh instead of layering over the
		// current track.
		GameAudioManager.Instance.StopMusic();
		GameAudioManager.Instance.PlayOpenWorldMusic();
	}
	
	
	private void NanookChangeGateForcer()
	{
		// Unlike the Krazbal teleport, the gate change is saved immediately.
		GameData.LastGateName = "TP_NanookBattle";
		DataManager.SavePlayerData();
	}
	
	
	// OPEN BRIDGE IN GOBLIN VILLAGE
	
	public GameObject GoblinFenceAnim;
	public GameObject GoblinFenceNormal;
	public GameObject GoblinBridge;
	
	private void RestoreGoblinBridge ()
	{
		GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.RepairBridge_ID,1);	
		// Toggling the bridge off and on resets the object before its animation is restarted.
		GoblinBridge.SetActive(false);
		GoblinBridge.SetActive(true);
		Animation anim = GoblinBridge.GetComponent<Animation>();
		GameAudioManager.Instance.PlaySound("bridge_repair",false);
		// Rewind and Sample apply the first frame before Play, so the bridge visibly starts from
		// its broken pose.
		anim.Rewind();
		anim.Sample();
		anim.Play();
	}

	private void SpawnAduro()
	{
		WorldGame.Instance.AduroNPC.SetActive(true);
		// The spawn marker is looked up by name twice, once for position and once for rotation.
		// GameObject.Find returns null if no active object has that name.
		WorldGame.Instance.AduroNPC.transform.position = GameObject.Find("_aduro_pos_00").transform.position;
		WorldGame.Instance.AduroNPC.transform.rotation = GameObject.Find("_aduro_pos_00").transform.rotation;
		GameAudioManager.Instance.PlaySound("aduro",0.8f);
		// The poof uses Aduro's position after the move, so it appears at the spawn marker.
		EffectsManager.Instance.AddLightPofEffect(WorldGame.Instance.AduroNPC.transform.position);
	}

		void OnReach(string strObjectName)
	{
	}
	
		
	// BREAK KRAZBAL SEAL
	public GameObject goblin_light;
	private void BreakKrazbalSeal()
	{
		goblin_light.SetActive(true);
		GameAudioManager.Instance.PlaySound("aduro",0.8f);
		EffectsManager.Instance.AddLightPofEffect(goblin_light.transform.position);
		// Random shake: intensity 0.12, duration 0.25.
		CameraManager.Instance.StartShake(CameraManager.ShakeTypes.Random, 0.12f, 0.25f, 0.1f, 0.1f,true,true);
	}
	
	// BREAK BLACKFANG SEAL
	public GameObject wolf_light;
	private void BreakBlackfangSeal()
	{
		wolf_light.SetActive(true);
		GameAudioManager.Instance.PlaySound("aduro",0.75f);
		EffectsManager.Instance.AddLightPofEffect(wolf_light.transform.position);
		CameraManager.Instance.StartShake(CameraManager.ShakeTypes.Random, 0.12f, 0.25f, 0.1f, 0.1f,true,true);
		GameAudioManager.Instance.PlaySound("World/open_portal",2.0f);
		GameObject door = GameObject.Find("nan_door");
		// The door's collider is disabled as it opens, so it no longer blocks the way.
		door.GetComponent<Animator>().Play("open");
		door.GetComponent<BoxCollider>().enabled = false;
	}
	
	// GET MEDALLION
	private void MagicChestCutscene()
	{
		Cutscene cs = GameObject.Find("cutscene_aduro_chest").GetComponent<Cutscene>();
		// The cutscene is started by message, passing the Cutscene component found on the named
		// object.
		CutscenesManager.Instance.SendMessage("OnPlayCutscene",cs);
	}
	
	// ANIM BELL TIME
	
	public GameObject animatedBell;
	public GameObject staticRope;
	public GameObject staticBell;
	private void ActivateAnimBell()
	{
		// Shows the animated bell in place of the static bell and rope.
		animatedBell.SetActive(true);
		staticBell.SetActive(false);
		staticRope.SetActive(false);
	}
	

	// GOBLIN FENCE EXPLOSION
	
	private void DeactivateAllBells()
	{
		// Unlike ActivateAnimBell, this hides all three bell objects.
		animatedBell.SetActive(false);
		staticBell.SetActive(false);
		staticRope.SetActive(false);
	}
	
	private void GoblinFenceExplosion()
	{
		GoblinFenceAnim.SetActive(true);
		GoblinFenceNormal.SetActive(false);
		// The big explosion is placed 1 unit above the fence's pivot.
		EffectsManager.Instance.AddExplosionBig(GoblinFenceAnim.transform.position + Vector3.up * 1);
		CameraManager.Instance.StartShake(CameraManager.ShakeTypes.Random, 0.32f, 0.25f, 0.1f, 0.1f, true, true);
		GameAudioManager.Instance.PlaySound("World/explosion_door",false);
		GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.BlowupFence_ID,1);
	}
	
	// ELENNA SMILE
	
	private void ElennaSmile()
	{
		// This handler also reports the SurviveNanook achievement along with the smile sound.
		GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.SurviveNanook_ID,1);
		GameAudioManager.Instance.PlaySound("Npcs/helena_smile",false);
	}

	private void FadeOutMusicFast()
	{
		// Fades the music over 0.5 s.
		GameAudioManager.Instance.FadeOutMusic(0.5f);
	}

}
