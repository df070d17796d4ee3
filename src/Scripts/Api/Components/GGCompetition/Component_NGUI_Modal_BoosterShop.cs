/*
 * Runs a modal shop that sells boosters for premium currency. Show stores the chosen booster type,
 * activates only that type's header, description and single and bundle offers, writes both prices
 * and plays the opening transition. Both purchase handlers read the stored type to pick a price
 * and the booster currency to credit, then share one routine that checks affordability, charges,
 * reports the spend, plays a sound, credits the boosters and closes the modal.
 */
using UnityEngine;
using I2.Loc;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;

namespace BrataRen.MergeDragons.Components.GGCompetition
{
	public class Component_NGUI_Modal_BoosterShop : MonoBehaviour 
	{
		public GameObject headerShovel;
		public GameObject headerBomb;
		public GameObject headerSwapper;

		public UILabel labelCostOfOne;
		public UILabel labelCostOfBundle;

		public GameObject descriptionShovel;
		public GameObject descriptionBomb;
		public GameObject descriptionSwapper;

		public GameObject shovelOne;
		public GameObject shovelBundle;

		public GameObject bombOne;
		public GameObject bombBundle;

		public GameObject swapperOne;
		public GameObject swapperBundle;

		public Component_NGUI_UITransition m_transitioner;

		/// <summary>
		/// Written by Show and read by both purchase handlers, so Show must run before any
		/// purchase.
		/// </summary>
		private GGBoosterType GGBoosterType;

		public void Show( GGBoosterType GGBoosterType ) 
		{
			this.GGBoosterType = GGBoosterType;

			shovelOne.SetActive(GGBoosterType == GGBoosterType.ShovelSelected);
			shovelBundle.SetActive(GGBoosterType == GGBoosterType.ShovelSelected);
			descriptionShovel.SetActive(GGBoosterType == GGBoosterType.ShovelSelected);

			bombOne.SetActive(GGBoosterType == GGBoosterType.BombSelected);
			bombBundle.SetActive(GGBoosterType == GGBoosterType.BombSelected);
			descriptionBomb.SetActive(GGBoosterType == GGBoosterType.BombSelected);

			swapperOne.SetActive(GGBoosterType == GGBoosterType.SwapperSelected);
			swapperBundle.SetActive(GGBoosterType == GGBoosterType.SwapperSelected);
			descriptionSwapper.SetActive(GGBoosterType == GGBoosterType.SwapperSelected);

			headerShovel.SetActive(GGBoosterType == GGBoosterType.ShovelSelected);
			headerBomb.SetActive(GGBoosterType == GGBoosterType.BombSelected);
			headerSwapper.SetActive(GGBoosterType == GGBoosterType.SwapperSelected);

			// A type outside these three leaves both price labels as they were from the previous
			// opening.
			if (GGBoosterType == GGBoosterType.ShovelSelected)
			{
				labelCostOfOne.text = string.Empty + Currencies.k_PremiumCostShovel;
				labelCostOfBundle.text = string.Empty + Currencies.k_PremiumCostBundleShovel;
			}
			else if (GGBoosterType == GGBoosterType.BombSelected)
			{
				labelCostOfOne.text = string.Empty + Currencies.k_PremiumCostBomb;
				labelCostOfBundle.text = string.Empty + Currencies.k_PremiumCostBundleBomb;
			}
			else if (GGBoosterType == GGBoosterType.SwapperSelected)
			{
				labelCostOfOne.text = string.Empty + Currencies.k_PremiumCostSwapper;
				labelCostOfBundle.text = string.Empty + Currencies.k_PremiumCostBundleSwapper;
			}

			m_transitioner.Show();
		}

		public void ClosePopup() {
			m_transitioner.Hide();
		}

		public void OnPurchaseSingleClicked() 
		{
			// These defaults apply only when the stored type matches no case: a cost of 5 that
			// credits shovels.
			var cost = 5;
			var currencyId = CurrencyID.Booster_Shovel;

			switch (GGBoosterType)
			{
			    case GGBoosterType.ShovelSelected:
					cost = Currencies.k_PremiumCostShovel;
					currencyId = CurrencyID.Booster_Shovel;
			        break;

                case GGBoosterType.BombSelected:
					cost = Currencies.k_PremiumCostBomb;
					currencyId = CurrencyID.Booster_Bomb;
			        break;

                case GGBoosterType.SwapperSelected:
					cost = Currencies.k_PremiumCostSwapper;
					currencyId = CurrencyID.Booster_Swapper;
			        break;
			}

			// Example: with the bomb selected, k_PremiumCostBomb is charged and one Booster_Bomb
			// is credited.
			PurchaseAndCreditBooster(1, cost, currencyId);
		}

		public void OnPurchaseBundleClicked() 
		{
			var cost = 5;
			var currencyId = CurrencyID.Booster_Shovel;

			switch (GGBoosterType)
			{
			    case GGBoosterType.ShovelSelected:
					cost = Currencies.k_PremiumCostBundleShovel;
					currencyId = CurrencyID.Booster_Shovel;
			        break;

                case GGBoosterType.BombSelected:
					cost = Currencies.k_PremiumCostBundleBomb;
					currencyId = CurrencyID.Booster_Bomb;
			        break;

                case GGBoosterType.SwapperSelected:
					cost = Currencies.k_PremiumCostBundleSwapper;
					currencyId = CurrencyID.Booster_Swapper;
			        break;
			}

			// A bundle credits five boosters of the selected type at that type's bundle price.
			PurchaseAndCreditBooster(5, cost, currencyId);
		}

		private void PurchaseAndCreditBooster(int quantity, int cost, CurrencyID currencyId) 
		{
			//Check to make sure player has enough Premium Currency to purchase Boosters
			if (!Currencies.CanAfford(CurrencyID.Premium, cost)) {
				// If the player cannot afford it, the not-enough-premium prompt appears, the modal
				// closes, and nothing is charged or credited.
				Currencies.ShowNotEnoughPremiumCurrency(false);
				ClosePopup();
			}
			else {

				//Charge User
				Currencies.Charge(CurrencyID.Premium, cost);

				//Event Analytics
				var levelID = Game.Instance.CurrentLevel != null ? Game.Instance.CurrentLevel.Data.LevelID : "World_Map";
				// The spend is reported against the current level's ID, or "World_Map" when no
				// level is loaded, with the premium amount charged.
				GGAnalyticsHelper.SendEconSpendEvent(
					CurrencyID.Premium,
					EnumEconSpendType.BOOSTER_PURCHASE,
					levelID,
					null,
					-1,
					cost);

				Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_BuyBoost, 1f);

				// Crediting happens only after the charge has been made.
				Currencies.Credit( currencyId, quantity );

				m_transitioner.Hide();
			}
		}
	}
}
