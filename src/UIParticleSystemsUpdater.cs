/*
 * On start, adds a UIParticleUpdater to each particle system in this hierarchy that lacks one,
 * inactive ones included. It then destroys this component, so the scan runs only once.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;
public class UIParticleSystemsUpdater : MonoBehaviour
{
	private void Start()
	{
		ParticleSystem[] componentsInChildren = base.GetComponentsInChildren<ParticleSystem>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			if (componentsInChildren[i].GetComponent<UIParticleUpdater>() == null)
			{
				componentsInChildren[i].gameObject.AddComponent<UIParticleUpdater>();
			}
		}
		Object.DestroyImmediate(this);
	}
}
