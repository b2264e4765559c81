using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	[Fact]
	public void PlayerRunsWhileTheKeyIsHeldAndTheCameraFollows()
	{
		WorldScene.Start();
		WorldPlayer player = WorldGame.Instance.Player;
		Vector3 start = player.transform.position;
		Input.SetKey(KeyCode.W, true);
		Scene.Run(1f);
		Assert.Equal(WorldPlayer.States.RUN, player.State);
		Input.SetKey(KeyCode.W, false);
		Scene.Run(0.5f);
		Assert.Equal(WorldPlayer.States.IDLE, player.State);
		float moved = Vector3.Distance(start, player.transform.position);
		Assert.InRange(moved, 4f, 8f);
		Assert.InRange(Vector3.Distance(Camera.main.transform.position, player.transform.position), 4f, 9f);
	}
}

public class QuestTests
{
	static QuestStep StepOf(Quest q)
	{
		return q.Steps.Count > 0 ? q.Steps[0] : q.StepsBackup[0];
	}

	[Fact]
	public void DialogTriggerShowsTheLinesThenTheDialogueStepPaysThroughTheRewardPage()
	{
		Dialog first = null;
		Dialog second = null;
		Quest talk = null;
		WorldScene.Start(delegate
		{
			first = new GameObject("Hello").AddComponent<Dialog>();
			first.DialogText = "dlg_hello";
			first.Duration = 1f;
			second = new GameObject("Bye").AddComponent<Dialog>();
			second.DialogText = "dlg_bye";
			second.Duration = 1f;
			first.NextDialog = second;
			talk = WorldScene.AddQuest("01_Talk", QuestStep.StepType.DIALOGUE);
			talk.Steps[0].QuestDialog = second;
			talk.Steps[0].GoldReward = 10;
			talk.Steps[0].ExpReward = 20;
			WorldScene.Place<DialogTrigger>("TalkTrigger", new Vector3(0f, 1f, 10f), 2f).DialogToShow = first;
		});
		Assert.True(QuestManager.Instance.IsActive(talk));
		WorldScene.Walk(new Vector3(0f, 1f, 10f));
		Transform box = WorldGame.Instance.GenericHUD.transform.Find("AnimatedBottomCenterAnchor/DialogCharacter");
		Assert.True(box.gameObject.activeSelf);
		Assert.Equal("dlg_hello", box.Find("animation/txtObj/tfDialogTextChar").GetComponent<UITextField>().text);
		Scene.Run(2.5f);
		Assert.False(box.gameObject.activeSelf);
		Assert.True(talk.IsCompleted);
		Assert.Contains("RewardPage", Device.Look());
		Device.Run("tap RewardPage btCollect");
		Assert.Equal(10, GameData.Gold);
		Assert.Equal(20, GameData.PlayerExp);
	}
}
