/*
 * Places minigame objects into a booted world with MinigameScene and drives them with HUD taps,
 * SendMessage calls and simulated time. Results are checked through gold, saved generic data and
 * the active page or popup. The fishing tests build a spot with one fish in each of three pools
 * (junk, normal, rare), every fish paying 7 gold. They cast by tapping the spot through the camera
 * and pull or reel with TapQuick, so the game runs only one frame after each tap. The bow tests
 * put Elenna at the origin with built arrow prefabs and place targets straight ahead of her fire
 * position, on layer 11, which is the arrows' mask.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MinigameTests
{
	// A river fishing spot as its level holds it: cameras, Tom's place, the bobber and the fish pools.
	static FishingSpot PlaceFishingSpot(int cost, int chances)
	{
		MinigameScene.Place("TexShiftManager", Vector3.zero, typeof(TexShiftManager));
		// The spot sits at z 30 with a 2-unit box, so a tap from the camera at z 24 aimed at it
		// hits the box.
		GameObject go = MinigameScene.Place("FishingSpot", new Vector3(0f, 0f, 30f), typeof(BoxCollider), typeof(FishingSpot));
		go.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
		FishingSpot spot = go.GetComponent<FishingSpot>();
		spot.FishingSpotCost = cost;
		spot.FishingSpotChances = chances;
		// Two respawn ticks bring a spent spot back within the 12 seconds the respawn test waits.
		// The 3-second hook window is how long the pull prompt stays up after a bite.
		spot.FishingSpotRespawnTicks = 2;
		spot.FishHookTimeWindow = 3f;
		// ~0 sets every bit, so the mask covers every layer.
		spot.Mask = ~0;
		// Empty markers under the spot, found by name; the tests find CameraPosIdle and
		// CameraPosActive the same way.
		foreach (string name in new string[] { "FishIcon", "TomPos", "CameraPosReward", "PlayerExitPos" })
		{
			MinigameScene.Child(go, name, Vector3.zero);
		}
		MinigameScene.Child(go, "CameraPosIdle", new Vector3(0f, 3f, -6f));
		MinigameScene.Child(go, "CameraPosActive", new Vector3(1f, 2f, -4f));
		// The fishing camera starts at the idle view's position, (0, 3, -6).
		MinigameScene.Child(go, "FishingCamera", new Vector3(0f, 3f, -6f), typeof(Camera));
		GameObject bobber = MinigameScene.Child(go, "Bobber", new Vector3(0f, 0f, 2f), typeof(Animation), typeof(FishingBobber));
		MinigameScene.Child(bobber, "BobberTip", Vector3.zero);
		List<FishData> pools = new List<FishData>();
		foreach (string name in new string[] { "WornBoot", "RiverTuna", "Terrorfish" })
		{
			GameObject fishGo = new GameObject(name);
			// Marked as prefabs, so the spot spawns copies of these fish. Each name must match a
			// FishTypes member exactly, or Enum.Parse throws.
			EngineLoop.MarkAsPrefab(fishGo);
			FishData fish = fishGo.AddComponent<FishData>();
			fish.FishType = (FishData.FishTypes)Enum.Parse(typeof(FishData.FishTypes), name);
			fish.IsJunk = name == "WornBoot";
			// A fish that is not landed gets away once its 10 seconds run out.
			fish.FishMaxTime = 10f;
			fish.FishStrength = 3f;
			fish.FishRewards = new List<FishData.FishReward>();
			FishData.FishReward gold = new FishData.FishReward();
			gold.FishRewardType = Item.ItemID.Gold;
			gold.FishRewardAmount = 7;
			fish.FishRewards.Add(gold);
			pools.Add(fish);
		}
		// The pools are private serialized arrays and are set by reflection. With one fish in each
		// pool, every catch pays 7 gold.
		MinigameScene.Set(spot, "Fishes_Junk", new FishData[] { pools[0] });
		MinigameScene.Set(spot, "Fishes_Normal", new FishData[] { pools[1] });
		MinigameScene.Set(spot, "Fishes_Rare", new FishData[] { pools[2] });
		// A tenth of a second lets the new objects start before the caller taps the spot.
		Scene.Run(0.1f);
		return spot;
	}

	static UIFishingHUD FishingHUD()
	{
		return WorldGame.Instance.FishingHUD;
	}

	// Pulls against the fish until it is landed or the fight is over.
	static void ReelIn(UIFishingHUD hud)
	{
		// Waits up to 2 seconds for the fish marker to get a direction. It then taps against that
		// direction (a fish going LEFT gets btRight) up to 20 times, for as long as the left
		// button shows, that is, while the fight lasts.
		MinigameScene.RunUntil(delegate() { return hud.GetFishDir() != UIFishingHUD.FishMarkerDirection.NONE; }, 2f);
		for (int i = 0; i < 20 && hud.btLeft.gameObject.activeSelf; i++)
		{
			MinigameScene.TapQuick("FishingHUD", hud.GetFishDir() == UIFishingHUD.FishMarkerDirection.LEFT ? "btRight" : "btLeft");
		}
	}

	[Fact]
	public void FishingCastsPaysBitesAndLandsTheFishForItsReward()
	{
		// 50 gold and a cast cost of 10: the confirmed cast leaves 40, and landing the fish adds
		// its 7 reward, which gives 47.
		MinigameScene.Boot("Sepron");
		GameData.AddGold(50);
		FishingSpot spot = PlaceFishingSpot(10, 3);
		MinigameScene.Tap(spot.gameObject, new Vector3(0f, 1f, 24f));
		Assert.True(UIRoot.Instance.IsOpen("ConfirmPopup"));
		Device.Run("tap ConfirmPopup ConfirmButton");
		Assert.Equal(40, GameData.Gold);
		Assert.True(MinigameScene.RunUntil(delegate() { return Device.ActivePageName() == "FishingHUD"; }, 3f));
		UIFishingHUD hud = FishingHUD();
		Assert.True(MinigameScene.RunUntil(delegate() { return hud.PullNowText.activeSelf; }, 8f));
		// When the bite comes, the prompt shows and the player is in the hurry state.
		Assert.Equal(WorldPlayer.States.FISHING_HURRY, WorldGame.Instance.Player.State);
		MinigameScene.TapQuick("FishingHUD", "btPull");
		ReelIn(hud);
		Assert.Equal(UIFishingHUD.FishMarkerDirection.RETRIEVED, hud.GetFishDir());
		Assert.True(MinigameScene.RunUntil(delegate() { return UIRoot.Instance.IsOpen("RewardPage"); }, 6f));
		Assert.Equal(7, spot.totalCoinsEarned);
		Device.Run("tap RewardPage btCollect");
		Assert.True(MinigameScene.RunUntil(delegate() { return !UIRoot.Instance.IsOpen("RewardPage"); }, 4f));
		Assert.Equal(47, GameData.Gold);
		Device.Run("tap FishingHUD btQuit");
		Assert.True(MinigameScene.RunUntil(delegate() { return Device.ActivePageName() == "WorldHUD"; }, 6f));
	}

	// A free cast at the spot, up to the bite.
	static UIFishingHUD CastAndWaitForBite(FishingSpot spot)
	{
		// With a cost of 0 the test taps no confirm button and goes straight on to wait for the
		// fishing HUD.
		MinigameScene.Tap(spot.gameObject, new Vector3(0f, 1f, 24f));
		Assert.True(MinigameScene.RunUntil(delegate() { return Device.ActivePageName() == "FishingHUD"; }, 3f));
		UIFishingHUD hud = FishingHUD();
		Assert.True(MinigameScene.RunUntil(delegate() { return hud.PullNowText.activeSelf; }, 8f));
		return hud;
	}

	static int ChancesLeft(FishingSpot spot)
	{
		// Reads the spot's private count of remaining chances by reflection.
		return (int)MinigameScene.Get(spot, "m_iFishingSpotChances");
	}

	[Fact]
	public void AFishPulledWithItsTugIsNotReeledAndGetsAwayWhenItsTimeRunsOut()
	{
		MinigameScene.Boot("Sepron");
		FishingSpot spot = PlaceFishingSpot(0, 3);
		UIFishingHUD hud = CastAndWaitForBite(spot);
		MinigameScene.TapQuick("FishingHUD", "btPull");
		// the spot's camera glides to its close view (the same angle as the idle view)
		Transform cam = spot.GetComponentInChildren<Camera>().transform;
		Assert.True(MinigameScene.RunUntil(delegate() { return cam.position == spot.transform.Find("CameraPosActive").position; }, 3f));
		for (int i = 0; i < 5; i++)
		{
			// Each tap here goes the same way as the fish (LEFT gets btLeft), so the fish is not
			// reeled and the fight buttons stay up.
			MinigameScene.TapQuick("FishingHUD", hud.GetFishDir() == UIFishingHUD.FishMarkerDirection.LEFT ? "btLeft" : "btRight");
		}
		Assert.True(hud.btLeft.gameObject.activeSelf);
		// Within 10 seconds the fish's time runs out and the fight ends. This spends one of the 3
		// chances and earns no coins, and the camera glides back to the idle view.
		Assert.True(MinigameScene.RunUntil(delegate() { return !hud.btLeft.gameObject.activeSelf; }, 10f));
		Assert.Equal(2, ChancesLeft(spot));
		Assert.Equal(0, spot.totalCoinsEarned);
		Assert.Equal(WorldPlayer.States.FISHING_IDLE, WorldGame.Instance.Player.State);
		Assert.True(MinigameScene.RunUntil(delegate() { return cam.position == spot.transform.Find("CameraPosIdle").position; }, 3f));
	}

	[Fact]
	public void APullBeforeTheBiteOrAfterItsWindowHooksNothing()
	{
		MinigameScene.Boot("Sepron");
		FishingSpot spot = PlaceFishingSpot(0, 3);
		MinigameScene.Tap(spot.gameObject, new Vector3(0f, 1f, 24f));
		MinigameScene.RunUntil(delegate() { return Device.ActivePageName() == "FishingHUD"; }, 3f);
		// A pull made before the bite starts no fight, so the fight buttons stay hidden.
		MinigameScene.TapQuick("FishingHUD", "btPull");
		UIFishingHUD hud = FishingHUD();
		Assert.False(hud.btLeft.gameObject.activeSelf);
		Assert.True(MinigameScene.RunUntil(delegate() { return hud.PullNowText.activeSelf; }, 8f));
		// Waiting the 3-second window plus 0.1 hides the prompt again. The late pull that follows
		// also hooks nothing, and the spot still has all 3 chances.
		Scene.Run(spot.FishHookTimeWindow + 0.1f);
		Assert.False(hud.PullNowText.activeSelf);
		MinigameScene.TapQuick("FishingHUD", "btPull");
		Assert.False(hud.btLeft.gameObject.activeSelf);
		Assert.Equal(3, ChancesLeft(spot));
	}

	[Fact]
	public void ASpotOutOfChancesClosesTheSessionAndComesBackAfterItsRespawnTicks()
	{
		MinigameScene.Boot("Sepron");
		// One chance: a pull without reeling spends it, the session closes back to the world HUD,
		// and the spot's collider goes off.
		FishingSpot spot = PlaceFishingSpot(0, 1);
		UIFishingHUD hud = CastAndWaitForBite(spot);
		MinigameScene.TapQuick("FishingHUD", "btPull");
		Assert.True(MinigameScene.RunUntil(delegate() { return Device.ActivePageName() == "WorldHUD"; }, 16f));
		Assert.False(spot.GetComponent<BoxCollider>().enabled);
		// After its respawn ticks the collider comes back on and the spot again has its 1 chance.
		Assert.True(MinigameScene.RunUntil(delegate() { return spot.GetComponent<BoxCollider>().enabled; }, 12f));
		Assert.Equal(1, ChancesLeft(spot));
		// spent again and the level built anew before it is back: it comes back with its chances
		CastAndWaitForBite(spot);
		MinigameScene.TapQuick("FishingHUD", "btPull");
		Assert.True(MinigameScene.RunUntil(delegate() { return Device.ActivePageName() == "WorldHUD"; }, 16f));
		// DestroyImmediate removes the spent spot at once, before a new one is placed in its
		// place.
		UnityEngine.Object.DestroyImmediate(spot.gameObject);
		spot = PlaceFishingSpot(0, 1);
		Assert.True(MinigameScene.RunUntil(delegate() { return spot.GetComponent<BoxCollider>().enabled; }, 12f));
		Assert.Equal(1, ChancesLeft(spot));
	}

	// Elenna at the origin, the bow effects with the arrow prefabs, and the bow challenges' manager,
	// as the Epos level holds them; shots go along +z from near the origin.
	static Elenna PlaceElenna()
	{
		Elenna elenna = WorldGame.Instance.ElennaNPC;
		elenna.transform.position = Vector3.zero;
		// 1 << 11 is the mask for layer 11, the layer that PlaceTarget puts targets on.
		WorldGame.Instance.arrowsMask = 1 << 11;
		EposEffects effects = MinigameScene.Place("EposEffects", Vector3.zero, typeof(EposEffects)).GetComponent<EposEffects>();
		effects.Arrow = ArrowPrefab(Arrow.ArrowTypes.Normal);
		effects.ExplosiveArrow = ArrowPrefab(Arrow.ArrowTypes.Explosive);
		MinigameScene.Place("BowChallengesManager", Vector3.zero, typeof(BowChallengesManager));
		Scene.Run(0.1f);
		return elenna;
	}

	// The arrow prefab: a holder turned as it flies, the arrow (tip along its -y) and its mesh.
	static GameObject ArrowPrefab(Arrow.ArrowTypes type)
	{
		GameObject holder = new GameObject(type + "ArrowPrefab");
		GameObject arrow = new GameObject("Arrow");
		// The arrow is kept inactive while its components are added and is switched on only once
		// it is fully built.
		arrow.SetActive(false);
		arrow.transform.parent = holder.transform;
		// A turn of -90 degrees about x maps local -y to +z, so the arrow's tip points along the
		// holder's forward.
		arrow.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
		arrow.AddComponent<Rigidbody>().useGravity = false;
		arrow.AddComponent<BoxCollider>().size = new Vector3(0.2f, 1f, 0.2f);
		arrow.AddComponent<Arrow>().ArrowType = type;
		GameObject explosion = new GameObject("ExplosionPrefab");
		// The explosion is a 3-unit kinematic trigger sphere, marked as a prefab so that each
		// explosive arrow spawns its own copy.
		explosion.AddComponent<SphereCollider>().isTrigger = true;
		explosion.GetComponent<SphereCollider>().radius = 3f;
		explosion.AddComponent<Rigidbody>().isKinematic = true;
		EngineLoop.MarkAsPrefab(explosion);
		arrow.GetComponent<Arrow>().ArrowExplosionPrefab = explosion;
		GameObject mesh = new GameObject("Mesh");
		mesh.transform.parent = arrow.transform;
		new GameObject("Shaft").transform.parent = mesh.transform;
		arrow.SetActive(true);
		EngineLoop.MarkAsPrefab(holder);
		return holder;
	}

	// A target on the arrows' layer, straight ahead of Elenna's bow.
	static GameObject PlaceTarget(string name, Elenna elenna, float distance, params Type[] components)
	{
		Transform fire = elenna.ArrowFirePosition;
		GameObject go = MinigameScene.Place(name, fire.position + fire.forward * distance, components);
		go.layer = 11;
		// Uses a box collider among the given components if there is one, otherwise adds one, and
		// makes it a 4-unit trigger that the arrow hits.
		BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
		box.size = new Vector3(4f, 4f, 4f);
		box.isTrigger = true;
		return go;
	}

	static void Shoot(Arrow.ArrowTypes type)
	{
		// The equipped arrow type is static and is set before the shot. One second of play lets
		// the arrow reach the targets these tests place 15 to 20 units ahead.
		Elenna.EquippedArrowType = type;
		MinigameScene.TapQuick("BowHUD", "ShootArrow");
		Scene.Run(1f);
	}

	[Fact]
	public void ABowSessionAtABowSpotShootsAnArrowIntoATarget()
	{
		MinigameScene.Boot("Epos");
		Elenna elenna = PlaceElenna();
		BowSpot spot = MinigameScene.Place("BowSpot", new Vector3(0f, 0f, -5f), typeof(BowSpot)).GetComponent<BowSpot>();
		// The camera's damping is read before the session starts, so it can be compared once the
		// session has ended.
		float damping = WorldGame.Instance.Cam.Damping;
		spot.SendMessage("StartBowSession");
		Assert.True(MinigameScene.RunUntil(delegate() { return Device.ActivePageName() == "BowHUD"; }, 2f));
		Assert.True(Elenna.BowEnabled);
		// While the bow is in use, the player object is hidden.
		Assert.False(WorldGame.Instance.Player.gameObject.activeSelf);
		GameObject target = PlaceTarget("Target", elenna, 20f, typeof(ArrowTarget));
		target.GetComponent<ArrowTarget>().DestroyOnHit = true;
		Shoot(Arrow.ArrowTypes.Normal);
		// Comparing with null here is also true for a destroyed object, so this checks that the
		// hit removed the target.
		Assert.True(target == null);
		spot.SendMessage("EndBowSession");
		Assert.True(MinigameScene.RunUntil(delegate() { return Device.ActivePageName() == "WorldHUD"; }, 2f));
		Assert.False(Elenna.BowEnabled);
		Assert.True(WorldGame.Instance.Player.gameObject.activeSelf);
		// the camera's damping, eased in for the bow, is back to its own and stays there
		Scene.Run(1f);
		Assert.Equal(damping, WorldGame.Instance.Cam.Damping);
	}

	// A bow session opened by the world HUD's bow icon.
	static Elenna OpenBow()
	{
		MinigameScene.Boot("Epos");
		Elenna elenna = PlaceElenna();
		Device.Run("tap WorldHUD OnBowIconClick");
		// The bow icon opens the bow HUD right away, with no time run.
		Assert.Equal("BowHUD", Device.ActivePageName());
		return elenna;
	}

	// the HUD's toggle picks the explosive arrows, once the bow is found
	[Fact]
	public void TheArrowsToggleTurnsToExplosiveArrowsOnceTheBowIsFound()
	{
		OpenBow();
		Device.Run("tap BowHUD ArrowsToggle");
		// Before the bow is found, the toggle keeps normal arrows.
		Assert.Equal(Arrow.ArrowTypes.Normal, Elenna.EquippedArrowType);
		Elenna.BowDiscovered = true;
		Device.Run("tap BowHUD ArrowsToggle");
		Assert.Equal(Arrow.ArrowTypes.Explosive, Elenna.EquippedArrowType);
	}

	[Theory]
	[InlineData(Arrow.ArrowTypes.Normal, false)]
	[InlineData(Arrow.ArrowTypes.Explosive, true)]
	public void OnlyAnExplosiveArrowBringsFragileRocksDown(Arrow.ArrowTypes type, bool fall)
	{
		Elenna elenna = OpenBow();
		GameObject go = PlaceTarget("FragileRocks", elenna, 15f, typeof(SphereCollider), typeof(FragileRocks));
		// The rocks get a 2-unit trigger sphere in addition to the 4-unit box that PlaceTarget
		// gives them.
		go.GetComponent<SphereCollider>().radius = 2f;
		go.GetComponent<SphereCollider>().isTrigger = true;
		FragileRocks rocks = go.GetComponent<FragileRocks>();
		Shoot(type);
		Scene.Run(4f);
		Assert.Equal(fall, rocks.FragileRocks_End.activeSelf);
		Assert.Equal(!fall, rocks.FragileRocks_Start.activeSelf);
		// The saved key read here is the placed object's name followed by RocksFallen.
		Assert.Equal(fall, bool.Parse(DataManager.GetGenericData("FragileRocksRocksFallen", false)));
	}

	[Fact]
	public void AShotBatFallsToTheGroundAndIsGone()
	{
		Elenna elenna = OpenBow();
		GameObject bat = PlaceTarget("Bat", elenna, 20f, typeof(Rigidbody), typeof(ArrowTarget), typeof(BatTarget));
		// The ground lies 4 units below the bat on layer 12, and the bat's ground mask 1 << 12
		// selects only that layer.
		GameObject ground = MinigameScene.Place("Ground", bat.transform.position + Vector3.down * 4f, typeof(BoxCollider));
		ground.layer = 12;
		ground.GetComponent<BoxCollider>().size = new Vector3(10f, 1f, 10f);
		BatTarget batTarget = bat.GetComponent<BatTarget>();
		batTarget.GroundLayer = 1 << 12;
		Scene.Run(0.1f);
		Shoot(Arrow.ArrowTypes.Normal);
		// The bat counts as dead right after the hit, and within 4 seconds it has fallen and been
		// destroyed.
		Assert.True(batTarget.Dead);
		Assert.True(MinigameScene.RunUntil(delegate() { return bat == null; }, 4f));
	}

	[Theory]
	[InlineData(MovingTarget.MovingTargetTypes.Once, false)]
	[InlineData(MovingTarget.MovingTargetTypes.Loop, true)]
	public void AMovingTargetGoesAlongItsPathAndLoopsBackIfSoMade(MovingTarget.MovingTargetTypes type, bool loops)
	{
		MinigameScene.Boot("Epos");
		GameObject go = MinigameScene.Place("MovingTarget", Vector3.zero, typeof(MovingTarget));
		MovingTarget target = go.GetComponent<MovingTarget>();
		target.MovingType = type;
		target.Path = new MovingTarget.MoveStep[2];
		for (int i = 0; i < 2; i++)
		{
			target.Path[i] = new MovingTarget.MoveStep();
			target.Path[i].MoveStepType = MovingTarget.MoveStep.MoveStepTypes.MoveTowards;
			target.Path[i].MoveSpeed = 10f;
			// Two steps at z 10 and z 20, taken at speed 10. The 20 units to the last point take
			// about 2 seconds, inside the 3-second wait, and returning 10 units to the first point
			// takes about 1 second.
			target.Path[i].MoveStepPos = MinigameScene.Place("Point" + i, new Vector3(0f, 0f, 10f * (i + 1)), typeof(Transform)).transform;
		}
		Vector3 first = target.Path[0].MoveStepPos.position;
		Vector3 last = target.Path[1].MoveStepPos.position;
		Assert.True(MinigameScene.RunUntil(delegate() { return Vector3.Distance(go.transform.position, last) < 0.5f; }, 3f));
		// A Once target stays at the end of its path, while a Loop target is back at its first
		// point within 3 seconds.
		Assert.Equal(loops, MinigameScene.RunUntil(delegate() { return Vector3.Distance(go.transform.position, first) < 0.5f; }, 3f));
	}

	// An arrow switch ahead of Elenna, its signal wired to a method of the receiver.
	static void PlaceSwitch(Elenna elenna, GameObject receiver, string method)
	{
		ArrowSwitch sw = PlaceTarget("ArrowSwitch", elenna, 15f, typeof(ArrowSwitch)).GetComponent<ArrowSwitch>();
		// A new signal that calls the named method on the receiver when an arrow hits the switch.
		sw.SwitchEvent = new SBS.Core.Signal();
		sw.SwitchEvent.AddTarget(receiver, method);
	}

	[Fact]
	public void AnArrowOnASwitchTurnsThePlatformsToTheirNextPlace()
	{
		Elenna elenna = OpenBow();
		GameObject go = MinigameScene.Place("EposMinigame_Platforms", new Vector3(30f, 0f, 0f), typeof(EposMinigame_Platforms));
		EposMinigame_Platforms platforms = go.GetComponent<EposMinigame_Platforms>();
		foreach (PlatformsGroup each in new PlatformsGroup[] { platforms.Platforms1, platforms.Platforms2, platforms.Platforms3 })
		{
			// the places are marked beside the platforms, not on them
			each.Positions.parent = null;
			MinigameScene.Child(each.Positions.gameObject, "pos0", Vector3.zero);
		}
		PlatformsGroup group = platforms.Platforms1;
		// Group 1's next place is a turn of 5 degrees about y. After the hit, the group must end
		// up at exactly that rotation.
		MinigameScene.Child(group.Positions.gameObject, "pos1", Vector3.zero).transform.rotation = Quaternion.Euler(0f, 5f, 0f);
		PlaceSwitch(elenna, go, "OnSwitchHit_1");
		Shoot(Arrow.ArrowTypes.Normal);
		// Camera input is off while the platforms move and comes back on within 6 seconds, with
		// the bow HUD still the active page.
		Assert.False(WorldGame.Instance.Cam.InputEnabled);
		Scene.Run(6f);
		Assert.True(WorldGame.Instance.Cam.InputEnabled);
		Assert.Equal("BowHUD", Device.ActivePageName());
		Assert.True(group.Positions.Find("pos1").rotation == group.transform.rotation);
	}

	[Fact]
	public void AnArrowOnASwitchRevealsASecretForGood()
	{
		Elenna elenna = OpenBow();
		GameObject go = MinigameScene.Place("ArrowSecret", new Vector3(30f, 0f, 0f), typeof(ArrowSecret));
		ArrowSecret secret = go.GetComponent<ArrowSecret>();
		// The secret's end point is 3 units below it. After the hit the object has moved there,
		// the marked object is hidden, and the discovery is saved.
		secret.SecretEndingPos.localPosition = new Vector3(0f, -3f, 0f);
		PlaceSwitch(elenna, go, "TriggerSecret");
		Shoot(Arrow.ArrowTypes.Normal);
		Scene.Run(6f);
		Assert.Equal(secret.SecretEndingPos.position, secret.SecretObject.position);
		Assert.False(secret.DisableWhenDiscovered.activeSelf);
		Assert.True(bool.Parse(DataManager.GetGenericData("ArrowSecretDiscovered", false)));
	}

	// A destroy-the-jars challenge whose trigger lies where the player stands.
	static BC_DestroyObjects PlaceChallenge(float time)
	{
		MinigameScene.Boot("Epos");
		PlaceElenna();
		// The trigger is placed at the player's position, so the player is already inside it. The
		// challenge then starts by itself and opens the bow HUD within 2 seconds.
		GameObject go = MinigameScene.Place("Challenge", WorldGame.Instance.Player.transform.position, typeof(BoxCollider), typeof(BC_DestroyObjects));
		go.GetComponent<BoxCollider>().isTrigger = true;
		go.GetComponent<BoxCollider>().size = new Vector3(3f, 3f, 3f);
		BC_DestroyObjects challenge = go.GetComponent<BC_DestroyObjects>();
		challenge.ObjectToDestroy = "Jars";
		challenge.DestroyCount = 2;
		challenge.AvailableTime = time;
		// The challenge objects start hidden, and starting the challenge turns them on.
		challenge.ChallengeObjects.SetActive(false);
		Assert.True(MinigameScene.RunUntil(delegate() { return Device.ActivePageName() == "BowHUD"; }, 2f));
		Assert.True(BowChallengesManager.Instance.IsInChallenge);
		return challenge;
	}

	[Fact]
	public void ABowChallengeIsWonByHittingItsJarsInTimeAndClosedByContinue()
	{
		BC_DestroyObjects challenge = PlaceChallenge(30f);
		Assert.True(challenge.ChallengeObjects.activeSelf);
		Elenna elenna = WorldGame.Instance.ElennaNPC;
		for (int i = 0; i < 2; i++)
		{
			// Two jars, each destroyed by its own shot, reach the DestroyCount of 2.
			PlaceTarget("Jar", elenna, 20f, typeof(ArrowTarget)).GetComponent<ArrowTarget>().DestroyOnHit = true;
			Shoot(Arrow.ArrowTypes.Normal);
		}
		Assert.False(BowChallengesManager.Instance.IsInChallenge);
		UIBowHUD hud = WorldGame.Instance.BowHUD;
		Assert.True(hud.ChallengeRewardCompleteObj.activeSelf);
		// Winning ends the challenge, shows the success reward and destroys the challenge object.
		// Continue then returns to the world HUD with the player shown again.
		Assert.True(challenge == null);
		Device.Run("tap BowHUD OnContinueAfterChallengeClick");
		Assert.Equal("WorldHUD", Device.ActivePageName());
		Assert.True(WorldGame.Instance.Player.gameObject.activeSelf);
	}

	[Theory]
	[InlineData(5f, true)]
	[InlineData(-1f, false)]
	public void ABowChallengeFailsWhenItsTimeRunsOutUnlessItHasNone(float time, bool fails)
	{
		PlaceChallenge(time);
		// A 5-second limit runs out within these 8 seconds and shows the failure. A limit of -1
		// never runs out, so the challenge is still on.
		Scene.Run(8f);
		Assert.Equal(fails, WorldGame.Instance.BowHUD.ChallengeRewardFailObj.activeSelf);
		Assert.Equal(!fails, BowChallengesManager.Instance.IsInChallenge);
	}

	[Fact]
	public void TheCatapultsBarrelFliesIntoTheGateAndTheGateFallsForGood()
	{
		MinigameScene.Boot("Epos");
		GameObject go = MinigameScene.Place("Catapult", new Vector3(100f, 0f, 0f), typeof(Catapult));
		Catapult catapult = go.GetComponent<Catapult>();
		// The barrel is given a collider and a body so that the gate trigger, 13 units along x,
		// can catch it in flight.
		catapult.FlamingBarrel.AddComponent<BoxCollider>();
		catapult.FlamingBarrel.AddComponent<Rigidbody>();
		GameObject gate = MinigameScene.Place("CatapultTrigger", new Vector3(113f, 0f, 0f), typeof(BoxCollider), typeof(CatapultTrigger));
		gate.GetComponent<BoxCollider>().isTrigger = true;
		gate.GetComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
		// A tenth of a second lets the catapult start, and the gate's intact model shows.
		Scene.Run(0.1f);
		Assert.True(catapult.GateStart.activeSelf);
		go.SendMessage("ShootBarrel");
		Assert.True(MinigameScene.RunUntil(delegate() { return catapult.FlamingBarrel == null; }, 4f));
		Assert.True(MinigameScene.RunUntil(delegate() { return catapult.GateEnd.activeSelf; }, 3f));
		// When hit, the gate destroys its intact model, shows the fallen one and saves
		// EposGateDestroyed.
		Assert.True(catapult.GateStart == null);
		Assert.True(bool.Parse(DataManager.GetGenericData("EposGateDestroyed", false)));
	}

	[Fact]
	public void TheBoatRidesTheSwellRollsHarderWhenHitAndCarriesTom()
	{
		MinigameScene.Boot("Sepron");
		Ocean ocean = MinigameScene.Place("Ocean", Vector3.zero, typeof(Ocean)).GetComponent<Ocean>();
		GameObject battle = MinigameScene.Place("SeaBattle", new Vector3(5f, 0f, 5f), typeof(BattleData));
		GameObject go = MinigameScene.Child(battle, "Boat", Vector3.zero, typeof(Boat));
		Boat boat = go.GetComponent<Boat>();
		GameObject follow = MinigameScene.Place("FollowBoat", Vector3.zero, typeof(PlayerFollowBoat));
		// (the scene rule's own boat gives way to the sea battle's)
		UnityEngine.Object.DestroyImmediate(follow.GetComponent<PlayerFollowBoat>().boat.gameObject);
		follow.GetComponent<PlayerFollowBoat>().boat = boat;
		float top = 0f;
		// Over 90 frames (3 seconds), the boat's largest roll stays between 2.5 and about 3
		// degrees. Its height stays within one wave height of the surface, and the player rides
		// 0.18 above it, checked to 2 decimals.
		for (int i = 0; i < 90; i++)
		{
			Scene.Run(1f / 30f);
			top = Mathf.Max(top, Mathf.Abs(boat.Roll));
		}
		Assert.InRange(top, 2.5f, 3.01f);
		Assert.InRange(go.transform.position.y, -ocean.WaveHeight, ocean.WaveHeight);
		Assert.Equal(go.transform.position.y + 0.18f, WorldGame.Instance.Player.transform.position.y, 2);
		// After a hit, the largest roll over the next 2 seconds rises to between 6 and about 9
		// degrees.
		go.SendMessage("OnPlayerHit", PlayerFightLogic.HitDirections.CenterLeft);
		top = 0f;
		for (int i = 0; i < 60; i++)
		{
			Scene.Run(1f / 30f);
			top = Mathf.Max(top, Mathf.Abs(boat.Roll));
		}
		Assert.InRange(top, 6f, 9.01f);
	}

	// The lever listening for the group's signal.
	class Door : MonoBehaviour
	{
		/// <summary>
		/// Set by Open, which a signal reaches by name. The same receiver stands for the door and
		/// for the fallen bridge.
		/// </summary>
		public bool Opened;

		void Open()
		{
			Opened = true;
		}
	}

	[Theory]
	[InlineData(new int[] { 0, 1, 2 }, true)]
	[InlineData(new int[] { 0, 2, 1 }, false)]
	public void LeversPulledInTheirOrderCompleteTheSwitchGroupAWrongOneResetsIt(int[] order, bool opens)
	{
		MinigameScene.Boot("Sepron");
		GameObject go = MinigameScene.Place("SwordSwitches", Vector3.zero, typeof(SwitchGroup));
		SwitchGroup group = go.GetComponent<SwitchGroup>();
		Switch[] levers = new Switch[3];
		for (int i = 0; i < 3; i++)
		{
			// Three levers one unit apart along x, each with a model child that holds an
			// Animation.
			GameObject lever = MinigameScene.Child(go, "Sword" + i, new Vector3(i, 0f, 0f), typeof(SphereCollider), typeof(Switch));
			MinigameScene.Child(lever, "Model", Vector3.zero, typeof(Animation));
			levers[i] = lever.GetComponent<Switch>();
		}
		// The combination is a copy of the array, so the required order is levers 0, 1, 2.
		group.Combination = (Switch[])levers.Clone();
		Door door = MinigameScene.Place("Door", Vector3.zero, typeof(Door)).GetComponent<Door>();
		group.OnCombinationComplete = new SBS.Core.Signal();
		group.OnCombinationComplete.AddTarget(door.gameObject, "Open");
		Scene.Run(0.1f);
		foreach (int i in order)
		{
			// Presses come half a second apart. In the order 0, 2, 1, lever 2 comes out of turn
			// and resets the group, so the door stays shut and levers 0 and 2 end up untriggered.
			levers[i].SendMessage("OnSwitchPress");
			Scene.Run(0.5f);
		}
		Scene.Run(1f);
		Assert.Equal(opens, door.Opened);
		Assert.Equal(opens, levers[2].Triggered);
		Assert.Equal(opens, levers[0].Triggered);
	}

	[Fact]
	public void ACrumblingObjectFallsAfterItsTapsNotCountingTooQuickOnes()
	{
		MinigameScene.Boot("Nanook");
		// Kept asleep so that the tap count, saving and clip lengths are all set before the object
		// wakes.
		GameObject go = MinigameScene.Asleep(null, "CrumblingPillar", new Vector3(3f, 0f, 3f), typeof(CrumbleObject));
		CrumbleObject crumble = go.GetComponent<CrumbleObject>();
		crumble.TapTimes = 2;
		crumble.SaveAndLoad = true;
		crumble.CrumbleClip.length = 0.5f;
		crumble.FallClip.length = 0.5f;
		go.SetActive(true);
		Door fallen = MinigameScene.Place("Bridge", Vector3.zero, typeof(Door)).GetComponent<Door>();
		crumble.OnFall = new SBS.Core.Signal();
		crumble.OnFall.AddTarget(fallen.gameObject, "Open");
		Scene.Run(0.1f);
		go.SendMessage("Crumble");
		Scene.Run(0.1f);
		// This second tap comes only 0.1 seconds after the first and is not counted, so after a
		// further second the pillar still stands.
		go.SendMessage("Crumble");
		Scene.Run(1f);
		Assert.False(fallen.Opened);
		// A full second after the ignored tap, this one is counted. That makes two counted taps,
		// so the pillar falls, signals the bridge and saves CrumblingPillarFallen.
		go.SendMessage("Crumble");
		Scene.Run(1f);
		Assert.True(fallen.Opened);
		Assert.True(bool.Parse(DataManager.GetGenericData("CrumblingPillarFallen", false)));
	}

	[Fact]
	public void AFireballThrownAtTomHitsHisProjectileColliderAndIsGone()
	{
		MinigameScene.Boot("Epos");
		GameObject go = MinigameScene.Place("Fireball", Vector3.zero, typeof(Rigidbody), typeof(SphereCollider), typeof(EposFireball));
		go.GetComponent<SphereCollider>().isTrigger = true;
		EposFireball ball = go.GetComponent<EposFireball>();
		GameObject start = MinigameScene.Place("ThrowStart", new Vector3(0f, 1f, 30f), typeof(Transform));
		GameObject target = MinigameScene.Place("TomTarget", new Vector3(0f, 1f, 0f), typeof(Transform));
		// The collider stands at z 10, between the throw start at z 30 and the target at z 0.
		GameObject shield = MinigameScene.Place("projectiles_collider", new Vector3(0f, 1f, 10f), typeof(BoxCollider));
		shield.GetComponent<BoxCollider>().isTrigger = true;
		shield.GetComponent<BoxCollider>().size = new Vector3(4f, 4f, 1f);
		ball.startSpeed = 10f;
		// Thrown at speed 10 from z 30 toward the target at z 0. The ball is switched off within 6
		// seconds, and where it stops, between z 8 and 12, shows it ended at the collider and not
		// at the target.
		ball.Throw(start.transform, target.transform);
		Assert.True(MinigameScene.RunUntil(delegate() { return !go.activeSelf; }, 6f));
		Assert.InRange(go.transform.position.z, 8f, 12f);
	}
}
