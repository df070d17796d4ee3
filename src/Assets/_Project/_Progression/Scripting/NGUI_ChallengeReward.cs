/*
 * One reward slot in the challenge list. A completed slot shows the trophy container and the time
 * taken; an open slot shows the prize container with the reward icon and description.
 */
using UnityEngine;

public class Component_NGUI_ChallengeReward : MonoBehaviour
{
	public GameObject PrizeContainer;
	public GameObject TrophyContainer;
	public UILabel RewardHeader;
	public UILabel RewardDescription;
	public Component_NGUI_DrawnObjectIcon RewardIcon;
	public UILabel TimeTakenLabel;
	
	public void Init(MatchObjectDefinition reward, bool isComplete, int timeTaken)
	{
		TrophyContainer.SetActive(isComplete);
		PrizeContainer.SetActive(!isComplete);
		
		// A completed slot switches to the plain holder sprite and leaves the icon and description
		// as they were, so it keeps whatever an earlier Init set there.
		string spriteName = isComplete ? "ChallengeHolder" : "ChallengeHolderActive";
		gameObject.GetComponent<UISprite>().spriteName = spriteName;
		
		if (!isComplete)
		{
			DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(reward.PrefabName), RewardIcon, false, false, RenderQueueModifierID.FRONT);
			string descText;
			if (reward.IsAMonsterDef)
			{
				descText = string.Format("{0}\n({1} {2})", reward.Name, I2.Loc.ScriptLocalization.Script.DragonPower, reward.AsMonsterDef.DragonPower);
			}
			else
			{
				descText = reward.Name;
			}
			RewardDescription.text = descText;
		}
		else {
			TimeTakenLabel.text = Component_NGUI_LevelTimer.FormatTimeSpan((float)timeTaken);
		}
	}
}
