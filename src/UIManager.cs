/*
 * Runs the UI: the page switch, the popup stack, touch input for the buttons and the flyers. Pages
 * (UIPage) and popups (UIPopup) are found by their object's name at call time among this object's
 * children, inactive ones too, so a renamed popup is found under its new name. GoToPage hides the
 * old page, shows the new one and sends it OnShow(UIPage). PushPopup shows a popup and puts it on
 * top of the stack at once; its OnShow(UIPopup) comes at the end of the frame, after the caller
 * had the chance to set it up. While a popup with pausesGame is in the stack the game's master
 * clock is paused, and it runs again when the last such popup leaves. UITimeSource is a clock of
 * its own that keeps running while the game is paused. Touches go to the button under the finger
 * (see UIButton); disableInputs turns all of that off.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIManager : Manager<UIManager>
{
	// reference aspect ratio the screens are laid out for
	private const float REFERENCE_ASPECT = 1.5f;

	// dots per inch of the screen; no screen to ask, so the common phone value
	public static float screenDpi = 160f;

	public bool disableInputs = false;

	public TimeSource UITimeSource;

	private Camera uiCamera;
	private UIPage activePage;
	private string previousPageName = string.Empty;
	private List<UIPopup> popups = new List<UIPopup>();
	private List<UIPopup> popupsToShow = new List<UIPopup>();
	private bool pausedByPopups;
	private Dictionary<string, List<UIFlyer>> flyerPools = new Dictionary<string, List<UIFlyer>>();
	private Dictionary<int, UIButton> touchedButtons = new Dictionary<int, UIButton>();

	public static UIManager Instance
	{
		get { return Manager<UIManager>.Get(); }
	}

	public Camera UICamera
	{
		get
		{
			if (uiCamera == null)
			{
				uiCamera = GetComponentInChildren<Camera>();
			}
			return uiCamera;
		}
	}

	public UIPage ActivePage
	{
		get { return activePage; }
	}

	public string ActivePageName
	{
		get { return activePage != null ? activePage.name : string.Empty; }
	}

	public string PreviousPageName
	{
		get { return previousPageName; }
	}

	public UIPopup FrontPopup
	{
		get
		{
			popups.RemoveAll(delegate(UIPopup p) { return p == null; });
			return popups.Count > 0 ? popups[popups.Count - 1] : null;
		}
	}

	private void Awake()
	{
		base.Awake();
		if (UITimeSource == null)
		{
			UITimeSource = gameObject.AddComponent<TimeSource>();
		}
	}

	// The level holds every screen active so that each one wakes; from the first frame on only the
	// active page and the stacked popups show.
	private void Start()
	{
		UIPage[] pages = GetComponentsInChildren<UIPage>(true);
		for (int i = 0; i < pages.Length; i++)
		{
			if (pages[i] != activePage)
			{
				pages[i].gameObject.SetActive(false);
			}
		}
		UIPopup[] all = GetComponentsInChildren<UIPopup>(true);
		for (int i = 0; i < all.Length; i++)
		{
			if (!popups.Contains(all[i]))
			{
				all[i].gameObject.SetActive(false);
			}
		}
	}

	// ---- pages ----

	public void GoToPage(string pageName)
	{
		UIPage page = FindByName<UIPage>(pageName);
		if (page == null)
		{
			Debug.LogError("UIManager: no page named " + pageName);
			return;
		}
		GoToPage(page);
	}

	public void GoToPage(UIPage page)
	{
		if (page == null)
		{
			return;
		}
		if (activePage != null && activePage != page)
		{
			previousPageName = activePage.name;
		}
		// one page at a time
		UIPage[] pages = GetComponentsInChildren<UIPage>(true);
		for (int i = 0; i < pages.Length; i++)
		{
			if (pages[i] != page)
			{
				pages[i].gameObject.SetActive(false);
			}
		}
		activePage = page;
		page.gameObject.SetActive(true);
		page.SendMessage("OnShow", page, SendMessageOptions.DontRequireReceiver);
	}

	// ---- popups ----

	public void PushPopup(string popupName)
	{
		UIPopup popup = FindByName<UIPopup>(popupName);
		if (popup == null)
		{
			Debug.LogError("UIManager: no popup named " + popupName);
			return;
		}
		popups.Remove(popup);
		popups.Add(popup);
		popup.gameObject.SetActive(true);
		if (!popupsToShow.Contains(popup))
		{
			popupsToShow.Add(popup);
		}
		UpdateGamePause();
	}

	public void PopPopup()
	{
		UIPopup popup = FrontPopup;
		if (popup != null)
		{
			ClosePopup(popup);
		}
	}

	public bool IsPopupInStack(string popupName)
	{
		return StackedPopup(popupName) != null;
	}

	public void RemovePopupFromStack(string popupName)
	{
		UIPopup popup = StackedPopup(popupName);
		if (popup != null)
		{
			ClosePopup(popup);
		}
	}

	public void BringPopupToFront(string popupName)
	{
		UIPopup popup = StackedPopup(popupName);
		if (popup != null)
		{
			popups.Remove(popup);
			popups.Add(popup);
		}
	}

	public void ClearPopups()
	{
		while (FrontPopup != null)
		{
			ClosePopup(FrontPopup);
		}
	}

	private UIPopup StackedPopup(string popupName)
	{
		for (int i = popups.Count - 1; i >= 0; i--)
		{
			if (popups[i] != null && popups[i].name == popupName)
			{
				return popups[i];
			}
		}
		return null;
	}

	private void ClosePopup(UIPopup popup)
	{
		popups.Remove(popup);
		popupsToShow.Remove(popup);
		popup.gameObject.SetActive(false);
		UpdateGamePause();
	}

	// The master clock is held while a popup that pauses the game is stacked.
	private void UpdateGamePause()
	{
		bool wantsPause = false;
		for (int i = 0; i < popups.Count; i++)
		{
			if (popups[i] != null && popups[i].pausesGame)
			{
				wantsPause = true;
			}
		}
		if (wantsPause == pausedByPopups)
		{
			return;
		}
		pausedByPopups = wantsPause;
		if (wantsPause)
		{
			TimeManager.Instance.MasterSource.Pause();
		}
		else
		{
			TimeManager.Instance.MasterSource.Resume();
		}
	}

	// Finds the object called objName with a T among the children, inactive ones included.
	private T FindByName<T>(string objName) where T : Component
	{
		List<Transform> open = new List<Transform>();
		open.Add(transform);
		for (int n = 0; n < open.Count; n++)
		{
			Transform t = open[n];
			if (t.name == objName && t.GetComponent<T>() != null)
			{
				return t.GetComponent<T>();
			}
			for (int i = 0; i < t.childCount; i++)
			{
				open.Add(t.GetChild(i));
			}
		}
		return null;
	}

	// ---- input ----

	public bool IsButtonUnder(Vector2 screenPos)
	{
		return ButtonAt(ScreenToUI(screenPos)) != null;
	}

	// Is the button covered by another one that takes touches before it?
	public bool IsButtonBlocked(UIButton button)
	{
		UIButton[] buttons = FindObjectsOfType<UIButton>();
		Vector3 point = button.transform.position;
		for (int i = 0; i < buttons.Length; i++)
		{
			if (buttons[i] != button && CanTakeTouch(buttons[i], point) && TakesTouchBefore(buttons[i], button, buttons))
			{
				return true;
			}
		}
		return false;
	}

	// The button a touch at the UI-space point goes to.
	private UIButton ButtonAt(Vector3 point)
	{
		UIButton best = null;
		UIButton[] buttons = FindObjectsOfType<UIButton>();
		for (int i = 0; i < buttons.Length; i++)
		{
			if (CanTakeTouch(buttons[i], point) && (best == null || TakesTouchBefore(buttons[i], best, buttons)))
			{
				best = buttons[i];
			}
		}
		return best;
	}

	private bool CanTakeTouch(UIButton b, Vector3 point)
	{
		return b.gameObject.activeInHierarchy && b.State != UIButton.StateType.Hidden && b.Contains(point);
	}

	// Higher layer first. A button sits on the layer of a blocking button beside it or beside one
	// of its parents (a popup's buttons are on the layer of the popup's BlockButton) and then comes
	// before that blocker; else the nearer one.
	private bool TakesTouchBefore(UIButton a, UIButton b, UIButton[] all)
	{
		int layerA = ScreenLayer(a, all);
		int layerB = ScreenLayer(b, all);
		if (layerA != layerB)
		{
			return layerA > layerB;
		}
		if (a.inputLayer != b.inputLayer)
		{
			return a.inputLayer < b.inputLayer;
		}
		return a.transform.position.z < b.transform.position.z;
	}

	private int ScreenLayer(UIButton b, UIButton[] all)
	{
		int layer = b.inputLayer;
		for (int i = 0; i < all.Length; i++)
		{
			Transform parent = all[i].transform.parent;
			if (all[i].inputLayer > layer && parent != null && b.transform.IsChildOf(parent))
			{
				layer = all[i].inputLayer;
			}
		}
		return layer;
	}

	private Vector3 ScreenToUI(Vector2 screenPos)
	{
		if (UICamera == null)
		{
			return new Vector3(float.MaxValue, float.MaxValue, 0f);
		}
		return UICamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
	}

	private void Update()
	{
		if (disableInputs || UICamera == null)
		{
			return;
		}
		if (Input.touchCount > 0)
		{
			Touch[] touches = Input.touches;
			for (int i = 0; i < touches.Length; i++)
			{
				if (touches[i].phase == TouchPhase.Began)
				{
					TouchDown(touches[i].fingerId, touches[i].position);
				}
				else if (touches[i].phase == TouchPhase.Ended || touches[i].phase == TouchPhase.Canceled)
				{
					TouchUp(touches[i].fingerId, touches[i].position);
				}
			}
		}
		else if (Input.GetMouseButtonDown(0))
		{
			TouchDown(-1, Input.mousePosition);
		}
		else if (Input.GetMouseButtonUp(0))
		{
			TouchUp(-1, Input.mousePosition);
		}
	}

	private void TouchDown(int finger, Vector2 screenPos)
	{
		UIButton button = ButtonAt(ScreenToUI(screenPos));
		if (button != null)
		{
			touchedButtons[finger] = button;
			button.Press();
		}
	}

	private void TouchUp(int finger, Vector2 screenPos)
	{
		UIButton button;
		if (!touchedButtons.TryGetValue(finger, out button))
		{
			return;
		}
		touchedButtons.Remove(finger);
		if (button == null)
		{
			return;
		}
		if (button.Contains(ScreenToUI(screenPos)))
		{
			button.Release();
		}
		else
		{
			button.ReleaseOutside();
		}
	}

	private void LateUpdate()
	{
		// popups get OnShow once their pushers had the frame to set them up
		UIPopup[] toShow = popupsToShow.ToArray();
		popupsToShow.Clear();
		for (int i = 0; i < toShow.Length; i++)
		{
			if (toShow[i] != null && popups.Contains(toShow[i]))
			{
				toShow[i].SendMessage("OnShow", toShow[i], SendMessageOptions.DontRequireReceiver);
			}
		}
		// pausesGame may be changed while a popup is up
		UpdateGamePause();
	}

	// ---- flyers and scaling ----

	public void RegisterFlyerPrefab(UIFlyer prefab, int poolSize)
	{
		if (prefab == null || flyerPools.ContainsKey(prefab.name))
		{
			return;
		}
		List<UIFlyer> pool = new List<UIFlyer>();
		for (int i = 0; i < poolSize; i++)
		{
			UIFlyer flyer = (UIFlyer)Instantiate(prefab);
			flyer.name = prefab.name;
			flyer.transform.parent = transform;
			flyer.gameObject.SetActive(false);
			pool.Add(flyer);
		}
		flyerPools[prefab.name] = pool;
	}

	// Plays a flyer of the named prefab at a UI-space position.
	public UIFlyer PlayFlyer(string flyerName, Vector3 position, Quaternion rotation)
	{
		List<UIFlyer> pool;
		if (!flyerPools.TryGetValue(flyerName, out pool))
		{
			Debug.LogError("UIManager: no flyer named " + flyerName);
			return null;
		}
		// a free one, else the first is started over
		UIFlyer flyer = pool[0];
		for (int i = 0; i < pool.Count; i++)
		{
			if (!pool[i].gameObject.activeSelf)
			{
				flyer = pool[i];
				break;
			}
		}
		flyer.transform.localPosition = position;
		flyer.transform.localRotation = rotation;
		flyer.gameObject.SetActive(true);
		flyer.Play();
		return flyer;
	}

	// How much the screens are stretched for the screen's aspect ratio.
	public Vector3 GetScaling(UILayoutAndScaling.ScalingType type)
	{
		if (type == UILayoutAndScaling.ScalingType.World)
		{
			return new Vector3((float)Screen.width / (float)Screen.height / REFERENCE_ASPECT, 1f, 1f);
		}
		return Vector3.one;
	}
}
