/*
 * Tracks platform achievements, each a GameCenterAchievement that counts progress toward a
 * threshold, keeps its state in PlayerPrefs and reports a percentage through BeastQuest_Social.
 * Awake sets Instance, and the nested constructor needs it to build the ID, so achievements can
 * only be created after Awake. AddAchi creates the achievements dictionary on first use.
 * LoadAchievements restores each entry from PlayerPrefs, and RefreshAchievements calls Update(0)
 * on each, which resends finished ones not yet marked sent.
 */
using System.Collections.Generic;
using UnityEngine;


using Res = LocalizationsManager;

public class GameCenterAchievements : MonoBehaviour 
{
	public static GameCenterAchievements Instance = null;

	//----------------------------------------------------------------
	public enum AchievementType
	{
			
		/// <summary>
		/// Members are numbered 0 to 15 by default. GetAchievementType casts loop indices to this
		/// enum, so that numbering must stay contiguous from 0.
		/// </summary>
		SurviveNanook_ID
		,SaveBrendan_ID
		,RepairBridge_ID
		,RecoverSatchel_ID
		,BlowupFence_ID
		,KillKrazbal_ID
		,KillBlackfang_ID
		,CompleteNanook_ID
		,DefendBaseCamp_ID
		,SurviveSepron_ID
		,RepairBoat_ID
		,DefeatTitanCrab_ID
		,SurviveSepron2_ID
		,OpenPiratesLair_ID
		,DefeatSharkEye_ID
		,CompleteSepron_ID
	}

	//----------------------------------------------------------------
	public class GameCenterAchievement
	{
		//----------------------------------------------------------------
		public GameCenterAchievement(int _num, AchievementType _type, float _levelToReach = 0, string _titleTag = "")
		{
			// GetAchievementID appends _ID to the enum name, so SaveBrendan_ID gets the ID
			// SaveBrendan_ID_ID, which also prefixes its PlayerPrefs keys.
			id = GameCenterAchievements.Instance.GetAchievementID(_type);
			titleTag = _titleTag;

			if(id == string.Empty)
			{
				id = _type.ToString()+"_"+_num.ToString();
			}
			
			type = _type;
			levelToReach = _levelToReach;
			
			done = false;
			counter = 0;
			sent = false;
		}

		//----------------------------------------------------------------
		public float Counter
		{
			get { return counter; }
			set { counter = value; }
		}

		//----------------------------------------------------------------
		public bool Done
		{
			get { return done; }
			set
			{
				done = value;
				// Unlike the other setters, this one writes the _d key at once.
				PlayerPrefs.SetInt( id+"_d", done ? 1 : 0 );
				
			}
		}
		//----------------------------------------------------------------
		public bool Sent
		{
			get { return sent; }
			set 
			{
				sent = value;
			}
		}
		
		//----------------------------------------------------------------
		public string LocalizedTitle
		{
			get 
			{ 
				return Res.GetLocaleString(titleTag);
			}
		}
		
		//----------------------------------------------------------------
		public float Perc
		{
			get {
				if(done)
				{
					return 100.0f;
				}
				else
				{
					// Example: a counter of 2 toward a levelToReach of 5 gives 40.
					return (counter/levelToReach)*100.0f;
				}
			}
		}
		//----------------------------------------------------------------
		public void Update( float increaseQuantity = 1.0f )
		{
			if(!done)
			{
				// Example: with levelToReach 3 and counter 2, Update(1) makes the counter 3, marks
				// it done and reports 100 percent. Later calls report again only while sent is
				// false; Update never sets sent to true, only the Sent property or load can.
				counter += increaseQuantity;
				
				if(counter >= levelToReach)
				{
					done = true;
				}
				
				// Any progress clears sent before saving, so the stored _s flag is reset too.
				sent = false;
				
				if(done)
				{
					sendProgress();
				}
				// Progress below the threshold is saved but not reported.
				save();
			}
			else if(!sent)
			{
				sendProgress();
			}
		}
		//----------------------------------------------------------------
		public void load()
		{
			done = PlayerPrefs.GetInt( id+"_d", 0 ) == 1 ? true : false;
			// The keys are the ID plus _d, _c and _s, matching save. A missing key reads as 0, so
			// a fresh achievement starts at zero and not done.
			counter = PlayerPrefs.GetFloat( id+"_c", 0 );
			sent = PlayerPrefs.GetInt( id+"_s", 0 ) == 1 ? true : false;
		}
		//----------------------------------------------------------------
		public void save()
		{
			PlayerPrefs.SetInt( id+"_d", done ? 1 : 0 );
			PlayerPrefs.SetFloat( id+"_c", counter );
			PlayerPrefs.SetInt( id+"_s", sent ? 1 : 0 );
		}
		//----------------------------------------------------------------
		public void sendProgress()
		{
			// Skips the report when no social instance exists or when Perc is not above 0.
			if(BeastQuest_Social.Instance != null && Perc > 0) 
			{
				BeastQuest_Social.Instance.ReportAchievementDone(type, Perc);
			}
		}
		//----------------------------------------------------------------
		public string id;
		public AchievementType type;
		public float levelToReach;
		//----------------------------------------------------------------
		protected string titleTag;
		protected bool done;
		protected float counter;
		protected bool sent;
	}
		
