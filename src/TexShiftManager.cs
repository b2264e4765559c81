/*
 * Scrolls the textures of shared water materials (river, foam): every frame each registered
 * material's texture offset moves along its direction at its speed, in game time. ChangeMaterial
 * sets a material's speed and direction, as fishing does when it slows the water down or speeds it
 * back up; with bAddIfMissing a material not registered yet starts scrolling.
 */
using System.Collections.Generic;
using UnityEngine;

public class TexShiftManager : MonoBehaviour
{
	[System.Serializable]
	public class TexShift
	{
		public Material material;
		public float speed;
		public Vector2 direction;
	}

	public static TexShiftManager Instance = null;

	public List<TexShift> Shifts = new List<TexShift>();

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void ChangeMaterial(Material pMaterial, float fSpeed, Vector2 kDirection, bool bAddIfMissing)
	{
		for (int i = 0; i < Shifts.Count; i++)
		{
			if (Shifts[i].material == pMaterial)
			{
				Shifts[i].speed = fSpeed;
				Shifts[i].direction = kDirection;
				return;
			}
		}
		if (bAddIfMissing)
		{
			TexShift kShift = new TexShift();
			kShift.material = pMaterial;
			kShift.speed = fSpeed;
			kShift.direction = kDirection;
			Shifts.Add(kShift);
		}
	}

	void Update()
	{
		float fDelta = TimeManager.deltaTime;
		for (int i = 0; i < Shifts.Count; i++)
		{
			TexShift kShift = Shifts[i];
			if (kShift.material != null)
			{
				kShift.material.mainTextureOffset += new Vector2(kShift.direction.x * kShift.speed * fDelta, kShift.direction.y * kShift.speed * fDelta);
			}
		}
	}
}
