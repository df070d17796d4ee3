/*
 * Runs what happens when a board object is tapped. OnTapBehaviorDefinition is parsed from one
 * spreadsheet row, and its ActivateTapBehavior either asks for gem payment or adds (or reuses) a
 * Component_OnTapBehavior on the tapped object. That component runs a tap in Start and again
 * through Retapped. A tap drops loot directly or in loot orbs, plays sound and particles, and
 * invokes a public CustomCall_ method chosen by name from the row. Once a tap succeeds, the next
 * Update marks the owner dying if that was its killing tap and then removes the component; a
 * component whose tap never succeeded stays and receives later taps.
 */
using System.Collections.Generic;
using BrataRen.MergeDragons;
using UnityEngine;
using System;
using System.Linq;
using System.Reflection;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;


public class Component_OnTapBehavior : MonoBehaviour
{
	/// <summary>
	/// The DrawnObject on the same GameObject, fetched in Start; every other member reads it, so
	/// none may run before Start.
	/// </summary>
	DrawnObject m_owner;
	/// <summary>
	/// Becomes true once the owner accepted the dying request, so Update never asks twice.
	/// </summary>
	bool m_dyingSet;
	OnTapBehaviorDefinition m_behavior;
	/// <summary>
	/// Each loot orb takes a random size from this range, clamped to the loot still left to drop.
	/// </summary>
	readonly RangeI m_lootOrbCapacity = new RangeI(1, 5);
	/// <summary>
	/// Drawn once in Start, not per tap; drops subtract from it, so a retap after a partial drop
	/// continues with what is left. VerifyDropCount may overwrite it with the size of the owner's
	/// custom bundle.
	/// </summary>
	int m_lootLeftToDrop;
	/// <summary>
	/// Set by Init, which ActivateTapBehavior calls right after AddComponent, so it is already set
	/// when Start runs.
	/// </summary>
	bool m_killOwnerThisTap;

	/// <summary>
	/// Set true at the start of each tap and cleared when a direct drop finds no room. Update waits
	/// for it before removing the component.
	/// </summary>
	bool m_tapBehaviorSuccess = false;
	
	/// <summary>
	/// Start runs after Init and before the first Update, so the first tap happens here and not in
	/// ActivateTapBehavior.
	/// </summary>
	void Start()
	{
		m_owner = gameObject.GetComponent<DrawnObject>();
		m_behavior = m_owner.Definition.TapBehavior;

		if (m_behavior.CreateOnTap!=null) 
		{
			m_lootLeftToDrop = m_behavior.CreationCount_Range.Random();
		}
		Tap();
	}

	public void Init(bool killOwnerThisTap)
	{
		m_killOwnerThisTap = killOwnerThisTap;
	}

	void Tap()
	{
		// In the score-puzzle event area only the generator object reacts. Other objects return
		// with success still false, so no effects happen and the component is kept.
		if(Game.InAnEventArea_Type2_ScorePuzzle && m_owner.Definition.PrefabName != "ScorePuzzle_Generator")
			return;

		// Assumed successful; DropLoot_NotInOrbs may clear this before the checks below.
		m_tapBehaviorSuccess = true;

		if(m_behavior.CreateOnTap!= null) 
		{
			if(m_behavior.UseLootOrb) 
			{
				DropLoot_UseLootOrbs();
			} 
			else 
			{
				DropLoot_NotInOrbs();
			}
		}
		
		// A per-object override clip wins over the definition's clip, and at most one of the two
		// plays.
		if(m_owner.OnTapAudioOverride != null) 
		{
			Singleton<AudioManager>.Instance.PlayAt(m_owner.OnTapAudioOverride, m_owner.transform.position, 1);
		}
		else if(m_behavior.AudioClip != null) 
		{
			Singleton<AudioManager>.Instance.PlayAt(m_behavior.AudioClip, m_owner.transform.position, 1);
		}

		if(m_behavior.OnTapParticles!=null) 
		{
			Globals.CreateFromPrefabAt(m_behavior.OnTapParticles, m_owner.transform.position);
		}
		if(m_behavior.Event_CustomTapFunction != null) 
		{
			// The method was found by name with GetMethod, so it must be a public parameterless
			// instance method of this class. It runs on this instance and can use m_owner.
			m_behavior.Event_CustomTapFunction.Invoke(this, new object[]{});
		}

		// Checked after the drops and the custom call, so a failed drop also skips goal progress,
		// the jitter, the visualizer update and analytics.
		if(m_tapBehaviorSuccess) 
		{
			GoalManager.ObjectActivated(m_owner);

			// The jitter only plays while taps remain; after the last finite tap m_tapsLeft is 0
			// and it is skipped.
			if(m_owner.m_tapsLeft > 0) {
				ObjectAnim.PlayTapBehaviorJitter(m_owner);
			}

			if(m_owner.m_tapVisualizer) 
			{
				m_owner.m_tapVisualizer.TapAmountChanged();
			}

			// Use events go to analytics only for non-common objects.
			if (m_owner.Definition.Rarity.Rareness != RarityID.Common)
			{
				GGAnalyticsHelper.SendUseEvent(Game.Instance.CurrentLevel.ID, m_owner.Definition,
					(long)m_owner.GUID, Game.InAHomeArea);
			}
		}
	}

