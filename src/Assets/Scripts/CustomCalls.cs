/*
 * Static callbacks that run when particular board objects are created, destroyed or tapped. Each
 * takes the affected DrawnObject, applies its own guards (dying, icon, loaded from save, created
 * by a match) and passes the work to a component, a manager or a shared helper. Currency storages
 * raise the currency cap by their Strength when created and lower it by the same amount when
 * destroyed. Dragon portals summon a stored dragon of one type and fall back to a random type.
 * Gold chests, timed bundle chests and vaults fill their loot or attach a countdown meter using
 * the bundle and timer services.
 */
using UnityEngine;

using BrataRen.MergeDragons;

static public class CustomCalls
{

	/// <summary>
	/// Forwards a tap to the object's Component_NeighborHealer. A dying object is ignored, and a
	/// missing component is reported and skipped.
	/// </summary>
	static public void NeighborHealerActivate_Tapped( DrawnObject neighborHealer )
	{
		if ( neighborHealer.IsDying() )
		{
			return;
		}

        var nHealerComponent = neighborHealer.GetComponent<Component_NeighborHealer>();

        if( nHealerComponent == null )
		{
			GuiManager.ErrorMessage( "Neighbor Healer had a meta didn't have a Component_NeighborHealer. " + neighborHealer );
			return;
		}

		nHealerComponent.Tapped();
	}

	/// <summary>
	/// Uses the same guards as the tap handler, but calls NeighborWasHealed instead of Tapped.
	/// </summary>
	static public void NeighborHealerActivate( DrawnObject neighborHealer )
	{
		if ( neighborHealer.IsDying() )
		{
			return;
		}

        var nHealerComponent = neighborHealer.GetComponent<Component_NeighborHealer>();

        if ( nHealerComponent == null )
		{
			GuiManager.ErrorMessage( "Neighbor Healer had a meta didn't have a Component_NeighborHealer. " + neighborHealer );
			return;
		}

		nHealerComponent.NeighborWasHealed();

	}

	/// <summary>
	/// A storage with zero Strength or one that is an icon changes nothing. Otherwise the cap of
	/// the stored currency grows by Strength truncated to int, with pin effects off.
	/// </summary>
	static public void Created_CurrencyStorage( DrawnObject storageCreated )
	{
		// STORAGES ARE NOT ICONS!!!!
		if ( storageCreated.Strength == 0 || storageCreated.IsIcon )
		{
			return;
		}

		// Storages restored from a save are skipped, unless they came from instance loot.
		if ( storageCreated.LoadedFromSave && ! storageCreated.DroppedFromInstanceLoot )
		{
			return;
		}

		// The floating text appears only for storages made by a match or just built. Other
		// storages that get this far still raise the cap silently.
		if(storageCreated.CreatedByMatch || storageCreated.m_justBuilt)
		{
			FloatingText.CreateCurrencyFloatingText( storageCreated.Definition.Text2, storageCreated.Definition.CurrencyTypeStored, storageCreated.DrawnObjectPosition, storageCreated.Definition.ItemLevel );
		}

		Currencies.UpdateCurrencyCap( storageCreated.Definition.CurrencyTypeStored, (int) storageCreated.Strength, false );
	}

	/// <summary>
	/// Reverses Created_CurrencyStorage by subtracting Strength, truncated to int, from the cap of
	/// the stored currency.
	/// </summary>
	public static void Destroyed_CurrencyStorage(DrawnObject storageDestroyed, DeathReasonID deathReason)
	{
		//STORAGES ARE NOT ICONS!!!!
		if (storageDestroyed.IsIcon )
		{
			return;
		}

		bool showPinEffects = true;

		// Pin effects on the cap change are hidden for both match death reasons and shown for
		// every other reason.
		if ((deathReason == DeathReasonID.MasterMatched) || (deathReason == DeathReasonID.SlaveMatched))
		{
			showPinEffects = false;
		}

		Currencies.UpdateCurrencyCap(storageDestroyed.Definition.CurrencyTypeStored, - (int) storageDestroyed.Strength, showPinEffects);

		// Only selling, trashing or running out of HP shows a loss text. For example, an Emblems
		// storage with Strength 250.7 shows "- 250 " followed by the coin storage label. Any other
		// currency uses the stone storage label.
		if( deathReason == DeathReasonID.Sold || deathReason == DeathReasonID.SoldOrTrashed || deathReason == DeathReasonID.NoHPLeft )
		{
			string kindaCurrency = storageDestroyed.Definition.CurrencyTypeStored == CurrencyID.Emblems ? I2.Loc.ScriptLocalization.Script.CoinStorage : I2.Loc.ScriptLocalization.Script.StoneStorage;

			FloatingText.CreateCurrencyFloatingText( "- " + ((int) storageDestroyed.Strength) + " " + kindaCurrency, storageDestroyed.Definition.CurrencyTypeStored, storageDestroyed.DrawnObjectPosition, storageDestroyed.Definition.ItemLevel );
		}
	}

