/*
 * Loads the game's static data from XML text resources, answers lookups over it, and keeps the ad
 * configuration fresh from a remote text file. Awake registers the instance and loads character,
 * level, random-table and story data. It then counts characters per type and book, which needs the
 * character data already loaded. The ad config is fetched by a coroutine and fetched again from
 * Update on a timer, after which the ad controller is told to reload. Tutorial, ending and
 * truth-door data load only when their methods are called.
 */
using UnityEngine;
using System.Collections; // for Coroutine
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

namespace MyStalker
{
	public class GameMaster : MonoBehaviour
	{
		public const float MOVE_CHECK_RANGE = 75f;
		public const int MAX_ENEMY_ONSCREEN = 10;
		public const float TIME_WAIT_BETWEEN_SPAWN = 55f;
		public const float UNCONCIOUS_TIME = 30f;
		public const int EXP_PER_KILL = 3;
		public const float AUTOSAVE_TIME = 5f;
		public const int DEFAULT_FONT_SIZE = 41;
		public const int TOTAL_LEVEL = 15;
		public const float INGAME_DIALOG_TIMER = 5f;
		public const float DEFAULT_SOUND_VOLUMNE = 0.7f;
		public const float DEFAULT_MUSIC_VOLUMNE = 0.8f;
		public const int CURRENT_MAX_REPORTED_LEVEL = 54;
		public const string UPDATE_URL = "http://bit.ly/184KvQ5";
		public const float AD_TIMER = 10f;
		public const bool ENABLE_IAP = true;

		/// <summary>
		/// Eight step directions; the diagonals are not normalized, so they have length √2 (about
		/// 1.414) against 1 for the axis entries.
		/// </summary>
		public static Vector2 [] DIRECTIONS = new Vector2[]
		{
			new Vector2(1f,0),
			new Vector2(1f,1f),
			new Vector2(0,1f),
			new Vector2(-1f,0),
			new Vector2(-1f,1f),
			new Vector2(-1f,-1f),
			new Vector2(0,-1f),
			new Vector2(1f,-1f)
		};

		public static List<string> COMMON_ENEMIES = new List<string>()
		{
			"26",
			"27",
			"28",
			"56",
			"57",
			"58",
			"59",
			"60"
		};

		/// <summary>
		/// Set in Awake, and any later GameMaster's Awake replaces it; Instance returns null before
		/// the first Awake.
		/// </summary>
		static GameMaster _singleton;

		public string [] levelBGCodes;
		public int [] maxExpPerLevel;
		public CharacterCollectionData characterData;
		public LevelData levelData;
		public RandomTable randomTable;
		public EndingTalks endingTalks;
		public EndingTalks endingTalks2;
		public TutorialTalks tutorialTalks;
		public TutorialTalks tutorialTalks2;
		public StoryCollection storiesBook1;
		public StoryCollection storiesBook2;
		public Story truthDoorStory;
		public ReportUrlCollection reportUrls;
		
		public AudioClip [] attackedSounds;

		/// <summary>
		/// Maps an id to a string array, copied from PreLaunch in Awake; stays null when PreLaunch
		/// is absent.
		/// </summary>
		public Hashtable appData;
		
		public MonoBehaviour [] Controllers;

		//maximum character counters
		public static int CurrentMaximumMCCharacter;
		/// <summary>
		/// These counts are static and stay zero until CountMaximumCharacter runs in Awake.
		/// </summary>
		public static int CurrentMaximumEnemyCharacter;
		public static int CurrentMaximumGenericCharacter;
		public static int CurrentMaximumMCBook1;
		public static int CurrentMaximumMCBook2;
		public static int CurrentMaximumEnemyBook1;
		public static int CurrentMaximumEnemyBook2;
		public static int CurrentMaximumGenericBook1;
		public static int CurrentMaximumGenericBook2;
		
		public static GameMaster Instance {
			get {
				return _singleton;
			}
		}
		
		//add ads to list

        public List<GameAd> listBannerAds = new List<GameAd>();
        /// <summary>
        /// Each ad list is replaced as a whole by a successful LoadAdsData; a failed load leaves
        /// the previous lists in place.
        /// </summary>
        public List<GameAd> listBottomIconAds = new List<GameAd>();
        public List<GameAd> listTopIconAds = new List<GameAd>();
        public List<GameAd> listInterAds = new List<GameAd>();