	/// <summary>
	/// Splits the remaining count into orbs. With 7 left, a draw of 5 makes an orb of 5 and leaves
	/// 2; a draw of 4 is clamped to 2, leaving 0. If the owner has a non-empty custom bundle, one
	/// orb carries the whole bundle and the loop ends. All bonus loot goes into the last orb made,
	/// and none is added if no orb was made.
	/// </summary>
	void DropLoot_UseLootOrbs() 
	{
		DrawnObject objDropped = null;
		
		while(m_lootLeftToDrop > 0) 
		{
			int capacityOfOrb = m_lootOrbCapacity.Random();
			if(capacityOfOrb > m_lootLeftToDrop) capacityOfOrb = m_lootLeftToDrop;

			if(m_owner.CustomLootBundle != null && m_owner.CustomLootBundle.HasLoot) 
			{
				objDropped = LootOrb.Create(m_owner.CustomLootBundle);
				// Zeroing here means the subtraction below leaves the count at or below zero,
				// which ends the loop after this one orb.
				m_lootLeftToDrop = 0;
			} 
			else 
			{
				objDropped = LootOrb.Create(m_behavior.CreateOnTap, capacityOfOrb);
			}
			
			objDropped.SetRootPosition(m_owner.X, m_owner.Y, m_owner.Z);
			objDropped.MakeImmuneToDeathOnCreation = true;
			Globals.SwoopDropToFreeMetaCell(objDropped);
			m_lootLeftToDrop -= capacityOfOrb;
		}

		if(m_behavior.BonusLoot != null && objDropped != null) 
		{
			if(!objDropped.HasCustomLoot) 
			{
				GuiManager.ErrorMessage("Expected loot orb to have custom loot bundle, but it didn't.");
			} 
			else 
			{
				objDropped.CustomLootBundle.AddLoot(m_behavior.BonusLoot, m_behavior.BonusLootCount_Range.Random());
			}
		}

		// The second bonus is gated by a chance roll; its chance defaults to 1.0 in the definition
		// when the row leaves it blank.
		if(m_behavior.BonusLoot_2 != null && objDropped != null &&
			Globals.Chance(m_behavior.BonusLoot_2_Chance))
		{
			if(!objDropped.HasCustomLoot) 
			{
				GuiManager.ErrorMessage("Expected loot orb to have custom loot bundle, but it didn't.");
			} 
			else 
			{
				objDropped.CustomLootBundle.AddLoot(m_behavior.BonusLoot_2, m_behavior.BonusLoot_2_CountRange.Random());
			}
		}

		if(m_behavior.BonusLootList != null && objDropped != null) 
		{
			if(!objDropped.HasCustomLoot) 
			{
				GuiManager.ErrorMessage("Expected loot orb to have custom loot bundle, but it didn't.");
			} 
			else 
			{
				objDropped.CustomLootBundle.AddLoot(m_behavior.BonusLootList);
			}
		}
		
		Flasher.FlashWhite(m_owner);
	}

	/// <summary>
	/// When the owner carries a non-empty custom bundle, its item count replaces the rolled count,
	/// so each bundle item drops once. Otherwise the count is left as it is.
	/// </summary>
	void VerifyDropCount() 
	{
		if(m_owner.CustomLootBundle != null && m_owner.CustomLootBundle.HasLoot) 
		{
			m_lootLeftToDrop = m_owner.CustomLootBundle.Count;
		} 
	}