	/// <summary>
	/// Releases every monster housed in the home through its Component_MonsterHome. An object
	/// without that component is reported and left as it is.
	/// </summary>
	public static void Destroyed_MonsterHome( DrawnObject homeDestroyed, DeathReasonID deathReason )
	{
		var monsterHome = homeDestroyed.GetComponent<Component_MonsterHome>();

		if( monsterHome == null )
		{
			GuiManager.ErrorMessage( "Could not find Component_MonsterHome on what is supposed to be a Monster Home in the custom Destroyed_MonsterHome method. " + homeDestroyed );
			return;
		}

		monsterHome.EjectAllMonstersWithoutRest();
	}

	/// <summary>
	/// The four Zomblin nexus callbacks differ only in the root prefab name they hand to
	/// InitEnemyNexus.
	/// </summary>
	static public void Created_EnemyNexus_Zomblin1( DrawnObject drawnObject )
	{
		InitEnemyNexus( drawnObject, "Zomblin_1_Root" );
	}

	static public void Created_EnemyNexus_Zomblin2( DrawnObject drawnObject )
	{
		InitEnemyNexus( drawnObject, "Zomblin_2_Root" );
	}

	static public void Created_EnemyNexus_Zomblin3( DrawnObject drawnObject )
	{
		InitEnemyNexus( drawnObject, "Zomblin_3_Root" );
	}

	static public void Created_EnemyNexus_Zomblin4( DrawnObject drawnObject )
	{
		InitEnemyNexus( drawnObject, "Zomblin_4_Root" );
	}

	/// <summary>
	/// Tells the spawn nexus which prefab to spawn without moving it. An object lacking
	/// EnemySpawnNexus is reported and left unchanged.
	/// </summary>
	static private void InitEnemyNexus( DrawnObject drawnObject, string zomblinPrefab )
	{
		EnemySpawnNexus spawnNexus = drawnObject.GetComponent<EnemySpawnNexus>();

		if( spawnNexus == null )
		{
			GuiManager.ErrorMessage( "Enemy Spawn Nexus is null on an object that should have one: " + drawnObject + " -- a nexus for " + zomblinPrefab );
			return;
		}

		spawnNexus.InitZomblinType_NoPositionChange( zomblinPrefab );
	}

	static public void Created_DragonPortal_Random( DrawnObject portalCreated )
	{
		SummonDragonFromPortal( portalCreated, MonsterTypeID.RANDOM, false );
	}

	/// <summary>
	/// The typed portals rely on the default isBackupSummon of false, so a successful summon shows
	/// the green info text.
	/// </summary>
	static public void Created_DragonPortal_Harvester( DrawnObject portalCreated )
	{
		SummonDragonFromPortal( portalCreated, MonsterTypeID.Harvester );
	}

	static public void Created_DragonPortal_Builder( DrawnObject portalCreated )
	{
		SummonDragonFromPortal( portalCreated, MonsterTypeID.Builder );
	}

	static public void Created_DragonPortal_Defender( DrawnObject portalCreated )
	{
		SummonDragonFromPortal( portalCreated, MonsterTypeID.Defender );
	}

	static public void Created_DragonPortal_Zoomer( DrawnObject portalCreated )
	{
		SummonDragonFromPortal( portalCreated, MonsterTypeID.Zoomer );
	}

	/// <summary>
	/// Takes a saved dragon of the requested type from the home area and places it at the portal.
	/// When none exists, a typed request retries once as RANDOM with isBackupSummon set. A RANDOM
	/// request that finds nothing shows the red no-dragons text, so the recursion is at most one
	/// level deep. For example, a Builder portal with no Builder stored summons whatever the RANDOM
	/// lookup returns, without the green text.
	/// </summary>
	public static void SummonDragonFromPortal( DrawnObject portalCreated, MonsterTypeID monsterType, bool isBackupSummon = false, MonsterTypeID backupForType = MonsterTypeID.NONE )
	{
		if( portalCreated.CreatedByMatch == false )
		{
			// Don't spawn any dragons if it wasn't created within a match.
			return;
		}

		var monsterSaveData = OwnedMonsterManager.GetMonsterOfTypeFromHomeArea( monsterType, false );

		if( monsterSaveData == null )
		{
			if( monsterType == MonsterTypeID.RANDOM )
			{
				FloatingText.CreateInfoText( I2.Loc.ScriptLocalization.Script.NoDragonsToSummon, InfoTextColorID.Red, portalCreated );
			}
			else
			{
				SummonDragonFromPortal( portalCreated, MonsterTypeID.RANDOM, true, monsterType );
			}
			return;
		}

        // A null result means the save data could not be turned into a dragon, so the portal stays
        // empty.
        var dragon = DrawnObject.LoadFromSave_Entity( monsterSaveData );

        if( dragon == null )
        {
            // Error already reported in LoadFromSave_Entity
            return;
        }

		// Click click bang!
		dragon.SetRootPosition( portalCreated.Root.transform.position );
		dragon.AsMonster.InitLevelIDs();
		ObjectAnim.PlayNewObjectAppear( dragon );
		DrawnObject.CreateMatchParticlesFor( dragon );

		// Backup summons stay silent. Only a summon that found its requested type, or a direct
		// RANDOM request, shows the green text.
		if( isBackupSummon )
		{
			// Don't send an info text!
		}
		else
		{
			FloatingText.CreateInfoText( I2.Loc.ScriptLocalization.Script.SummonedFromCamp, InfoTextColorID.Green, dragon );
		}
	}

