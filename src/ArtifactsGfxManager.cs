/*
 * Sits on the player and shows the equipped artifacts on the hero's gear: the glow of the rune on
 * the sword (one object per rune, in SwordRuneType order) and the emblem on the shield (one object
 * per emblem, named after its artifact type). Only one sword rune and one shield emblem show at a
 * time. It also shows the blessing boosters' effects on armour, shield and sword during a battle.
 */
using UnityEngine;

public class ArtifactsGfxManager : MonoBehaviour
{
	public enum SwordRuneType
	{
		FireSword,
		IceSword,
		LeechSword,
		FencerSword,
		FighterSword
	}

	public GameObject[] SwordRunes = new GameObject[0];
	public GameObject[] ShieldEmblems = new GameObject[0];

	public GameObject ArmorBoosterGfx;
	public GameObject ShieldBoosterGfx;
	public GameObject SwordBoosterGfx;

	public void EnableSwordRune(Artifact.ArtifactTypes eRune)
	{
		SwordRuneType eType;
		switch (eRune)
		{
		case Artifact.ArtifactTypes.RuneOfFire:
			eType = SwordRuneType.FireSword;
			break;
		case Artifact.ArtifactTypes.RuneOfIce:
			eType = SwordRuneType.IceSword;
			break;
		case Artifact.ArtifactTypes.RuneOfLeech:
			eType = SwordRuneType.LeechSword;
			break;
		case Artifact.ArtifactTypes.RuneOfTheFencer:
			eType = SwordRuneType.FencerSword;
			break;
		case Artifact.ArtifactTypes.RuneOfTheFighter:
			eType = SwordRuneType.FighterSword;
			break;
		default:
			return;
		}
		for (int i = 0; i < SwordRunes.Length; i++)
		{
			SetShown(SwordRunes[i], i == (int)eType);
		}
	}

	public void DisableSwordRune(SwordRuneType eType)
	{
		if ((int)eType < SwordRunes.Length)
		{
			SetShown(SwordRunes[(int)eType], false);
		}
	}

	public void EnableShieldEmblem(Artifact.ArtifactTypes eEmblem)
	{
		string strName = eEmblem.ToString();
		for (int i = 0; i < ShieldEmblems.Length; i++)
		{
			if (ShieldEmblems[i] != null)
			{
				SetShown(ShieldEmblems[i], ShieldEmblems[i].name == strName);
			}
		}
	}

	public void DisableShieldEmblem()
	{
		for (int i = 0; i < ShieldEmblems.Length; i++)
		{
			SetShown(ShieldEmblems[i], false);
		}
	}

	private void SetShown(GameObject pGfx, bool bShown)
	{
		if (pGfx != null)
		{
			pGfx.SetActive(bShown);
		}
	}

	void OnActivateArmorBoosterGfx(bool bActive)
	{
		SetShown(ArmorBoosterGfx, bActive);
	}

	void OnActivateShieldBoosterGfx(bool bActive)
	{
		SetShown(ShieldBoosterGfx, bActive);
	}

	void OnActivateSwordBoosterGfx(bool bActive)
	{
		SetShown(SwordBoosterGfx, bActive);
	}

	void OnDeactivateAllBoostersGfx()
	{
		SetShown(ArmorBoosterGfx, false);
		SetShown(ShieldBoosterGfx, false);
		SetShown(SwordBoosterGfx, false);
	}
}
