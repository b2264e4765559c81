/*
 * The reward popup ("RewardPage") shown after a won fight, a finished quest, a treasure or a magic
 * chest. Each PushRewardDatas queues one set of coins, gems, potions, xp and an artifact; each
 * opening of the popup shows the next set, one element per reward that is there, with its amount
 * counting up on the UI clock (the skip button of an element ends its count at once). Tapping an
 * element collects that reward, the collect button collects all that is left; collecting is what
 * adds the reward to the player's data (the artifact through the artifact-collected menu). Once
 * all is collected the popup closes, and after a fight GameManager hears OnRewardCollected.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRewardPage : MonoBehaviour
{
	public enum RewardTypes
	{
		Fight,
		Quest,
		Treasure,
		MagicChest
	}

	// one queued reward set
	protected class RewardSet
	{
		public Artifact.ArtifactTypes artifact;
		public int coins;
		public int gems;
		public int potions;
		public int xp;
		public RewardTypes type;
		public string info;
	}

	// one reward being shown
	protected class Entry
	{
		public Item.ItemID id;
		public UIRewardElement element;
		public int amount;
		public float shown;
		public bool collected;
	}

	public UITextField tfTitle;
	public UITextField tfInfo;
	public UIRewardElement CoinsElement;
	public UIRewardElement GemsElement;
	public UIRewardElement PotionsElement;
	public UIRewardElement XpElement;
	public UIRewardElement ArtifactElement;
	public UIButton btCollect;

	// seconds an amount takes to count up
	public float IncreaseDuration = 1f;

	protected Queue<RewardSet> pending = new Queue<RewardSet>();
	protected RewardSet current;
	protected List<Entry> entries = new List<Entry>();
	protected bool closing;

	private void Awake()
	{
		if (btCollect != null)
		{
			btCollect.onReleaseEvent.AddTarget(gameObject, "OnCollectAll");
		}
		UIRewardElement[] elements = { CoinsElement, GemsElement, PotionsElement, XpElement, ArtifactElement };
		for (int i = 0; i < elements.Length; i++)
		{
			if (elements[i] != null && elements[i].collectButton != null)
			{
				elements[i].collectButton.onReleaseEvent.AddTarget(gameObject, "OnCollectElement");
			}
		}
	}

	// flag: always false at the callers, and not used
	public void PushRewardDatas(Artifact.ArtifactTypes artifact, int coins, int gems, int potions, int xp, RewardTypes type, string info = "", bool flag = false)
	{
		RewardSet set = new RewardSet();
		set.artifact = artifact;
		set.coins = coins;
		set.gems = gems;
		set.potions = potions;
		set.xp = xp;
		set.type = type;
		set.info = info;
		pending.Enqueue(set);
	}

	// Cheat: more xp on the set being shown (or on the last one queued).
	public void AddExpIncrease(int xp)
	{
		Entry entry = FindEntry(Item.ItemID.Xp);
		if (entry != null && !entry.collected)
		{
			entry.amount += xp;
			current.xp += xp;
		}
		else if (pending.Count > 0)
		{
			RewardSet[] sets = pending.ToArray();
			sets[sets.Length - 1].xp += xp;
		}
	}

	public void SkipRewardIncrease(Item.ItemID type)
	{
		Entry entry = FindEntry(type);
		if (entry != null)
		{
			entry.shown = entry.amount;
			ShowAmount(entry);
		}
	}

	private void OnShow(UIPopup popup)
	{
		closing = false;
		entries.Clear();
		current = pending.Count > 0 ? pending.Dequeue() : null;
		if (current == null)
		{
			Close();
			return;
		}
		if (tfTitle != null)
		{
			tfTitle.text = LocalizationsManager.GetLocaleString("reward");
		}
		if (tfInfo != null)
		{
			tfInfo.text = current.info;
		}
		AddEntry(Item.ItemID.Gold, CoinsElement, current.coins);
		AddEntry(Item.ItemID.Gem, GemsElement, current.gems);
		AddEntry(Item.ItemID.Potion, PotionsElement, current.potions);
		AddEntry(Item.ItemID.Xp, XpElement, current.xp);
		AddEntry(Item.ItemID.Artifact, ArtifactElement, current.artifact != Artifact.ArtifactTypes.None ? 1 : 0);
	}

	private void AddEntry(Item.ItemID id, UIRewardElement element, int amount)
	{
		if (element != null)
		{
			element.gameObject.SetActive(amount > 0);
			RewardIncrease[] increases = element.GetComponentsInChildren<RewardIncrease>(true);
			for (int i = 0; i < increases.Length; i++)
			{
				increases[i].Init(id);
			}
		}
		if (amount <= 0)
		{
			return;
		}
		Entry entry = new Entry();
		entry.id = id;
		entry.element = element;
		entry.amount = amount;
		entries.Add(entry);
		ShowAmount(entry);
	}

	private Entry FindEntry(Item.ItemID id)
	{
		for (int i = 0; i < entries.Count; i++)
		{
			if (entries[i].id == id)
			{
				return entries[i];
			}
		}
		return null;
	}

	private void ShowAmount(Entry entry)
	{
		if (entry.element != null && entry.element.tfNumber != null)
		{
			entry.element.tfNumber.text = ((int)entry.shown).ToString();
		}
	}

	private void Update()
	{
		float step = IncreaseDuration > 0f ? UIManager.Instance.UITimeSource.DeltaTime / IncreaseDuration : 1f;
		for (int i = 0; i < entries.Count; i++)
		{
			Entry entry = entries[i];
			if (entry.shown < entry.amount)
			{
				entry.shown = Mathf.Min(entry.amount, entry.shown + entry.amount * step);
				ShowAmount(entry);
			}
		}
	}

	private void OnCollectElement(UIButton button)
	{
		for (int i = 0; i < entries.Count; i++)
		{
			if (entries[i].element != null && entries[i].element.collectButton == button)
			{
				Collect(entries[i]);
			}
		}
		CloseWhenAllCollected();
	}

	private void OnCollectAll(UIButton button)
	{
		for (int i = 0; i < entries.Count; i++)
		{
			Collect(entries[i]);
		}
		CloseWhenAllCollected();
	}

	// Adds one reward to the player's data.
	private void Collect(Entry entry)
	{
		if (entry.collected || current == null)
		{
			return;
		}
		entry.collected = true;
		entry.shown = entry.amount;
		ShowAmount(entry);
		if (entry.element != null)
		{
			entry.element.OnTap();
		}
		switch (entry.id)
		{
		case Item.ItemID.Gold:
			GameData.AddGold(entry.amount);
			break;
		case Item.ItemID.Gem:
			GameData.AddGems(entry.amount);
			break;
		case Item.ItemID.Potion:
			GameData.AddPotions(entry.amount);
			break;
		case Item.ItemID.Xp:
			GameData.AddExp(entry.amount);
			break;
		case Item.ItemID.Artifact:
			WorldGame.Instance.GenericHUD.CollectedArtifact(current.artifact);
			break;
		}
	}

	private void CloseWhenAllCollected()
	{
		for (int i = 0; i < entries.Count; i++)
		{
			if (!entries[i].collected)
			{
				return;
			}
		}
		if (current != null && current.type == RewardTypes.Fight)
		{
			GameManager.Instance.SendMessage("OnRewardCollected", SendMessageOptions.DontRequireReceiver);
		}
		Close();
	}

	private void Close()
	{
		if (closing)
		{
			return;
		}
		closing = true;
		current = null;
		UIRoot.Instance.ClosePopup(gameObject.name);
	}
}