	/// <summary>
	/// Rebuilds the chest's loot from starter_pack_goldchest_bundle. Existing loot is cleared first
	/// so repeated calls don't stack. Then each IN_GAME_ITEM entry is added as a prefab, and other
	/// item types are skipped. A missing or empty bundle leaves the chest with no loot.
	/// </summary>
	public static void Created_GoldChest_SetCustomLootContents(DrawnObject i_drawnObjectCreated)
	{
		if (i_drawnObjectCreated.CustomLootBundle.HasLoot == true)
		{
			i_drawnObjectCreated.CustomLootBundle.Clear();
		}

		BrataRen.MergeDragons.BundleData data = BrataRen.MergeDragons.GGServices.GetBundleManager().GetBundle("starter_pack_goldchest_bundle");
		if (data != null && data.BundleItems != null && data.BundleItems.Count > 0)
		{
			for (int i = 0; i < data.BundleItems.Count; ++i)
			{
				if (data.BundleItems[i].Type == BrataRen.MergeDragons.BundleItemType.IN_GAME_ITEM)
				{
					i_drawnObjectCreated.CustomLootBundle.AddLoot(PrefabDB.GetPrefab(data.BundleItems[i].BundleItemID));
				}
			}
		}
	}

	public static void Created_TimeBundleChest(DrawnObject obj)
	{
		// Timed bundle chests use the lowercased prefab name as the timer id and the unchanged
		// prefab name as the chest id in analytics.
		CreatedTimedBundle(obj.Definition.PrefabName.ToLower(), obj.Definition.PrefabName, obj);
	}

	public static void Created_GoldVault_SetCustomLootContents(DrawnObject i_drawnObjectCreated)
	{
		// Vaults share the timed bundle path, using a fixed starter pack timer.
		CreatedTimedBundle("starter_pack_bundle", "starter_pack", i_drawnObjectCreated);
	}

	//(TIME BUNDLES AND STARTER PACKS) -> PRODUCTION
	private static void CreatedTimedBundle(string timerId, string chestId, DrawnObject drawnObject)
	{
		TimerData timerData = BrataRen.MergeDragons.GGServices.GetTimerManager().GetTimer(timerId);

		// Any timer id with the starter_pack prefix counts as a starter pack. That changes both
		// the analytics offer type and the purchase check used when the timer is not running.
		bool isStarterPack = timerId.StartsWith("starter_pack");

		string offerType = isStarterPack ? "starter_pack" : "timed_bundle";

		if (timerData != null)
		{
			if (timerData.Status == BrataRen.MergeDragons.EnumTimerStatus.STARTED)
			{
				// A running timer gets one expiry listener per timer id. HasListener keeps
				// listeners from stacking when several chests are created. Every chest then sends
				// a visible event and gets a meter with live timing.
				if (BrataRen.MergeDragons.GGServices.GetTimerManager().HasListener(timerId) == false)
				{
					BrataRen.MergeDragons.GGServices.GetTimerManager().AddListener(timerId, (string i_timerID, double i_duration, double i_remaining, BrataRen.MergeDragons.EnumTimerStatus i_timerStatus) =>
						{
							// On expiry the bundle status is saved as EXPIRED and an expired event
							// is sent with RemainingTime taken from the TimerData captured when
							// the listener was added. Then the timer is stopped.
							if (i_timerStatus == BrataRen.MergeDragons.EnumTimerStatus.EXPIRED)
							{
								BrataRen.MergeDragons.GGServices.GetDB().SetInt("bundlestatus/" + i_timerID, (int)BrataRen.MergeDragons.BundleStatus.EXPIRED, false);
								BrataRen.MergeDragons.GGAnalyticsHelper.SendTimedBundleEvent(offerType, "expired", chestId, timerData.RemainingTime);

								BrataRen.MergeDragons.GGServices.GetTimerManager().StopTimer(i_timerID);

								UnityEngine.Debug.Log(">>>>>>>>>>>>> StopBundleTimer > " + i_timerID);
							}
						});
				}

				BrataRen.MergeDragons.GGAnalyticsHelper.SendTimedBundleEvent(offerType, "visible", chestId, timerData.RemainingTime);

				AttachProgressMeterTimer(drawnObject, timerData);
			}
			else if((isStarterPack && ShopSaveManager.DidPurchaseStarterPack == false) || (isStarterPack == false && ShopSaveManager.HasPurchasedTimedBundleChest(timerId) == false)) //EXPIRED
			{
				// A timer that exists but is not running shows a zeroed meter only while its offer
				// is unpurchased. Otherwise no meter is attached.
				AttachProgressMeterTimer(drawnObject, null);
			}
		}
		else
		{
			// With no timer at all, the meter is attached with zero duration and zero time left.
			AttachProgressMeterTimer(drawnObject, null);
		}
	}

