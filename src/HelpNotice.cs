/*
 * The help notices GenericHUD can show; each kind is the name of its icon object under
 * HelpNoticeIcons.
 */
using UnityEngine;

public class HelpNotice : MonoBehaviour
{
	public enum HelpNoticeTypes
	{
		ShopQuest,
		GoldProtection,
		MoreGold
	}
}