		/// <summary>
		/// Seconds until the next ad config fetch, so the first refetch comes about a minute after
		/// the one that Awake starts.
		/// </summary>
		float _timer = 60f;

		void Awake()
		{
			_singleton = this;
			G.GM = this;
			DG.Tweening.DOTween.Init( false, true, DG.Tweening.LogBehaviour.ErrorsOnly);

			//Load data first
			LoadCharacterData();
			LoadLevelData();
			LoadRandomTable();

			//also load story
			LoadStoryCollectionBook1();
			LoadStoryCollectionBook2();

			// Must come after LoadCharacterData, since it iterates characterData.Characters.
			CountMaximumCharacter();

			//load ads config
			StartCoroutine(LoadAdsData());

			// When PreLaunch is missing, appData stays null and GetAppDataSingleValue returns
			// empty strings.
			if( G.PreLaunch != null )
			{
				appData = G.PreLaunch.appData;
			}

			//load report urls
			LoadReportUrlCollection();
		}

		void CountMaximumCharacter()
		{
			int counter = 0;

			// Each pass counts one category; the type totals ignore Book.
			foreach( CharacterData d in characterData.Characters )
			{
				if( d.Type == (int) GameController.EACH_CHARACTER_TYPE.MC)
				{
					counter ++;
				}
			}

			CurrentMaximumMCCharacter = counter;

			counter = 0;
			
			foreach( CharacterData d in characterData.Characters )
			{
				if( d.Type == (int) GameController.EACH_CHARACTER_TYPE.ENEMY)
				{
					counter ++;
				}
			}
			
			CurrentMaximumEnemyCharacter = counter;

			counter = 0;

			foreach( CharacterData d in characterData.Characters )
			{
				if( d.Type == (int) GameController.EACH_CHARACTER_TYPE.GENERIC)
				{
					counter ++;
				}
			}
			
			CurrentMaximumGenericCharacter = counter;

			//calculate Book 1 max
			counter = 0;

			foreach( CharacterData d in characterData.Characters )
			{
				// The first character of Book selects the book for each type. '1', '2' and '3' are
				// book 1 for MC, enemy and generic, and '4', '5' and '6' are book 2. Because of
				// the &&, Book is only indexed for entries of the matching type, but an empty Book
				// on such an entry throws.
				if( d.Type == (int) GameController.EACH_CHARACTER_TYPE.MC && d.Book[0] == '1')
				{
					counter ++;
				}
			}
			
			CurrentMaximumMCBook1 = counter;

			counter = 0;

			//calculate Book 2 max
			foreach( CharacterData d in characterData.Characters )
			{
				if( d.Type == (int) GameController.EACH_CHARACTER_TYPE.MC && d.Book[0] == '4')
				{
					counter ++;
				}
			}
			
			CurrentMaximumMCBook2 = counter;

			counter = 0;

			//enemies book 1
			foreach( CharacterData d in characterData.Characters )
			{
				if( d.Type == (int) GameController.EACH_CHARACTER_TYPE.ENEMY && d.Book[0] == '2')
				{
					counter ++;
				}
			}
			
			CurrentMaximumEnemyBook1 = counter;

			counter = 0;
			
			//enemies book 2
			foreach( CharacterData d in characterData.Characters )
			{
				if( d.Type == (int) GameController.EACH_CHARACTER_TYPE.ENEMY && d.Book[0] == '5')
				{
					counter ++;
				}
			}
			
			CurrentMaximumEnemyBook2 = counter;

			counter = 0;


			//generics book 1
			foreach( CharacterData d in characterData.Characters )
			{
				if( d.Type == (int) GameController.EACH_CHARACTER_TYPE.GENERIC && d.Book[0] == '3')
				{
					counter ++;
				}
			}
			
			CurrentMaximumGenericBook1 = counter;

			counter = 0;
			

			//generics book 2
			foreach( CharacterData d in characterData.Characters )
			{
				if( d.Type == (int) GameController.EACH_CHARACTER_TYPE.GENERIC && d.Book[0] == '6')
				{
					counter ++;
				}
			}
			
			CurrentMaximumGenericBook2 = counter;


		}

