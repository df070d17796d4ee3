/*
 * Tracks which booster the player has armed (shovel, bomb or swapper), charges one booster of that
 * kind from Currencies when it is used, and applies its effect to board objects. ToggleBooster
 * arms or disarms a booster and shows its info popover, or opens the booster shop when the player
 * holds none. ProcessTap then acts on a tapped object for the shovel and swapper, and
 * ProcessBoosterBombTap handles the bomb. The swapper takes two taps: the first object is kept in
 * firstSelectionForSwap until a second, different object completes the swap. Update drops swap
 * targets whenever the swapper is not armed and hides popovers whenever nothing is armed.
 */
using System;

using BrataRen.MergeDragons;
using UnityEngine;
using Object = System.Object;

namespace BrataRen.MergeDragons.BrataRen.Game.EventsKind2
{
	public class GGBoostersController: Singleton<GGBoostersController>
	{
		#region Constants
		public const string ShovelPrefabID = "ScorePuzzle_Booster_Shovel";
		public const string BombPrefabID = "ScorePuzzle_Booster_Bomb";
		public const string SwapperPrefabID = "ScorePuzzle_Booster_Swapper";
		#endregion

		#region Properties
		/// <summary>
		/// The armed booster; None means no booster is armed, and every use path sets it back to
		/// None.
		/// </summary>
		public GGBoosterType state;
		/// <summary>
		/// The first object tapped while the swapper is armed, held until a second tap swaps it or
		/// ClearSwapTargets drops it.
		/// </summary>
		public DrawnObject firstSelectionForSwap;
		/// <summary>
		/// The second object's definition, read before that object is replaced, so it can still be
		/// given to the first object afterwards.
		/// </summary>
		public MatchObjectDefinition secondSelectionForSwap;
		#endregion

		#region UI_Elements
		/// <summary>
		/// Each popover is fetched from InLevel_UIEventHandler on every access rather than cached
		/// here.
		/// </summary>
		private Component_NGUI_UITransition BombInfo {get{return InLevel_UIEventHandler.Instance.HUD_BoosterBombInfo;}}
		private Component_NGUI_UITransition SwapperInfo {get{return InLevel_UIEventHandler.Instance.HUD_BoosterSwapperInfo;}}
		private Component_NGUI_UITransition ShovelInfo {get{return InLevel_UIEventHandler.Instance.HUD_BoosterShovelInfo;}}
		#endregion

		#region Tracker variables
		/// <summary>
		/// These use counters only grow; neither Init nor DeselectBooster resets them.
		/// </summary>
		private int shovelsUsed;
		private int bombsUsed;
		private int swapperUsed;
		#endregion

		public void Init()
		{
			ClearSwapTargets();
			state = GGBoosterType.None;
		}

		private void Update () 
		{
			if(!IsSwapperSelected())
			{
				ClearSwapTargets();
			}
			if(!IsAnyBoosterSelected())
			{
				HideBoosterInfoPopovers();
			}
			VerifyFirstSwapTarget();
		}

		private void VerifyFirstSwapTarget()
		{
		}

		/// <summary>
		/// Toggles the given booster. A booster can only be selected when the player owns at least one;
		/// otherwise the booster shop is shown.
		/// </summary>
		/// <param name="theState"></param>
		public void ToggleBooster(GGBoosterType theState)
		{
			// Always check that you have enough currency to select booster
			if( (theState == GGBoosterType.ShovelSelected && Currencies.GetCurrencyAmount( CurrencyID.Booster_Shovel ) == 0) || 
				(theState == GGBoosterType.BombSelected && Currencies.GetCurrencyAmount( CurrencyID.Booster_Bomb ) == 0) ||
				(theState == GGBoosterType.SwapperSelected && Currencies.GetCurrencyAmount( CurrencyID.Booster_Swapper ) == 0) 
			)
			{
				// The empty-stock check comes before the deselect check, so with zero bombs,
				// tapping the armed bomb opens the shop instead of disarming it.
				InLevel_UIEventHandler.Instance.ShowBoosterShop(theState);
				return;
			}
			// Selecting the active booster again deselects it
			if(state == theState) 
			{
				state = GGBoosterType.None;
				return;
			}

			// only if there is enough booster currency
			if(	(theState == GGBoosterType.ShovelSelected && Currencies.CanAfford( CurrencyID.Booster_Shovel, 1 )) ||
				(theState == GGBoosterType.BombSelected && Currencies.CanAfford( CurrencyID.Booster_Bomb, 1 )) ||
				(theState == GGBoosterType.SwapperSelected && Currencies.CanAfford( CurrencyID.Booster_Swapper, 1 )) 
			)
			{
				state = theState;
				if(state == GGBoosterType.ShovelSelected)
				{
					// Hiding all popovers first leaves only the chosen booster's popover visible.
					HideBoosterInfoPopovers();
					ShovelInfo.Show();
					AudioManager.Instance.Play( AudioManager.Instance.SFX_TapABoostButton, 1f );
				}
				else if(state == GGBoosterType.BombSelected)
				{
					HideBoosterInfoPopovers();
					BombInfo.Show();
					AudioManager.Instance.Play( AudioManager.Instance.SFX_TapABoostButton, 1f );
				}
				else if(state == GGBoosterType.SwapperSelected)
				{
					HideBoosterInfoPopovers();
					SwapperInfo.Show();
					AudioManager.Instance.Play( AudioManager.Instance.SFX_TapABoostButton, 1f );
				}

				// Arming any booster clears the selection of every occupant on the board.
				UnselectedAllItems();
			}
		}