	/// <summary>
	/// Drops one object per pass, from the owner's custom bundle if it has loot and otherwise from
	/// the loot table. A null result is treated as no free space: the tap is marked failed, the
	/// object is deselected, the spent tap is refunded and the loop stops with the rest still
	/// counted for the next tap.
	/// </summary>
	void DropLoot_NotInOrbs() 
	{
		VerifyDropCount();
		
		while(m_lootLeftToDrop > 0) 
		{
			DrawnObject objDropped;
			if(m_owner.CustomLootBundle != null && m_owner.CustomLootBundle.HasLoot) 
			{
				objDropped = m_owner.CustomLootBundle.TryDrop_CheckFreeCells();
			} 
			else 
			{
				objDropped = m_behavior.CreateOnTap.TryDrop_CheckFreeCells(m_owner);
			}
			
			if(objDropped == null) 
			{
				m_tapBehaviorSuccess = false;
				m_owner.Deselect();

				
				RefundATap();
				break;
			}
			
			Flasher.FlashWhite(m_owner);
			PositionTapSpawn(objDropped);
			m_lootLeftToDrop -= 1;
		}

		// Bonus loot only drops when every main drop succeeded. If the count was already 0, the
		// loop is skipped, success stays true and bonuses still drop.
		if(m_tapBehaviorSuccess && m_behavior.BonusLoot != null) 
		{
			int numBonusLoot = m_behavior.BonusLootCount_Range.Random();
			for(int i = 0; i < numBonusLoot; i++)
			{
				DrawnObject.CreateAtPointAndSwoopToFreeCell(m_behavior.BonusLoot.DropPrefab(), m_owner.Position2D);
			}
		}

		if(m_tapBehaviorSuccess && m_behavior.BonusLoot_2 != null && Globals.Chance(m_behavior.BonusLoot_2_Chance)) 
		{
			int numBonusLoot = m_behavior.BonusLoot_2_CountRange.Random();
			for(int i = 0; i < numBonusLoot; i++)
			{
				DrawnObject.CreateAtPointAndSwoopToFreeCell(m_behavior.BonusLoot_2.DropPrefab(), m_owner.Position2D);
			}
		}

		if(m_tapBehaviorSuccess && m_behavior.BonusLootList != null) 
		{
			// Each list entry spawns its prefab pair.Count times.
			foreach(var pair in m_behavior.BonusLootList.Items) 
			{
				for(int i = 0; i < pair.Count; i++) 
				{
					DrawnObject.CreateAtPointAndSwoopToFreeCell(PrefabDB.GetPrefab(pair.ItemID), m_owner.Position2D);
				}
			}
		}
	}

	/// <summary>
	/// The spawn starts at the owner's logical root or at its drawn position, chosen by the spawned
	/// object's own definition, and then swoops to a free cell.
	/// </summary>
	void PositionTapSpawn(DrawnObject objSpawnedFromTap) 
	{
		if(objSpawnedFromTap.Definition.SpawnAtSpawnersRoot) 
		{
			objSpawnedFromTap.SetRootPosition(m_owner.X, m_owner.Y, m_owner.Z);
			
		} else 
		{
			objSpawnedFromTap.SetRootPosition(m_owner.DrawnX, m_owner.DrawnY, m_owner.Z);
			
		}
		Globals.SwoopDropToFreeMetaCell(objSpawnedFromTap);
	}
	
	/// <summary>
	/// Called when the tap fails for whatever reason
	/// </summary>
	void RefundATap() 
	{
		// Only finite-tap objects get the tap back that ActivateTapBehavior spent, along with the
		// not-enough-space text, a tip and a refreshed visual size; infinite-tap objects fail
		// silently.
		if(!m_owner.Definition.InfiniteTaps) 
		{
			FloatingText.CreateInfoText(I2.Loc.ScriptLocalization.Script.Info_NotEnoughSpace, InfoTextColorID.Red, m_owner);
	
			TomeTip.ShowGameTip(GameTipTypeID.Tip_LandFull);
			m_owner.m_tapsLeft += 1;
			
			if(m_owner.m_tapVisualizer != null) 
			{
				m_owner.m_tapVisualizer.TapAmountChanged();
			}
			
			m_owner.RefreshShrinkScaleFromTapOrHarvest();
		}
	}
	
	/// <summary>
	/// ActivateTapBehavior calls this when a component is still on the object. It keeps the
	/// remaining loot count and the kill flag from the first tap.
	/// </summary>
	public void Retapped() 
	{
		Tap();
	}
	
	/// <summary>
	/// A component whose tap has not succeeded stays in place. After a success it requests death
	/// once, when this was the killing tap, and then removes itself, so the next tap creates a
	/// fresh component with a new drop count.
	/// </summary>
	void Update() 
	{
		if (!m_tapBehaviorSuccess)
			return;
		
		if(m_killOwnerThisTap && !m_dyingSet) 
		{
			m_dyingSet = m_owner.TrySetToSetToDying(DeathReasonID.Tapped);
		}
		Destroy(this);
	}

	public void CustomCall_NeighborHealerActivate()
	{
		// calls the 'Tapped' function in CustomCalls
		CustomCalls.NeighborHealerActivate_Tapped(m_owner);
	}

	public void CustomCall_MonsterHomeTapped()
	{
		// Objects without a Home ignore this tap.
		if(m_owner.Home == null) return;
		m_owner.Home.Tapped();
	}

	public void CustomCall_OnTapKalaShip()
	{
		Game.Instance.DailyQuestManager.OnTap();
	} 

