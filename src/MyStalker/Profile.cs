using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;

namespace MyStalker
{
public class Profile : MonoBehaviour
{
	public const string EXPX2             ="leavegamenin.expx2";
	public const string EXPX3             ="leavegamenin.expx3";
	public const string RARE              ="leavegamenin.rare";
	public const string SUPER_RARE        ="leavegamenin.superrare";
	public const string PHEROMONE         ="leavegamenin.pheromone1";
	public const string PHEROMONE2        ="leavegamenin.pheromone2";
	public const string PHEROMONE3        ="leavegamenin.pheromone3";
	public const string PHEROMONE4        ="leavegamenin.pheromone4";			

	
	public bool isDisplayStartupMessage = false;
	public Action<int> OnCologneQuantityUpdate;
	public Action<int> OnExpIncrease;
	
	/********** User's general settings ***********/
	
	//User's current level (1 to inifity)
	public int _currentLevel = 2;
	
	//The current exp to be reached level up
	public int _currentExp = 0;
	
	//When user reached this exp, level up happens
	int _currentLevelUpExp = 0;
	
	private int _pheromoneCologne = 20;
	
	//This index represent the current displayed ingame dialog ID
	private int _dialogIndex = 0;
	
	private string _currentBackgroundSprite;
	
	//This timer counts down to the next autosave.
	private float _autosaveTimer = 10;
	
	//This boolean is used to activate auto-saving only when the inGame Scene shows up
	private bool _isAutosave = false;

	private bool _unlockedExpx2 = false;
	private bool _unlockedExpx3 = false;
	private bool _unlockedRare = false;
	private bool _unlockedSuperRare = false;
	private bool _dailyPheromone = false;
	private bool _tutorial = false;
	private bool _tutorial2 = false;
	private bool _enableDailyPheromone = false;	
	private bool _itemSaleModeFirstTime = false;
	private bool _itemSaleModeForNon = false;
	private bool _itemSaleMode = false;
	private bool _giveDoubleExpWhenClearOnce = false;
	private bool _giveRarePheromoneWhenClearTwice = false;

	private int _openUrlAlertMode;
	private int _lineStickerMode;

	public bool _haveMyStalker = false;
	private bool _firstLog = false;
	public bool _found_A_SuperRare = false;
	public bool _report_extra_4 = false;

	private int _shareWhenLvUpMode;
	private string _shareWhenLvUpTitle;
	private string _shareWhenLvUpMessage;
	private string _shareWhenLvUpCancelButtonTitle;
	private string _shareWhenLvUpTwitterButtonTitle;
	private string _shareWhenLvUpFacebookButtonTitle;
	
	private int _askReviewMode;
	private string _askReviewUrl;
	private string _askReviewTitle;
	private string _askReviewMessage;
	private string _askReviewCancelButtonTitle;
	private string _askReviewButtonTitle;
	
	//This hashtable contains every character which this user unlocked.
	private Hashtable mcUnLockedList = new Hashtable();
	
	//This hashtable contains every enemy character which this user unlocked.
	private Hashtable enemyUnLockedList = new Hashtable();
	
	//This hashtable contains every generic character which this user unlocked.
	private Hashtable genericUnLockedList = new Hashtable();
	
	private string _defaultShareText = string.Empty;
	
	private string _openUrlAlertTitle = string.Empty;
	private string _openUrlAlertMessage = string.Empty;
	private string _openUrlAlertButtonTitle = string.Empty;
	private int _openUrlAlertFromThisLv = 2;
	private string _openUrlString = string.Empty;
	private string _lineStickerShopId = string.Empty;
	private int _lineStickerFromThisLv = 8;
	private int _interAdFromThisLv;
	private int _interAdWhenBackFromThisLv = 3;
	private int _firstInterAdWhenBackToGame = 4;
	private int _frequencyInterAdWhenBackToGame = 10;
	
	public int AdConftxtReloadSeconds = 60;
	private int _adReloadSeconds = 10;
	private bool _iconAdMode;
	private bool _interAdFrameLabelHideMode;
	
	Hashtable _mArrayInterAdForEachLevel = new Hashtable();
	
	List<string> _savedEnemies = new List<string>();
	
	/*
	 * When this application is closed last time.
	 */
	private DateTime _lastSaveTime = DateTime.Now;
	
	#region Properties
	public int LineStickerMode
	{
		get
		{
			return _lineStickerMode;
		}
	}
	
	public string LineStickerShopId
	{
		get
		{
			return _lineStickerShopId;
		}
	}
	
	public int LineStickerFromThisLv
	{
		get
		{
			return _lineStickerFromThisLv;
		}
	}
	
	public int InterAdWhenBackFromThisLv
	{
		get
		{
			return _interAdWhenBackFromThisLv;
		}
	}
	
	public int FirstInterAdWhenBackToGame
	{
		get
		{
			return _firstInterAdWhenBackToGame;
		}
	}
	
	public int FrequencyInterAdWhenBackToGame
	{
		get
		{
			return _frequencyInterAdWhenBackToGame;
		}
	}
	
	public string OpenUrlString
	{
		get
		{
			return _openUrlString;
		}
		
	}
	
	public int OpenUrlAlertMode
	{
		get
		{
			return _openUrlAlertMode;
		}
		
	}
	
	public string OpenUrlAlertTitle
	{
		get
		{
			return _openUrlAlertTitle;
		}
		
	}
	
	public string OpenUrlAlertMessage
	{
		get
		{
			return _openUrlAlertMessage;
		}
		
	}
	
	public string OpenUrlAlertButtonTitle
	{
		get
		{
			return _openUrlAlertButtonTitle;
		}
		
	}
	
	public int OpenUrlAlertFromThisLv
	{
		get
		{
			return _openUrlAlertFromThisLv;
		}
		
	}
	
	public int AdReloadSeconds
	{
		get
		{
			// A configured value of 0 falls back to 10 seconds.
			if(_adReloadSeconds==0)
				return 10;
			
			return _adReloadSeconds;
		}
	}
	
	public int ShareWhenLvUpMode
	{
		get
		{
			return _shareWhenLvUpMode;
		}
		
	}
	
	public string ShareWhenLvUpTitle
	{
		get
		{
			return _shareWhenLvUpTitle;
		}
		
	}
	
