/*
 * Marks a collectable's map icon as one the Master Cartographer helper reveals. Each icon
 * registers with GameManager.MasterCartIcons on Start. RefreshMasterCartographerIcons shows the
 * KGFMapIcon beside every registered icon while the player owns the helper, and hides it otherwise;
 * icons destroyed since (a collected item drops its icon) are forgotten.
 */
using System.Collections.Generic;
using UnityEngine;

public class MasterCartographerIcon : MonoBehaviour
{
	void Start()
	{
		if (GameManager.Instance == null)
		{
			return;
		}
		if (!GameManager.Instance.MasterCartIcons.Contains(this))
		{
			GameManager.Instance.MasterCartIcons.Add(this);
		}
		Refresh();
	}

	void OnDestroy()
	{
		if (GameManager.Instance != null)
		{
			GameManager.Instance.MasterCartIcons.Remove(this);
		}
	}

	private void Refresh()
	{
		KGFMapIcon pIcon = GetComponent<KGFMapIcon>();
		if (pIcon != null)
		{
			pIcon.SetVisibility(GameData.HasCartographer);
		}
	}

	public static void RefreshMasterCartographerIcons()
	{
		if (GameManager.Instance == null)
		{
			return;
		}
		List<MasterCartographerIcon> kIcons = GameManager.Instance.MasterCartIcons;
		for (int i = kIcons.Count - 1; i >= 0; i--)
		{
			if (kIcons[i] == null)
			{
				kIcons.RemoveAt(i);
			}
			else
			{
				kIcons[i].Refresh();
			}
		}
	}
}
