/*
 * Gathers this object's WorldEntity children, inactive ones included, and switches them with the
 * player's presence. Awake collects them and puts them to sleep. Trigger entry wakes them and
 * starts a colour blend that Update runs each frame. The main trigger exit puts them back to
 * sleep. The entered and left flags are shared between the trigger handlers, so a repeat entry
 * without an exit only reports the habitat to its manager again.
 */
using System;
using UnityEngine;

public class Habitat : MonoBehaviour
{
	/// <summary>
	/// activateMoebius is always false here, so every entity is checked with that flag off.
	/// </summary>
	public void OnCheckEntitiesActivation()
	{
		for (int i = 0; i < this.worldEntities.Length; i++)
		{
			bool activateMoebius = false;
			if (this.worldEntities[i] != null)
			{
				this.worldEntities[i].CheckActivation(activateMoebius);
			}
		}
	}

	/// <summary>
	/// Same pass as the overload above, but it skips the given entity, compared by reference.
	/// </summary>
	public void OnCheckEntitiesActivation(WorldEntity exception)
	{
		for (int i = 0; i < this.worldEntities.Length; i++)
		{
			bool activateMoebius = false;
			if (this.worldEntities[i] != null && this.worldEntities[i] != exception)
			{
				this.worldEntities[i].CheckActivation(activateMoebius);
			}
		}
	}

	public void DeactivateAllEntities()
	{
		for (int i = 0; i < this.worldEntities.Length; i++)
		{
			if (this.worldEntities[i] != null)
			{
				this.worldEntities[i].Deactivate();
			}
		}
	}

	public void DeactivateAllEntities(WorldEntity exception)
	{
		for (int i = 0; i < this.worldEntities.Length; i++)
		{
			if (!(this.worldEntities[i] == null))
			{
				if (this.worldEntities[i] != exception)
				{
					this.worldEntities[i].Deactivate();
				}
			}
		}
	}

	/// <summary>
	/// The names are reloaded first, so a locale change since Awake shows up; an empty name shows
	/// nothing.
	/// </summary>
	private void OnGateEntered(bool isAlternateName)
	{
		this.CheckHabitatName();
		if (isAlternateName)
		{
			if (this.habitatNameAlternate != string.Empty)
			{
				Manager<UIRoot>.Get().LaunchLocationFlyer(this.habitatNameAlternate, new Vector3(0f, 2.1f, 0f));
			}
		}
		else if (this.habitatName != string.Empty)
		{
			Manager<UIRoot>.Get().LaunchLocationFlyer(this.habitatName, new Vector3(0f, 2.1f, 0f));
		}
	}

	private void OnNotifyTriggerEnter()
	{
		// The manager is told on every entry, even a repeat one that returns below.
		this.habitatsManager.SendMessage("OnSetCurrentHabitat", this);
		if (this.hasEnteredHabitat && !this.hasLeftHabitat)
		{
			return;
		}
		this.hasEnteredHabitat = true;
		this.hasLeftHabitat = false;
		// The current render colours become the blend start, so the fade runs from whatever
		// colours were active on entry.
		this.startFogColor = RenderSettings.fogColor;
		this.startTintColor = RenderSettings.skybox.GetColor("_Tint");
		this.fogLerpStartTime = TimeManager.Instance.MasterSource.TotalTime;
		this.OnCheckEntitiesActivation();
	}

	private void OnNotifyTriggerExit(bool subTrigger)
	{
		Debug.Log("**************on habitat trigger exit" + base.gameObject.name + "sub " + subTrigger);
		// Sub-trigger exits are ignored; only the main exit clears the entered flag and sleeps the
		// entities.
		if (subTrigger)
		{
			return;
		}
		this.hasLeftHabitat = true;
		this.hasEnteredHabitat = false;
		this.DeactivateAllEntities();
	}

	private void CheckHabitatName()
	{
		string locale = string.Concat(new object[]
		{
			"habitat_",
			base.gameObject.name
		});
		string localeString = LocalizationsManager.GetLocaleString(locale);
		// A result that still starts with the key is taken as a missing entry, so the field keeps
		// its inspector value.
		if (!localeString.StartsWith("habitat_" + base.gameObject.name))
		{
			this.habitatName = localeString;
		}
		string locale2 = string.Concat(new object[]
		{
			"habitat_",
			base.gameObject.name,
			"_alternate"
		});
		string localeString2 = LocalizationsManager.GetLocaleString(locale2);
		if (!localeString2.StartsWith("habitat_" + base.gameObject.name))
		{
			this.habitatNameAlternate = localeString2;
		}
	}

	private void Awake()
	{
		// A parent is required; without one, reading its gameObject throws.
		this.habitatsManager = base.transform.parent.gameObject.GetComponent<HabitatsManager>();
		this.worldEntities = base.transform.GetComponentsInChildren<WorldEntity>(true);
		for (int i = 0; i < this.worldEntities.Length; i++)
		{
			if (this.worldEntities[i] != null)
			{
				this.worldEntities[i].Deactivate();
			}
		}
		this.CheckHabitatName();
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (this.fogLerpStartTime > 0f)
		{
			float totalTime = TimeManager.Instance.MasterSource.TotalTime;
			float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;
			float num = 2f;
			// t is elapsed time over 2 seconds; for example, 1 second in gives t = 0.5, halfway
			// between the start and target colours, and Color.Lerp clamps t above 1.
			float num2 = totalTime - this.fogLerpStartTime;
			float t = num2 / num;
			RenderSettings.fogColor = Color.Lerp(this.startFogColor, this.fogColor, t);
			Color color = Color.Lerp(this.startTintColor, this.skyTint, t);
			RenderSettings.skybox.SetColor("_Tint", color);
			// On the last frame t is at least 1, so the target colours are reached before the
			// blend stops.
			if (num2 >= num)
			{
				this.fogLerpStartTime = -1f;
			}
		}
	}

	public string habitatName;

	public string habitatNameAlternate;

	protected HabitatsManager habitatsManager;

	public GameObject deathTeleportTP;

	public string deathEvent;

	public HabitatAudio Audio;

	public Color fogColor;

	public Color skyTint = new Color(0.502f, 0.502f, 0.502f);

	public float viewDistance = 100f;

	public bool hasAtmosfericFx1 = true;

	public bool hasAtmosfericFx2;

	public bool DontChangeFarClipPlane;

	protected WorldEntity[] worldEntities;

	protected bool hasEnteredHabitat;

	protected bool hasLeftHabitat;

	protected Color startFogColor;

	protected Color startTintColor;

	/// <summary>
	/// Update runs the blend only while this is above zero; entry sets it to the current time.
	/// </summary>
	protected float fogLerpStartTime = -1f;

	public float fadeInMusicTime = 1f;
}
