/*
 * Fixed analytics vocabulary: event names and parameter keys sent to Omniata as plain strings.
 * Callers build an event from one Evt_ name plus a set of Param_ keys with values. The analytics
 * side matches on these exact strings, so changing a value splits reports from data recorded under
 * the old key. Most event names carry an mc_ prefix and a few carry om_. Several identifiers do
 * not match their strings, so search by value when tracing a report.
 */
using System;
using UnityEngine;

public static class OmniataIds
{
  // Game events
  public const String Evt_Purchase = "om_revenue";
  /// <summary>
  /// Sends the string "mc_wrong_purchase", which shares no word with the identifier.
  /// </summary>
  public const String Evt_Hacker_Purchase = "mc_wrong_purchase";
  public const String Evt_User = "om_user";
  public const String Evt_Info = "mc_info";
  public const String Evt_SessionEnd = "mc_session_finished";
  public const String Evt_VirtualPurchase = "mc_virtual_purchase";
  public const String Evt_Run = "mc_run";
  public const String Evt_Tutorial = "mc_tutorial";
  
  /// <summary>
  /// Gameplay progress events for worlds, quests, battles, minigames, chests, items and the map
  /// follow from here.
  /// </summary>
  public const String Evt_WorldExit = "mc_world_exited";
  public const String Evt_SoftPurchase = "mc_soft_purchase";
  public const String Evt_QuestStarted = "mc_quest_started";
  public const String Evt_QuestFinished = "mc_quest_finished";
  public const String Evt_BattleFinished = "mc_battle_finished";
  public const String Evt_MinigameFinished = "mc_minigame_finished";
  public const String Evt_ChestOpened = "mc_magic_chest";
  public const String Evt_ItemCompleted = "mc_item_completed";
  /// <summary>
  /// The wire name is only "mc_map", with no sign of closing in the string itself.
  /// </summary>
  public const String Evt_MapClosed = "mc_map";
  public const String Evt_VideoAdWatched = "mc_video_ads";
  public const String Evt_FacebookShare = "mc_fb_share";
  public const String Evt_FacebookInvite = "mc_fb_invite";
  
  // Param keys
  public const String Param_iOS_Idfa = "om_ios_idfa";
  public const String Param_LoginType = "login_type";
  /// <summary>
  /// Gold goes out as "coins". Pots and potions are two separate keys with different strings.
  /// </summary>
  public const String Param_Gold = "coins";
  public const String Param_Gems = "gems";
  public const String Param_Pots = "pots";
  public const String Param_ItemID = "item_id";
  public const String Param_Potions = "potions";
  public const String Param_XP = "xp";
  public const String Param_PromotionId = "promotion_id";
  public const String Param_ProductId = "product_id";
  public const String Param_ProductLevel = "product_level";
  public const String Param_CurrencyCode = "currency_code";
  public const String Param_TotalPlayTime = "total_play_time";
  public const String Param_Dob = "dob";
  public const String Param_FacebookId = "facebook_id";
  public const String Param_Gender = "gender";
  /// <summary>
  /// Goes out as "user_state", not as any word about jailbreaking.
  /// </summary>
  public const String Param_Jailbroken = "user_state";
  public const String Param_GameVersion = "game_version";
  public const String Param_PlayerLevel = "player_level";
  /// <summary>
  /// Goes out as the generic key "user_var".
  /// </summary>
  public const String Param_UserIsHacker = "user_var";
  
  /// <summary>
  /// These two keys describe a Facebook share: whether it was done and which achievement it was
  /// for.
  /// </summary>
  public const String Param_FacebookShareDone = "shared";
  public const String Param_FacebookShareAchievementId = "share_type";

  public const String Param_WorldId = "world_id";
  public const String Param_QuestId = "quest_id";
  public const String Param_MinigameId = "minigame_id";
  public const String Param_MinigameDuration = "minigame_duration";
  public const String Param_ChestId = "chest_id";
  /// <summary>
  /// Has the same string as Param_ItemID, "item_id", so either constant yields the same key.
  /// </summary>
  public const String Param_ItemId = "item_id";
  public const String Param_ItemLevel = "item_level";
  public const String Param_TotalWorldTime = "world_play_time";
  public const String Param_SessionWorldTime = "session_world_time";
  public const String Param_MapTime = "map_time";
  /// <summary>
  /// Gem counts are keyed per world by name suffix, so each further world needs its own found and
  /// spent keys.
  /// </summary>
  public const String Param_GemsFounded_Nanook = "world_gems_collected_Nanook";
  public const String Param_GemsFounded_Sepron = "world_gems_collected_Sepron";
  public const String Param_GemsSpent_Nanook = "world_gems_spent_Nanook";
  public const String Param_GemsSpent_Sepron = "world_gems_spent_Sepron";
  public const String Param_BattleId = "battle_id";
  public const String Param_BattleType = "battle_type";
  public const String Param_BattleDifficulty = "battle_difficulty";
  public const String Param_BattleResult = "battle_result";
  public const String Param_BattleRevive = "battle_revive_count";
  public const String Param_BattleBlessing = "battle_blessing_count";
  public const String Param_BattlePotion = "battle_potion_count";
  public const String Param_BattleBlocks = "battle_blocks_count";
  public const String Param_BattleEvades = "battle_evades_count";
  public const String Param_BattleBlockType = "battle_block_type";
  public const String Param_BattleHealthLoss = "battle_health_loss";
  public const String Param_BattleShieldLoss = "battle_shield_loss";
  public const String Param_BattleTime = "battle_time";
  
  /// <summary>
  /// Session summary keys, for example session length and the last menu shown.
  /// </summary>
  public const String Param_SessionLength = "session_length";
  public const String Param_LastMenuId = "last_menu_id";
  public const String Param_SoftCurrency = "soft_currency";
  public const String Param_SoftCurrency_Total = "soft_currency_total";
  public const String Param_Total = "total";
  public const String Param_TutorialStep = "tutorial_step";
  
  /// <summary>
  /// Video ad keys: the count watched and the source, sent under the bare key "source".
  /// </summary>
  public const String Param_VideoAdWatched = "video_ads_watched";
  public const String Param_VideoAdSource = "source";
}
