/*
 * The contents of a treasure chest, set on the chest's parent object: amounts per item (gold, gems,
 * potions), the chance that an artifact drops when the chest opens, and the gems given instead when
 * that roll finds none. Indexing by item id adds up every entry for that item; an item with no
 * entry gives 0.
 */
using UnityEngine;

public class RewardData : MonoBehaviour
{
	[System.Serializable]
	public class Reward
	{
		public Item.ItemID ID;
		public int Amount;
	}

	public Reward[] Rewards = new Reward[0];

	public float artifactChance = 0.0f;
	public int gemConsolation = 0;

	public int this[Item.ItemID eID]
	{
		get
		{
			int iTotal = 0;
			for (int i = 0; i < Rewards.Length; i++)
			{
				if (Rewards[i] != null && Rewards[i].ID == eID)
				{
					iTotal += Rewards[i].Amount;
				}
			}
			return iTotal;
		}
	}
}
