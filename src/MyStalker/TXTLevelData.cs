/*
 * Defines serializable structs for dialogue and level scripts, with XmlArray and XmlArrayItem
 * attributes naming the wrapper and item elements that XmlSerializer reads and writes. The
 * dialogue structs hold display settings such as text, font size, colour and sprite names as plain
 * strings and flags.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
namespace MyStalker {
	// ====================================================
	// 游戏开场和结束的对话
	[System.Serializable]
	public struct TutorialTalks {
		/// <summary>
		/// Written as an IngameSequences element that wraps one IngameSequence element per entry.
		/// </summary>
		[XmlArray("IngameSequences")]
		[XmlArrayItem("IngameSequence")]
		public IngameSequence[] Items;
	}
	// ------------------
	// 对话序列
	[System.Serializable]
	public struct TalkSequence{
		// 小人的图
		public string ManSprite;
		// 说的话
		public string Text;
		// 背景
		public string Background;
		// 隐藏文本
		public bool HideTextBox;
		// 字体大小
		public int FontSize;
		// 小人抖动效果
		public bool ZoomIn;
		// 小人抖动效果(反向)
		public bool ZoomOut;
		// 文字显示颜色
		public string Color;
		// 背景音乐
		public string Music;
		// 最终效果
		public bool EndingEffect;
		// 小人的位置
		public float PosXMan;
		// 背景效果
		[XmlArray("EffectBacks")]
		[XmlArrayItem("Effect")]
		public string[] EffectBacks;
		// 眼睛，嘴巴效果
		[XmlArray("Accessories")]
		[XmlArrayItem("Accessory")]
		public string[] Accessories;
		// 道具
		[XmlArray("Items")]
		[XmlArrayItem("Item")]
		public string[] Items;
		// 前景效果
		[XmlArray("EffectFronts")]
		[XmlArrayItem("Effect")]
		public string[] EffectFronts;
	}
	// ============================================
	// 关卡脚本，类似AVG剧情
	[System.Serializable]
	public struct LevelData {
		/// <summary>
		/// The wrapper element has the same name as the struct, LevelData, and each entry is a
		/// Level element.
		/// </summary>
		[XmlArray("LevelData")]
		[XmlArrayItem("Level")]
		public LevelSequences[] Levels;
	}
	// ============================================
	// 新的Stalker设计
	[System.Serializable]
	public struct RandomPair {
		public int MaxValue;
		public string EnemyType;
	}
	// ===========================================
	// 结尾动画对话
	[Serializable] public struct EndingTalks {
		/// <summary>
		/// Each entry is written as a Talk element inside an EndingTalks wrapper.
		/// </summary>
		[XmlArray("EndingTalks")]
		[XmlArrayItem("Talk")]
		public EndingTalkItem[] Items;
	}
	/// <summary>
	/// One line of ending dialogue, with its picture, face and frame given as string names.
	/// </summary>
	[System.Serializable] public struct EndingTalkItem {
		public string TalkPic;
		public string Face;
		public string TalkFrame;
		public string Text;
		public int FontSize;
	}
}
