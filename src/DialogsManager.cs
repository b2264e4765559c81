/*
 * Plays the game's dialogs in the dialog box of GenericHUD. ShowDialog takes a Dialog (or the
 * name of one) and the object that asked for it, and shows the chain Dialog -> NextDialog line by
 * line: the localized text, the speaker's portrait and the object to switch on. A line moves on
 * after its Duration on the game clock or when SkipDialog is called (the skip button). A Dialog
 * with TriggerSpecificEvent sends its FunctionName (with Params) to its Caller, or else to the
 * asker, when the line shows, when it moves on, when the box closes or when the HUD comes back,
 * as its flags say. At the end the HUD comes back (unless DontReactivateHUD), the screen fades to
 * black when FadeAfterDialog (and back unless DontFadeOut), the asker gets CompleteDialog and the
 * quests hear "CompleteDialog" with each line of the chain. Dialogs asked for while one runs wait
 * their turn; EndAllDialog drops them all.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogsManager : MonoBehaviour
{
	private const float FADE_DURATION = 0.5f;

	private static DialogsManager instance;

	public bool IsInDialog;
	public Dialog CurrentDialog;

	private List<Dialog> queuedDialogs = new List<Dialog>();
	private List<GameObject> queuedCallers = new List<GameObject>();
	private bool skipRequested;
	private Coroutine running;

	public static DialogsManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(DialogsManager)) as DialogsManager;
				if (instance == null)
				{
					instance = new GameObject("DialogsManager").AddComponent<DialogsManager>();
				}
			}
			return instance;
		}
	}

	private void Awake()
	{
		instance = this;
	}

	public void ShowDialog(string dialogName, GameObject caller)
	{
		Dialog dialog = null;
		Dialog[] own = GetComponentsInChildren<Dialog>(true);
		for (int i = 0; i < own.Length && dialog == null; i++)
		{
			if (own[i].name == dialogName)
			{
				dialog = own[i];
			}
		}
		if (dialog == null)
		{
			GameObject go = GameObject.Find(dialogName);
			dialog = go != null ? go.GetComponent<Dialog>() : null;
		}
		if (dialog == null)
		{
			Debug.LogWarning("DialogsManager: no dialog named " + dialogName);
			return;
		}
		ShowDialog(dialog, caller);
	}

	public void ShowDialog(Dialog dialog, GameObject caller)
	{
		if (dialog == null)
		{
			return;
		}
		queuedDialogs.Add(dialog);
		queuedCallers.Add(caller);
		IsInDialog = true;
		if (running == null)
		{
			running = StartCoroutine(PlayQueue());
		}
	}

	public void SkipDialog()
	{
		skipRequested = true;
	}

	public void EndAllDialog()
	{
		StopAllCoroutines();
		running = null;
		queuedDialogs.Clear();
		queuedCallers.Clear();
		ShowBox(null);
		IsInDialog = false;
		CurrentDialog = null;
	}

	private IEnumerator PlayQueue()
	{
		while (queuedDialogs.Count > 0)
		{
			Dialog first = queuedDialogs[0];
			GameObject caller = queuedCallers[0];
			queuedDialogs.RemoveAt(0);
			queuedCallers.RemoveAt(0);
			IsInDialog = true;
			yield return StartCoroutine(PlayChain(first, caller));
		}
		IsInDialog = false;
		CurrentDialog = null;
		running = null;
	}

	private IEnumerator PlayChain(Dialog first, GameObject caller)
	{
		bool hudHidden = WorldGame.Instance != null && WorldGame.Instance.HUD != null && WorldGame.Instance.HUD.gameObject.activeSelf;
		if (hudHidden)
		{
			WorldGame.Instance.HUD.SetHUDButtonsVisibility(false);
		}
		List<Dialog> shown = new List<Dialog>();
		for (Dialog line = first; line != null && !shown.Contains(line); line = line.NextDialog)
		{
			shown.Add(line);
			CurrentDialog = line;
			ShowBox(line);
			if (line.ObjectToActivate != null)
			{
				line.ObjectToActivate.SetActive(true);
			}
			Trigger(line, line.OnShowDialog, caller);
			skipRequested = false;
			float start = TimeManager.time;
			while (!skipRequested && (line.Duration <= 0f || TimeManager.time - start < line.Duration))
			{
				yield return null;
			}
			Trigger(line, line.OnNextDialog, caller);
		}
		ShowBox(null);
		for (int i = 0; i < shown.Count; i++)
		{
			Trigger(shown[i], shown[i].OnCloseDialog, caller);
		}
		Dialog last = CurrentDialog;
		if (last.FadeAfterDialog && UIRoot.Instance != null)
		{
			UIRoot.Instance.FadeToBlack(FADE_DURATION);
			yield return new WaitForSeconds(FADE_DURATION);
			if (!last.DontFadeOut)
			{
				UIRoot.Instance.FadeToTransparent(FADE_DURATION);
			}
		}
		if (hudHidden && !last.DontReactivateHUD)
		{
			WorldGame.Instance.HUD.SetHUDButtonsVisibility(true);
			for (int i = 0; i < shown.Count; i++)
			{
				Trigger(shown[i], shown[i].OnReactivateHUD, caller);
			}
		}
		if (WorldGame.Instance != null && (TutorialsManager.Instance == null || !TutorialsManager.Instance.InTutorial))
		{
			WorldGame.Instance.UnlockInput();
		}
		if (caller != null)
		{
			caller.SendMessage("CompleteDialog", SendMessageOptions.DontRequireReceiver);
		}
		for (int i = 0; i < shown.Count && QuestManager.Instance != null; i++)
		{
			QuestManager.Instance.Notify("CompleteDialog", shown[i]);
		}
	}

	// Sends the line's function to its caller when the moment's flag is set.
	private void Trigger(Dialog line, bool moment, GameObject caller)
	{
		if (!line.TriggerSpecificEvent || !moment || string.IsNullOrEmpty(line.FunctionName))
		{
			return;
		}
		GameObject target = line.Caller != null ? line.Caller : caller;
		if (target != null)
		{
			target.SendMessage(line.FunctionName, line.Params, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Shows the line in GenericHUD's dialog box, or hides the box for null.
	private void ShowBox(Dialog line)
	{
		if (WorldGame.Instance == null || WorldGame.Instance.GenericHUD == null)
		{
			return;
		}
		Transform box = WorldGame.Instance.GenericHUD.transform.FindChild("AnimatedBottomCenterAnchor/DialogCharacter");
		if (box == null)
		{
			return;
		}
		box.gameObject.SetActive(line != null);
		if (line == null)
		{
			return;
		}
		Transform text = box.FindChild("animation/txtObj/tfDialogTextChar");
		if (text != null)
		{
			text.GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString(line.DialogText);
		}
		Transform portraits = box.FindChild("animation/Portraits");
		if (portraits != null)
		{
			for (int i = 0; i < portraits.childCount; i++)
			{
				Transform portrait = portraits.GetChild(i);
				portrait.gameObject.SetActive(portrait.name == line.DialogPortraitType.ToString());
			}
		}
	}
}
