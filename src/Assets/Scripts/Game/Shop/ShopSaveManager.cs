using System.Collections.Generic;
using System.Linq;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game;
using BrataRen.MergeDragons.Saving;
using UnityEngine;

/// <summary>
/// Class manages save data about the state of unlcoked shop items. Sets equipped shop items and so on.
/// Also sets premium land status and subscription status.
/// </summary>
public class ShopSaveManager : MonoBehaviour
{
    /* Fields - Static */
    public static List<string>      PlayerActivatedUnlocks          = new List<string>();           // List of save ids
    public static List<string>      HardCoinIDsPurchased            = new List<string>();           // List of all iAP one time purchase hard currency purchases
      
    public static HashSet<string>   EventTimedOffersPurchased       = new HashSet<string>();
    public static bool              DidPurchasePremiumLand          = false;
    public static bool              DidPurchasePremiumLand2         = false;                        // Nwe V3..
    public static bool              DidPurchaseStarterPack          = false;

    public static List<string>      PurchasedTimedBundleChests      = new List<string>();           // The id's of all timer removed daily offer chests
    public static List<string>      PurchasedProgressionDupes       = new List<string>();           // The id's of all progression dupe offers that have been purchased..

    public static List<SaveData_TimedShopEntry> SmartTimedShopEntries = new List<SaveData_TimedShopEntry>(); // New save mechanism for the smart timed shop offers..


    #region Static Methods

    // Called by other classes so that ShopSaveManagers can keep track of what is unlocked
    public static bool DidPlayerActivateUnlock(string shopItemSaveID)
    {
        return PlayerActivatedUnlocks.Contains(shopItemSaveID);
    }

    // Called by other classes so that ShopSaveManagers can keep track of what is unlocked
    public static void NewUnlockActivated(string shopItemSaveID)
    {
        // A duplicate is reported and ignored, so each save id appears at most once in the list.
        if (PlayerActivatedUnlocks.Contains(shopItemSaveID))
        {
            GuiManager.ErrorMessage("ShopSaveManager already contains " + shopItemSaveID + " in its PlayerAcivatedUnlocks list, but you're trying to add it again.");
            return;
        }

        PlayerActivatedUnlocks.Add(shopItemSaveID);
    }


    // Called by Currencies so we can keep track of static productIds that can happen only once per player
    public static void HardCoinPurchaseMade(PremiumCurrencyPackDefinition def)
    {
        // Adds only when absent, so buying the same pack again leaves the list unchanged.
        if (!HardCoinIDsPurchased.Contains(def.SaveID)) { HardCoinIDsPurchased.Add(def.SaveID); }
    }


    public static bool HardCoinEverPurchased(PremiumCurrencyPackDefinition def)
    {
        return HardCoinIDsPurchased.Contains(def.SaveID);
    }

    // Debug
    public static void Debug_ResetOneTimePurchases()
    {
        // The null-conditional skips a null list instead of throwing.
        HardCoinIDsPurchased?.Clear();
    }

    public static void Debug_ResetShopUnlocks()
    {
        PlayerActivatedUnlocks?.Clear();
    }

    #endregion


    public static void EventTimedOfferPurchased(string id)
    {
        // HashSet.Add ignores duplicates, so repeated calls for one id are harmless.
        EventTimedOffersPurchased.Add(id);
    }

    public static bool DidPurchaseEventTimedOffer(string id)
    {
        return EventTimedOffersPurchased.Contains(id);
    }

    public static void PurchasedTimedBundleChest(string timedBundleChestId)
    {
        // Same add-once guard as the hard coin list, so each chest id is kept once.
        if(!PurchasedTimedBundleChests.Contains(timedBundleChestId))
        {
            PurchasedTimedBundleChests.Add(timedBundleChestId);
        }
    }

    public static bool HasPurchasedTimedBundleChest(string timedBundleChestId)
    {
        return PurchasedTimedBundleChests.Contains(timedBundleChestId);
    }

