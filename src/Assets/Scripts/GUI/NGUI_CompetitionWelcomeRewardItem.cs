/*
 * Fills one reward row with a drawn icon of the reward prefab, the reward's defined name and an
 * "X" count label. The event-over variant also picks a tier header. There, level indexes five
 * tiers from Diamond at 0 to Bronze at 4 and selects both header sprites and the localized tier
 * title.
 */
using UnityEngine;
using I2.Loc;


public class Component_NGUI_CompetitionWelcomeRewardItem : MonoBehaviour
{
	public Component_NGUI_DrawnObjectIcon	rewardIcon;
	public UILabel							rewardDescription;
	public UILabel							itemCountText;
	public UILabel							HeaderLabel;
	public UISprite 						HeaderSprite;
	public UISprite							HeaderArrow;
	private string[]						headerSpriteIds = new string[]{"Diamond","Platinum","Gold","Silver","Bronze"}; 
	
	
	public void InitForEventOver(string rewardId, int itemCount, int position, int level)
	{
		// Out-of-range levels snap to the nearest tier: 7 becomes 4 (Bronze) and -2 becomes 0
		// (Diamond), so the array index below cannot fail.
		level = Mathf.Clamp(level,0,headerSpriteIds.Length - 1);
		
		// Sprite names are built by suffix, e.g. level 2 gives LeaderboardTierLabelGold, and
		// LeaderboardTierLabelGoldPoint for the arrow.
		HeaderSprite.spriteName = "LeaderboardTierLabel"+headerSpriteIds[level];
		HeaderArrow.spriteName = "LeaderboardTierLabel"+headerSpriteIds[level]+"Point";
		
		string headerLabelText = string.Empty;
		switch (level)
		{
			case 4:
			headerLabelText = ScriptLocalization.Script.Competition_Dec_2017_Tier_Bronze;
			break;
			case 3:
			headerLabelText = ScriptLocalization.Script.Competition_Dec_2017_Tier_Silver;
			break;
			case 2:
			headerLabelText = ScriptLocalization.Script.Competition_Dec_2017_Tier_Gold;
			break;
			case 1:
			headerLabelText = ScriptLocalization.Script.Competition_Dec_2017_Tier_Platinum;
			break;
			case 0:
			headerLabelText = ScriptLocalization.Script.Competition_Dec_2017_Tier_Diamond;
			break;
			default:
			headerLabelText = ScriptLocalization.Script.Competition_Dec_2017_Tier_Bronze;
			break;
		}
		
		HeaderLabel.text = headerLabelText;
		
		DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(rewardId), rewardIcon, false, true, RenderQueueModifierID.FRONT);
		rewardIcon.enabled = true;
		
		// The dictionary indexer throws if rewardId has no definition, and by then the icon has
		// already been created.
		MatchObjectDefinition tmpDefinition = MatchObjectDefinition.Definitions[rewardId];
		rewardDescription.text = tmpDefinition.Name;
		
		itemCountText.text = string.Format("X{0}",itemCount);
	}

	public void Init(string rewardId, int itemCount, bool isHighlighted)
	{
		DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(rewardId), rewardIcon, false, true, RenderQueueModifierID.FRONT);
		rewardIcon.enabled = true;
		
		MatchObjectDefinition tmpDefinition = MatchObjectDefinition.Definitions[rewardId];
		rewardDescription.text = tmpDefinition.Name;
		
		itemCountText.text = string.Format("X{0}",itemCount);
	}
}