		void Update()
		{
			//update timer
			if( _timer > 0 )
			{
				_timer -= Time.deltaTime;

				// When the countdown crosses zero it restarts from the profile setting. A setting
				// of zero or less leaves _timer non-positive, which stops all further refetches.
				if( _timer <= 0 )
				{
					_timer = G.Profile.AdConftxtReloadSeconds;
					StartCoroutine(LoadAdsData());
				}
			}

		}

		//load ad data
		IEnumerator LoadAdsData()
		{
			Debug.Log("Start load ad data");

			string url = "http://ads.example/pre/ad/adConfJapanese.txt";

			//Check tablet
			if(Screen.width * 16 > Screen.height * 9.9)
			{
				url = "http://ads.example/pre/ad/adConfJapaneseTablet.txt";
			}
			
			WWW www = new WWW( url );
			
			yield return www;
			
			// After a network error the ad lists stay unchanged and the ad controller is not
			// reloaded.
			if( !string.IsNullOrEmpty( www.error ) )
			{
				Debug.LogError("Network Error: " + www.error);
			}
			else
			{
				string rawData = www.text;

				//separate inter data
				string [] arr = rawData.Split(new string [] {"[interAd]"}, System.StringSplitOptions.RemoveEmptyEntries);

				if( arr.Length < 2 )
				{
					Debug.LogError("Invalid ad data");
					yield break;
				}

				string interAd = arr[1];

				//separate icon bottom
				arr = arr[0].Split(new string [] {"[iconBottom]"}, System.StringSplitOptions.RemoveEmptyEntries);

				if( arr.Length < 2 )
				{
					Debug.LogError("Invalid ad data");
					yield break;
				}

				string iconBottomAds = arr[1];

				//separate icon top
				arr = arr[0].Split(new string [] {"[iconTop]"}, System.StringSplitOptions.RemoveEmptyEntries);

				if( arr.Length < 2 )
				{
					Debug.LogError("Invalid ad data");
					yield break;
				}

				string iconTopAds = arr[1];

				// Empty text before [banner] is dropped, so arr[0] is the banner section; any
				// non-empty text ahead of that marker would be taken instead.
				arr = arr[0].Split(new string [] {"[banner]"}, System.StringSplitOptions.RemoveEmptyEntries);

				if( arr.Length < 1 )
				{
					Debug.LogError("Invalid ad data");
					yield break;
				}

				string bannerAds = arr[0];

				listBannerAds = ParseAdData(bannerAds);
				listBottomIconAds = ParseAdData(iconBottomAds);
				listTopIconAds = ParseAdData(iconTopAds);
				listInterAds = ParseAdData(interAd);

				// The ad controller is notified only after all four lists have been replaced.
				if( G.Ad != null )
				{
					G.Ad.ReloadAd();
				}
			
			}



		}

		public string[] GetAppDataEntry( string id )
		{
			// Throws when appData is null; a missing id gives null, because a Hashtable indexer
			// returns null for absent keys.
			return (string[]) appData[id];
		}

		public string GetAppDataSingleValue( string id )
		{
			if( appData == null )
				return string.Empty;

			if( appData[id] == null )
				return string.Empty;

			// Returns only the entry's first value; an empty array throws.
			return ((string[]) appData[id])[0];
		}

		/// <summary>
		/// Each line has the form "order,url,chance", with chance as a percentage. The chances draw
		/// down a budget of 100 in line order, so 50, 30, 40 become 50, 30, 20, and parsing stops
		/// once the budget is spent. Lines with fewer than three fields or with unparsable numbers
		/// are skipped, and any extra fields are ignored.
		/// </summary>
		List<GameAd> ParseAdData( string rawData )
		{
			List<GameAd> list = new List<GameAd>();

			float totalChance = 100;

			foreach( string line in rawData.Split(new char[]{'\n'}, System.StringSplitOptions.RemoveEmptyEntries) )
			{
				if( line.Trim() == string.Empty )
					continue;


				string [] data = line.Split(new char [] {','});

				if( data.Length < 3 )
					continue;

				int order;
				float chance;

				if( !int.TryParse(data[0], out order) || !float.TryParse(data[2], out chance) )
					continue;

				// The negated comparison below also rejects NaN, which float.TryParse accepts.
				GameAd ad = new GameAd()
				{
					order = order,
					url = data[1],
					chance = chance
				};

				//ad has 0 play chance, do not add

				if( !(ad.chance > 0) )
					continue;

				if( ad.chance > totalChance )
				{
					ad.chance = totalChance;
				}

				totalChance -= ad.chance;

				list.Add( ad );

				// An exact zero is reachable because the capping step subtracts exactly the
				// remaining budget.
				if( totalChance == 0 )
					break;
			}

			return list;
		}