	public string ShareWhenLvUpMessage
	{
		get
		{
			return _shareWhenLvUpMessage;
		}
		
	}
	
	public string ShareWhenLvUpCancelButtonTitle
	{
		get
		{
			return _shareWhenLvUpCancelButtonTitle;
		}
		
	}
	
	public string ShareWhenLvUpTwitterButtonTitle
	{
		get
		{
			return _shareWhenLvUpTwitterButtonTitle;
		}
		
	}
	
	public string ShareWhenLvUpFacebookButtonTitle
	{
		get
		{
			return _shareWhenLvUpFacebookButtonTitle;
		}
		
	}
	
	public bool IconAdMode
	{
		get
		{
			return _iconAdMode;
		}
		
	}
	

	
	public bool ItemSaleModeFirstTime
	{
		get
		{
			return _itemSaleModeFirstTime;
		}
		
	}
	
	public int AskReviewMode
	{
		get
		{
			return _askReviewMode;
		}
		
	}
	
	public string AskReviewTitle
	{
		get
		{
			return _askReviewTitle;
		}
		
	}
	
	public string AskReviewMessage
	{
		get
		{
			return _askReviewMessage;
		}
		
	}
	
	public string AskReviewCancelButtonTitle
	{
		get
		{
			return _askReviewCancelButtonTitle;
		}
		
	}
	
	public string AskReviewButtonTitle
	{
		get
		{
			return _askReviewButtonTitle;
		}
		
	}
	
	public string AskReviewUrl
	{
		get
		{
			return _askReviewUrl;
		}
		
	}
	
	public bool InterAdFrameLabelHideMode
	{
		get
		{
			return _interAdFrameLabelHideMode;
		}
		
	}

	public bool ItemSaleModeForNon
	{
		get
		{
			return _itemSaleModeForNon;
		}
		
	}
	
	public bool ItemSaleMode
	{
		get
		{
			return _itemSaleMode;
		}
		
	}
	
	public bool GiveDoubleExpWhenClearOnce
	{
		get
		{
			return _giveDoubleExpWhenClearOnce;
		}
		
	}
	
	public bool GiveRarePheromoneWhenClearTwice
	{
		get
		{
			return _giveRarePheromoneWhenClearTwice;
		}
		
	}
	
	public DateTime LastSaveTime
	{
		get
		{
			return _lastSaveTime;
		}
	}
	
	public int InterAdFromThisLv
	{
		get
		{
			return _interAdFromThisLv;
		}
		
	}
	
	public string DefaultShareText
	{
		get
		{
			return _defaultShareText;
		}
		
	}
	
	public bool EnableDailyPheromone
	{
		get
		{
			return _enableDailyPheromone;
		}
	}
	
    public List<string> SavedEnemies { get{ return _savedEnemies; } set{ _savedEnemies=value;  } }
		
    public bool Tutorial { get{ return _tutorial; } }
	
	public bool Tutorial2 { get{ return _tutorial2; } }
	
    public bool DailyPheromone
    {
        get
        {
			// While the free-pheromone campaign is disabled, the flag always reads false and
			// writes are ignored.
			if(!_enableDailyPheromone)
				return false;
			
			return _dailyPheromone;	
		}
        set
        {
			if(!_enableDailyPheromone)
				return ;
			
			_dailyPheromone = value;	
		}
    }
	
	
	/*
	 * This boolean indicates whether Background music is turned on or not
	 */	
    public bool BgmOn
	{
		get
		{
			return _bgmOn;
		}
		
		set
		{
			_bgmOn = value;
			
		}
	}
	
	/*
	 * This boolean indicates whether Sound effect music is turned on or not
	 */
	public bool SoundOn
	{
		get
		{
			return _soundOn;
		}
		
		set
		{
			_soundOn = value;
		}
	}	
	
    
	/********* Properties ***************/
	public bool UnlockedExpx2 { get{ return _unlockedExpx2; } }
	public bool UnlockedExpx3 { get{ return _unlockedExpx3; } }
    public bool UnlockedRare { get{ return _unlockedRare; } }
    public bool UnlockedSuperRare { get{ return _unlockedSuperRare; } }
	

	
    public int pheromoneCologne
	{
		get
		{
			return _pheromoneCologne;
		}
		// Every assignment fires the update event and saves to PlayerPrefs at once, even when the
		// value does not change.
		set
		{
			_pheromoneCologne = value;
			if(OnCologneQuantityUpdate != null)
				OnCologneQuantityUpdate(value);
			
			this.Save();
		}
	}
	/*
	 * This property returns the index of next ingameDialog
	 */
	public int DialogIndex
	{
		get
		{
			return this._dialogIndex;
		}
	}
	
	public int CurrentLevelUpExp
	{
		get
		{
			return _currentLevelUpExp;
		}
	}
		
	/*
	 * This property returns the user's current level
	 */
	public int CurrentLevel
	{
		get
		{
			return _currentLevel;
		}
	}
	
	/*
	 * This property returns the current level for displaying at the level up label.
	 * This property is only used to display the level up label.
	 * So we don't have to care about what it might be.
	 */
	public int DisplayLevel
	{
		// Maps the ever-growing level onto a 1..15 cycle. Level 15 shows 15, level 16 shows 1 and
		// level 30 shows 15 again.
		get
		{
			if(_currentLevel %GameMaster.TOTAL_LEVEL == 0)
				return GameMaster.TOTAL_LEVEL;
			
			return _currentLevel %GameMaster.TOTAL_LEVEL;
		}
	}
	
	public int CurrentExp
	{
		get
		{
			return _currentExp;
		}
	}
	
	public int TotalCharacter
	{
		get
		{
			return G.GM.characterData.Characters.Length;
		}
	}	

	public int TotalUnlocked
	{
		get
		{
			
			return mcUnLockedList.Count + EnemyUnlocked + genericUnLockedList.Count;
			
		}
	}
	
	public int MCUnlocked
	{
		get
		{
			return mcUnLockedList.Count;
		}
	}
	
	public int EnemyUnlocked
	{
		get
		{
			return EnemyBook1Unlocked + EnemyBook2Unlocked;
		}
	}
	
	/*
	 * Totally UnlockedGeneric Characters
	 */
	
