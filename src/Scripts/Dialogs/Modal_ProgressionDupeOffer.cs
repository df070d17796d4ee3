/*
 * Offers to buy a duplicate of the item in a glass case for gems while that case's timer runs.
 * Show stores the case, looks up its timer id and item definition, and fills the icon, name and
 * price. Update polls the timer each frame to refresh the countdown and slider, and hides the
 * dialog when the timer expires. OnPurchase charges the gems, replaces the case with a new object
 * that carries the item as loot, and then stops and removes the timer.
 */
using BrataRen.Framework.Core;
using UnityEngine;

namespace BrataRen.MergeDragons.Components
{
	public class Modal_ProgressionDupeOffer: MonoBehaviour
	{
		public Component_NGUI_DrawnObjectIcon drawnObjectIcon;
		public UILabel itemName;
		public UILabel description;
		public UILabel timer;
		public Component_NGUI_UITransition transitioner;
		public UILabel purchaseButtonLabel;
		public UISlider slider;
		
		string timerId;
		MatchObjectDefinition matchObjectDefinition;
		DrawnObject glassCase;
			
		public void Hide()
		{
			transitioner.Hide();
		}

		public void Show(DrawnObject glassCase, GameObject itemInCase)
		{
			this.glassCase = glassCase;

			// The timer id ties Update and OnPurchase to this case's timer.
			timerId = Singleton<GGProgressionDupeController>.Instance.GetTimerId(glassCase);
			
			DrawnObject.CreateIcon_ForNGUI(itemInCase, drawnObjectIcon, false, true, RenderQueueModifierID.FRONT);
			matchObjectDefinition = MatchObjectDefinition.Definitions[itemInCase.name];
			// Concatenating with string.Empty turns the integer gem cost into the label text.
			purchaseButtonLabel.text = string.Empty + matchObjectDefinition.DupeCostGems;

			itemName.text = matchObjectDefinition.Name;
			
			if (matchObjectDefinition.HasVisibleLevel)
			{
				itemName.text += " " + matchObjectDefinition.GetVisibleLevelTextShortParenthetical();
			}
			
			// The name, with its level suffix if any, fills the first placeholder, and a double
			// line break fills the second.
			description.text = string.Format(I2.Loc.ScriptLocalization.Script.ProgressionDupe_TimerLabel, itemName.text, "\n\n");
			
			transitioner.Show();
		}

		public void OnPurchase()	
		{
			// The dialog hides before the affordability check, so the not-enough-currency prompt
			// opens with this dialog closed.
			Hide();
			
			int gemCost = matchObjectDefinition.DupeCostGems;
									
			if (Currencies.CanAfford(CurrencyID.Premium, gemCost))
			{
				// The timer is read before charging so analytics can report its remaining time, or
				// -1 when no timer is found.
				TimerData timerData = GGServices.GetTimerManager().GetTimer(timerId);
				
				Currencies.Charge(CurrencyID.Premium, gemCost);
				GGAnalyticsHelper.SendProgressionDupeEvent ("purchase", matchObjectDefinition, 0, timerData == null? -1 : timerData.RemainingTime, gemCost);
				GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, EnumEconSpendType.DUPLICATE, Game.Instance.CurrentLevel.ID, matchObjectDefinition, -1, gemCost);
				ShopSaveManager.PurchasedProgressionDupe(timerId);
				glassCase.Deselect();
				
				// The replacement's definition comes from the controller's prefab choice for the
				// item's width and height. The original item's prefab is then added to its loot
				// bundle.
				DrawnObject newDrawnObject = glassCase.DestroyAndReplaceWith(
					MatchObjectDefinition.Definitions[Singleton<GGProgressionDupeController>.Instance.GetPrefabForWidthAndHeight(matchObjectDefinition, true)], false);
				
				newDrawnObject.UpdateZ(true);
				
				newDrawnObject.CustomLootBundle.AddLoot(PrefabDB.GetPrefab(matchObjectDefinition.PrefabName));

				// The timer is stopped and removed only after the replacement object exists.
				GGServices.GetTimerManager().StopTimer(timerId);
				GGServices.GetTimerManager().RemoveTimer(timerId);				
			}
			else
			{
				Currencies.ShowNotEnoughPremiumCurrency(false);
			}
		}

		void Update()
		{
			TimerData td = GGServices.GetTimerManager().GetTimer(timerId);
			
			// With no timer found, the labels keep their last values.
			if (td != null)
			{
				if (td.Status == EnumTimerStatus.EXPIRED)
				{
					Hide();
				}			
				else
				{
					timer.text = FormatTimeSpanWithUnits(System.TimeSpan.FromSeconds(td.RemainingTime));
					// The slider value is one minus the timer's remaining-time figure, so it rises
					// as the remaining time falls.
					slider.value = 1 - (float)td.GetRemainingTimePercentage();
				}
			}
		}

		/// <summary>
		/// Negative spans read as zero seconds. A span with any hours or days shows total hours,
		/// minutes and seconds, so 1 day 2 h 5 min 9 s gives 26 hours, 5 minutes and 9 seconds. Any
		/// other positive span shows minutes and seconds, so 45 seconds gives 0 minutes 45 seconds.
		/// A zero span falls through to seconds only.
		/// </summary>
		string FormatTimeSpanWithUnits(System.TimeSpan timeSpan)
		{
			if (timeSpan.Ticks < 0)
			{
				return string.Format(I2.Loc.ScriptLocalization.Script.Time_Second_Unit, 0);
			}
			
			if (timeSpan.Hours > 0 || timeSpan.Days > 0)
			{
				return(string.Format( "{0} {1} {2}",
					string.Format(I2.Loc.ScriptLocalization.Script.Time_Hour_Unit, timeSpan.Hours + timeSpan.Days * 24),
					string.Format(I2.Loc.ScriptLocalization.Script.Time_Minute_Unit, timeSpan.Minutes),
					string.Format(I2.Loc.ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds)));
			}
			else if (timeSpan.TotalMinutes > 0)
			{
				return(string.Format( "{0} {1}",
					string.Format(I2.Loc.ScriptLocalization.Script.Time_Minute_Unit, timeSpan.Minutes),
					string.Format(I2.Loc.ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds)));
			}
			else
			{
				return string.Format(I2.Loc.ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds);
			}
		}
	}
}