		/// <summary>
		/// Linear scan that returns the first match; when nothing matches it logs an error and
		/// returns null.
		/// </summary>
		public CharacterData GetCharacterDataByResourceId( string resourceId)
		{
			Debug.Log(resourceId);
			foreach( CharacterData d in characterData.Characters)
			{
				if( d.ResourceId == resourceId)
				{
					return d;
				}
			}

			Debug.LogError("ERROR character data");
			
			return null;
		}

		public void LoadTutorialSequence()
		{
			// A missing resource makes textObj null, so the .text access throws; each loader below
			// behaves the same way.
			TextAsset textObj = Resources.Load("tutorial_talk") as TextAsset;
			
			XmlSerializer serializer = new XmlSerializer(typeof(TutorialTalks));
			
			using(StringReader reader = new StringReader( textObj.text ))
			{
				tutorialTalks = (TutorialTalks) serializer.Deserialize( reader );
			}
			
			TextAsset textObj2 = Resources.Load("tutorial_talk_2") as TextAsset;
			
			XmlSerializer serializer2 = new XmlSerializer(typeof(TutorialTalks));
			
			using(StringReader reader = new StringReader( textObj2.text ))
			{
				tutorialTalks2 = (TutorialTalks) serializer2.Deserialize( reader );
			}
		}
		
		void LoadReportUrlCollection()
		{
			TextAsset textObj = Resources.Load("report_url") as TextAsset;
			
			XmlSerializer serializer = new XmlSerializer(typeof(ReportUrlCollection));
			
			using(StringReader reader = new StringReader( textObj.text ))
			{
				reportUrls = serializer.Deserialize( reader ) as ReportUrlCollection;
			}
		}
		
		public void LoadEndingSequence()
		{
			TextAsset textObj = Resources.Load("ending_talk_1") as TextAsset;
			
			XmlSerializer serializer = new XmlSerializer(typeof(EndingTalks));
			
			using(StringReader reader = new StringReader( textObj.text ))
			{
				endingTalks = (EndingTalks) serializer.Deserialize( reader );
			}
		}
		
		void LoadEndingSequence2()
		{
			TextAsset textObj = Resources.Load("ending_talk_2") as TextAsset;
			
			XmlSerializer serializer = new XmlSerializer(typeof(EndingTalks));
			
			using(StringReader reader = new StringReader( textObj.text ))
			{
				endingTalks2 = (EndingTalks) serializer.Deserialize( reader );
			}
		}
		
		public void LoadStoryCollectionBook1()
		{
			TextAsset textObj = Resources.Load("story_sequence_book1") as TextAsset;
			
			XmlSerializer serializer = new XmlSerializer(typeof(StoryCollection));
			
			using(StringReader reader = new StringReader( textObj.text ))
			{
				storiesBook1 = serializer.Deserialize( reader ) as StoryCollection;
			}
		}
		
		void LoadStoryCollectionBook2()
		{
			TextAsset textObj = Resources.Load("story_sequence_book2") as TextAsset;
			
			XmlSerializer serializer = new XmlSerializer(typeof(StoryCollection));
			
			using(StringReader reader = new StringReader( textObj.text ))
			{
				storiesBook2 = serializer.Deserialize( reader ) as StoryCollection;
			}
		}
		
		public void LoadTruthDoorStory()
		{
			//load text
			TextAsset textObj = Resources.Load("TruthDoorSequences") as TextAsset;
			
			XmlSerializer serializer = new XmlSerializer(typeof(StoryCollection));
			
			using(StringReader reader = new StringReader( textObj.text ))
			{
				StoryCollection sc = serializer.Deserialize( reader ) as StoryCollection;

				// Keeps only the first story of the collection; an empty collection throws.
				truthDoorStory = sc.StorySequences[0];
			}
		}