	public int GenericUnlocked
	{
		get
		{
			return genericUnLockedList.Count;
		}
	}
	
	//This property returns Unlocked Main Char in book1
	public int MCBook1Unlocked
	{
		get
		{
			int val = 0;
			foreach(CharacterData character in G.GM.characterData.Characters)
			{
				//It will return 1: No, 2: Side, 3: Generic in the most right #, book=#x
				if(character.Book[0] == '1')
				{
					if(mcUnLockedList.ContainsKey(character.ID))
						val ++;
				}
			}//End foreach
			
			return val;
		}
	}
	
	//This property returns Unlocked Main Char in book2
	public int MCBook2Unlocked
	{
		get
		{
			int val = 0;
			foreach(CharacterData character in G.GM.characterData.Characters)
			{
				//It will return 1: No, 2: Side, 3: Generic in the most right #, book=#x
				if(character.Book[0] == '4')
				{
					if(mcUnLockedList.ContainsKey(character.ID))
					val ++;
				}
			}//End foreach
			
			return val;
		}
	}
	
	//This property returns Unlocked enemy in book1
	public int EnemyBook1Unlocked
	{
		get
		{
			int val = 0;
			foreach(CharacterData character in G.GM.characterData.Characters)
			{
				//It will return 1: No, 2: Side, 3: Generic in the most right #, book=#x
				if(character.Book[0] == '2')
				{
					if(enemyUnLockedList.ContainsKey(character.ID))
					{
						val ++;
						int killCount = G.Profile.GetKillCount(character.Type, character.ID);
						if(killCount >= character.Unlock1)
							val ++;
						
						if(killCount >= character.Unlock2)
							val ++;
					}
						
				}
			}//End foreach
			
			return val;
		}
	}
	
	//This property returns Unlocked enemy in book2
	public int EnemyBook2Unlocked
	{
		get
		{
			int val = 0;
			foreach(CharacterData character in G.GM.characterData.Characters)
			{
				//It will return 1: No, 2: Side, 3: Generic in the most right #, book=#x
				if(character.Book[0] == '5')
				{
					if(enemyUnLockedList.ContainsKey(character.ID))
					{
						val ++;
						int killCount = G.Profile.GetKillCount(character.Type, character.ID);
						if(killCount >= character.Unlock1)
							val ++;
						
						if(killCount >= character.Unlock2)
							val ++;
					}
						
				}
			}//End foreach
			
			return val;
		}
	}
	
	//This property returns Unclocked Generic in book1
	public int GenericBook1Unlocked
	{
		get
		{
			int val = 0;
			foreach(CharacterData character in G.GM.characterData.Characters)
			{
				//It will return 1: No, 2: Side, 3: Generic in the most right #, book=#x
				if(character.Book[0] == '3')
				{
					if(genericUnLockedList.ContainsKey(character.ID))
						val ++;
				}
			}//End foreach
			
			return val;
		}
	}
	
	//This property returns Unclocked Generic in book2
	public int GenericBook2Unlocked
	{
		get
		{
			int val = 0;
			foreach(CharacterData character in G.GM.characterData.Characters)
			{
				//It will return 1: No, 2: Side, 3: Generic in the most right #, book=#x
				if(character.Book[0] == '6')
				{
					if(genericUnLockedList.ContainsKey(character.ID))
						val ++;
				}
			}//End foreach
			
			return val;
		}
	}

	//This property returns all Unclocked Characters in book1
	public int TotalBook1Unlocked
	{
		get
		{
			return MCBook1Unlocked + EnemyBook1Unlocked + GenericBook1Unlocked;
		}
	}
	
	//This property returns all Unclocked Characters in book2
	public int TotalBook2Unlocked
	{
		get
		{
			return MCBook2Unlocked  + EnemyBook2Unlocked + GenericBook2Unlocked;
		}
	}
	
	
	#endregion
	
    // the instance
    private static Profile _singleton;

    // property for accessing outside of the class
    public static Profile Instance
    {
        get
        {
            return _singleton;
        }
    }
	
	#region system methods
	/*
	 * Awake is a Unity specific method which must be used when you have to access the Unity UI components. Do not use "Start".
	 */
	void Awake()
    {
		// G.Profile is set before loading because the unlock counters and loading code reach the
		// profile through G.Profile.
		_singleton = this;
		
		G.Profile = this;
		
		LoadFromAppliData();
		
		//This function loads the user's saved state.
		LoadDataFromSave();
	}
	
	
	void Start()
	{
		// The first_log key makes this block run only on the first launch. On that launch it
		// records whether the companion app is installed and reports it once.
		if(!PlayerPrefs.HasKey("first_log"))
		{
			_firstLog = true;
			PlayerPrefs.SetInt("first_log",1);
			
			//AppInstalled
			if(IsAppInstalled("com.renrarex.mystalker"))
			{	
				StartCoroutine(ReportUnlock("http://report.example/installed"));
				PlayerPrefs.SetInt("haveMyStalker",1);
			}
			else
			{
				StartCoroutine(ReportUnlock("http://report.example/not-installed"));
				PlayerPrefs.SetInt("haveMyStalker",0);
			}
			
			PlayerPrefs.Save();
		}
		// On a first launch at level 1 there is nothing to report yet, so the unlock check is
		// skipped.
		if(_firstLog && this.CurrentLevel == 1)
		{}
		else
		{//sticky event
			CheckUnlockLevel();
		}
	}
	
	void Update()
	{
		if(_isAutosave)
		{
			_autosaveTimer -= Time.deltaTime;
			// The first autosave uses the timer set at load time. After that the game saves every
			// 5 seconds while autosave is on.
			if(_autosaveTimer <= 0)
			{
				
				// Before saving, the daily flag is raised if the calendar day has changed since
				// the last save. This covers sessions that run past midnight. Save then moves the
				// last save time to now.
				if((DateTime.Today - LastSaveTime.Date).TotalDays > 0)
					_dailyPheromone = true;
				
				this.Save();
				
				//When the first buzz is saved, we have to save the exist enemies on screen because buzz will be saved as well.
				if(_savedEnemies.Count <= 0)
				{					
					SaveEnemyOnScreen(G.GC.enemyList);
				}
				
				//We need to reset this timer, so that the next autosaving can happens again
				_autosaveTimer = GameMaster.AUTOSAVE_TIME;
			}
			
		}
	}
	#endregion
	
