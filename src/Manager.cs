/*
 * Base of the game's single-instance components (UIManager, UIRoot, WorldLoader, the service
 * managers). Awake, called by the subclasses as base.Awake(), registers the instance; Get returns
 * it, and when no Awake has registered one yet (or the registered one was destroyed) it looks for
 * the live instance in the loaded scenes. Get gives null when there is none.
 */
using UnityEngine;

public class Manager<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Get()
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(T)) as T;
		}
		return instance;
	}

	protected void Awake()
	{
		instance = this as T;
	}
}