	/// <summary>
	/// When emblem storage is full, this shows the full message, the spend banner (only in a home
	/// area) and a tip, and leaves the object in place. Otherwise the object flies to the coin bar,
	/// Component_MagicEmblem's handler runs on arrival, and the text shows Strength cut to an int.
	/// </summary>
	public void CustomCall_EmblemTapped()
	{
		if(Currencies.IsFull(CurrencyID.Emblems)) 
		{
			FloatingText.CreateInfoText(I2.Loc.ScriptLocalization.Script.Storage_CoinsFull, InfoTextColorID.Red, m_owner);
			if(Game.InAHomeArea) 
			{
				Singleton<InLevel_UIEventHandler>.Instance.Obj_EggButtonSpendBannerTransitioner.Show();
			}
			TomeTip.ShowGameTip(GameTipTypeID.Tip_CoinsFull);
			return;
		}
		
		var tapReceiver = GetComponent<Component_MagicEmblem>();
		Game.Delegate_VoidNoParams flightDoneHandler = tapReceiver.Event_EmblemHitUI;
		
		m_owner.Deselect();
		m_owner.TryFlyToUIAtScreenLocation(Singleton<InLevel_UIEventHandler>.Instance.Bar_Coins.m_iconSprite.gameObject, flightDoneHandler);
		
		Flasher.FlashWhite(m_owner);
		FloatingText.CreateCurrencyFloatingText("+$" + (int)m_owner.Strength, CurrencyID.Emblems, m_owner.transform.position, m_owner.Definition.ItemLevel);

	}

	/// <summary>
	/// Works like the emblem tap, but the arrival handler credits exactly one emblem whatever the
	/// object's Strength is.
	/// </summary>
	void AwardSingleCoin()
	{
		if(Currencies.IsFull(CurrencyID.Emblems))
		{
			FloatingText.CreateInfoText(I2.Loc.ScriptLocalization.Script.Storage_CoinsFull, InfoTextColorID.Red, m_owner);
			if(Game.InAHomeArea) 
			{
				Singleton<InLevel_UIEventHandler>.Instance.Obj_EggButtonSpendBannerTransitioner.Show();
			}
			TomeTip.ShowGameTip(GameTipTypeID.Tip_CoinsFull);
			return;
		}

		Game.Delegate_VoidNoParams flightDoneHandler = () =>
		{
			Currencies.Credit(CurrencyID.Emblems, 1, EnumEconEarnType.COLLECT);
		};

		m_owner.Deselect();
		m_owner.TryFlyToUIAtScreenLocation(Singleton<InLevel_UIEventHandler>.Instance.Bar_Coins.m_iconSprite.gameObject, flightDoneHandler);

		Flasher.FlashWhite(m_owner);
		FloatingText.CreateCurrencyFloatingText("+$" + 1, CurrencyID.Emblems, m_owner.transform.position, m_owner.Definition.ItemLevel);
	}

	public void CustomCall_EventCurrencyTapped()
	{
		//dont create event currency rain in the home area
		if (Game.InAHomeArea)
		{
			AwardSingleCoin();
			return;
		}
		// Outside a home area the object flies to the event bar and grants its Strength, cut to an
		// int, as event currency when it arrives.
		Game.Delegate_VoidNoParams flightDoneHandler = () =>
		{
			Singleton<GGEventManager>.Instance.RecieveEventCurrency((int)m_owner.Strength);
		};

		m_owner.Deselect();
		m_owner.TryFlyToUIAtScreenLocation(Singleton<Component_NGUI_EventBar>.Instance.gameObject, flightDoneHandler);
		Flasher.FlashWhite(m_owner);
		FloatingText.CreateCurrencyFloatingText("+" + (int)m_owner.Strength, CurrencyID.Emblems, m_owner.transform.position, m_owner.Definition.ItemLevel);

	}

	public void CustomCall_OnDailyChestPlinthTapped()
	{
		GGDailyChestsManager.TryClaimChest();
	}

	/// <summary>
	/// Same pattern as emblems, for stone; here the build spend banner is shown whatever the area.
	/// Arrival is handled by Component_Stone.
	/// </summary>
	public void CustomCall_StoneTapped()
	{
		if(Currencies.IsFull(CurrencyID.Stone)) 
		{
			FloatingText.CreateInfoText(I2.Loc.ScriptLocalization.Script.Storage_StoneFull, InfoTextColorID.Red, m_owner);
			Singleton<InLevel_UIEventHandler>.Instance.Obj_BuildButtonSpendBannerTransitioner.Show();
			TomeTip.ShowGameTip(GameTipTypeID.Tip_StoneFull);
			
			return;
		}

		var tapReceiver = GetComponent<Component_Stone>();
		Game.Delegate_VoidNoParams flightDoneHandler = tapReceiver.Event_StoneHitUI;

		m_owner.Deselect();
		m_owner.TryFlyToUIAtScreenLocation(Singleton<InLevel_UIEventHandler>.Instance.Bar_Stone.m_iconSprite.gameObject, flightDoneHandler);

		Flasher.FlashWhite(m_owner);
		FloatingText.CreateCurrencyFloatingText("+" + (int)m_owner.Strength, CurrencyID.Stone, m_owner.transform.position, m_owner.Definition.ItemLevel);
		TomeTip.ShowGameTip(GameTipTypeID.Tip_StoneCollected);
	}