	#region Load information from Appli data
	
	private void LoadFromAppliData()
	{
		// int.Parse throws if the app data value is missing or not numeric, and that stops the
		// rest of the loading.
		_adReloadSeconds = int.Parse(G.GM.GetAppDataSingleValue("adReloadSeconds"));
		_iconAdMode = G.GM.GetAppDataSingleValue("iconAdMode").Trim()=="1"? true:false;
		_enableDailyPheromone = G.GM.GetAppDataSingleValue("freePheromoneCampaign").Trim()=="1"? true:false;
		_defaultShareText = G.GM.GetAppDataSingleValue("shareText");
		_itemSaleModeFirstTime = G.GM.GetAppDataSingleValue("itemSaleModeFirstTime").Trim()=="1"? true:false;
		_interAdFromThisLv = int.Parse(G.GM.GetAppDataSingleValue("interAdFromThisLv"));
		// Unlike the other flags, this one is true for any value except "0".
		_interAdFrameLabelHideMode = G.GM.GetAppDataSingleValue("interAdFrameLabelHideMode").Trim()=="0"? false:true;
		_giveDoubleExpWhenClearOnce = G.GM.GetAppDataSingleValue("giveDoubleExpWhenClearOnce").Trim()=="1"? true:false;
		_giveRarePheromoneWhenClearTwice = G.GM.GetAppDataSingleValue("giveRarePheromoneWhenClearTwice").Trim()=="1"? true:false;
		_itemSaleModeForNon = G.GM.GetAppDataSingleValue("itemSaleModeForNon").Trim()=="1"? true:false;
		_itemSaleMode = G.GM.GetAppDataSingleValue("itemSaleMode").Trim()=="1"? true:false;
		
		_askReviewButtonTitle = G.GM.GetAppDataSingleValue("askReviewButtonTitle");
		_askReviewCancelButtonTitle = G.GM.GetAppDataSingleValue("askReviewCancelButtonTitle");
		_askReviewMessage = G.GM.GetAppDataSingleValue("askReviewMessage");
		_askReviewMode = int.Parse(G.GM.GetAppDataSingleValue("askReviewMode"));
		_askReviewTitle = G.GM.GetAppDataSingleValue("askReviewTitle");
		_askReviewUrl = G.GM.GetAppDataSingleValue("askReviewUrl");
		
		_shareWhenLvUpMode = int.Parse(G.GM.GetAppDataSingleValue("shareWhenLvUpMode"));
		_shareWhenLvUpTitle = G.GM.GetAppDataSingleValue("shareWhenLvUpTitle");
		_shareWhenLvUpMessage = G.GM.GetAppDataSingleValue("shareWhenLvUpMessage");
		_shareWhenLvUpCancelButtonTitle = G.GM.GetAppDataSingleValue("shareWhenLvUpCancelButtonTitle");
		_shareWhenLvUpTwitterButtonTitle = G.GM.GetAppDataSingleValue("shareWhenLvUpTwitterButtonTitle");
		_shareWhenLvUpFacebookButtonTitle = G.GM.GetAppDataSingleValue("shareWhenLvUpFacebookButtonTitle");
		
		_openUrlAlertMode = int.Parse(G.GM.GetAppDataSingleValue("openUrlAlertMode"));
		_openUrlAlertTitle = G.GM.GetAppDataSingleValue("openUrlAlertTitle");
		_openUrlAlertMessage = G.GM.GetAppDataSingleValue("openUrlAlertMessage");
		_openUrlAlertButtonTitle = G.GM.GetAppDataSingleValue("openUrlAlertButtonTitle");
		_openUrlString = G.GM.GetAppDataSingleValue("openUrlString");
		_openUrlAlertFromThisLv = int.Parse(G.GM.GetAppDataSingleValue("openUrlAlertFromThisLv"));
		_lineStickerMode = int.Parse(G.GM.GetAppDataSingleValue("lineStickerMode"));
		_lineStickerShopId = G.GM.GetAppDataSingleValue("lineStickerShopId");
		_lineStickerFromThisLv = int.Parse(G.GM.GetAppDataSingleValue("lineStickerFromThisLv"));
		_interAdWhenBackFromThisLv = int.Parse(G.GM.GetAppDataSingleValue("interAdWhenBackFromThisLv"));		
		_firstInterAdWhenBackToGame = int.Parse(G.GM.GetAppDataSingleValue("firstInterAdWhenBackToGame"));
		_frequencyInterAdWhenBackToGame = int.Parse(G.GM.GetAppDataSingleValue("frequencyInterAdWhenBackToGame"));
		//interAdFromThisLv&all level number w/inter ad type
		string[] mArrayInterAdForEachLevel = G.GM.GetAppDataEntry("mArrayInterAdForEachLevel");
		// The entry is a flat list of alternating level/mode pairs. The first two characters of
		// each level token are dropped before parsing, and modes are stored lower-cased. An odd
		// length, a non-numeric level or a repeated level throws.
		for(int i=0;i<mArrayInterAdForEachLevel.Length;i+=2)
		{
			int idx = int.Parse(mArrayInterAdForEachLevel[i].Trim().Substring(2));
			string value = mArrayInterAdForEachLevel[i+1].ToLower().Trim();
			_mArrayInterAdForEachLevel.Add(idx,value);
		}
	}
	
	public string GetInterAdModeForLevel(int lvl)
	{
		// Levels with no configured entry fall back to mode "n".
		if(!_mArrayInterAdForEachLevel.ContainsKey(lvl))
			return "n";
		
		return (string)_mArrayInterAdForEachLevel[lvl];
	}
	#endregion
	
	#region Update method
    public void UnlockExpx2()
    {
        _unlockedExpx2 = true;
        this.Save();
    }

    public void UnlockExpx3()
    {
        _unlockedExpx3 = true;
        this.Save();
    }

    public void UnlockRarePheromone()
    {
        _unlockedRare = true;
        this.Save();
    }

    public void UnlockSuperRarePheromone()
    {
        _unlockedSuperRare = true;
        this.Save();
    }
	
	#endregion
	
	
	#region Methods

