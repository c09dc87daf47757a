/*
 * Plain data classes that XmlSerializer fills from the game's XML resources: level sequences, a
 * random-enemy table, character records, story collections and report entries. GameAd is the
 * exception; its records are built by hand from a text ad config. Each XmlArray/XmlArrayItem pair
 * names the wrapping element and the element used for each array item.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace MyStalker
{
	[System.Serializable]
	public class LevelSequences
	{		
		public int Level;
		public int Exp;
		public string BGM;
		public string MainCharacterPrefab;
		public string GenericEnemyPrefab;
		
		[XmlArray("IngameSequences"),XmlArrayItem("IngameSequence")]
		public IngameSequence [] IngameSequences;
	}

	[System.Serializable]
	public class IngameSequence
	{
		public string Frame;
		public string Text;
		public int TriggerExp;
		public bool TouchAbove;
		public bool TouchBelow;
		public bool TouchStatus;
		public bool TouchUsePheromone;
		public bool IsDisablePressNext;
		/// <summary>
		/// Fields with initializers keep these values when the XML omits the element, because the
		/// serializer only sets the elements it finds. A sequence without FontSize therefore uses
		/// 32 and shows the next button.
		/// </summary>
		public int FontSize = 32;
		public bool ShowNextButton = true;
		public string BackgroundLevel = string.Empty;
	}

	[System.Serializable]
	public class RandomTable
	{
		[XmlArray("Levels"),XmlArrayItem("Level")]
		public RandomLevel [] Levels;		
	}

	[System.Serializable]
	public class RandomLevel
	{
		public int Level;
		public string GenericType;

		[XmlArray("RandomPair"),XmlArrayItem("Pair")]
		public RandomPair [] Pairs;		
	}

	[System.Serializable]
	public class CharacterCollectionData
	{	
		[XmlArray("Characters"),XmlArrayItem("Character")]
		public CharacterData [] Characters;
	}

	[System.Serializable]
	public class CharacterData
	{
		public const int TYPE_MAIN_CHARACTER = 0, TYPE_ENEMY_CHARACTER = 1, TYPE_GENERIC_CHARACTER = 2;
		public string ID;
		public int Type;
		public string ResourceId;
		/// <summary>
		/// GameMaster reads only the first character of Book as a book code, so MC, enemy and
		/// generic entries need a non-empty value.
		/// </summary>
		public string Book;
		public int Rarity;
		public int StalkerRate;
		public int Unlock1;
		public int Unlock2;
	}
	
	/// <summary>
	/// Not serialized; each instance is one line of the ad config parsed by GameMaster.ParseAdData,
	/// where chance is a share of a 100 budget.
	/// </summary>
	public class GameAd
	{
		public int order;
		public string url;
		public float chance;
	}

	[System.Serializable]
	public class StoryCollection
	{			
		[XmlArray("Collection"),XmlArrayItem("Story")]
		public Story [] StorySequences;
	}

	[System.Serializable]
	public class Story
	{
		public string Title;
		public int LevelUnlocked;
		public string Background;
		public bool AfterLevel;
		public bool CompleteBook1;
		public bool CompleteBook2;
		
		[XmlArray("Sequences"),XmlArrayItem("Sequence")]
		public TalkSequence [] Sequences;

		/// <summary>
		/// Type and Order together form the id that GameMaster.GetStory looks up: "N12" matches
		/// Type "N" and Order "12". Stories without a Type element count as "N".
		/// </summary>
		public string Order = string.Empty;
		public string Type = "N";
		public string CharacterUnlocked = string.Empty;
		public string UnlockAlertRs = string.Empty;
	}

	[System.Serializable]
	public class ReportUrlCollection
	{			
		[XmlArray("Entries"),XmlArrayItem("Entry")]
		public ReportUrl [] Entries;
	}
	
	[System.Serializable]
	public class ReportUrl
	{
		public string Index;
		public string Url;
		public string Url2;
	}
	
}
