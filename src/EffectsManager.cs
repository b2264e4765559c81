/*
 * Spawns the game's cosmetic effects from prefab slots set on the component, through the Effects
 * pool: coins, gems and potions that pop out of a collected item (each instance with a Coin flies
 * up and falls), puffs, splashes, lights and rune hits, floating texts (their TextMesh gets the
 * text), the level-up effect on the player, the critical-hit flash in front of the camera, and
 * camera shakes through CameraManager. OnInitBattle readies the fight effects before the first hit.
 */
using UnityEngine;

public class EffectsManager : MonoBehaviour
{
	public enum DamageTextElements
	{
		Fire,
		Ice
	}

	public static EffectsManager Instance = null;

	private const float COIN_LIFE = 2.0f;
	private const float EFFECT_LIFE = 2.0f;
	private const float TEXT_LIFE = 1.5f;
	private const float MOLD_LIFE = 10.0f;
	private const float LEVEL_UP_LIFE = 3.0f;
	private const float FLASH_LIFE = 0.2f;
	private const float FLASH_DISTANCE = 0.5f;
	private const float CRITICAL_TEXT_SCALE = 1.5f;
	private const float WEAK_TEXT_SCALE = 0.7f;

	public GameObject CoinPrefab;
	public GameObject GemCoinPrefab;
	public GameObject PotionCoinPrefab;
	public GameObject ItemCoinCommonPrefab;

	public GameObject CollectEffect;
	public GameObject CritterTapEffect;
	public GameObject PuffEffect;
	public GameObject MoldEffect;
	public GameObject LightPofEffect;
	public GameObject ExplosionBigEffect;
	public GameObject WaterSplashEffect;
	public GameObject WaterSplashLittleEffect;
	public GameObject LevelUpEffect;
	public GameObject FireRuneHitFx;
	public GameObject IceRuneHitFx;
	public GameObject LeechRuneHitFx;
	public GameObject CriticalFlash;
	public GameObject ShieldDamageEffect;

	public GameObject CollectText;
	public GameObject CurseText;
	public GameObject ExperienceText;
	public GameObject FadeLittleText;
	public GameObject DamageText;
	public GameObject DamageTextFire;
	public GameObject DamageTextIce;

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	private void OnInitBattle(BattleData pBattleData)
	{
		Effects.Precache(CriticalFlash);
		Effects.Precache(ShieldDamageEffect);
		Effects.Precache(DamageText);
		Effects.Precache(DamageTextFire);
		Effects.Precache(DamageTextIce);
		Effects.Precache(FireRuneHitFx);
		Effects.Precache(IceRuneHitFx);
		Effects.Precache(LeechRuneHitFx);
	}

	// ---- pickups ----

	private void AddCoins(GameObject pPrefab, Vector3 kPos, int iCount, float fLateralOffset)
	{
		for (int i = 0; i < iCount; i++)
		{
			GameObject pCoin = Effects.AddCachedEffect(kPos, pPrefab, COIN_LIFE);
			Coin pFlight = pCoin.GetComponent<Coin>();
			if (pFlight != null)
			{
				pFlight.SetPosToReach(fLateralOffset);
			}
		}
	}

	public void AddCoin(Vector3 kPos, int iCount, float fLateralOffset = 0.3f)
	{
		AddCoins(CoinPrefab, kPos, iCount, fLateralOffset);
	}

	public void AddGemCoin(Vector3 kPos, int iCount, float fLateralOffset = 0.3f)
	{
		AddCoins(GemCoinPrefab, kPos, iCount, fLateralOffset);
	}

	public void AddPotionCoin(Vector3 kPos, int iCount, float fLateralOffset = 0.3f)
	{
		AddCoins(PotionCoinPrefab, kPos, iCount, fLateralOffset);
	}

	public void AddItemCoinCommon(Vector3 kPos, int iCount, float fLateralOffset = 0.3f)
	{
		AddCoins(ItemCoinCommonPrefab, kPos, iCount, fLateralOffset);
	}

	// ---- effects ----

	public void AddCollectEffect(Vector3 kPos)
	{
		Effects.AddCachedEffect(kPos, CollectEffect, EFFECT_LIFE, true);
	}

	public void AddCritterTap(Vector3 kPos)
	{
		Effects.AddCachedEffect(kPos, CritterTapEffect, EFFECT_LIFE, true);
	}

	public void AddPuff(Vector3 kPos)
	{
		Effects.AddCachedEffect(kPos, PuffEffect, EFFECT_LIFE, true);
	}

	public void AddMold(Vector3 kPos)
	{
		Effects.AddCachedEffect(kPos, MoldEffect, MOLD_LIFE, true);
	}

	public void AddLightPofEffect(Vector3 kPos)
	{
		Effects.AddCachedEffect(kPos, LightPofEffect, EFFECT_LIFE, true);
	}