	/*
	 * Return the character of any type
	 * 0: MC, 1: ENEMY, 2: GENERIC
	 */
	public CharacterData GetCharacterData(int type, string id)
	{
		
		foreach(CharacterData character in G.GM.characterData.Characters)	
		{
			if(character.Type == type && character.ID == id)
				return character;
		}
		
		Debug.LogError ("There is no character with this type and Id");
		return null;
		
	}
	
	/*
	 * Return the non-main character with this resource id
	 */
	public CharacterData GetNonMainCharacterDataByResourceId(string id)
	{
		
		foreach(CharacterData character in G.GM.characterData.Characters)	
		{
			if(character.Type != CharacterData.TYPE_MAIN_CHARACTER && character.ResourceId == id)
				return character;
		}
		
		Debug.LogError ("There is no non-main character with this resourceId "+id);
		return null;
		
	}
	
	public bool IsCharacterUnlocked(int typeId, string id)
	{
		// Each type has its own list, so the same id can be unlocked as one type and not as
		// another.
		if(typeId == CharacterData.TYPE_MAIN_CHARACTER && mcUnLockedList.Contains(id))
			return true;
		
		if(typeId == CharacterData.TYPE_ENEMY_CHARACTER && enemyUnLockedList.Contains(id))
			return true;
		
		if(typeId == CharacterData.TYPE_GENERIC_CHARACTER && genericUnLockedList.Contains(id))
			return true;
		
		return false;
	}
	/// <summary>
	/// Every resource id must resolve to an unlocked enemy or generic character. Any other type,
	/// such as a main character, makes the whole check false.
	/// </summary>
	public bool IsEnemiesUnlockedByResourceIds(string commaSeparateEnemies)
	{
		string[] enemies = commaSeparateEnemies.Split(',');
		foreach(string resourceId in enemies)
		{
			CharacterData data = G.GM.GetCharacterDataByResourceId(resourceId);
			if(data.Type == CharacterData.TYPE_ENEMY_CHARACTER && enemyUnLockedList.ContainsKey(data.ID))
			{
				continue;
			}
			else if(data.Type == CharacterData.TYPE_GENERIC_CHARACTER && genericUnLockedList.ContainsKey(data.ID))
			{
				continue;
			}
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// The value is the kill count stored for the character. It overwrites any earlier value, and
	/// the change is saved straight away.
	/// </summary>
	public void UnlockCharacter(int typeId, string id, int value)
	{
		if(typeId == CharacterData.TYPE_MAIN_CHARACTER)
		{
			if(!mcUnLockedList.Contains(id))
				mcUnLockedList.Add(id, value);
			else
				mcUnLockedList[id] = value;
			
			
		}
		else if(typeId == CharacterData.TYPE_ENEMY_CHARACTER)
		{
			if(!enemyUnLockedList.Contains(id))
				enemyUnLockedList.Add(id, value);
			else
				enemyUnLockedList[id] = value;
			
		}
		else if(typeId == CharacterData.TYPE_GENERIC_CHARACTER)
		{
			
			if(!genericUnLockedList.Contains(id))
				genericUnLockedList.Add(id, value);
			else
				genericUnLockedList[id] = value;
		}
		
		this.Save();
	}
	
	//This method returns a list of unlocked Characters by Id
	public List<string> GetUnlockedCharacters(int typeId)
	{
		List<string> list = new List<string>();
		
		if(typeId == CharacterData.TYPE_MAIN_CHARACTER)
		{
			foreach(string key in mcUnLockedList.Keys)
			{
				list.Add(key);
			}
		}
		else if(typeId == CharacterData.TYPE_ENEMY_CHARACTER)
		{
			foreach(string key in enemyUnLockedList.Keys)
			{
				list.Add(key);
			}
		}
		else if(typeId == CharacterData.TYPE_GENERIC_CHARACTER)
		{
			foreach(string key in genericUnLockedList.Keys)
			{
				list.Add(key);
			}
		}
		
		return list;
	}
	
	//This method get total number of enemy killed
	public int GetKillCount(int type, string id)
	{
		if(type == CharacterData.TYPE_MAIN_CHARACTER && mcUnLockedList.Contains(id))
		{
			return (int)mcUnLockedList[id];
		}
		
		if (type == CharacterData.TYPE_ENEMY_CHARACTER && enemyUnLockedList.Contains(id))
		{
			return (int)enemyUnLockedList[id];
		}
		
		if (type == CharacterData.TYPE_GENERIC_CHARACTER && genericUnLockedList.Contains(id))
		{
			return (int)genericUnLockedList[id];
		}
		
		return 0;
	}
	
	#endregion
	
	#region Saving

	public void LoadDataFromSave()
	{
		//Get User Current Level
        _currentLevel = PlayerPrefs.GetInt("level", 1);

        //Get Current Exp
        _currentExp = PlayerPrefs.GetInt("exp", 0);
		
		_pheromoneCologne = PlayerPrefs.GetInt("pheromone_normal", 0);

        //Get unlocked special pheromone
        _unlockedExpx2 = PlayerPrefs.GetInt("exp_x2", 0) == 1 ? true : false;

        //Get unlocked special pheromone
        _unlockedExpx3 = PlayerPrefs.GetInt("exp_x3", 0) == 1 ? true : false;

        //Get unlocked special pheromone
        _unlockedRare = PlayerPrefs.GetInt("rare", 0) == 1 ? true : false;

        //Get unlocked special pheromone
        _unlockedSuperRare = PlayerPrefs.GetInt("super_rare", 0) == 1 ? true : false;
		
		//Get Sound On
		_soundOn = PlayerPrefs.GetInt("sound", 1) == 1 ? true : false;
		
		//Get Bgm On
		_bgmOn = PlayerPrefs.GetInt("bgm", 1) == 1 ? true : false;
		
		//Get Daily pheromone
		_dailyPheromone = PlayerPrefs.GetInt("daily", 1) == 1 ? true : false;
		
		//Get Tutorial
		_tutorial = PlayerPrefs.GetInt("tutorial", 0) == 1 ? true : false;
		
		//Get Tutorial2
		_tutorial2 = PlayerPrefs.GetInt("tutorial2", 0) == 1 ? true : false;
		
		//Get haveMyStalker
		_haveMyStalker = PlayerPrefs.GetInt("haveMyStalker", 0) == 1 ? true : false;

		//Get _found_A_SuperRare
		_found_A_SuperRare = PlayerPrefs.GetInt("found_A_SuperRare", 0) == 1 ? true : false;
		
		//Get _report_extra_4
		_report_extra_4 = PlayerPrefs.GetInt("report_extra_4", 0) == 1 ? true : false;
		
		//Get last time log in
		string lastTimeString = PlayerPrefs.GetString("last_log_time", string.Empty);		
		
		//Check if this user plays the game for the first time
		if(lastTimeString == string.Empty)
		{
			//Yes? Register a new date time
			_lastSaveTime= DateTime.Now;
			// First-time users start without the daily reward. The date check below cannot grant
			// it either, because the last save time was just set to now.
			_dailyPheromone = false;//New user Don't get any daily pheromone!!!
		}
		else
		{
			//No? Load the last saved datetime
			_lastSaveTime = DateTime.FromFileTime(long.Parse(lastTimeString));
		}
		
		// Compares calendar days, not 24-hour spans. A save at 23:59 followed by a load at 00:01
		// still grants the daily flag.
		if((DateTime.Today - LastSaveTime.Date).TotalDays > 0)
			_dailyPheromone = true;
		
		//Get unlocked Character
		mcUnLockedList = LoadCharacterData(CharacterData.TYPE_MAIN_CHARACTER);
		enemyUnLockedList = LoadCharacterData(CharacterData.TYPE_ENEMY_CHARACTER);
		genericUnLockedList = LoadCharacterData(CharacterData.TYPE_GENERIC_CHARACTER);
		
		LoadLevelData();
		
		LoadEnemyOnScreen();
		
		//This value is used to countdown every 5 seconds and save the state of game if necessary.
		_autosaveTimer = GameMaster.AUTOSAVE_TIME; 

		// Autosave only starts after the saved state is fully loaded. This keeps defaults from
		// being written over the player's data.
		_isAutosave = true;//Set this to true so that the autosave will work

	}
		
	public void LoadLevelData()
	{
		//The IngameReplace sequence only works with the current level
		LevelSequences _currentLevelSequence = G.GM.GetLevelSequences(_currentLevel);
		
		_currentLevelUpExp = _currentLevelSequence.Exp;
		
		_dialogIndex = 0;
		
		if(_currentLevelSequence.IngameSequences != null)
		{
			// Dialogs whose trigger exp is strictly below the saved exp count as already shown.
			// This lets the dialog index be rebuilt after a reload. A trigger equal to the current
			// exp is not skipped.
			foreach(IngameSequence ingameSequence in _currentLevelSequence.IngameSequences)
			{
				if(ingameSequence.TriggerExp < _currentExp)//This reqiure speaker to talk 
					_dialogIndex++;//Skip this dialog since it's already talked.
			}
		}
	}
	
	public void Save()
	{
		//Save User Current Level
		PlayerPrefs.SetInt("level", _currentLevel);
        
		//Save User Current Exp
		PlayerPrefs.SetInt("exp", _currentExp);
		
		PlayerPrefs.SetInt("pheromone_normal", _pheromoneCologne);

        //Save unlocked special pheromone
        PlayerPrefs.SetInt("exp_x2", _unlockedExpx2 ? 1:0 );

        //Save unlocked special pheromone
        PlayerPrefs.SetInt("exp_x3", _unlockedExpx3 ? 1 : 0);

        //Save unlocked special pheromone
        PlayerPrefs.SetInt("rare", _unlockedRare ? 1 : 0);

        //Save unlocked special pheromone
        PlayerPrefs.SetInt("super_rare", _unlockedSuperRare ? 1 : 0);
		
		//Save SOUND On
		PlayerPrefs.SetInt("sound", _soundOn ? 1 : 0);
		
		//Save BGM ON
		PlayerPrefs.SetInt("bgm", _bgmOn ? 1 : 0);
		
		////This DateTime is used to indicates whether the user gets the daily free pheromone.
		PlayerPrefs.SetString("last_log_time", DateTime.Now.ToFileTime().ToString());
		
		_lastSaveTime = DateTime.Now;
		
		PlayerPrefs.SetInt("daily", _dailyPheromone ? 1: 0);
		
		//Save Tutorial
		PlayerPrefs.SetInt("tutorial", _tutorial ? 1 : 0);
		
		//Save Tutorial 2
		PlayerPrefs.SetInt("tutorial2", _tutorial2 ? 1 : 0);
				
		//Save Character unlocked
		SaveHashTable("mc", mcUnLockedList);
		SaveHashTable("enemy", enemyUnLockedList);
		SaveHashTable("generic", genericUnLockedList);
		
		if(G.GC.enemyList != null)
			SaveEnemyOnScreen(G.GC.enemyList);			
		
		PlayerPrefs.Save();
	}
	
	public void SaveEnemyOnScreen(List<EnemyCharacter> enemies)
	{
		// Up to 10 slots are stored. Slots past the current enemy count are deleted so that
		// enemies from an earlier save do not reappear on load. Enemies beyond the tenth are not
		// kept.
		for(int i=0;i<GameMaster.MAX_ENEMY_ONSCREEN;i++)
		{
			if(i < enemies.Count)
			{
				PlayerPrefs.SetString("enemy_onscreen_"+i, enemies[i].enemyId);
			}
			else
			{
				PlayerPrefs.DeleteKey("enemy_onscreen_"+i);
			}
		}
	}
	
	public void LoadEnemyOnScreen()
	{
		List<string> enemyIds = new List<string>();
		// Reads slots 0..9 and skips missing ones, so the list keeps save order with any gaps
		// closed up.
		for(int i=0;i<GameMaster.MAX_ENEMY_ONSCREEN;i++)
		{
			if(PlayerPrefs.HasKey("enemy_onscreen_"+i))
			{
				enemyIds.Add(PlayerPrefs.GetString("enemy_onscreen_"+i));
			}
		}
		
		this.SavedEnemies = enemyIds;
	}
    /// <summary>
    /// Restores kill counts from keys of the form prefix_ID. Only IDs present in the current
    /// character data are read, so saved keys for removed characters are ignored.
    /// </summary>
    public Hashtable LoadCharacterData(int type)
    {
        Hashtable mList = new Hashtable();
		
        string prefix = string.Empty;
        if (type == CharacterData.TYPE_MAIN_CHARACTER)
            prefix = "mc";
        else if (type == CharacterData.TYPE_ENEMY_CHARACTER)
            prefix = "enemy";
        else
            prefix = "generic";
			
        foreach (CharacterData character in G.GM.characterData.Characters)
        {
            if (character.Type == type)
            {
                if (PlayerPrefs.HasKey(prefix + "_" + character.ID))
                {
                    mList.Add(character.ID, PlayerPrefs.GetInt(prefix + "_" + character.ID));
                }
            }//End  if
        }//End each

        return mList;
    }
	
	/*
	 * This method gets the current ingame dialog, or null if there is no dialog left at this level.
	 */
	public IngameSequence GetCurrentIngameDialog()
	{
		// The dialog list is looked up by the displayed level, which cycles from 1 to 15, while
		// the dialog index is advanced by MoveToNextIngameDialog.
		LevelSequences _currentLevelSequence = G.GM.GetLevelSequences(G.Profile.DisplayLevel);

		if(_currentLevelSequence.IngameSequences == null)
			return null;
		
		//Check if speaker is available to talk yet.
		if(_dialogIndex < _currentLevelSequence.IngameSequences.Length)
		{
			IngameSequence _currentIngameSequence = _currentLevelSequence.IngameSequences[_dialogIndex];
			
			return _currentIngameSequence;
		}
		else
		{
			return null; 
		}
	}
	
	public void MoveToNextIngameDialog()
	{
		this._dialogIndex ++;
	}

    /// <summary>
    /// Only writes keys. Nothing is ever deleted, so removing an entry from a table does not remove
    /// its saved value.
    /// </summary>
    public void SaveHashTable(string prefix, Hashtable table)
    {
        foreach (string key in table.Keys)
        {
            PlayerPrefs.SetInt(prefix + "_" + key, (int)table[key]);
        }
    }
	#endregion
	
	#region Behaviours
	/*
	 * This function increase the current exp of user. If it is more than currentLevelUp exp, it is capped at that value.
	 */
	public void IncreaseExp()
	{
		// When both boosts are owned, Expx3 wins rather than stacking. Each call then grants 3*3 =
		// 9 exp, or 6 with Expx2 alone and 3 with neither.
		int _multiplyNumber = 1;
		if(_unlockedExpx2)
		{
			_multiplyNumber = 2;			
		}
		
		if(_unlockedExpx3)
		{
			_multiplyNumber =3;
		}
		
		int _collectedExp = GameMaster.EXP_PER_KILL * _multiplyNumber;
		
		_currentExp += _collectedExp;
		
		// Exp never goes past the level-up threshold, so the surplus from a big gain is lost
		// instead of carrying into the next level. OnExpIncrease still reports the full gain, not
		// the capped amount.
		if(_currentExp > _currentLevelUpExp)
		{
			_currentExp = _currentLevelUpExp;
		}
		
		if(OnExpIncrease != null)
			OnExpIncrease(_collectedExp);
	}
	
	public void ClearExp()
	{
		_currentExp = 0;
	}
	
	/*
	 * This function increase the user's current level.
	 */
	public void IncreaseLevel()
	{
		_currentLevel ++;
	}

    public void FinishTutorial()
    {
        this._tutorial = true;
    }
	
	public void FinishTutorial2()
	{
		this._tutorial2 = true;
	}


    public string NearestUnlockedCharacterToTheRight(int type, int index)
    {
        int lowestLimit = -1;
        int highestLimit = -1;
        string prefix = string.Empty;
        int nearestIndexFromLeft = -1;
		if(type == CharacterData.TYPE_MAIN_CHARACTER)
        {
            prefix = "mc";
            if (index > GameMaster.CurrentMaximumMCBook1)
            {
                lowestLimit = GameMaster.CurrentMaximumMCBook1 + 1;
                highestLimit = GameMaster.CurrentMaximumMCCharacter;
            }
            else
            {
                lowestLimit = 1;
                highestLimit = GameMaster.CurrentMaximumMCBook1;
            }
		}
        else if(type == CharacterData.TYPE_ENEMY_CHARACTER)
        {
            // Enemies simply step to the next index and wrap to the start of the same book,
            // without checking whether that index is unlocked.
            if (index > GameMaster.CurrentMaximumEnemyBook1)
            {
                if (index + 1 > GameMaster.CurrentMaximumEnemyCharacter)
                    return (GameMaster.CurrentMaximumEnemyBook1 + 1).ToString();
            }
            else
            {
                if (index + 1 > GameMaster.CurrentMaximumEnemyBook1)
                    return (1).ToString();
            }


            return (index + 1).ToString();
        }
        else if (type == CharacterData.TYPE_GENERIC_CHARACTER)
        {
            prefix = "generic";
			
			Debug.LogError(GameMaster.CurrentMaximumGenericBook2);
            if (index > GameMaster.CurrentMaximumGenericBook1)
            {
                if (index + 1 > GameMaster.CurrentMaximumGenericCharacter)
					return (GameMaster.CurrentMaximumGenericBook1 + 1).ToString();
            }
            else
            {
                if (index + 1 > GameMaster.CurrentMaximumGenericBook1)
                    return (1).ToString();
            }

            return (index + 1).ToString();
        }


		for(int i = lowestLimit; i<=highestLimit; i++)
		{
			if(PlayerPrefs.HasKey(prefix+"_"+i.ToString()))
			{
                if (i <= index  && nearestIndexFromLeft == -1)
                    nearestIndexFromLeft = i;
                else if (i > index)
                {
                    return i.ToString();
                }
			}
		}

        return nearestIndexFromLeft.ToString();
    }

    public void CheckUnlockLevel()
    {
		//the normal book
        for (int i = 1; i <= GameMaster.CURRENT_MAX_REPORTED_LEVEL; i++)
        {
            if (this.CurrentLevel < i)
                break;

            if (!PlayerPrefs.HasKey("report_level_" + i.ToString()))
            {
                StartCoroutine(ReportUnlock(this.GetReportUrl(i.ToString())));
                PlayerPrefs.SetInt("report_level_" + i.ToString(), 1);
            }
        }
		//the extra book
		int count = 0;
		foreach(Story story in G.GM.storiesBook1.StorySequences)
		{
			if(story.Type == "E")
			{
				// Extra stories are numbered by their order among type "E" stories. The count also
				// goes up for stories already reported, which keeps the numbering stable.
				count++;
				Debug.Log("Character Unlock 1: " + story.CharacterUnlocked);
				if(G.Profile.IsEnemiesUnlockedByResourceIds(story.CharacterUnlocked) && !PlayerPrefs.HasKey("report_extra_" + count.ToString()))
				{
					StartCoroutine(ReportUnlock(this.GetReportUrl("E"+count.ToString())));
					PlayerPrefs.SetInt("report_extra_" + count.ToString(), 1);
					if(count == 4)
						_report_extra_4 = true;
				}
			}
		}

		PlayerPrefs.Save();
    }

    string GetReportUrl(string index)
    {
        foreach (ReportUrl entry in G.GM.reportUrls.Entries)
        {
			// On the first launch the companion-app flag was just written by Start, after
			// LoadDataFromSave read it, so it is read again here.
			if(_firstLog)
			{
				_haveMyStalker = PlayerPrefs.GetInt("haveMyStalker", 0) == 1 ? true : false;
			}
            if (entry.Index == index)
            {
                if (_haveMyStalker)
                    return entry.Url;
                else if (!_haveMyStalker)
                    return entry.Url2;
            }
        }

        // Returns an empty string when no report entry matches the index.
        return string.Empty;
    }

    /// <summary>
    /// Fire and forget: the request is sent and its response is never checked.
    /// </summary>
    IEnumerator ReportUnlock(string url)
    {
        WWW www = new WWW(url);
        yield return www;
    }

    public string NearestUnlockedCharacterToTheLeft(int type, int index)
    {
        int lowestLimit = -1;
        int highestLimit = -1;
        string prefix = string.Empty;
        int nearestIndexFromLeft = -1;
		if(type == CharacterData.TYPE_MAIN_CHARACTER)
        {
            prefix = "mc";
            // Mirror of the right-hand search. If nothing unlocked lies to the left, it wraps to
            // the highest unlocked index in the book. It returns "-1" when there is none.
            if (index > GameMaster.CurrentMaximumMCBook1)
            {
                lowestLimit = GameMaster.CurrentMaximumMCBook1+1;;
                highestLimit = GameMaster.CurrentMaximumMCCharacter;
            }
            else
            {
                lowestLimit = 1;
                highestLimit = GameMaster.CurrentMaximumMCBook1;
            }
		}
        else if(type == CharacterData.TYPE_ENEMY_CHARACTER)
        {
            // Steps one index back and wraps from the first index of a book to that book's last
            // index.
            if (index > GameMaster.CurrentMaximumEnemyBook1)
            {
                if (index - 1 == GameMaster.CurrentMaximumEnemyBook1)
                    return GameMaster.CurrentMaximumEnemyCharacter.ToString();
            }
            else
            {
                if (index - 1 == 0)
                    return (GameMaster.CurrentMaximumEnemyBook1).ToString();
            }


            return (index - 1).ToString();
        }
        else if (type == CharacterData.TYPE_GENERIC_CHARACTER)
        {
            prefix = "generic";
            if (index > GameMaster.CurrentMaximumGenericBook1)
            {
                if (index - 1 == GameMaster.CurrentMaximumGenericBook1)
                    return (GameMaster.CurrentMaximumGenericCharacter).ToString();
            }
            else
            {//不出意外的話沒差 因為index應該不會大於第一本的最大#
                if (index - 1 == 0)
                    return (GameMaster.CurrentMaximumGenericBook1).ToString();
            }


            return (index - 1).ToString();
        }


		for(int i = highestLimit; i>=lowestLimit; i--)
		{
			if(PlayerPrefs.HasKey(prefix+"_"+i.ToString()))
			{
                if(i >= index && nearestIndexFromLeft == -1)
                    nearestIndexFromLeft = i;
                else if(i < index)
                {
                    return i.ToString();
                }
			}
		}

        return nearestIndexFromLeft.ToString();
    }
	#endregion
	
	#region Business

	/*
	 * This method gives item to the player depends on the purchased item.
	 */
	public void GiveItemBaseOnProductId(string productId)
	{
		switch(productId)
		{
		case EXPX2:
			this.UnlockExpx2();
			break;
		case EXPX3:
			this.UnlockExpx3();
			break;
		case RARE:
			this.UnlockRarePheromone();
			break;
		case SUPER_RARE:
			this.UnlockSuperRarePheromone();
			break;					
		case PHEROMONE:
			this.pheromoneCologne = this.pheromoneCologne + 4;
			break;
		case PHEROMONE2:
			this.pheromoneCologne = this.pheromoneCologne + 10;
			break;
		case PHEROMONE3:
			this.pheromoneCologne = this.pheromoneCologne + 20;
			break;
		case PHEROMONE4:
			this.pheromoneCologne = this.pheromoneCologne + 80;
			break;

		default:
			
			break;
		}
	}

	public int GetClearTimes()
	{
		// Integer division, so this counts finished blocks of 15 levels. Level 14 gives 0, 15
		// gives 1 and 31 gives 2.
		return this.CurrentLevel / GameMaster.TOTAL_LEVEL;
	}
	#endregion
	private bool _bgmOn  = true;
	private bool _soundOn  = true;
	
	public bool IsAppInstalled(string bundleID)
	{
        // Uses the Android package manager through JNI, so this only works on Android.
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject pm = ca.Call<AndroidJavaObject>("getPackageManager");
		
		Debug.Log(" ********LaunchOtherApp ");
		
		AndroidJavaObject launchIntent = null;
        //if the app is installed, no errors. Else, doesn't get past next line
		try
		{
			launchIntent = pm.Call<AndroidJavaObject>
			("getLaunchIntentForPackage",bundleID);
		}
		catch (Exception ex )
		{
			Debug.LogError("exception"+ex.Message);
		}
        
		
		// A null launch intent, or an exception while asking for it, counts as not installed.
		if(launchIntent == null)
			return false;//new user
		
		return true;
	}
	
}

}
