/*
 * Holds references to particle prefabs and exposes the most recently awakened component through
 * the static Instance. At Start it passes six of them to Effects.Precache; BottleMapParticles and
 * the two pirate bombs are not precached here.
 */
using UnityEngine;

public class SepronEffects : MonoBehaviour {

	public static SepronEffects Instance = null;

	public GameObject GenericDistanceEffect;
	
	public GameObject GenericItemParticles;
	public GameObject FlowerPurpleParticles;
	public GameObject TropicalPlantParticles;

	public GameObject GoldBagParticles;
	
	public GameObject CrabEggParticles;
	
	public GameObject BottleMapParticles;
	
	public GameObject leftPirateBomb;
	public GameObject rightPirateBomb;

	// Use this for initialization
	void Awake () {
		Instance = this;		
	}


	void Start () {		

		
		Effects.Precache( GenericItemParticles );
		Effects.Precache( GoldBagParticles );
		Effects.Precache( FlowerPurpleParticles );
		Effects.Precache( GenericDistanceEffect );
		Effects.Precache( TropicalPlantParticles );
		Effects.Precache( CrabEggParticles );
	}
}