	public void AddExplosionBig(Vector3 kPos)
	{
		Effects.AddCachedEffect(kPos, ExplosionBigEffect, EFFECT_LIFE, true);
	}

	public GameObject AddWaterSplash(Vector3 kPos)
	{
		return Effects.AddCachedEffect(kPos, WaterSplashEffect, EFFECT_LIFE, true);
	}

	public void AddWaterSplashLittle(Vector3 kPos)
	{
		Effects.AddCachedEffect(kPos, WaterSplashLittleEffect, EFFECT_LIFE, true);
	}

	public void AddFireRuneHitFx(Vector3 kPos)
	{
		Effects.AddCachedEffect(kPos, FireRuneHitFx, EFFECT_LIFE, true);
	}

	public void AddIceRuneHitFx(Vector3 kPos)
	{
		Effects.AddCachedEffect(kPos, IceRuneHitFx, EFFECT_LIFE, true);
	}

	public void AddLeechRuneHitFx(Vector3 kPos)
	{
		Effects.AddCachedEffect(kPos, LeechRuneHitFx, EFFECT_LIFE, true);
	}

	/// <summary>
	/// The level-up effect follows the player while it plays.
	/// </summary>
	public void AddLevelUpEffect()
	{
		Transform pPlayer = WorldGame.Instance.Player.transform;
		GameObject pEffect = Effects.AddCachedEffect(pPlayer.position, LevelUpEffect, LEVEL_UP_LIFE, true);
		pEffect.transform.parent = pPlayer;
	}

	/// <summary>
	/// A short flash just in front of the main camera.
	/// </summary>
	public void OnCriticalFlash()
	{
		Camera pCam = Camera.main;
		if (pCam == null)
		{
			return;
		}
		GameObject pFlash = Effects.AddCachedEffect(pCam.transform.position + pCam.transform.forward * FLASH_DISTANCE, CriticalFlash, FLASH_LIFE);
		pFlash.transform.rotation = pCam.transform.rotation;
	}

	/// <summary>
	/// A hit on the character's shield. An absorbed hit shows only the effect, otherwise the
	/// damage taken by the shield is shown above it.
	/// </summary>
	public void OnShieldDamage(Character pChar, int iDamage, bool bAbsorbed)
	{
		Vector3 kPos = pChar.transform.position + Vector3.up;
		Effects.AddCachedEffect(kPos, ShieldDamageEffect, EFFECT_LIFE, true);
		if (!bAbsorbed && iDamage > 0)
		{
			AddText(kPos, DamageText, iDamage.ToString());
		}
	}

	public void ShakeEffect(CameraManager.ShakeTypes eType, float fIntensity, float fDuration, float fSmoothStart = 0.0f, float fSmoothEnd = 0.0f)
	{
		if (CameraManager.Instance != null)
		{
			CameraManager.Instance.StartShake(eType, fIntensity, fDuration, fSmoothStart, fSmoothEnd, true, true);
		}
	}

	// ---- texts ----

	private GameObject AddText(Vector3 kPos, GameObject pPrefab, string strText)
	{
		GameObject pText = Effects.AddCachedEffect(kPos, pPrefab, TEXT_LIFE, true);
		TextMesh pMesh = pText.GetComponentInChildren<TextMesh>();
		if (pMesh != null)
		{
			pMesh.text = strText;
		}
		return pText;
	}

	public void AddCollectText(Vector3 kPos, string strText)
	{
		AddText(kPos, CollectText, strText);
	}

	public void AddCurseText(Vector3 kPos, string strText)
	{
		AddText(kPos, CurseText, strText);
	}

	public void AddExperienceText(Vector3 kPos, string strText)
	{
		AddText(kPos, ExperienceText, strText);
	}

	public void AddFadeLittleText(Vector3 kPos, string strText, Vector3 kSize)
	{
		AddText(kPos, FadeLittleText, strText).transform.localScale = kSize;
	}

	/// <summary>
	/// Damage number in the element's colour (its own prefab); a critical hit shows bigger, a hit
	/// on a weak spot smaller, and healing shows with a plus sign.
	/// </summary>
	public void AddDamageText(Vector3 kPos, int iDamage, bool bCritical, bool bHeal, bool bOnPlayer, DamageTextElements eElement, bool bWeak)
	{
		GameObject pPrefab = (eElement == DamageTextElements.Ice) ? DamageTextIce : DamageTextFire;
		GameObject pText = AddText(kPos, pPrefab, (bHeal ? "+" : string.Empty) + iDamage);
		float fScale = 1.0f;
		if (bCritical)
		{
			fScale = CRITICAL_TEXT_SCALE;
		}
		else if (bWeak)
		{
			fScale = WEAK_TEXT_SCALE;
		}
		pText.transform.localScale = Vector3.one * fScale;
	}
}