		void LoadCharacterData()
		{
			//load text
			TextAsset textObj = Resources.Load("character_info") as TextAsset;

			XmlSerializer serializer = new XmlSerializer(typeof(CharacterCollectionData));

			using(StringReader reader = new StringReader( textObj.text ))
			{
				characterData = serializer.Deserialize( reader ) as CharacterCollectionData;
			}
		}

		void LoadLevelData()
		{
			//load text
			TextAsset textObj = Resources.Load("level_data") as TextAsset;

			XmlSerializer serializer = new XmlSerializer(typeof(LevelData));
			
			using(StringReader reader = new StringReader( textObj.text ))
			{
				levelData = (LevelData) serializer.Deserialize( reader );
			}
		}

		void LoadRandomTable()
		{
			//load text
			TextAsset textObj = Resources.Load("random_normal") as TextAsset;
			
			XmlSerializer serializer = new XmlSerializer(typeof(RandomTable));
			
			using(StringReader reader = new StringReader( textObj.text ))
			{
				randomTable = serializer.Deserialize( reader ) as RandomTable;
			}
		}

		public RandomLevel GetNormalRandomLevel(int level)
		{
			// Levels above 25 reuse level 25's entry, so 40 returns the same as 25; a level with
			// no entry returns null.
			if( level > 25 )
			{
				level = 25;
			}

			foreach( RandomLevel rl in randomTable.Levels)
			{
				if( rl.Level == level )
				{
					return rl;
				}
			}
			return null;
		}

		public Story GetStoryByLevel( int level )
		{
			// Only "N" stories that play before their level qualify. Book 1 is searched first, so
			// its match wins when both books have a story for the level.
			foreach( Story story in storiesBook1.StorySequences )
			{
				if( story.Type == "N" && !story.AfterLevel && story.LevelUnlocked == level )
				{
					return story;
				}
			}
			foreach( Story story in storiesBook2.StorySequences )
			{
				if( story.Type == "N" && !story.AfterLevel && story.LevelUnlocked == level )
				{
					return story;
				}
			}
			
			Debug.LogError("No story sequence with level " + level);
			return null;
		}

		public Story GetStory( string id )
		{
			// The first character is the story type and the rest is its order: "N12" finds Type
			// "N" with Order "12". An empty id throws.
			string type = id.Substring(0,1);
			string order = id.Substring(1);

			foreach( Story story in storiesBook1.StorySequences )
			{
				if( story.Type == type && story.Order == order )
				{
					return story;
				}
			}
			foreach( Story story in storiesBook2.StorySequences )
			{
				if( story.Type == type && story.Order == order )
				{
					return story;
				}
			}
			
			Debug.LogError("No story sequence with the id " + id);
			return null;
		}

		public LevelSequences GetLevelSequences( int level )
		{
			// Levels past 15 wrap onto 1–15, so 16 → 1 and 31 → 1. An exact multiple wraps to 0,
			// which maps to entry 16: 30 → 0 → 16. Level 15 itself is not wrapped, and an input of
			// 0 also maps to 16.
			if( level > TOTAL_LEVEL )
			{
				level = level % TOTAL_LEVEL;
			}

			if( level == 0 )
			{
				level = 16;
			}

			foreach( LevelSequences ls in levelData.Levels )
			{
				if( ls.Level == level)
				{
					return ls;
				}
			}

			return null;
		}

		//get random enemy
		public string GetRandomEnemyResourceId(bool isUsePheromone, bool isUnlockRarePheromone, bool isUnlockSuperRarePheromone, int level)
		{
			return GetRandomEnemyId.Get(isUsePheromone, isUnlockRarePheromone, isUnlockSuperRarePheromone, level);
		}

		/// <summary>
		/// Writes the PNG bytes under persistentDataPath, replacing any file with that name, and
		/// returns the full path written.
		/// </summary>
		public static string SaveTextureToFile(Texture2D texture, string fileName ) {
			byte[] bytes = texture.EncodeToPNG();
			
			var fileStream = File.Open(Application.persistentDataPath + "/" + fileName, FileMode.Create);
			
			var binaryWriter = new BinaryWriter( fileStream );
			
			binaryWriter.Write( bytes );
			
			fileStream.Close();
			
			return Application.persistentDataPath + "/" + fileName;
		}

	}
}