	/// <summary>
	/// No capacity check here; the object always flies to the premium bar and
	/// Component_PremiumCurrency handles arrival.
	/// </summary>
	public void CustomCall_PremiumTapped()
	{
		var tapReceiver = GetComponent<Component_PremiumCurrency>();
		Game.Delegate_VoidNoParams flightDoneHandler = tapReceiver.Event_PremiumCurrencyHitUI;
		
		m_owner.Deselect();
		m_owner.TryFlyToUIAtScreenLocation(Singleton<InLevel_UIEventHandler>.Instance.Bar_Premium.m_iconSprite.gameObject, flightDoneHandler);
		
		Flasher.FlashWhite(m_owner);
		FloatingText.CreateCurrencyFloatingText("+" + (int)m_owner.Strength + "!", CurrencyID.Premium, m_owner.transform.position, m_owner.Definition.ItemLevel);
	}

	public void CustomCall_PointsTapped()
	{
		var tapReceiver = GetComponent<Component_PointsObject>();
		Game.Delegate_VoidNoParams flightDoneHandler = tapReceiver.Event_PointsHitUI;
		
		m_owner.Deselect();
		m_owner.TryFlyToUIAtScreenLocation(Singleton<InLevel_UIEventHandler>.Instance.ScorePointsFlyTarget.gameObject, flightDoneHandler);
		
		Flasher.FlashWhite(m_owner);
		string floatingText = "+" + m_owner.Strength;
		// The points text uses the first prefab in PointsAmountPrefabs.
		FloatingText.CreateBonusPointsText(floatingText, (int)m_owner.Strength, Singleton<FloatingTextManager>.Instance.PointsAmountPrefabs[0], m_owner.transform.position, m_owner.Definition.ItemLevel);
	}

	public void CustomCall_EnergyTapped()
	{
		var tapReceiver = GetComponent<Component_Energy>();
		Game.Delegate_VoidNoParams flightDoneHandler = tapReceiver.Event_EnergyHitUI;
		
		m_owner.Deselect();
		m_owner.TryFlyToUIAtScreenLocation(Singleton<InLevel_UIEventHandler>.Instance.Bar_Energy.m_iconSprite.gameObject, flightDoneHandler);

		Flasher.FlashWhite(m_owner);
		FloatingText.CreateCurrencyFloatingText("+" + m_owner.Strength, CurrencyID.Energy, m_owner.transform.position, m_owner.Definition.ItemLevel);
	}

	public void CustomCall_TomeTipTapped()
	{
		var tomeTipComp = m_owner.GetComponent<Component_TomeTipObj>();
		tomeTipComp.DrawnObjectTapped();
	}

	public void CustomCall_FogAreaTapped_CloudDungeon()
	{
		Singleton<InLevel_UIEventHandler>.Instance.CloudDungeon_LockInfoPanel_Transitioner.Show();
	}

	public void CustomCall_KeyTapped_CloudDungeon()
	{
		m_owner.GetComponent<Component_KeyIndicator>().ShowInfoPopup();
	}

	//generic for fog areas
	public void CustomCall_FogAreaTapped()
	{
		m_owner.GetComponent<Component_FogArea>().Tapped();
	}

	public void CustomCall_EggNestTapped()
	{
		// The nest receives the owner's remaining tap count.
		m_owner.GetComponent<Component_Nest>().Tapped(m_owner.m_tapsLeft);
		Flasher.FlashWhite(m_owner);
		
	}

	/// <summary>
	/// Drops the owner's bundle directly when it has loot and then records the pack in the DB and
	/// starts its bundle timer. The object is destroyed whether or not loot was present.
	/// </summary>
	public void CustomCall_StarterPackGoldChestOpen()
	{
		Debug.Log("CustomCall_StarterPackGoldChestOpen----------------------------------------" +" 0001 ");
		if(m_owner.CustomLootBundle.HasLoot)
		{
			DropLoot_NotInOrbs();
			GGServices.GetDB().SetInt("starter_pack_bundle",1);
			GGServices.GetBundleManager().StartBundleTimer("starter_pack_bundle",true);
		}
	
		m_owner.DestroyDrawnObject();
		GGAnalyticsHelper.SendStoreFunnelIAPEvent("starter_pack", "starterPackClicked",
			PremiumCurrencyPackDefinition.GetStarterPackDefinition(), "camp");
	}
	
	public void CustomCall_OnTapAlarmBonus()
	{
		var alarmBonus = GetComponent<Component_AlarmBonus>();
		// Does nothing if the object has no Component_AlarmBonus.
		if (alarmBonus != null)
			Singleton<InLevel_UIEventHandler>.Instance.ShowTimedBonusObjectOffer(alarmBonus.alarmClock, alarmBonus.GetTimeRemaining());
	}

	public void CustomCall_StarterPackDialogOpen()
	{
		OpenDialogForTimedBundleOrStarterPack("starter_pack_bundle", ShopSaveManager.DidPurchaseStarterPack);
	}
	
