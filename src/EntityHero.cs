/*
 * Declaration only, for AmuletOfRestoration.Update (dead code): a hero of the unused battle
 * framework, healed up to its maximum health.
 */
public class EntityHero : Human
{
	public void HealDamage(int amount)
	{
		HealthNow = System.Math.Min(HealthNow + amount, HealthMax);
	}
}
