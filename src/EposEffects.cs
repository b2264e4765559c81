/*
 * The Epos world's effect prefabs, the counterpart of SepronEffects: Elenna's arrows and the flash
 * when one is fired, the explosive arrow's blast, and the puffs an arrow raises on rock, grass,
 * wood, dirt or anything else. Start puts one instance of each pooled effect in the Effects cache.
 */
using UnityEngine;

public class EposEffects : MonoBehaviour
{
	public static EposEffects Instance = null;

	public GameObject Arrow;
	public GameObject ExplosiveArrow;
	public GameObject ArrowEffect;
	public GameObject ExplosiveArrowEffect;

	public GameObject RockPuff;
	public GameObject GrassPuff;
	public GameObject WoodPuff;
	public GameObject DirtPuff;
	public GameObject GenericPuff;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		Effects.Precache(ArrowEffect);
		Effects.Precache(RockPuff);
		Effects.Precache(GrassPuff);
		Effects.Precache(WoodPuff);
		Effects.Precache(DirtPuff);
		Effects.Precache(GenericPuff);
	}
}
