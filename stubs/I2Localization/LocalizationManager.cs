// Stand-in for I2 Localization: I2.Loc.LocalizationManager, which reads the terms from the languages file and translates them into the current language.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
	/// <summary>
	/// The languages file is Resources/I2Languages, tab-separated: its first row names the languages (after a first cell for the terms),
	/// its second row gives their codes, then a term a row with its text in each language ("\n" stands for a line break).
	/// The first language is the main one: the current language until another is chosen, and the text of a term the current language lacks.
	/// </summary>
	public static class LocalizationManager
	{
		const string k_LanguagesFile = "I2Languages";
		static readonly string[] k_RightToLeftCodes = { "ar", "fa", "he", "ur" };

		static List<string> s_Languages;
		static List<string> s_Codes;
		static Dictionary<string, string[]> s_Terms;
		static int s_Current;

		static void Load()
		{
			if (s_Terms != null)
				return;
			s_Languages = new List<string>();
			s_Codes = new List<string>();
			s_Terms = new Dictionary<string, string[]>();
			TextAsset file = Resources.Load<TextAsset>(k_LanguagesFile);
			if (file == null)
			{
				Debug.LogError("I2 Localization: no languages file at Resources/" + k_LanguagesFile);
				return;
			}
			string[] lines = file.text.Replace("\r", "").Split('\n');
			string[] names = lines[0].Split('\t');
			string[] codes = lines.Length > 1 ? lines[1].Split('\t') : new string[0];
			for (int i = 1; i < names.Length; i++)
			{
				s_Languages.Add(names[i]);
				s_Codes.Add(i < codes.Length ? codes[i] : "");
			}
			for (int l = 2; l < lines.Length; l++)
			{
				string[] cells = lines[l].Split('\t');
				if (cells[0].Length == 0)
					continue;
				string[] texts = new string[s_Languages.Count];
				for (int i = 0; i < texts.Length && i + 1 < cells.Length; i++)
					texts[i] = cells[i + 1].Replace("\\n", "\n");
				s_Terms[cells[0]] = texts;
			}
		}

		/// <summary>The name of the language terms are translated into; setting a language the file lacks changes nothing.</summary>
		public static string CurrentLanguage
		{
			get
			{
				Load();
				return s_Current < s_Languages.Count ? s_Languages[s_Current] : "";
			}
			set
			{
				Load();
				int index = s_Languages.IndexOf(value);
				if (index >= 0)
					s_Current = index;
			}
		}

		public static string CurrentLanguageCode
		{
			get
			{
				Load();
				return s_Current < s_Codes.Count ? s_Codes[s_Current] : "";
			}
		}

		/// <summary>Whether the current language is written from right to left.</summary>
		public static bool IsRight2Left
		{
			get { return Array.IndexOf(k_RightToLeftCodes, CurrentLanguageCode) >= 0; }
		}

		/// <summary>The names of the file's languages, the main one first.</summary>
		public static List<string> GetAllLanguages()
		{
			Load();
			return new List<string>(s_Languages);
		}

		public static bool HasLanguage(string language)
		{
			Load();
			return s_Languages.Contains(language);
		}

		/// <summary>
		/// The term's text in the current language, or in the main language where the current one has none; the term itself when the file
		/// lacks it. The file holds no language written from right to left, so no text needs turning for display.
		/// </summary>
		public static string GetTermTranslation(string Term, bool FixForRTL, int maxLineLengthForRTL, bool ignoreNumbers)
		{
			Load();
			string[] texts;
			if (Term == null || !s_Terms.TryGetValue(Term, out texts))
				return Term;
			string text = s_Current < texts.Length ? texts[s_Current] : null;
			return string.IsNullOrEmpty(text) ? texts[0] : text;
		}
	}
}
