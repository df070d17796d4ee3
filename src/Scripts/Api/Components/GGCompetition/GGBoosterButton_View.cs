/*
 * Keeps one booster button in step with the booster controller and the player's stock by polling
 * every frame. The configured type decides which selection check and which currency are read. The
 * selected look and rays follow selection, the label shows the held count, and the purchase button
 * appears only when that count is zero.
 */
using UnityEngine;
using I2.Loc;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;

namespace BrataRen.MergeDragons.Components.GGCompetition
{
	public class GGBoosterButton_View : MonoBehaviour
	{
		public GGBoosterType GGBoosterType;
		
		public GameObject SelectedState;
		public GameObject PurchaseButton;
		public GameObject Rays;
		public UILabel Quantity;

		private void Update() 
		{
			if ( ( GGBoosterType == GGBoosterType.ShovelSelected && Singleton<GGBoostersController>.Instance.IsShovelSelected() ) ||
				( GGBoosterType == GGBoosterType.BombSelected && Singleton<GGBoostersController>.Instance.IsBombSelected() ) ||
				( GGBoosterType == GGBoosterType.SwapperSelected && Singleton<GGBoostersController>.Instance.IsSwapperSelected() ) )
			{
				// SetActive is called only when the state changes, and Rays is switched together
				// with SelectedState.
				if (!SelectedState.activeSelf)
				{
					SelectedState.SetActive(true);
					Rays.SetActive(true);
				}
			}
			else
			{
				if (SelectedState.activeSelf)
				{
					SelectedState.SetActive(false);
					Rays.SetActive(false);
				}
			}

			if (GGBoosterType == GGBoosterType.ShovelSelected)
			{
				Quantity.text = string.Empty + Currencies.Booster_Shovel;
			}
			else if (GGBoosterType == GGBoosterType.BombSelected)
			{
				Quantity.text = string.Empty + Currencies.Booster_Bomb;
			}
			else if (GGBoosterType == GGBoosterType.SwapperSelected)
			{
				Quantity.text = string.Empty + Currencies.Booster_Swapper;
			}

			// Example: a bomb button with zero bombs held shows its purchase button, and with one
			// or more it hides it.
			if ( ( GGBoosterType == GGBoosterType.ShovelSelected && Currencies.GetCurrencyAmount(CurrencyID.Booster_Shovel) == 0 ) ||
				( GGBoosterType == GGBoosterType.BombSelected && Currencies.GetCurrencyAmount(CurrencyID.Booster_Bomb) == 0 ) ||
				( GGBoosterType == GGBoosterType.SwapperSelected && Currencies.GetCurrencyAmount(CurrencyID.Booster_Swapper) == 0 ) )
			{
				if (!PurchaseButton.activeSelf)
				{
					PurchaseButton.SetActive(true);
				}
			}
			else
			{
				if (PurchaseButton.activeSelf)
				{
					PurchaseButton.SetActive(false);
				}
			}
		}
	}
}