	public void CustomCall_TimedBundleDialogOpen()
	{
		Debug.Log(
			">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> CustomCall_BundlePurchaseDialogOpen : " + m_owner.Definition.PrefabName +
			" -- " + m_owner.CustomLootBundle.HasLoot);

		var bundlePrefabName = m_owner.Definition.PrefabName.ToLower();
		// Timed bundles use the lowercased prefab name as their bundle id, which is also the key
		// for the purchase check.
		OpenDialogForTimedBundleOrStarterPack(bundlePrefabName, ShopSaveManager.HasPurchasedTimedBundleChest(bundlePrefabName));
	}

	/// <summary>
	/// Opens a dialog for Starter Pack or Timed bundle, based on whether bundle was purchased or not
	/// </summary>
	/// <param name="bundleId"></param>
	/// <param name="wasBundlePurchased"></param>
	private void OpenDialogForTimedBundleOrStarterPack(string bundleId,bool wasBundlePurchased)
	{
		Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> CustomCall_BundlePurchaseDialogOpen : "+m_owner.Definition.PrefabName+" -- "+m_owner.CustomLootBundle.HasLoot);
		var bundleData = GGServices.GetBundleManager().GetBundle(bundleId);
		//if bundle not purchased, show dialog
		if (!wasBundlePurchased)
		{
			var bundleTimerData = GGServices.GetTimerManager().GetTimer(bundleId);
			//if timer for the bundle exists, show the dialog
			if (bundleTimerData != null && bundleTimerData.Status != EnumTimerStatus.EXPIRED)
			{
				Singleton<InLevel_UIEventHandler>.Instance.ShowTimedBundle(bundleData);
				if (bundleId.Equals("starter_pack_bundle"))
				{
					GGAnalyticsHelper.SendStoreFunnelIAPEvent("starter_pack", "itemClicked",
						PremiumCurrencyPackDefinition.GetStarterPackDefinition(), "camp");
					GGAnalyticsHelper.SendStoreFunnelIAPEvent("starter_pack", "storeOpen",
						PremiumCurrencyPackDefinition.GetStarterPackDefinition(), "camp");
					GGAnalyticsHelper.SendTimedBundleEvent("starter_pack", "click", "starter_pack",
						bundleTimerData.RemainingTime);
				}
				else
				{
					GGAnalyticsHelper.SendTimedBundleEvent("timed_bundle", "click", bundleId,
						bundleTimerData.RemainingTime);
				}
			}
			else
			{
				// Cleared first so only the expired bundle's items end up in the orb.
				m_owner.CustomLootBundle.Clear();
				//else timer is expired, generate starter_pack_expired_bundle content and start opening animation
				var expiredBundleData = GGServices.GetBundleManager().GetBundle("starter_pack_expired_bundle");
				if (expiredBundleData != null && expiredBundleData.BundleItems != null && expiredBundleData.BundleItems.Count > 0)
				{
					for (var i = 0; i < expiredBundleData.BundleItems.Count; i++)
					{
						// Only in-game item entries become loot here; other entry types are
						// ignored.
						if (expiredBundleData.BundleItems[i].Type == BundleItemType.IN_GAME_ITEM)
						{
							m_owner.CustomLootBundle.AddLoot(PrefabDB.GetPrefab(expiredBundleData.BundleItems[i].BundleItemID));
							
						}
					}
				}
				// Sets the remaining count to the bundle size so the orb loop runs; because the
				// bundle is non-empty, one orb takes all of it.
				VerifyDropCount();
				DropLoot_UseLootOrbs(); //this looks for lootbundle to exist
				m_owner.DestroyDrawnObject();
			}
		}
		else
		{
			GGServices.GetBundleManager().CreateLootContentsFromBundle(bundleData, m_owner);
			VerifyDropCount();
			DropLoot_UseLootOrbs();
			if (bundleData != null && bundleData.BundleItems != null && bundleData.BundleItems.Count > 0)
			{
				for (var i = 0; i < bundleData.BundleItems.Count; i++)
				{
					// Coin, stone and gem entries are credited straight to the matching currency;
					// other types are skipped in this loop.
					switch (bundleData.BundleItems[i].Type)
					{
						case BundleItemType.COIN:
							Currencies.Credit(CurrencyID.Emblems, bundleData.BundleItems[i].Amount);
							break;
						case BundleItemType.STONE:
							Currencies.Credit(CurrencyID.Stone, bundleData.BundleItems[i].Amount);
							break;
						case BundleItemType.GEM:
							Currencies.Credit(CurrencyID.Premium, bundleData.BundleItems[i].Amount);
							break;
					}
				}
			}
			m_owner.DestroyDrawnObject();
		}
	}

	public void CustomCall_ProgressionDupeDialogOpen()
	{
		Singleton<GGProgressionDupeController>.Instance.CustomCall_ProgressionDupeDialogOpen(m_owner);
	}

	public void CustomCall_ProgressionDupePurchasedTap()
	{
		Singleton<GGProgressionDupeController>.Instance.CustomCall_ProgressionDupePurchasedTap(m_owner);
	}
	
