/*
 * Shows one tutorial when an object whose name contains "Player" enters its trigger, then destroys
 * itself. Start destroys it at once if tutorials are disabled or that tutorial was already
 * watched.
 */
using System;
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
	public string TutorialToShow;

	private void Start()
	{
		if (!TutorialsManager.TutorialsEnabled || TutorialsManager.Instance.HasWatched(TutorialToShow))
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void OnTriggerEnter(Collider kCollider)
	{
		if (kCollider.gameObject.name.Contains("Player"))
		{
			TutorialsManager.Instance.ShowTutorial(TutorialToShow);
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
