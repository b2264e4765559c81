/*
 * Artifact behaviours that the artifact system switches on and off. Each Enable copies the
 * artifact's values into static fields and shows the matching emblem or sword rune; each Disable
 * clears the flag and hides it. Combat code calls the static CheckActivation methods, which return
 * 0 until Enable has run. The fire, ice and leech runes roll a percentage chance scaled by charge
 * level, force a trigger after a random miss streak, and enforce a cooldown. The fencer and
 * fighter runes add a flat bonus scaled the same way. Because the state is static, every instance
 * of a class shares it.
 */
using UnityEngine;

public class EmblemOfTheWolf : ArtifactBehaviour 
{
	/// <summary>
	/// Static, so other code can read the flag and the values below without holding the behaviour
	/// instance; Enable fills them.
	/// </summary>
	public static bool EnabledAbility = false; //set to default
	public static float value1;
	public static float value2;
	public static float value3;
	
	public override void EnableArtifactBehaviour ()
	{
		EnabledAbility = true;
		value1 = m_pArtifact.GetValue1 ();
		value2 = m_pArtifact.GetValue2 ();
		value3 = m_pArtifact.GetValue3 ();
		
		WorldGame.Instance.Player.ArtifactsGfxManager.EnableShieldEmblem (Artifact.ArtifactTypes.EmblemOfTheWolf);
	}
	
	public override void DisableArtifactBehaviour ()
	{
		EnabledAbility = false; //set to default
		// The flag is cleared first, so the ability stops even when no graphics manager exists to
		// hide the emblem.
		if( WorldGame.Instance.Player.ArtifactsGfxManager != null )
		{
			WorldGame.Instance.Player.ArtifactsGfxManager.DisableShieldEmblem ();
		}
	}
}

public class DeadlyRune : ArtifactBehaviour 
{
	/// <summary>
	/// Enabling or disabling this behaviour changes no state.
	/// </summary>
	public override void EnableArtifactBehaviour ()
	{

	}
	public override void DisableArtifactBehaviour ()
	{

	}
}

//RUNA DO OGNIA
public class RuneOfFire : ArtifactBehaviour 
{
	public static bool EnabledAbility = false; //set to default
	/// <summary>
	/// Counts rolls that did not trigger, including rolls that passed but fell inside the cooldown;
	/// reset to 0 on each trigger.
	/// </summary>
	private static int consecutiveMisses;
	/// <summary>
	/// Starts at -1 until Enable stamps it; the cooldown in CheckActivation is measured from this
	/// value.
	/// </summary>
	private static float lastActivationTime = -1f;
	
	private static float value1;
	private static float value2;
	private static float value3;
	
	public override void EnableArtifactBehaviour ()
	{
		EnabledAbility = true;
		value1 = 	m_pArtifact.GetValue1 ();
		
		value2 = m_pArtifact.GetValue2 ();
		UnityEngine.Debug.Log("value2" + value2);
		value3 = m_pArtifact.GetValue3 ();
		UnityEngine.Debug.Log("value3" + value3);
		WorldGame.Instance.Player.ArtifactsGfxManager.EnableSwordRune (Artifact.ArtifactTypes.RuneOfFire);
		
		lastActivationTime = TimeManager.time;
	}
	