	/// <summary>
	/// With the play area free and no booster selected, the tap replaces the owner's bundle with
	/// generator loot and drops it. With a booster selected, the tap only deselects it. With the
	/// area not free, only a selected bomb booster is processed.
	/// </summary>
	public void CustomCall_ScorePuzzle_Generator()
	{
		if(Singleton<GGScorePuzzleLevelController>.Instance.IsPlayAreaFree())
		{
			if(!Singleton<GGBoostersController>.Instance.IsAnyBoosterSelected())
			{
				m_owner.CustomLootBundle = GGCompetitionDefinitionUtils.GetGeneratorLootBundle();
				DropLoot_ScorePuzzleGenerator();
				
				Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_TapGenerator);
			}
			else
			{
				Singleton<GGBoostersController>.Instance.DeselectBooster();
			}
		}
		else
		{
			if(Singleton<GGBoostersController>.Instance.IsBombSelected())
			{
				Singleton<GGBoostersController>.Instance.ProcessBoosterBombTap();
			}
		}
		
	}

	/// <summary>
	/// Drops every bundle item with no null check or refund, unlike DropLoot_NotInOrbs; the caller
	/// checks that the play area is free first.
	/// </summary>
	private void DropLoot_ScorePuzzleGenerator()
	{
		VerifyDropCount();

		while(m_lootLeftToDrop > 0)
		{
			var objDropped = m_owner.CustomLootBundle.DropPrefabLoot();

			Flasher.FlashWhite(m_owner);
			PositionTapSpawn(objDropped);
			m_lootLeftToDrop -= 1;
		}
	}

	public void CustomCall_TapMonument()
	{
		gameObject.GetComponent<DragoniaMonument>().Tapped();
	}

}

/// <summary>
/// Per-row tap settings used by ActivateTapBehavior and read by Component_OnTapBehavior through the
/// owner's definition.
/// </summary>
public class OnTapBehaviorDefinition
{
	public int OnTapGemCost = 0; //amount of gems required for this tap
	public LootTable CreateOnTap; //loot to create from this tap
	public RangeI CreationCount_Range; //how many to create
	public bool ShrinkOnTap; //whether this object shrinks when its harvested / tapped
	public bool DieOnTap; //whether it dies when taps == 0 (or when harvested) or not
	public GameObject OnTapParticles; //what particle sys is created on tap
	public bool UseLootOrb; //whether to use loot orbs or just drop the items directly
	public AudioClip AudioClip; //audio clip to play
	public MethodInfo Event_CustomTapFunction; //custom script function
	public bool Has_AutoTap = false; //automatically tap after a time
	public float AutoTap_Seconds = -1; //how long before the auto tap activates
	public bool RechargesTaps = false; //whether this object recharges every N seconds
	public float RechargeTapEveryNSeconds; //how often it recharges

	public LootListDefinition BonusLootList; //list of bonus loot
	public LootTable BonusLoot; //bonus drop
	public RangeI BonusLootCount_Range; //number of bonus drop
	public LootTable BonusLoot_2; //bonus drop 2
	public RangeI BonusLoot_2_CountRange; //number of bonus drop 2
	public float BonusLoot_2_Chance = 1.0f; //chance for bonus drop 2

	
	/// <summary>
	/// Columns guarded by HasColumn are optional. The others are read directly, so the row must
	/// have them. The creation count and orb flag are read only when a create table is given.
	/// </summary>
	public OnTapBehaviorDefinition(ExcelRow row)
	{
		if(row["On Tap: Create"].HasValue) 
		{
			var createLootTableID = (string)row["On Tap: Create"];
			CreateOnTap = Globals.TryGetLoot(createLootTableID);
			CreationCount_Range = (RangeI)row["On Tap: Creation Count"];
			UseLootOrb = row["On Tap: Use Loot Orb"];
		}
		if(row["OT: Bonus List"].HasValue) 
		{
			var bonusLootListID = (string)row["OT: Bonus List"];
			// An unknown list id reports an error and leaves BonusLootList null, so no list bonus
			// drops.
			if(LootListDefinition.Definitions.ContainsKey(bonusLootListID))
				BonusLootList = LootListDefinition.Definitions[bonusLootListID];
			else
				GuiManager.ErrorMessage("Could not find Loot List with ID: " + bonusLootListID);
		}

		if(row.HasColumn("OT: Bonus Loot") && row["OT: Bonus Loot"].HasValue) 
		{
			BonusLoot = Globals.TryGetLoot((string)row["OT: Bonus Loot"]);
			BonusLootCount_Range = (RangeI)row["OT: Bonus Loot Count"];
		}

		if(row.HasColumn("OT: BL2") && row["OT: BL2"].HasValue) 
		{
			BonusLoot_2 = Globals.TryGetLoot((string)row["OT: BL2"]);
			BonusLoot_2_CountRange = (RangeI)row["OT: BL2 Count"];
			BonusLoot_2_Chance = row["OT: BL2 Chance"].HasValue ? 
				(float)row["OT: BL2 Chance"] : 1.0f;
		}
		
		DieOnTap = row["On Tap: Die"];

		if(row["On Tap: Custom Script"].HasValue) 
		{
			var scriptName = (string)row["On Tap: Custom Script"];
			// GetMethod finds only public methods, so an unmatched name leaves this null and the
			// tap makes no custom call.
			Event_CustomTapFunction = typeof(Component_OnTapBehavior).GetMethod(scriptName);
		}

		if(row.HasColumn("On Tap: Shrink")) 
		{
			ShrinkOnTap = row["On Tap: Shrink"];
		}

		if(row["On Tap: Particles"].HasValue) 
		{
			OnTapParticles = PrefabDB.GetPrefab((string)row["On Tap: Particles"]);
		}

		if(row["On Tap: Audio"].HasValue) 
		{
			var variableNameOfClip = (string)row["On Tap: Audio"];
			AudioClip = Singleton<AudioManager>.Instance.GetClipByVariableName(variableNameOfClip);
		}

		if(row.HasColumn("Auto Tap After Num Seconds") && row["Auto Tap After Num Seconds"].HasValue) 
		{
			Has_AutoTap = true;
			AutoTap_Seconds = row["Auto Tap After Num Seconds"];
		}

		if(row["On Tap: Recharge Every N Seconds"].HasValue) 
		{
			RechargeTapEveryNSeconds = row["On Tap: Recharge Every N Seconds"];
			RechargesTaps = true;

			// A non-positive time is reported and turns recharging off, but the parsed value is
			// kept.
			if(RechargeTapEveryNSeconds <= 0) 
			{
				GuiManager.ErrorMessage("Found an invalid On Tap Recharge Time: " + RechargeTapEveryNSeconds);
				RechargesTaps = false;
			}
		}

		if(row.HasColumn("On Tap: Gem Cost")) 
		{
			OnTapGemCost = row["On Tap: Gem Cost"];
		}
	}

