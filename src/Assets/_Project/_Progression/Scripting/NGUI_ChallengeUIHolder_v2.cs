/*
 * Shows three challenge tiers. Tier i counts as complete once TimesWon exceeds i, so two wins mark
 * tiers 0 and 1 as done; the header shows the time limit of tier TimesWon.
 */
using UnityEngine;
using I2.Loc;
using BrataRen.MergeDragons;

public class Component_NGUI_ChallengeUIHolder_v2 : MonoBehaviour
{
	public UILabel ChallengeTimeLimit;
	public Component_NGUI_ChallengeReward[] Rewards;

	public void Init(LevelData currentLevelData)
	{
		int wins = currentLevelData.TimesWon;
		
		for (int i = 0; i < 3; ++i)
		{
			var reward = currentLevelData.GetChallengeReward(i);
			Rewards[i].Init(reward, wins > i, (int) currentLevelData.GetChallengeTimeLimit(i));
		}

		ChallengeTimeLimit.text = string.Format("{0} {1}", ScriptLocalization.Script.Time_Limit, Component_NGUI_LevelTimer.FormatTimeSpan(currentLevelData.GetChallengeTimeLimit(wins)));
	}
}