		private void UnselectedAllItems()
		{
			foreach (Cell cell in Board.instance.AllCells)
			{
				if(cell.Occupied)
				{
					cell.Occupant.Deselect();
				}
			}
		}

		public void HideBoosterInfoPopovers()
		{
			BombInfo.Hide();
			SwapperInfo.Hide();
			ShovelInfo.Hide();
		}
		
		/// <summary>
		/// Acts only when the shovel or swapper is armed; with the bomb or nothing armed, a tap
		/// does nothing here.
		/// </summary>
		public void ProcessTap(DrawnObject mOwner)
		{
			if(IsShovelSelected())
			{
				Currencies.Charge( CurrencyID.Booster_Shovel, 1 );
				// The impact effect is placed at the object's x and y, half a unit below its
				// proper z depth.
				Globals.CreateFromPrefabAt( "ParticleRoot_EarthImpact", new Vector3( mOwner.transform.position.x, mOwner.transform.position.y, mOwner.GetProperZDepth()-0.5f) );
				mOwner.DestroyDrawnObject();
				state = GGBoosterType.None;
				AudioManager.Instance.Play( AudioManager.Instance.SFX_UseShovel, 1f );
				shovelsUsed++;
			}
			else if(IsSwapperSelected())
			{
				// A first selection whose GameObject is gone or that fails Verify is dropped, so
				// this tap becomes the new first selection.
				if(firstSelectionForSwap != null) 
				{			
					if(firstSelectionForSwap.gameObject == null || !firstSelectionForSwap.Verify())
					{
						ClearSwapTargets();
					}
				}

				if(firstSelectionForSwap == null)
				{
					firstSelectionForSwap = mOwner;
					return;
				}
				// Tapping the first object again leaves it selected, and no booster is charged.
				if(mOwner == firstSelectionForSwap)
				{
					return;
				}

				// The swapper is charged only once two different objects are chosen.
				Currencies.Charge(CurrencyID.Booster_Swapper, 1);
				secondSelectionForSwap = mOwner.Definition;

				// Each object is replaced by one built from the other's definition, so the second
				// definition has to be read before mOwner is replaced.
				DrawnObject secondTileCreated = mOwner.DestroyAndReplaceWith(firstSelectionForSwap.Definition, false);
				DrawnObject firstTileCreated = firstSelectionForSwap.DestroyAndReplaceWith(secondSelectionForSwap, false);

				state = GGBoosterType.None;

				// Merge checks run on both new tiles after the booster is disarmed, second tile
				// first.
				secondTileCreated.TryFindAndTriggerAnyMerges();
				firstTileCreated.TryFindAndTriggerAnyMerges();					

				ClearSwapTargets();
				swapperUsed++;
				AudioManager.Instance.Play( AudioManager.Instance.SFX_UseSwapper, 1f );
			}			
		}

		private void ClearSwapTargets() 
		{
			firstSelectionForSwap = null;
			secondSelectionForSwap = null;
		}

		/// <summary>
		/// Unlike ProcessTap, this does not test state before charging a bomb and clearing the play
		/// area.
		/// </summary>
		public void ProcessBoosterBombTap()
		{
			Currencies.Charge( CurrencyID.Booster_Bomb, 1 );
			Singleton<GGScorePuzzleLevelController>.Instance.DestroyItemsInPlayArea();
			// Deselects the object MasterObjectMover holds as active after the items are
			// destroyed.
			MasterObjectMover.Instance.m_activeObject.Deselect();
			state = GGBoosterType.None;
			bombsUsed++;
			AudioManager.Instance.Play( AudioManager.Instance.SFX_UseBomb, 1f );
		}



		public bool IsShovelSelected()
		{
			return this.state == GGBoosterType.ShovelSelected;
		}

		public bool IsBombSelected() 
		{
			return this.state == GGBoosterType.BombSelected;
		}

		public bool IsSwapperSelected() 
		{
			return this.state == GGBoosterType.SwapperSelected;
		}

		public bool IsAnyBoosterSelected()
		{
			return state != GGBoosterType.None;
		}

		/// <summary>
		/// Returns the number of shovels used since this controller was created.
		/// </summary>
		public int GetShovelsUsed()
		{
			return shovelsUsed;
		}

		public int GetBombsUsed() 
		{
			return bombsUsed;
		}

		public int GetSwappersUsed()
		{
			return swapperUsed;
		}

		/// <summary>
		/// Does the same as Init, and it leaves popovers for Update to hide.
		/// </summary>
		public void DeselectBooster()
		{
			ClearSwapTargets();
			state = GGBoosterType.None;
		}
	}
}