	public bool HasOnTapGemCost { get { return OnTapGemCost > 0; } }
	
	/// <summary>
	/// Returns this if it has any behaviors, otherwise returns null
	/// </summary>
	public OnTapBehaviorDefinition NullIfNoBehaviors() 
	{
		if((CreateOnTap != null) || 
			(DieOnTap == true) || 
			(OnTapParticles != null) || 
			(Event_CustomTapFunction != null) || 
			(AudioClip != null)) 
		{
			return this;
		}
		
		return null;
	}

	/// <summary>
	/// Entry point for each tap. A paid tap only opens the confirmation. A first tap is refused
	/// when a finite object has no taps left; otherwise it adds the component, spends a tap and
	/// passes the kill flag before Start runs. For example, with 1 tap left and DieOnTap set,
	/// m_tapsLeft becomes 0, killSelfOnTap is true, and the owner is set dying after the tap
	/// succeeds.
	/// </summary>
	public void ActivateTapBehavior(DrawnObject objectTapped) 
	{
		if(objectTapped.OnTapRequiresPayment) 
		{
			TryCollectTapPayment(objectTapped);
			return;
		}

	    var r = objectTapped.gameObject.GetComponent<Component_OnTapBehavior>();
		if(r == null) 
		{
			if(objectTapped.m_tapsLeft <= 0 && !objectTapped.Definition.InfiniteTaps) 
			{
				return;
			} 
			r = objectTapped.gameObject.AddComponent<Component_OnTapBehavior>();
		
			if(!objectTapped.Definition.InfiniteTaps) 
			{
				objectTapped.m_tapsLeft -= 1;
				objectTapped.RefreshShrinkScaleFromTapOrHarvest();
			}

			bool killSelfOnTap = objectTapped.m_tapsLeft <= 0 && 
				!objectTapped.Definition.InfiniteTaps && 
				objectTapped.Definition.TapBehavior.DieOnTap;
	
			r.Init(killSelfOnTap);
		} 
		else 
		{
			// On this branch the count drops with no InfiniteTaps or zero check before the retap
			// runs.
			objectTapped.m_tapsLeft -= 1;
			r.Retapped();
		}
		
		Singleton<InLevel_UIEventHandler>.Instance.ObjectInfoBar.UpdateActionButtonState();
	}

	/// <summary>
	/// Puts the object's name into the {0} slot of the localized question and asks for OnTapGemCost
	/// gems. On confirmation the object's TapPaymentConfirmed runs; no tap is spent here.
	/// </summary>
	void TryCollectTapPayment(DrawnObject objectTapped) 
	{
		var questionStr = I2.Loc.ScriptLocalization.Script.Dialog_ConfirmUnlock_Body;
		questionStr = questionStr.Replace("{0}", objectTapped.Definition.Name);

		GuiManager.ShowModal_PurchaseConfirmation(
			I2.Loc.ScriptLocalization.Script.UnlockAsk,
			questionStr, 
			CurrencyID.Premium, 
			objectTapped.Definition.TapBehavior.OnTapGemCost,
			true,
			objectTapped.TapPaymentConfirmed,
			null,
			objectTapped.Definition.PrefabName,
			true
		);
	}
}
