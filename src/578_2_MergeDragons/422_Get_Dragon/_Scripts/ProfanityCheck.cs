using System.Text;
using I2.Loc;

/// <summary>
/// Keeps rude names off the player's dragons: a name is profane if one of its words is a swear word, or if it holds one
/// of the worst roots anywhere (run together with other letters or spaced out).
/// </summary>
public static class ProfanityCheck
{
	// Words that are rude only as whole words ("ass" is not rude in "class").
	static readonly string[] k_profaneWords =
	{
		"ass", "arse", "asshole", "bastard", "bitch", "bollocks", "boob", "boobs", "cock", "crap", "damn", "dick", "dildo",
		"douche", "fag", "hoe", "jizz", "piss", "prick", "pussy", "slut", "tit", "tits", "twat", "wank", "wanker",
		"whore", "сука", "мудак", "говно"
	};

	// Roots that are rude wherever they stand in the name.
	static readonly string[] k_profaneRoots =
	{
		"fuck", "shit", "cunt", "nigger", "nigga", "faggot", "motherf", "blowjob",
		"хуй", "хуе", "пизд", "бляд", "ебан", "ебат", "ебал"
	};

	public static bool IsProfane(string name)
	{
		string normalized = Normalize(name);

		foreach (string word in normalized.Split(' '))
		{
			if (System.Array.IndexOf(k_profaneWords, word) >= 0)
				return true;
		}

		string lettersOnly = normalized.Replace(" ", "");
		foreach (string root in k_profaneRoots)
		{
			if (lettersOnly.Contains(root))
				return true;
		}

		return false;
	}

	public static void ShowNameNotAllowedModal(string name)
	{
		GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_ProfaneName_Header,
			ScriptLocalization.Script.Dialog_ProfaneName_Body,
			ScriptLocalization.Script.Button_Okay,
			true);
	}

	// Lower case, everything but letters (quotes, dots...) a space.
	static string Normalize(string name)
	{
		StringBuilder normalized = new StringBuilder(name.Length);
		foreach (char c in name.ToLowerInvariant())
		{
			normalized.Append(char.IsLetter(c) ? c : ' ');
		}
		return normalized.ToString();
	}
}