    public static void PurchasedProgressionDupe(string progressionDupeId)
    {
        // Add-once guard; RemovePurchasedProgressionDupe relies on it, because List.Remove drops
        // only the first match.
        if (!PurchasedProgressionDupes.Contains(progressionDupeId))
        {
            PurchasedProgressionDupes.Add(progressionDupeId);
        }
    }

    public static bool HasPurchasedProgressionDupe(string progressionDupeId)
    {
        return PurchasedProgressionDupes.Contains(progressionDupeId);
    }

    //Remove PurchasedProgressionDupe if it is contained
    public static void RemovePurchasedProgressionDupe(string progressionDupeId)
    {
        if (PurchasedProgressionDupes.Contains(progressionDupeId))
        {
            PurchasedProgressionDupes.Remove(progressionDupeId);
        }
    }

    /// <summary>
    /// Bumps the count only when a save entry already exists for this TimedShopId. No entry is
    /// created here, but player data is saved either way.
    /// </summary>
    public static void PurchaseSmartTimedShopItem(TimedShopMenu_ItemDefinition definition)
    {
        var saveEntry = GetSaveDataForTimedShopDefinition(definition);
        if (saveEntry != null)
        {
            saveEntry.m_timesPurchased++;
        }

        GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
    }

    public static SaveData_TimedShopEntry GetSaveDataForTimedShopDefinition(TimedShopMenu_ItemDefinition definition)
    {
        // Returns the first entry with a matching TimedShopId, or null when none matches.
        return SmartTimedShopEntries.Where(x => x.m_timedShopId == definition.TimedShopId).FirstOrDefault();
    }

    #region Save Load

    // Called when app is quit so that we can save data..
    public static SaveData_Shop GetSaveDataObject()
    {
        SaveData_Shop d = new SaveData_Shop();

        d.UnlocksActivatedByPlayer = PlayerActivatedUnlocks;
        d.HardCoinIDsPurchased = HardCoinIDsPurchased;

        // Save data per subscription cards..
        d.m_dailyPass = DailyPass.GetSaveDataObject();

        d.DidPurchasePremiumLand = DidPurchasePremiumLand;
        d.DidPurchaseStarterPack = DidPurchaseStarterPack;

        // The HashSet is written out as a List and rebuilt as a HashSet in InitFromSaveData.
        d.EventTimedOffersPurchased = new List<string>(EventTimedOffersPurchased);

        d.PurchasedTimedBundleChests = PurchasedTimedBundleChests;
        d.PurchasedProgressionDupes = PurchasedProgressionDupes;

        d.SmartTimedShopEntries = SmartTimedShopEntries;

        return d;
    }


    // Called when app is loaded so save data can be applied..
    public static void InitFromSaveData(SaveData_Shop data)
    {
        // The save lists are taken as they are. A null list would make later Contains or Add calls
        // on that static throw.
        PlayerActivatedUnlocks          = data.UnlocksActivatedByPlayer;
        HardCoinIDsPurchased            = data.HardCoinIDsPurchased;
        DidPurchasePremiumLand          = data.DidPurchasePremiumLand;
        DidPurchaseStarterPack          = data.DidPurchaseStarterPack;


        // The HashSet constructor throws on a null collection, so the saved event offer list must
        // be non-null.
        EventTimedOffersPurchased       = new HashSet<string>(data.EventTimedOffersPurchased);

        PurchasedTimedBundleChests      = data.PurchasedTimedBundleChests;
        PurchasedProgressionDupes       = data.PurchasedProgressionDupes;

        SmartTimedShopEntries           = data.SmartTimedShopEntries;


        // Daily pass state is restored only when the save holds it. Otherwise DailyPass keeps
        // whatever it had.
        if (data.m_dailyPass != null)
        { DailyPass.InitFromSaveData(data.m_dailyPass); }
    }

    #endregion

}
