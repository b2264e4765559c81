/*
 * Helpers on GameObjects and hierarchies. The searches walk the whole hierarchy under an object,
 * inactive children included. SavePersistentStatus stores whether an object is active, under a
 * key made of the world (the level name before any "_") and the object's path in the hierarchy
 * (each step with its index among its siblings, so objects of the same name stay apart), and
 * LoadPersistentStatus sets the object active or inactive as stored; an object never saved is left
 * as it is. Prewarm switches an inactive object on and off again so that its scripts wake up.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class GameUtils
{
	public static T FindComponentInChildren<T>(GameObject kObject) where T : Component
	{
		T[] kFound = kObject.GetComponentsInChildren<T>(true);
		return kFound.Length > 0 ? kFound[0] : null;
	}

	public static void GetAllComponents<T>(Transform kRoot, ref List<T> kList) where T : Component
	{
		kList.AddRange(kRoot.GetComponents<T>());
		foreach (Transform kChild in kRoot)
		{
			GetAllComponents<T>(kChild, ref kList);
		}
	}

	public static Transform FindChildRecursive(Transform kRoot, string strName)
	{
		foreach (Transform kChild in kRoot)
		{
			if (kChild.name == strName)
			{
				return kChild;
			}
			Transform kFound = FindChildRecursive(kChild, strName);
			if (kFound != null)
			{
				return kFound;
			}
		}
		return null;
	}

	public static void Prewarm(GameObject kObject)
	{
		if (!kObject.activeSelf)
		{
			kObject.SetActive(true);
			kObject.SetActive(false);
		}
	}

	public static void Shuffle<T>(T[] aItems)
	{
		for (int i = aItems.Length - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T kTemp = aItems[i];
			aItems[i] = aItems[j];
			aItems[j] = kTemp;
		}
	}

	public static void PrintProperties<T>(T kObject)
	{
		string strText = typeof(T).ToString() + ":";
		foreach (PropertyInfo kProperty in typeof(T).GetProperties())
		{
			strText += " " + kProperty.Name + "=" + kProperty.GetValue(kObject, null);
		}
		Debug.Log(strText);
	}

	public static void SavePersistentStatus(GameObject kObject)
	{
		PlayerPrefs.SetInt(PersistentKey(kObject), kObject.activeSelf ? 1 : 0);
	}

	public static void LoadPersistentStatus(GameObject kObject)
	{
		int iStatus = PlayerPrefs.GetInt(PersistentKey(kObject), -1);
		if (iStatus >= 0)
		{
			kObject.SetActive(iStatus == 1);
		}
	}

	static string PersistentKey(GameObject kObject)
	{
		string strPath = "";
		for (Transform kStep = kObject.transform; kStep != null; kStep = kStep.parent)
		{
			int iIndex = 0;
			if (kStep.parent != null)
			{
				while (kStep.parent.GetChild(iIndex) != kStep)
				{
					iIndex++;
				}
			}
			strPath = "/" + kStep.name + "#" + iIndex + strPath;
		}
		return Application.loadedLevelName.Split('_')[0] + "_Persistent" + strPath;
	}
}
