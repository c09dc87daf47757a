// Stand-in for the localisation plug-in: texts by key from the sheets in src/Resources/Languages
// (one file a sheet, lines of key, Japanese text and English text, tab-separated).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public enum LanguageCode { JA, EN }

public static class Language
{
	/// <summary>The device's language, Japanese unless set otherwise.</summary>
	public static LanguageCode Current = LanguageCode.JA;

	static readonly Dictionary<string, Dictionary<string, string[]>> sheets = new Dictionary<string, Dictionary<string, string[]>>();

	public static LanguageCode CurrentLanguage() { return Current; }

	public static string Get(string key) { return Get(key, "CharacterName"); }

	public static string Get(string key, string sheetTitle)
	{
		string[] texts;
		if (!Sheet(sheetTitle).TryGetValue(key, out texts)) return key;
		int column = Current == LanguageCode.JA || texts.Length < 3 ? 1 : 2;
		return texts[column];
	}

	static Dictionary<string, string[]> Sheet(string title)
	{
		Dictionary<string, string[]> sheet;
		if (sheets.TryGetValue(title, out sheet)) return sheet;
		sheet = new Dictionary<string, string[]>();
		string file = Path.Combine(Engine.ResourcesRoot, "Languages", title + ".txt");
		if (File.Exists(file))
			foreach (string line in File.ReadAllLines(file))
			{
				string[] parts = line.Split('\t');
				if (parts.Length >= 2) sheet[parts[0]] = parts;
			}
		return sheets[title] = sheet;
	}
}
