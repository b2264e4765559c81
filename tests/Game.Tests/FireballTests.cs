using UnityEngine;
using Xunit;

public class FireballTests
{
	// the beast's move throws a fireball prefab at the player's projectile collider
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
		return ball;
	}

	[Fact]
	public void TheBeastsFireballFliesAndHitsThePlayer()
	{
		BattleScene s = BattleScene.Place(0);
		Throwing(s);
		s.StartFight();
		Assert.True(s.Player.GetComponent<WorldPlayer>().projectilesCollider.activeSelf);
		Scene.Run(2.5f);
		GameObject thrown = GameObject.Find("Fireball(Clone)");
		float z = thrown.transform.position.z;
		Scene.Run(1.5f);
		Assert.True(thrown.transform.position.z < z);
		Assert.Equal(30, s.PlayerChar.ShieldEnergy);
		Assert.Equal(90, s.PlayerChar.Hp);
		Assert.Equal("", s.Exceptions());
	}

	// a cutscene hands the battle to the Throw phase: the beast's throw logic throws, the sword is
	// off, and an evade still saves the player
	[Theory]
	[InlineData(KeyCode.None, 90)]
	[InlineData(KeyCode.D, 100)]
	public void InTheThrowPhaseTheBeastThrowsAndTheSwordRests(KeyCode key, int hp)
	{
		BattleScene s = BattleScene.Place(0);
		Throwing(s);
		s.Intro.nextGameplay = GameplaysManager.GameplayTypes.Throw;
		s.Beast.GetComponent<BeastFightLogic>().gameplayType = GameplaysManager.GameplayTypes.Throw;
		s.StartFight();
		Assert.Equal(GameplaysManager.GameplayTypes.Throw, s.Gameplay);
		s.Player.SendMessage("OnSwordRequest");
		s.Player.SendMessage("OnSwordRelease");
		Assert.Equal(200, s.BeastChar.Hp);
		Input.SetKey(key, true);
		Scene.Run(4f);
		Input.SetKey(key, false);
		Assert.Equal(hp, s.PlayerChar.Hp);
		Assert.Equal("", s.Exceptions());
	}

	static void Until(System.Func<bool> done)
	{
		for (int i = 0; i < 300 && !done(); i++)
		{
			Scene.Run(1f / 30f);
		}
	}

	// the beast's blow lands some 0.55 s after its attack is ready; a shield raised within 0.25 s of it
	// is perfect, and three perfect blocks in a row make Sepron's achievement
	[Theory]
	[InlineData(0.35f, true)]
	[InlineData(0f, false)]
	public void ThreePerfectBlocksInARowMakeTheStreakAchievement(float raiseAfterReady, bool achieved)
	{
		BattleScene s = BattleScene.Place(0);
		WorldGame.Instance.CurrentWorld = WorldGame.WorldType.SEPRON;
		s.StartFight();
		for (int i = 0; i < 3; i++)
		{
			Until(delegate() { return s.BeastChar.IsAttackingReady; });
			Scene.Run(raiseAfterReady);
			Input.SetKey(KeyCode.S, true);
			Scene.Run(0.8f);
			Input.SetKey(KeyCode.S, false);
			Until(delegate() { return s.BeastChar.IsIdle(); });
		}
		Assert.Equal(18, s.PlayerChar.ShieldEnergy);
		Assert.Equal(achieved, AchievementsManager.Instance.GetWorldAchievements(WorldGame.WorldType.SEPRON)["PerfectBlocksRow"].Steps[0].CanCollect);
		Assert.Equal("", s.Exceptions());
	}

	// the shield button shows the energy left, or the broken shield; its script is on the page's
	// button, as the page prefab holds it
	[Theory]
	[InlineData(4, "26", false)]
	[InlineData(30, "", true)]
	public void ABlockedBlowUpdatesTheIngameShieldButton(int shieldDamage, string text, bool broken)
	{
		BattleScene s = BattleScene.Place(0);
		Transform button = UIRoot.Instance.transform.Find("IngamePage/BottomLeftAnchor/ShieldButton");
		button.gameObject.AddComponent<UIShieldButton>();
		s.Attack.shieldDamage = shieldDamage;
		s.StartFight();
		Assert.Equal("30", button.Find("tfShield").GetComponent<UITextField>().text);
		Device.Run("key S 3.5");
		Assert.Equal(broken, button.Find("BrokenShieldIco").gameObject.activeSelf);
		Assert.Equal(!broken, button.Find("tfShield").gameObject.activeSelf);
		if (!broken)
		{
			Assert.Equal(text, button.Find("tfShield").GetComponent<UITextField>().text);
		}
		Assert.Equal("", s.Exceptions());
	}
}
