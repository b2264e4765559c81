/*
 * Declaration only, for AmuletOfRestoration.Update (dead code, nothing calls it): the battle
 * singleton of a framework this game does not use. Nothing in this game creates a WorldBattle, so
 * Instance stays null.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldBattle
{
	public static WorldBattle Instance;

	public bool ENDBATTLE;
	public Dictionary<Transform, Human> HeroController = new Dictionary<Transform, Human>();
}
