/*
 * Heals wounded living heroes by the charm's current Value1 at fixed intervals during a battle.
 * All state is static, so Enable and Disable on an instance set the flag, amount and timer that
 * the static Update reads. Update must be called repeatedly from elsewhere.
 */
using System.Collections.Generic;
using UnityEngine;

public class AmuletOfRestoration : ArtifactBehaviour 
{
	public static bool  EnabledRestoration = false;
	public static float value1 = 0;
	
	public override void EnableArtifactBehaviour() 
	{ 
		EnabledRestoration = true; 
		// Resetting the timer to -1 makes the next in-battle Update restart the interval.
		lastRestorationTime = -1.0f;
		value1 = m_pArtifact.GetValue1();
	}
	
	public override void DisableArtifactBehaviour() 
	{ 
		EnabledRestoration = false; 
	}
	
	
	static float lastRestorationTime = -1;
	
	public static void Update()
	{
		if(EnabledRestoration == false) return;
		
		if(value1 == 0) return;
		
		float TIME_BETWEEN_RESTORATION = ArtifactsManager.Instance.RestorationTime;
		
		// remove this line if restoration should start as soon as player equips the artifact
		if(WorldBattle.Instance == null || WorldBattle.Instance.ENDBATTLE == true)
		{
			lastRestorationTime = -1.0f;
			return;
		}

		// The interval starts at the first Update inside an active battle, so the first heal comes
		// one full interval later.
		if(lastRestorationTime == -1)
			lastRestorationTime = Time.realtimeSinceStartup;

		if(Time.realtimeSinceStartup - lastRestorationTime <  TIME_BETWEEN_RESTORATION)
			return;
		
		foreach(KeyValuePair<Transform, Human> kHeroPair in WorldBattle.Instance.HeroController)
		{
			if(kHeroPair.Value != null)
			{
				if(kHeroPair.Value.HealthNow < kHeroPair.Value.HealthMax && kHeroPair.Value.IsDead() == false)
				{
					// The text is shown for any wounded living Human, but only EntityHero
					// instances are actually healed.
					HUDText.NegativeText( kHeroPair.Value.myMotion.MainCharacter.ThisTransform, (int)value1 );
					
					if(kHeroPair.Value is EntityHero)
					{
						((EntityHero)kHeroPair.Value).HealDamage((int)value1);	
					}

					
				}
			}
		}
		
		lastRestorationTime = Time.realtimeSinceStartup;
	}
}
