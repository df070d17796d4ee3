/*
 * Fills a challenge panel from the current level's challenge data: the reward drawn as an icon, a
 * reward description and a localized time-limit label.
 */
using UnityEngine;
using I2.Loc;
using BrataRen.MergeDragons;

public class Component_NGUI_ChallengeUIHolder_v1 : MonoBehaviour
{
	public UILabel RewardHeader;
	public UILabel ChallengeTimeLimit;
	public UILabel RewardDescription;
	public Component_NGUI_DrawnObjectIcon RewardIcon;
	
	public void Init(LevelData currentLevelData)
	{
		MatchObjectDefinition reward = currentLevelData.GetChallengeV2Data().Reward;
		DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(reward.PrefabName), RewardIcon, false, false, RenderQueueModifierID.FRONT);
		string descText;
		if (reward.IsAMonsterDef)
		{
			// A monster reward gets a second line with the localized dragon-power label and its
			// value, e.g. the name, then "(<label> 40)"; any other reward shows only its name.
			descText = string.Format("{0}\n({1} {2})", reward.Name, ScriptLocalization.Script.DragonPower, reward.AsMonsterDef.DragonPower);
		}
		else
		{
			descText = reward.Name;
		}
		RewardDescription.text = descText;

		ChallengeTimeLimit.text = ScriptLocalization.Script.Time_Limit + " " + Component_NGUI_LevelTimer.FormatTimeSpan(currentLevelData.GetChallengeV2Data().TimeLimit);
	}
}
