/*
 * Drives the daily quest progress widget: the requested item's icon, a count label with a
 * proportional fill bar, and a give-now button with a pip count. Completion swaps the icon for a
 * checkmark, either when the quest manager already reports the quest complete or when progress
 * reaches the requested amount.
 */
using UnityEngine;


public class Component_NGUI_DailyQuest_Progress : MonoBehaviour
{
	public GameObject 					giveNowButton;
	public UILabel						progressLabel;
	public UISprite						progressSprite;
	public Component_NGUI_DrawnObjectIcon	itemIcon;
	public GameObject					doneCheckmark;
	public UILabel						pipCount;
	public int							initialProgressFillWidth;
	
	private DrawnObject 				requestedItemIcon;


	public void SetItemIcon(string itemId)
	{		
		if(Game.Instance.DailyQuestManager.IsCompleted())
		{
			ShowCheckmarkIcon();
		}
		else
		{
			requestedItemIcon = DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(itemId), itemIcon, false);
			
			// Colliders on the icon are switched off so that it does not catch touches.
			Collider2D[] colliders = requestedItemIcon.gameObject.GetComponentsInChildren<Collider2D>();
	
			foreach(Collider2D collider in colliders)
			{
				collider.enabled = false;
			}
			
			doneCheckmark.SetActive(false);
		}
	}
	
	public void SetProgress(int current, int requested)
	{
		if(current == requested)
		{
			progressLabel.text = I2.Loc.ScriptLocalization.Script.Daily_Quest_Complete;
			ShowCheckmarkIcon();
		}
		else
		{
			progressLabel.text = current + "/" + requested;
		}
		
		
		// Width scales from the designer-set full width, e.g. 3 of 5 with a full width of 200
		// gives 120.
		progressSprite.width = Mathf.FloorToInt(((float)current / (float)requested) * initialProgressFillWidth);
	}
	
	public void ToggleGiveButton(bool isShown)
	{
		giveNowButton.SetActive(isShown);
		
		if(isShown)
		{
			// The pip count is capped by what is still needed: 7 available in camp with 3
			// remaining shows 3.
			int count = Mathf.Min(Game.Instance.DailyQuestManager.GetCountOfRequestedItemAvailableInCamp(), Game.Instance.DailyQuestManager.GetRemainingItemCount());
			pipCount.text = count.ToString();
		}
	}
	
	public void OnClickGiveNow()
	{
		Game.Instance.DailyQuestManager.CollectAvailableItemsFromCamp();
		Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Kala_TapGiveButton);
	}
	
	private void ShowCheckmarkIcon()
	{	
		if(requestedItemIcon != null && requestedItemIcon.Verify())
		{
			requestedItemIcon.DestroyDrawnObject_UI_Icon();
		}
		
		itemIcon.gameObject.SetActive(false);
		doneCheckmark.SetActive(true);
	}
}
