/*
 * A tutorial panel that moves under the UI root on Awake, sets camera input from LockCamera, and
 * either pauses the master time source and uses the UI root's TimeSource or resumes it. Next marks
 * it watched and then closes it or hands over to NextTutorial through TutorialsManager.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
	public string WorldID;

	public string NextTutorial;

	public bool Save = true;

	public bool LockCamera;

	public bool PauseGame;

	protected TimeSource m_pTimeSource;

	/// <summary>
	/// Kept in DataManager generic data under the object's name, so objects with the same name
	/// share it.
	/// </summary>
	public bool Watched
	{
		get
		{
			return bool.Parse(DataManager.GetGenericData(base.name + "Watched", false));
		}
		set
		{
			DataManager.SetGenericData(base.name + "Watched", value);
		}
	}

	private void Awake()
	{
		if (string.IsNullOrEmpty(WorldID))
		{
			Debug.LogError("Not valid WorldID for tutorial " + base.name);
		}
		else if (WorldID != "Any" && WorldID != "Nanook" && WorldID != "Sepron" && WorldID != "Epos")
		{
			Debug.LogError("Not valid WorldID for tutorial " + base.name);
		}
		base.transform.parent = UIRoot.Instance.transform;
		base.transform.localPosition = Vector3.zero;
		WorldGame.Instance.Cam.InputEnabled = !LockCamera;
		if (PauseGame)
		{
			if (!TimeManager.Instance.MasterSource.IsPaused)
			{
				TimeManager.Instance.MasterSource.Pause();
			}
			m_pTimeSource = UIRoot.Instance.GetComponent<TimeSource>();
			return;
		}
		if (TimeManager.Instance.MasterSource.IsPaused)
		{
			TimeManager.Instance.MasterSource.Resume();
		}
		m_pTimeSource = TimeManager.Instance.MasterSource;
	}

	/// <summary>
	/// With Save off, the tutorial is not marked watched.
	/// </summary>
	public void Next()
	{
		if (Save)
		{
			Watched = true;
		}
		if (string.IsNullOrEmpty(NextTutorial))
		{
			TutorialsManager.Instance.CloseTutorial(this);
			return;
		}
		TutorialsManager.Instance.HasNext = true;
		TutorialsManager.Instance.RemoveTutorial(this);
		TutorialsManager.Instance.ShowTutorial(NextTutorial);
	}
}
