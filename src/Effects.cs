/*
 * Pool for short-lived effect objects. AddCachedEffect places an instance of a prefab at a position
 * and keeps it active for a given number of seconds; after that it is switched off and waits under
 * EffectsPlaceholder for the next request of the same prefab. A caller may also switch an instance
 * off itself, which hands it back early. Precache makes an instance up front so the first request
 * does not have to create one. An empty prefab slot gets a blank object, so an effect with no
 * visuals still has something to place.
 */
using System.Collections.Generic;
using UnityEngine;

public class Effects : MonoBehaviour
{
	public static Effects Instance = null;

	// Parent of the pooled instances; it goes away with the scene.
	public Transform EffectsPlaceholder;

	private class CachedEffect
	{
		public GameObject Prefab;
		public GameObject Obj;
		public float EndTime;
	}

	private List<CachedEffect> m_kCache = new List<CachedEffect>();
	private GameObject m_pBlankPrefab;

	private void Awake()
	{
		Instance = this;
		if (EffectsPlaceholder == null)
		{
			EffectsPlaceholder = new GameObject("EffectsPlaceholder").transform;
			EffectsPlaceholder.parent = transform;
		}
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	private static Effects Get()
	{
		if (Instance == null)
		{
			new GameObject("Effects").AddComponent<Effects>();
		}
		return Instance;
	}

	/// <summary>
	/// Places an instance of pPrefab at kPos, active for fLife seconds. With bRestart its particle
	/// systems are cleared and played again, so a reused instance starts from the beginning.
	/// </summary>
	public static GameObject AddCachedEffect(Vector3 kPos, GameObject pPrefab, float fLife, bool bRestart = false)
	{
		Effects pEffects = Get();
		CachedEffect kEffect = pEffects.GetFree(pPrefab);
		GameObject pObj = kEffect.Obj;
		pObj.transform.parent = pEffects.EffectsPlaceholder;
		pObj.transform.position = kPos;
		pObj.transform.rotation = kEffect.Prefab.transform.rotation;
		pObj.transform.localScale = kEffect.Prefab.transform.localScale;
		kEffect.EndTime = Time.time + fLife;
		pObj.SetActive(true);
		if (bRestart)
		{
			ParticleSystem[] aSystems = pObj.GetComponentsInChildren<ParticleSystem>();
			for (int i = 0; i < aSystems.Length; i++)
			{
				aSystems[i].Clear();
				aSystems[i].Play();
			}
		}
		return pObj;
	}

	public static void Precache(GameObject pPrefab)
	{
		Effects pEffects = Get();
		CachedEffect kEffect = pEffects.GetFree(pPrefab);
		kEffect.EndTime = 0.0f;
	}

	// A switched-off instance of the prefab, or a new one when all are busy.
	private CachedEffect GetFree(GameObject pPrefab)
	{
		if (pPrefab == null)
		{
			pPrefab = BlankPrefab();
		}
		for (int i = m_kCache.Count - 1; i >= 0; i--)
		{
			CachedEffect kEffect = m_kCache[i];
			if (kEffect.Obj == null)
			{
				// destroyed together with an object it was attached to
				m_kCache.RemoveAt(i);
			}
			else if (kEffect.Prefab == pPrefab && !kEffect.Obj.activeSelf)
			{
				return kEffect;
			}
		}
		CachedEffect kNew = new CachedEffect();
		kNew.Prefab = pPrefab;
		kNew.Obj = Instantiate(pPrefab) as GameObject;
		kNew.Obj.SetActive(false);
		kNew.Obj.transform.parent = EffectsPlaceholder;
		m_kCache.Add(kNew);
		return kNew;
	}

	private GameObject BlankPrefab()
	{
		if (m_pBlankPrefab == null)
		{
			m_pBlankPrefab = new GameObject("BlankEffect");
			m_pBlankPrefab.SetActive(false);
			m_pBlankPrefab.transform.parent = EffectsPlaceholder;
		}
		return m_pBlankPrefab;
	}

	private void Update()
	{
		float fNow = Time.time;
		for (int i = 0; i < m_kCache.Count; i++)
		{
			CachedEffect kEffect = m_kCache[i];
			if (kEffect.Obj != null && kEffect.Obj.activeSelf && fNow >= kEffect.EndTime)
			{
				kEffect.Obj.SetActive(false);
				kEffect.Obj.transform.parent = EffectsPlaceholder;
			}
		}
	}
}