	//----------------------------------------------------------------
	protected Dictionary<AchievementType, GameCenterAchievement> achievements;

	//----------------------------------------------------------------
	private void Initialize()
	{		
		
	}
		

	//----------------------------------------------------------------
	public string GetAchievementID(AchievementType type)
	{
		return type.ToString()+"_ID";
	}
	//----------------------------------------------------------------
	public AchievementType GetAchievementType(string achievementId)
	{
		// Searches by building each member's ID; an unknown string yields the value -1, which
		// matches no declared member.
		for(int i = 0; i < System.Enum.GetValues( typeof( AchievementType ) ).Length; i++)
		{
			string id = GetAchievementID((AchievementType)i);
			
			if(id.Equals(achievementId))
			{
				return (AchievementType)i;
			}
		}
		
		return (AchievementType)(-1);
	}
	//----------------------------------------------------------------
	private void Awake()
	{
		GameCenterAchievements.Instance = this;
		Initialize();
	}
	//----------------------------------------------------------------
	private void AddAchi( AchievementType eType, int iCount = 1, string titleTag = "")
	{
		if( achievements == null )
		{
			achievements = new Dictionary<AchievementType, GameCenterAchievements.GameCenterAchievement>();
		}
	
		// achievements.Count gives the entry's index for the constructor's fallback ID, iCount
		// becomes levelToReach, and Add throws on a repeated type.
		achievements.Add( eType, new GameCenterAchievement( achievements.Count, eType, iCount, titleTag ) );
	}
	
	//----------------------------------------------------------------
	public GameCenterAchievement GetAchievement(AchievementType _type)
	{
		GameCenterAchievement achi = null;
		
		return achi;
	}

	//----------------------------------------------------------------
	public void LoadAchievements()
	{
		// achievements is created only in AddAchi, so this loop needs an AddAchi call first.
		foreach(KeyValuePair<AchievementType, GameCenterAchievement> pair in achievements)
		{
			pair.Value.load();	
		}
	}
	//----------------------------------------------------------------
	public void RefreshAchievements()
	{
		foreach(KeyValuePair<AchievementType, GameCenterAchievement> pair in achievements)
		{
			pair.Value.Update( 0 );
		}
	}

	//----------------------------------------------------------------
	public void Reset()
	{
		Initialize();
	}
	
	//----------------------------------------------------------------
	public void ResetAchievement(AchievementType _type)
	{

	}
	
	//----------------------------------------------------------------
	// parameters:	_type(the type of listener that increases) _updateValue(the amount to increase the listener)
	//----------------------------------------------------------------
	public void AchievementEvent(AchievementType _type, float _updateValue = 1.0f)
	{
	}
	
	//----------------------------------------------------------------
	public void OnAchievementProgressSent(AchievementType achievementType)
	{
	}
	//----------------------------------------------------------------
	public void ShowShareOnFBMenu(GameCenterAchievement kAchiev)
	{
		if(GameManager.Instance != null)
		{
			// The static field hands the achievement to the share menu before the popup is shown
			// for its type.
			UIShareOnFacebookMenu.AchiToShare = kAchiev;
			WorldGame.Instance.GenericHUD.ShowFacebookSharePopup(kAchiev.type);
		}
	}
}