	public override void DisableArtifactBehaviour ()
	{
		EnabledAbility = false; //set to default
		if( WorldGame.Instance.Player.ArtifactsGfxManager != null )
		{
			WorldGame.Instance.Player.ArtifactsGfxManager.DisableSwordRune (ArtifactsGfxManager.SwordRuneType.FireSword);
		}
	}
	

	
	/// <summary>
	/// Called per hit. Returns extra fire damage, or 0 when disabled, when the roll fails, or
	/// during the cooldown. On a trigger it also spawns the hit effect on the target, plays a
	/// delayed sound and shows the damage text itself, so callers only add the returned value.
	/// </summary>
	public static int CheckActivation(Character whoIsHit, int powerChargeLevel, Vector3 textPosition)
	{
		if( !EnabledAbility ) {
			return 0;
		}
		
		float now = TimeManager.Instance.MasterSource.TotalTime;
		
		int dmg = 0;
		float val = value1;
		
		//adjust probability based on powerChargeLevel
		float powerChargeMultiplier = 1.0f;
		// Charge levels -1 to 3 scale the trigger chance, and any other level keeps 1.0. Example:
		// value1 4 at level 2 gives 13, so a roll from 0 to 100 passes about 13% of the time.
		switch(powerChargeLevel) {
		
		case -1:
			powerChargeMultiplier = 1.0f;
			break;
		case 0:
			powerChargeMultiplier = 1.2f;
			break;
		case 1:
			powerChargeMultiplier = 2.25f;
			break;
		case 2:
			powerChargeMultiplier = 3.25f;
			break;
		case 3:
			powerChargeMultiplier = 5.25f;
			break;
		}
		
		val *= powerChargeMultiplier;
		
		float probability = Random.Range(0f, 100f);
		// Pity rule: the threshold is redrawn on each call from 12 to 17 (the int max is
		// exclusive), so after 18 straight misses the check always passes; the cooldown check
		// still applies.
		if(probability <= val || consecutiveMisses > Random.Range(12, 18)) {
			//check if we are cool
			if(now - lastActivationTime > 1.5f) {
		
				consecutiveMisses = 0;
				lastActivationTime = now;
				
				//spawn fx
				BeastEffects be = whoIsHit.gameObject.GetComponent<BeastEffects>();
				
				Vector3 runeFxOffset = whoIsHit.GetRuneFxOffset();
				
				// The hit character's offset is rotated by the beast transform and added to its
				// position, which places the effect on the struck body.
				Vector3 posnOffset = be.beastTr.position + be.beastTr.TransformDirection(runeFxOffset);
				EffectsManager.Instance.AddFireRuneHitFx (posnOffset);
				
				GameAudioManager.Instance.PlaySoundDelayed ("fire_explosion", 0.85f, 0f);
				
				// value2 and value3 are truncated to ints, and the +1 offsets Random.Range's
				// exclusive max, so damage runs from min to max inclusive.
				int min = (int)value2;
				int max = (int)value3;
				dmg = Random.Range(min, max + 1);
				
				bool isWeak = whoIsHit.WeakToFire();
				// Weak targets take 1.5x damage, truncated: 7 becomes 10.
				if(isWeak) {
					dmg = (int)((float)dmg * 1.5f);
				}
				
				EffectsManager.Instance.AddDamageText(textPosition, dmg, false, false, false, EffectsManager.DamageTextElements.Fire, isWeak);
				
			}
			else {
				// A passed roll blocked by the 1.5 s cooldown still counts as a miss, so the pity
				// counter keeps growing.
				consecutiveMisses++;
			}
		}
		else {
			consecutiveMisses++;
		}
		
		return dmg;
	}
}

public class RuneOfIce : ArtifactBehaviour 
{
	public static bool EnabledAbility = false; //set to default
	private static int consecutiveMisses;
	private static float lastActivationTime = -1f;
	
	private static float value1;
	private static float value2;
	private static float value3;
	
	public override void EnableArtifactBehaviour ()
	{
		EnabledAbility = true;
		value1 = m_pArtifact.GetValue1 ();
		value2 = m_pArtifact.GetValue2 ();
		value3 = m_pArtifact.GetValue3 ();
		
		WorldGame.Instance.Player.ArtifactsGfxManager.EnableSwordRune (Artifact.ArtifactTypes.RuneOfIce);
		
		lastActivationTime = TimeManager.time;
	}
	
	public override void DisableArtifactBehaviour ()
	{
		EnabledAbility = false; //set to default
		if( WorldGame.Instance.Player.ArtifactsGfxManager != null )
		{
			WorldGame.Instance.Player.ArtifactsGfxManager.DisableSwordRune (ArtifactsGfxManager.SwordRuneType.IceSword);
		}
	}
	
