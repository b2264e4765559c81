/*
 * Builds and drives a scrolling list of achievement items for the current world inside a popup.
 * Initialize creates one hidden item per achievement and parents them a second later. Start and
 * UpdateScroller then lay the items out in a column, bind each one to an achievement and set the
 * scroller's snap range, while UpdateUI snaps to a requested achievement and refreshes the world
 * completion label. OnEnable and OnDisable switch camera input and HUD buttons off and back on. A
 * collect-animation timer started by StartCollectAnimation blocks closing until it runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIAchievementsMenu : MonoBehaviour
{
	public GameObject UIAchiItemPrefab;
	/// <summary>
	/// One item per achievement of the world that is current when Initialize runs, kept in creation
	/// order.
	/// </summary>
	private UIAchievementItem[] m_kUIAchiItems;
	private Dictionary<string, Achievement> m_kAchiList;
	private string m_strPreviousPage;
	private UIScroller m_pScroller;

	public UITextField AchiMenuTitle;
	public UITextField AchiWorldPercentTextLabel;

	/// <summary>
	/// Static flag that is true while the menu is enabled, so other code can check it without a
	/// reference to this menu.
	/// </summary>
	static public bool IsInMenu;

	/// <summary>
	/// Static request that is not assigned here; UpdateUI reads it to choose the achievement to
	/// scroll to.
	/// </summary>
	static public Achievement AchiToSnap;
	private Achievement m_pOldSnapped;

	private bool m_bInitialized;

	public void Initialize()
	{
		// Guard so that repeated calls do not create a second set of items.
		if (m_bInitialized)
		{
			return;
		}
		m_bInitialized = true;
		int iItems = AchievementsManager.Instance.GetWorldAchievements(WorldGame.Instance.CurrentWorld).Count;
		m_pScroller = GameUtils.FindComponentInChildren<UIScroller>(gameObject);
		m_kUIAchiItems = new UIAchievementItem[iItems];
		for (int i = 0; i < iItems; i++)
		{
			m_kUIAchiItems[i] = (Instantiate(UIAchiItemPrefab) as GameObject).GetComponent<UIAchievementItem>();
			// Zero scale keeps the new items invisible until UpdateScroller or Start sets them to
			// full scale.
			m_kUIAchiItems[i].transform.localScale = Vector3.zero;
		}
		// Run on GameManager rather than on this component, so the one-second wait continues even
		// while this menu object is inactive.
		GameManager.Instance.StartCoroutine(WaitThenParent());
	}

	private IEnumerator WaitThenParent()
	{
		yield return new WaitForSeconds(1.0f);
		int iItems = AchievementsManager.Instance.GetWorldAchievements(WorldGame.Instance.CurrentWorld).Count;
		for (int i = 0; i < iItems; i++)
		{
			m_kUIAchiItems[i].transform.parent = transform;
		}
	}

	public void UpdateScroller()
	{
		// Restores the scroller's offset node to full scale before elements are added.
		if (m_pScroller.transform.FindChild("offsetNode") != null)
		{
			m_pScroller.transform.FindChild("offsetNode").transform.localScale = Vector3.one;
		}
		m_pScroller.BeginAddElements();
		int iItems = AchievementsManager.Instance.GetWorldAchievements(WorldGame.Instance.CurrentWorld).Count;
		for (int i = 0; i < iItems; i++)
		{
			UIAchievementItem kAchiItem = m_kUIAchiItems[i];
			kAchiItem.name = "AchievementItem_" + i;
			kAchiItem.transform.localScale = Vector3.one;
			// SPACING is -1.4, so each item sits 1.4 units below the one before it in scroller
			// space: item 0 at y 0, item 2 at y -2.8.
			kAchiItem.transform.position = m_pScroller.transform.TransformPoint(new Vector3(0, SPACING * i, 0));
			m_pScroller.AddElement(kAchiItem.transform);
			m_kUIAchiItems[i] = kAchiItem;
		}
		
		m_pScroller.EndAddElements();

		m_kAchiList = AchievementsManager.Instance.GetWorldAchievements(WorldGame.Instance.CurrentWorld);
		{
			int iCount = 0;
			// Items are bound in the dictionary's enumeration order, so item i shows the i-th
			// enumerated achievement; UpdateUI uses that index to snap.
			foreach (KeyValuePair<string, Achievement> pair in m_kAchiList)
			{
				if (iCount == iItems)
				{
					return;
				}
				m_kUIAchiItems[iCount].Init(pair.Value);
				iCount++;
			}
		}

		m_pScroller.snapStartYInterval = 1;
		// With NUM_ROWS at 3, ten items give an end interval of 10 - 3 + 1 = 8.
		m_pScroller.snapEndYInterval = iItems - NUM_ROWS + 1;
		m_pScroller.Offset = Vector2.zero;
		
		UpdateUI();
	}

	private void OnClose(UIButton pButton)
	{
		// Closing is ignored while a collect animation started by StartCollectAnimation is still
		// running.
		if (isAnimating)
		{
			return;
		}

		GameAudioManager.Instance.PlaySound("Interface/click");
		WorldGame.Instance.HUD.UpdateFeedback();
		UIRoot.Instance.ClosePopup("AchievementsMenu");
	}

	private void OnEnable()
	{
		AchiMenuTitle.text = LocalizationsManager.GetLocaleString("achievements");
		openingAnimClipDuration = transform.FindChild("AnimatedObj").GetComponent<Animation>().GetClip("QuestMenuOpen@").length;
		GameAudioManager.Instance.PlaySound("click_achievements", 0.5f);
		StartCoroutine(WaitForOpeningAnimation());
		IsInMenu = true;
		isAnimating = false;
		// When no WorldGame instance exists, the label refresh and the input and HUD changes are
		// skipped.
		if (WorldGame.Instance != null)
		{
			UpdateUI();
			WorldGame.Instance.Cam.InputEnabled = false;
			// HUD buttons are hidden only when the HUD is active; OnDisable applies the same check
			// when it shows them again.
			if (WorldGame.Instance.HUD.gameObject.activeSelf)
			{
				WorldGame.Instance.HUD.SetHUDButtonsVisibility(false);
			}
		}
	}

	private void OnDisable()
	{
		if (WorldGame.Instance != null)
		{
			WorldGame.Instance.Cam.InputEnabled = true;
			if (WorldGame.Instance.HUD.gameObject.activeSelf)
			{
				WorldGame.Instance.HUD.SetHUDButtonsVisibility(true);
			}
		}

		IsInMenu = false;
	}

	public void UpdateUI(bool bUpdateScroller = true)
	{
		// Snapping happens only when the scroller was found and the current world has something to
		// collect; the label below is refreshed in every case.
		if (bUpdateScroller && m_pScroller != null && AchievementsManager.Instance.HasSomethingToCollect(WorldGame.Instance.CurrentWorld))
		{
			if (AchiToSnap != null)
			{
				UIAchievementItem kAchiItem = GetUIAchiItem(AchiToSnap);
				if (kAchiItem != null)
				{
					// The item's position in the array is its snap index, which matches the order
					// in which items were added to the scroller.
					int iIndex = m_kUIAchiItems.ToDynList().IndexOf(kAchiItem);
					m_pScroller.easeToSnapY(iIndex);
					m_pOldSnapped = AchiToSnap;
				}
			}
		}

		string name = WorldGame.Instance.GetWorldName(WorldGame.Instance.CurrentWorld);
		int percentage = AchievementsManager.Instance.GetCompletedAchievementsPercent(WorldGame.Instance.CurrentWorld);
		// Shows the world name, a space and the completion percent, for example the name followed
		// by 45%.
		AchiWorldPercentTextLabel.text = name + " " + percentage + "%";
	}

	private UIAchievementItem GetUIAchiItem(Achievement kAchi)
	{
		// Linear search that compares each item's bound achievement with == and returns null when
		// no item shows it.
		for (int i = 0; i < m_kUIAchiItems.Length; i++)
		{
			UIAchievementItem kAchiItem = m_kUIAchiItems[i];
			if (kAchiItem != null)
			{
				if (kAchiItem.GetAchievement() == kAchi)
				{
					return kAchiItem;
				}
			}
		}
		return null;
	}

	private IEnumerator WaitForOpeningAnimation()
	{
		Animation anim = transform.FindChild("AnimatedObj").GetComponent<Animation>();
		// Polls once per frame until the opening clip stops, then samples the final pose and
		// refreshes the snap and the label.
		while (anim.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		anim.Sample();
		UpdateUI();
	}

	private float openingAnimClipDuration = 1.0f;

	private void Start()
	{
		
		Animation anim = transform.FindChild("AnimatedObj").GetComponent<Animation>();
		anim.clip = anim["QuestMenuOpen@"].clip;
		// Jumps the opening clip to its end and samples it, so the items are positioned against
		// the fully opened layout; the clip is then reset to its start.
		anim["QuestMenuOpen@"].time = anim["QuestMenuOpen@"].length;
		anim.Sample();
		
		UpdateScroller();
		int iItems = m_kUIAchiItems.Length;
		for (int i = 0; i < iItems; i++)
		{
			UIAchievementItem kAchiItem = m_kUIAchiItems[i];
			kAchiItem.transform.localScale = Vector3.one;
			kAchiItem.transform.position = m_pScroller.transform.TransformPoint(new Vector3(0, SPACING * i, 0));
		}
		
		anim["QuestMenuOpen@"].time = 0;
		anim.Sample();
	}

	[System.NonSerialized]
	public bool isAnimating;
	protected float animationLength;
	private static readonly float SPACING = -1.4f;
	private static readonly int NUM_ROWS = 3;

	protected float animationTimer = -1;
	private void Update()
	{	
		if (isAnimating)
		{
			// A timer of -1 means no timer is running. With a start of 12.0 and a length of 1.5,
			// the flag clears on the first frame where master total time reaches 13.5.
			if (animationTimer > 0 && TimeManager.Instance.MasterSource.TotalTime - animationTimer >= animationLength)
			{
				animationTimer = -1;
				isAnimating = false;
			}
		}
	}

	/// <summary>
	/// Blocks OnClose for the given number of seconds of master time, measured from now; Update
	/// clears the block.
	/// </summary>
	public void StartCollectAnimation(float length)
	{
		isAnimating = true;
		animationLength = length;
		animationTimer = TimeManager.Instance.MasterSource.TotalTime;
	}
		
	private void OnBackButtonAction()
	{
		UIButton btClose = transform.FindChild("AnimatedObj/CenterAnchor/btClose").GetComponent<UIButton>();
		// The back action acts only when the close button is active in the hierarchy and in its
		// Normal state, just as a real press would require.
		if (btClose != null && btClose.gameObject.activeInHierarchy && btClose.State == UIButton.StateType.Normal)
		{
			this.OnClose(btClose);	
		}
	}
}
