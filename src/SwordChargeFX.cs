/*
 * Manages three sword-charge effects. They are attached to SwordController one frame after start,
 * and each level method turns on its own effect with a sound. DisableSwordChargeFX turns all three
 * off. The level methods never turn other levels off, so several can be active until
 * DisableSwordChargeFX runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwordChargeFX : MonoBehaviour
{
	public Transform SwordController;
    public GameObject FX_PowerAttackLv1;
    public GameObject FX_PowerAttackLv2;
    public GameObject FX_PowerAttackLv3;
	
	// Use this for initialization
	void Start ()
	{
		StartCoroutine(InitFx());
	}
	
	IEnumerator InitFx()
	{
		// Setup waits until the end of the first frame before turning the effects off and
		// reparenting them.
		yield return new WaitForEndOfFrame();
		
		DisableSwordChargeFX();
		FX_PowerAttackLv1.transform.parent = SwordController;
		FX_PowerAttackLv2.transform.parent = SwordController;
		FX_PowerAttackLv3.transform.parent = SwordController;
		// The offset is 0.3 along the Lv1 effect's world up axis, and it is used as the local
		// position of all three effects.
		Vector3 kPos = FX_PowerAttackLv1.transform.up * 0.3f;
		
		FX_PowerAttackLv1.transform.localPosition = kPos;
		FX_PowerAttackLv2.transform.localPosition = kPos;
		FX_PowerAttackLv3.transform.localPosition = kPos;
	}

	void SwordChargeLv1()
	{
		// Plays the first-level sound at volume 0.6.
		GameAudioManager.Instance.PlaySound("special_1",0.6f);
		FX_PowerAttackLv1.SetActive(true);
	}

	void SwordChargeLv2()
	{
		GameAudioManager.Instance.PlaySound("special_2",0.6f);
		FX_PowerAttackLv2.SetActive(true);
	}

	void SwordChargeLv3()
	{
		GameAudioManager.Instance.PlaySound("special_3",0.6f);
		FX_PowerAttackLv3.SetActive(true);
	}

	void DisableSwordChargeFX()
	{
		FX_PowerAttackLv1.SetActive(false);
		FX_PowerAttackLv2.SetActive(false);
		FX_PowerAttackLv3.SetActive(false);
	}
}
