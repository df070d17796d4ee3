/*
 * Fills the daily quest dialog from the game's DailyQuestManager each time Show is called. This
 * covers the requested and reward item names, levels, counts and icons, the progress text and bar,
 * bonus chance, help count, and either the time left or the collect button. The dialog holds no
 * quest state of its own. The give-now and collect buttons call the manager directly, and the
 * labels change only on the next Show.
 */
using BrataRen.Framework.Core;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.Components;
using UnityEngine;

public class Modal_DailyQuest : MonoBehaviour {
	public UILabel questTextLabel;
	public UILabel requestedItemNameLabel;
	public UILabel requestedItemLevelLabel;
	public Component_NGUI_DrawnObjectIcon requestedItemIcon;
	public UILabel requestedItemCountLabel;
	public UILabel requestedItemProgressLabel;
	public UISprite requestedItemProgressBarImage;
	public UIButton giveNowButton;
	public UILabel rewardItemNameLabel;
	public UILabel rewardItemLevelLabel;
	public Component_NGUI_DrawnObjectIcon rewardItemIcon;
	public UILabel rewardItemCountLabel;
	public UILabel bonusChanceLabel;
	public UILabel kalaHelpCountLabel;
	public GameObject timeRemainingContainer;
	public UILabel timeRemainingLabel;
	public UIButton collectRewardButton;

	/// <summary>
	/// Full width of the progress bar, in the sprite's width units, at 100% collected.
	/// </summary>
	public int initialProgressBarSize;

	public Component_NGUI_UITransition transition;

	DailyQuestManager questManager
	{
		get { return Game.Instance.DailyQuestManager; }
	}

	public void Show()
	{
		MatchObjectDefinition requestedItemDefinition = questManager.GetRequestedItemDefinition();
		MatchObjectDefinition rewardItemDefinition = questManager.GetRewardItemDefinition();

		questTextLabel.text = I2.Loc.ScriptLocalization.Get(questManager.GetQuestText());
		requestedItemNameLabel.text = questManager.GetRequestedItemName();
		// Level text is wrapped in parentheses only for items with a visible level; otherwise the
		// label is cleared.
		requestedItemLevelLabel.text = requestedItemDefinition.HasVisibleLevel ? "(" + requestedItemDefinition.GetVisibleLevelText() + ")" : string.Empty;
		requestedItemCountLabel.text = "x" + questManager.GetRequestItemCount();
		SetProgressLabel();
		// Width scales with collected over requested. For example, an initialProgressBarSize of
		// 200 with 3 of 4 collected gives floor(200 * 0.75) = 150.
		requestedItemProgressBarImage.width = Mathf.FloorToInt(initialProgressBarSize * ((float)questManager.GetCollectedItemCount() / (float)questManager.GetRequestItemCount()));
		// Give-now appears only when the camp holds at least one requested item.
		giveNowButton.gameObject.SetActive(questManager.GetCountOfRequestedItemAvailableInCamp() > 0);
		rewardItemNameLabel.text = questManager.GetRewardItemName();
		rewardItemLevelLabel.text = rewardItemDefinition.HasVisibleLevel ? "(" + rewardItemDefinition.GetVisibleLevelText() + ")" : string.Empty;
		rewardItemCountLabel.text = "x" + questManager.GetRewardItemCount();
		bonusChanceLabel.text = questManager.GetBonusChance() + "%";
		kalaHelpCountLabel.text = string.Format (I2.Loc.ScriptLocalization.Script.Daily_Quest__Giver_UI_YourHelp, questManager.GetNumOfHelp());
		// The time-left container and the collect button are shown exclusively, both driven by the
		// same manager check.
		timeRemainingContainer.SetActive(!questManager.ShouldShowCompleteQuestButton());
		collectRewardButton.gameObject.SetActive(questManager.ShouldShowCompleteQuestButton());
		timeRemainingLabel.text = string.Format (I2.Loc.ScriptLocalization.Script.Daily_Quest__Giver_UI_TimeLeft, questManager.GetTimeRemainingFormatted());

		DrawnObject.CreateIcon_ForNGUI(questManager.GetRequestItemPrefab(), requestedItemIcon);
		DrawnObject.CreateIcon_ForNGUI(questManager.GetRewardItemPrefab(), rewardItemIcon);

		transition.Show();
		// The manager is notified after the transition has started.
		questManager.OnQuestPopupOpen();
	}

	void SetProgressLabel()
	{
		// A completed quest shows the complete text; otherwise collected over requested is shown,
		// such as "3/4".
		if (questManager.IsCompleted())
		{
			requestedItemProgressLabel.text = I2.Loc.ScriptLocalization.Script.Daily_Quest_Complete;
		}
		else
		{
			requestedItemProgressLabel.text = questManager.GetCollectedItemCount() + "/" + questManager.GetRequestItemCount();
		}
	}

	public void Hide()
	{
		transition.Hide();
	}

	/// <summary>
	/// Hands items to the manager only; the labels here are not refreshed until the next Show.
	/// </summary>
	public void OnGiveNow()
	{
		Game.Instance.DailyQuestManager.CollectAvailableItemsFromCamp();
	}

	public void OnCollectReward()
	{
		Game.Instance.DailyQuestManager.CompleteQuest();
	}
}
