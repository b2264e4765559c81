using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WorldTests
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
