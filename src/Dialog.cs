/*
 * Plain data component with no behaviour of its own. Inspector-set fields describe one dialog
 * entry, and NextDialog points to another Dialog, so entries can be linked into a chain that other
 * code reads.
 */
using UnityEngine;

public class Dialog : MonoBehaviour {

	public DialogPortraitTypes DialogPortraitType;
	public DialogTypes DialogType;
	public DialogMoodTypes DialogMood;
	public string DialogText;
	public Dialog NextDialog;
	public float Duration;
	public GameObject ObjectToActivate;
	public bool FadeAfterDialog;
	public bool TriggerSpecificEvent;
	public GameObject Caller;
	public string FunctionName;
	public string Params;
	public bool OnNextDialog;
	public bool OnShowDialog;
	public bool OnCloseDialog;
	public bool OnReactivateHUD;
	public bool DontReactivateHUD;
	public bool DontFadeOut;

	/// <summary>
	/// The three enums are nested, so other code names them as Dialog.DialogPortraitTypes and so
	/// on.
	/// </summary>
	public enum DialogPortraitTypes
	{
		NONE,
		ELENA,
		TOM,
		BRENDANN,
		ADURO,
		CALLUM,
		RAYMOND
	}

	public enum DialogTypes
	{
		STORY,
		CHARACTER
	}

	public enum DialogMoodTypes
	{
		NORMAL,
		HAPPY,
		VERY_HAPPY,
		SAD,
		WORRIED,
		ANGRY
	}
}