	/// <summary>
	/// Attaches the in-world countdown meter. Its setup callback labels the meter as a bonus vault
	/// and copies Duration and RemainingTime as floats, using 0 for both when timerData is null.
	/// </summary>
	private static void AttachProgressMeterTimer(DrawnObject obj, TimerData timerData)
	{
		Component_ProgressMeter attachedTimer = obj.AttachProgressBar(
			"NGUI_InWorld_TimedownMeter",
			(uiProgressBar, optionalUILabel) =>
			{
				uiProgressBar.GetComponent<ProgressMeter_TimeDown>().m_label_header.text = I2.Loc.ScriptLocalization.Script.BonusVault;
				uiProgressBar.GetComponent<ProgressMeter_TimeDown>().m_duration = timerData != null ? (float)timerData.Duration : 0f;
				uiProgressBar.GetComponent<ProgressMeter_TimeDown>().m_secondsLeft = timerData != null ? (float)timerData.RemainingTime : 0f; 
			}
		);
	}

	public static void Created_DragonGrass_1_Root(DrawnObject dragon)
	{
		// Shows the double-tap tip only inside Level_Grasslands_1, and only when DrawnObjectLists
		// has an entry for Dreamflower_2 or Dreamflower_3.
		if (Game.GameState == GameStateID.InLevel && Game.Instance.CurrentLevel.Data.LevelID == "Level_Grasslands_1")
		{
			if (DrawnObject.DrawnObjectLists.ContainsKey(MatchObjectDefinition.Definitions["Dreamflower_2"]) || DrawnObject.DrawnObjectLists.ContainsKey(MatchObjectDefinition.Definitions["Dreamflower_3"]))
			{
				TomeTip.ShowDialog(GameTipTypeID.Tip_DoubleTap.ToString());
			}
		}
	}

	public static void Created_ProgressionDupe_Case(DrawnObject drawnObject)
	{
		// Both dupe case callbacks hand the object to GGProgressionDupeController: this one for
		// plain creation, the next one for creation after a purchase.
		Singleton<GGProgressionDupeController>.Instance.OnProgressionDupeCaseCreation(drawnObject);
	}

	public static void Created_ProgressionDupe_Case_Purchased(DrawnObject drawnObject)
	{
		Singleton<GGProgressionDupeController>.Instance.OnProgressionDupeCasePurchasedCreation(drawnObject);
	}

    /// <summary>
    /// Refreshes the best-home sleeping data when a newly placed home ranks above the recorded best
    /// one. Non-home areas, icons, homes loaded from a save and a disabled sleeping feature all
    /// return early.
    /// </summary>
    public static void Created_Home(DrawnObject home)
    {
		if( Game.InAHomeArea == false )
		{
			return;
		}

        if (home.IsIcon || home.LoadedFromSave)
        {
            return;
        }

        if (MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE == false)
        {
            return;
        }

        if (Game.Instance.CurrentLevel != null)
        {
            if (Game.Instance.CurrentLevel.Data.HomeStats != null)
            {
                // An empty best-home id means no best home is recorded yet, so no comparison is
                // made.
                if(Game.Instance.CurrentLevel.Data.HomeStats.m_bestHomeId != string.Empty)
                {
                    // FloatRegister3 of each home definition is truncated to int and compared, and
                    // only a strictly larger value refreshes. For example, best 3 and new 4
                    // refreshes, while 3 against 3 does not.
                    int currentBestHome = (int)MatchObjectDefinition.Definitions[Game.Instance.CurrentLevel.Data.HomeStats.m_bestHomeId].FloatRegister3;
                    int currentHome = (int)home.Definition.FloatRegister3;

                    if(currentHome > currentBestHome)
                    {
                        GGDragonSleepingController.RefreshBestHomeSaveData();
                    }
                }
            }
        }

    }
}
