using UnityEngine;
using Xunit;

public class FireballTests
{
	// the beast's move throws a fireball prefab; the player holds his projectile collider, as the
	// player prefab does
	static GameObject Throwing(BattleScene s)
	{
		GameObject ball = new GameObject("Fireball");
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<SphereCollider>().isTrigger = true;
		GameObject gfx = new GameObject("gfx");
		gfx.transform.parent = ball.transform;
		ball.AddComponent<EposFireball>().gfxMdl = gfx;
		EngineLoop.MarkAsPrefab(ball);
		s.Attack.effectPrefab = ball;
		s.Attack.throwTime = 0.1f;
		GameObject collider = s.Player.GetComponent<WorldPlayer>().projectilesCollider;
		collider.name = "projectiles_collider";
		BoxCollider box = collider.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(2f, 4f, 1f);
		return ball;
	}

	[Theory]
	[InlineData(KeyCode.None, 30, 90)]
	[InlineData(KeyCode.S, 26, 100)]
	[InlineData(KeyCode.A, 30, 100)]
	public void TheBeastsFireballFliesAndHitsUnlessBlockedOrEvaded(KeyCode key, int shield, int hp)
	{
		BattleScene s = BattleScene.Place(0);
		Throwing(s);
		s.StartFight();
		Assert.True(s.Player.GetComponent<WorldPlayer>().projectilesCollider.activeSelf);
		Input.SetKey(key, true);
		Scene.Run(2.5f);
		GameObject thrown = GameObject.Find("Fireball(Clone)");
		float z = thrown.transform.position.z;
		Scene.Run(1.5f);
		Input.SetKey(key, false);
		Assert.True(thrown.transform.position.z < z);
		Assert.Equal(shield, s.PlayerChar.ShieldEnergy);
		Assert.Equal(hp, s.PlayerChar.Hp);
		Assert.Equal("", s.Exceptions());
	}
}