	/// <summary>
	/// Same flow as RuneOfFire.CheckActivation, with ice effects. Here the pity threshold is drawn
	/// from 12 to 19, so 20 straight misses always pass, and the cooldown is 1.75 s.
	/// </summary>
	public static int CheckActivation(Character whoIsHit, int powerChargeLevel, Vector3 textPosition)
	{
		if( !EnabledAbility ) {
			return 0;
		}
		
		float now = TimeManager.Instance.MasterSource.TotalTime;
		
		int dmg = 0;
		float val = value1;
		
		//adjust probability based on powerChargeLevel
		float powerChargeMultiplier = 1.0f;
		switch(powerChargeLevel) {
		
		case -1:
			powerChargeMultiplier = 1.0f;
			break;
		case 0:
			powerChargeMultiplier = 1.2f;
			break;
		case 1:
			powerChargeMultiplier = 2.25f;
			break;
		case 2:
			powerChargeMultiplier = 3.25f;
			break;
		case 3:
			powerChargeMultiplier = 5.25f;
			break;
		}
		
		val *= powerChargeMultiplier;
		
		float probability = Random.Range(0f, 100f);
		Debug.Log("check: " + probability + "to enable: " + val + " cons: " + consecutiveMisses);
		
		if(probability <= val || consecutiveMisses > Random.Range(12, 20)) {
			//check if we are cool
			if(now - lastActivationTime > 1.75f) {
				Debug.Log("Ice " + whoIsHit.id + "prob " + probability);
		
				consecutiveMisses = 0;
				lastActivationTime = now;
				
				//spawn fx
				BeastEffects be = whoIsHit.gameObject.GetComponent<BeastEffects>();
				Vector3 runeFxOffset = whoIsHit.GetRuneFxOffset();
				Vector3 posnOffset = be.beastTr.position + be.beastTr.TransformDirection(runeFxOffset);
				EffectsManager.Instance.AddIceRuneHitFx (posnOffset);
				
				GameAudioManager.Instance.PlaySoundDelayed ("ice_explosion", 1.0f, 0.05f);
				
				int min = (int)value2;
				int max = (int)value3;
				dmg = Random.Range(min, max + 1);
				
				bool isWeak = whoIsHit.WeakToIce();
				if(isWeak) {
					Debug.Log("TODO: WEAK NOTIFICATION");
					// Ice-weak targets get the same truncated 1.5x bonus.
					dmg = (int)((float)dmg * 1.5f);
				}
				
				EffectsManager.Instance.AddDamageText(textPosition, dmg, false, false, false, EffectsManager.DamageTextElements.Ice, isWeak);
			}
			else {
				consecutiveMisses++;
			}
		}
		else {
			consecutiveMisses++;
		}
		
		return dmg;
	}
}

public class RuneOfLeech : ArtifactBehaviour 
{
	public static bool EnabledAbility = false; //set to default
	private static int consecutiveMisses;
	private static float lastActivationTime = -1f;
	
	private static float value1;
	private static float value2;
	private static float value3;
	
	public override void EnableArtifactBehaviour ()
	{
		EnabledAbility = true;
		value1 = m_pArtifact.GetValue1 ();
		value2 = m_pArtifact.GetValue2 ();
		value3 = m_pArtifact.GetValue3 ();
		
		WorldGame.Instance.Player.ArtifactsGfxManager.EnableSwordRune (Artifact.ArtifactTypes.RuneOfLeech);
		
		lastActivationTime = TimeManager.time;
	}
	
	public override void DisableArtifactBehaviour ()
	{
		EnabledAbility = false; //set to default
		if( WorldGame.Instance.Player.ArtifactsGfxManager != null )
		{
			WorldGame.Instance.Player.ArtifactsGfxManager.DisableSwordRune (ArtifactsGfxManager.SwordRuneType.LeechSword);
		}
	}
	
	/// <summary>
	/// Uses the same roll, charge scaling and pity threshold (12 to 19) as the other elemental
	/// runes, with a 2 s cooldown. On a trigger it heals the player by value2 to value3 inclusive
	/// through an OnHeal message. It always returns 0, so it adds no damage.
	/// </summary>
	public static int CheckActivation(Character whoIsHit, int powerChargeLevel)
	{
		if( !EnabledAbility ) {
			return 0;
		}
		
		float now = TimeManager.Instance.MasterSource.TotalTime;
		
		float val = value1;
		
		//adjust probability based on powerChargeLevel
		float powerChargeMultiplier = 1.0f;
		switch(powerChargeLevel) {
		
		case -1:
			powerChargeMultiplier = 1.0f;
			break;
		case 0:
			powerChargeMultiplier = 1.2f;
			break;
		case 1:
			powerChargeMultiplier = 2.25f;
			break;
		case 2:
			powerChargeMultiplier = 3.25f;
			break;
		case 3:
			powerChargeMultiplier = 5.25f;
			break;
		}
		
		val *= powerChargeMultiplier;
		
		float probability = Random.Range(0f, 100f);
		if(probability <= val || consecutiveMisses > Random.Range(12, 20)) {
			//check if we are cool
			if(now - lastActivationTime > 2.0f) {
		
				consecutiveMisses = 0;
				lastActivationTime = now;
				
				//spawn fx
				BeastEffects be = whoIsHit.gameObject.GetComponent<BeastEffects>();
				
				Vector3 runeFxOffset = whoIsHit.GetRuneFxOffset();
				
				Vector3 posnOffset = be.beastTr.position + be.beastTr.TransformDirection(runeFxOffset);;
				EffectsManager.Instance.AddLeechRuneHitFx (posnOffset);
				
				GameAudioManager.Instance.PlaySound ("leech_explosion" , 0.7f);
				
				int min = (int)value2;
				int max = (int)value3;
				int heal = Random.Range(min, max + 1);
				
				WorldGame.Instance.PlayerChar.SendMessage ("OnHeal", heal);
				
			}
			else {
				consecutiveMisses++;
			}
		}
		else {
			consecutiveMisses++;
		}
		
		return 0;
	}
}

//RUNA FORTUNY PRZEDSIĘBIORCY
public class RuneOfRiches : ArtifactBehaviour 
{
	public override void EnableArtifactBehaviour ()
	{
	}
	public override void DisableArtifactBehaviour ()
	{
	}
}


public class RuneOfTheFencer : ArtifactBehaviour 
{
	public static bool EnabledAbility = false; //set to default
	private static int value1;
	
	public override void EnableArtifactBehaviour ()
	{
		EnabledAbility = true;
		value1 = m_pArtifact.GetValue1 ();
		WorldGame.Instance.Player.ArtifactsGfxManager.EnableSwordRune (Artifact.ArtifactTypes.RuneOfTheFencer);
	}
	
	public override void DisableArtifactBehaviour ()
	{
		EnabledAbility = false; //set to default
		if( WorldGame.Instance.Player.ArtifactsGfxManager != null )
		{
			WorldGame.Instance.Player.ArtifactsGfxManager.DisableSwordRune (ArtifactsGfxManager.SwordRuneType.FencerSword);
		}

	}
	
	/// <summary>
	/// Deterministic, with no roll or cooldown: returns value1 times the charge multiplier (1, 2,
	/// 5, 8, 13 for levels -1 to 3, and 1 for any other level). Example: value1 3 at level 2 gives
	/// 24.
	/// </summary>
	public static int CheckActivation(Character whoIsHit, int powerChargeLevel)
	{
		if( !EnabledAbility ) {
			return 0;
		}
		
		int dmg = 0;
		int val = value1;
		
		int powerChargeMultiplier = 1;
		switch(powerChargeLevel) {
		
		case -1:
			powerChargeMultiplier = 1;
			break;
		case 0:
			powerChargeMultiplier = 2;
			break;
		case 1:
			powerChargeMultiplier = 5;
			break;
		case 2:
			powerChargeMultiplier = 8;
			break;
		case 3:
			powerChargeMultiplier = 13;
			break;
		}
		
		dmg = val * powerChargeMultiplier;
		Debug.Log("extra damage" + dmg);
		
		return dmg;
	}
}

public class RuneOfTheFighter : ArtifactBehaviour 
{
	public static bool EnabledAbility = false; //set to default
	private static int value1;
	
	public override void EnableArtifactBehaviour ()
	{
		EnabledAbility = true;
		value1 = m_pArtifact.GetValue1 ();
		WorldGame.Instance.Player.ArtifactsGfxManager.EnableSwordRune (Artifact.ArtifactTypes.RuneOfTheFighter);
	}
	
	public override void DisableArtifactBehaviour ()
	{
		EnabledAbility = false; //set to default
		if( WorldGame.Instance.Player.ArtifactsGfxManager != null )
		{
			WorldGame.Instance.Player.ArtifactsGfxManager.DisableSwordRune (ArtifactsGfxManager.SwordRuneType.FighterSword);
		}
	}
	
	/// <summary>
	/// Same formula as RuneOfTheFencer.CheckActivation, but it reads this class's own static value1
	/// set by its Enable.
	/// </summary>
	public static int CheckActivation(Character whoIsHit, int powerChargeLevel)
	{
		if( !EnabledAbility ) {
			return 0;
		}
		
		int dmg = 0;
		int val = value1;
		
		int powerChargeMultiplier = 1;
		switch(powerChargeLevel) {
		
		case -1:
			powerChargeMultiplier = 1;
			break;
		case 0:
			powerChargeMultiplier = 2;
			break;
		case 1:
			powerChargeMultiplier = 5;
			break;
		case 2:
			powerChargeMultiplier = 8;
			break;
		case 3:
			powerChargeMultiplier = 13;
			break;
		}
		
		dmg = val * powerChargeMultiplier;
		Debug.Log("extra damage" + dmg);
		
		return dmg;
	}
}
