using System;
using UnityEngine;
using UnityEngine.Purchasing;
using I2.Loc;
using BrataRen.MergeDragons;

/// <summary>
/// The player's wallet: how much of each currency (CurrencyID) they hold, how much they can hold (the caps, raised
/// and lowered by the storages they build), what the boosters, lives and chalices cost, and the dialogs shown when
/// something can't be afforded.
/// Coins (Emblems) and stone are kept in storages: what is credited over their cap comes back as overflow, which the
/// callers drop on the board again. Lives and boosters stop at their cap. Gems (Premium) and chalices (Energy), bought
/// or collected, may go over it.
/// Chalices and lives come back by themselves, one every k_energyEveryNSeconds / k_lifeEveryNSeconds, up to the cap.
/// The amounts, caps and appointments are saved with SaveData_PlayerData.
/// </summary>
public static class Currencies
{
    #region Static Data (set by Globals from the global variables sheet)

    public static int k_energyCostInPremium;
    public static int k_energyEveryNSeconds;

    public static int k_lifeCostPerEachInPremium;
    public static int k_lifeCostToRefill;
    public static int k_lifeEveryNSeconds;

    public static int k_Booster_Initial_Value_Shovel;
    public static int k_Booster_Initial_Value_Bomb;
    public static int k_Booster_Initial_Value_Swapper;

    public static int k_PremiumCostShovel;
    public static int k_PremiumCostBomb;
    public static int k_PremiumCostSwapper;
    public static int k_PremiumCostBundleShovel;
    public static int k_PremiumCostBundleBomb;
    public static int k_PremiumCostBundleSwapper;

    public static int k_ShovelBundleSize;
    public static int k_BombBundleSize;
    public static int k_SwapperBundleSize;

    #endregion

    public static Color Color_CurrencyText = Color.white;
    public static Color Color_CurrencyTextUnaffordable = Color.red;

    public static UberDictionary<CurrencyID, int> CurrencyAmounts = new UberDictionary<CurrencyID, int>("CurrencyAmounts", "Currencies.cs");
    public static UberDictionary<CurrencyID, int> CurrencyCaps = new UberDictionary<CurrencyID, int>("CurrencyCaps", "Currencies.cs");
    public static UberDictionary<CurrencyID, GameObject> CurrencyIconPrefabs = new UberDictionary<CurrencyID, GameObject>("CurrencyIconPrefabs", "Currencies.cs");

    /// <summary>
    /// When the next chalice comes back.
    /// </summary>
    public static TimeStamp s_nextEnergyTime;

    /// <summary>
    /// When the next life comes back.
    /// </summary>
    public static TimeStamp s_nextLifeTime;

    #region Amounts

    public static int Emblems
    {
        get { return CurrencyAmounts[CurrencyID.Emblems]; }
        set { CurrencyAmounts[CurrencyID.Emblems] = value; }
    }

    public static int Stone
    {
        get { return CurrencyAmounts[CurrencyID.Stone]; }
        set { CurrencyAmounts[CurrencyID.Stone] = value; }
    }

    public static int Premium
    {
        get { return CurrencyAmounts[CurrencyID.Premium]; }
        set { CurrencyAmounts[CurrencyID.Premium] = value; }
    }

    /// <summary>
    /// Chalices, with those that have come back since last asked.
    /// </summary>
    public static int Energy
    {
        get
        {
            UpdateEnergyFromAppointment();
            return CurrencyAmounts[CurrencyID.Energy];
        }
        set { CurrencyAmounts[CurrencyID.Energy] = value; }
    }

    public static int Life
    {
        get { return CurrencyAmounts[CurrencyID.Life]; }
        set { CurrencyAmounts[CurrencyID.Life] = value; }
    }

    /// <summary>
    /// How many lives are missing to a full set.
    /// </summary>
    public static int LifeDepleted
    {
        get { return Math.Max(0, CurrencyCaps[CurrencyID.Life] - Life); }
    }

    public static int Booster_Shovel
    {
        get { return CurrencyAmounts[CurrencyID.Booster_Shovel]; }
        set { CurrencyAmounts[CurrencyID.Booster_Shovel] = value; }
    }

    public static int Booster_Bomb
    {
        get { return CurrencyAmounts[CurrencyID.Booster_Bomb]; }
        set { CurrencyAmounts[CurrencyID.Booster_Bomb] = value; }
    }

    public static int Booster_Swapper
    {
        get { return CurrencyAmounts[CurrencyID.Booster_Swapper]; }
        set { CurrencyAmounts[CurrencyID.Booster_Swapper] = value; }
    }

    public static int GetCurrencyAmount(CurrencyID currency)
    {
        if (currency == CurrencyID.Energy)
        {
            UpdateEnergyFromAppointment();
        }
        return CurrencyAmounts[currency];
    }

    public static bool CanAfford(CurrencyID currency, int amount)
    {
        return GetCurrencyAmount(currency) >= amount;
    }

    public static bool IsFull(CurrencyID currency)
    {
        return GetCurrencyAmount(currency) >= CurrencyCaps[currency];
    }

    #endregion

    #region Init

    /// <summary>
    /// Loads the currency icons and starts every currency empty at its base cap, for the saved or new game data to
    /// fill in. Runs once the globals are loaded.
    /// </summary>
    public static void Init()
    {
        CurrencyIconPrefabs[CurrencyID.Emblems] = PrefabDB.GetPrefab(PrefabDB.kPrefabName_Currency_Emblems);
        CurrencyIconPrefabs[CurrencyID.Stone] = PrefabDB.GetPrefab(PrefabDB.kPrefabName_Currency_Stone);
        CurrencyIconPrefabs[CurrencyID.Premium] = PrefabDB.GetPrefab(PrefabDB.kPrefabName_Currency_Premium);
        CurrencyIconPrefabs[CurrencyID.Energy] = PrefabDB.GetPrefab(PrefabDB.kPrefabName_Currency_Energy);
        CurrencyIconPrefabs[CurrencyID.Life] = PrefabDB.GetPrefab(PrefabDB.kPrefabName_Currency_Life);

        foreach (CurrencyID currency in Globals.CurrencyBaseStorageAmounts.Keys)
        {
            CurrencyAmounts[currency] = 0;
            CurrencyCaps[currency] = Globals.CurrencyBaseStorageAmounts[currency];
        }

        s_nextEnergyTime = new TimeStamp(k_energyEveryNSeconds);
        s_nextLifeTime = new TimeStamp(k_lifeEveryNSeconds);
    }

    /// <summary>
    /// A new game: base caps, full chalices and lives, the starting boosters, nothing else.
    /// </summary>
    public static void SetNewGameData()
    {
        foreach (CurrencyID currency in Globals.CurrencyBaseStorageAmounts.Keys)
        {
            CurrencyCaps[currency] = Globals.CurrencyBaseStorageAmounts[currency];
        }

        Emblems = 0;
        Stone = 0;
        Premium = 0;
        Energy = CurrencyCaps[CurrencyID.Energy];
        Life = CurrencyCaps[CurrencyID.Life];
        Booster_Shovel = k_Booster_Initial_Value_Shovel;
        Booster_Bomb = k_Booster_Initial_Value_Bomb;
        Booster_Swapper = k_Booster_Initial_Value_Swapper;

        s_nextEnergyTime = new TimeStamp(k_energyEveryNSeconds);
        s_nextLifeTime = new TimeStamp(k_lifeEveryNSeconds);

        GGCurrencyManager.SetNewGameData();
    }

    #endregion

    #region Credit and Charge

    /// <summary>
    /// Adds to a currency. Returns what did not fit under the cap of a stored currency (coins, stone, lives,
    /// boosters), 0 when all of it fitted. With an earn type, the gain is sent to analytics, with the object it
    /// came from.
    /// </summary>
    public static int Credit(CurrencyID currency, int amount, EnumEconEarnType? earnType = null, DrawnObject owner = null, PremiumCurrencyPackDefinition pack = null, Product product = null)
    {
        int newAmount = GetCurrencyAmount(currency) + amount;
        int overflow = 0;

        if (currency != CurrencyID.Premium && currency != CurrencyID.Energy && newAmount > CurrencyCaps[currency])
        {
            overflow = newAmount - Math.Max(CurrencyCaps[currency], CurrencyAmounts[currency]);
            newAmount -= overflow;
        }

        CurrencyAmounts[currency] = newAmount;

        if (earnType.HasValue)
        {
            BrataRen.MergeDragons.GGAnalyticsHelper.SendEconEarnEvent(currency, earnType.Value, CurrentLevelIDForAnalytics,
                                                                      owner != null ? owner.Definition : null,
                                                                      owner != null ? (long)owner.GUID : -1,
                                                                      amount - overflow);
        }

        UpdateShopPips();

        return overflow;
    }

    /// <summary>
    /// Takes from a currency (callers check CanAfford first). Gems spent count in the inner metrics. A full set of
    /// chalices or lives starts coming back from now on. With a spend type, the spending is sent to analytics, with
    /// the object bought.
    /// </summary>
    public static void Charge(CurrencyID currency, int amount, EnumEconSpendType? spendType = null, MatchObjectDefinition objectDef = null, long itemIID = -1)
    {
        bool wasFull = IsFull(currency);

        CurrencyAmounts[currency] -= amount;

        if (currency == CurrencyID.Premium)
        {
            InnerMetrics.GemsSpent += amount;
        }
        else if (currency == CurrencyID.Energy && wasFull)
        {
            s_nextEnergyTime.ResetTo(k_energyEveryNSeconds);
        }
        else if (currency == CurrencyID.Life && wasFull)
        {
            s_nextLifeTime.ResetTo(k_lifeEveryNSeconds);
        }

        if (spendType.HasValue)
        {
            BrataRen.MergeDragons.GGAnalyticsHelper.SendEconSpendEvent(currency, spendType.Value, CurrentLevelIDForAnalytics, objectDef, itemIID, amount);
        }

        UpdateShopPips();
    }

    /// <summary>
    /// A storage was made (positive delta) or removed (negative): the currency's cap follows. With the pin effects,
    /// the shop buttons show their spend banners if that leaves the currency full.
    /// </summary>
    public static void UpdateCurrencyCap(CurrencyID currency, int delta, bool showPinEffects)
    {
        CurrencyCaps[currency] += delta;

        if (showPinEffects)
        {
            UpdateShopBanners();
        }
    }

    static string CurrentLevelIDForAnalytics
    {
        get { return Game.Instance.CurrentLevel != null ? Game.Instance.CurrentLevel.Data.LevelID : "World_Map"; }
    }

    #endregion

    #region Appointments

    /// <summary>
    /// Gives the lives that have come back since the appointment. While lives are full, no time counts towards
    /// the next one.
    /// </summary>
    public static void UpdateLifeFromAppointment()
    {
        int cap = CurrencyCaps[CurrencyID.Life];
        if (Life >= cap)
        {
            s_nextLifeTime.ResetTo(k_lifeEveryNSeconds);
            return;
        }

        int cycles = s_nextLifeTime.Appointment_GetElapsedCycles(k_lifeEveryNSeconds, true);
        Life = Math.Min(cap, Life + cycles);
    }

    /// <summary>
    /// Gives the chalices that have come back since the appointment. While chalices are full, no time counts towards
    /// the next one.
    /// </summary>
    static void UpdateEnergyFromAppointment()
    {
        int cap = CurrencyCaps[CurrencyID.Energy];
        int energy = CurrencyAmounts[CurrencyID.Energy];
        if (energy >= cap)
        {
            s_nextEnergyTime.ResetTo(k_energyEveryNSeconds);
            return;
        }

        int cycles = s_nextEnergyTime.Appointment_GetElapsedCycles(k_energyEveryNSeconds, true);
        CurrencyAmounts[CurrencyID.Energy] = Math.Min(cap, energy + cycles);
    }

    #endregion

    #region Shop Buttons

    /// <summary>
    /// Recounts what the player can afford in each shop, for the pips on the shop buttons.
    /// </summary>
    public static void UpdateShopPips()
    {
        Component_NGUI_ShopMenu.RefreshShopCountButtonAndPips();
        Component_NGUI_BuildMenu.RefreshBuildCountButtonAndPips();
        Component_NGUI_TimedShopMenu.RefreshCountButtonAndPips();
    }

    /// <summary>
    /// Full coins point to the egg shop (in the camp), full stone to the build menu, with their spend banners.
    /// </summary>
    public static void UpdateShopBanners()
    {
        if (!Game.InLevelOrHome) return;

        if (Game.InAHomeArea && IsFull(CurrencyID.Emblems))
        {
            Singleton<InLevel_UIEventHandler>.Instance.Obj_EggButtonSpendBannerTransitioner.Show();
        }

        if (IsFull(CurrencyID.Stone))
        {
            Singleton<InLevel_UIEventHandler>.Instance.Obj_BuildButtonSpendBannerTransitioner.Show();
        }
    }

    #endregion

    #region Dialogs

    /// <summary>
    /// Not enough gems; unless the player already knows it, a button takes them to the gem shop.
    /// </summary>
    public static void ShowNotEnoughPremiumCurrency(bool showGoToShopButton = true)
    {
        if (showGoToShopButton)
        {
            GuiManager.ShowModal_2Button(ScriptLocalization.Script.Dialog_NotEnoughGems_Title,
                                         ScriptLocalization.Script.Dialog_NotEnoughGems_Body,
                                         ScriptLocalization.Script.ButtonGetGems,
                                         true,
                                         () => Component_NGUI_PremiumCurrencyMenu.TriggerMenu());
        }
        else
        {
            GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_NotEnoughGems_Title,
                                         ScriptLocalization.Script.Dialog_NotEnoughGems_Body);
        }
    }

    /// <summary>
    /// Not enough chalices to play a level that costs energyCost; offers to refill them.
    /// </summary>
    public static void ShowNotEnoughEnergyDialog(int energyCost)
    {
        GuiManager.ShowModal_2Button(ScriptLocalization.Script.Dialog_NotEnoughChalices_Title,
                                     string.Format(ScriptLocalization.Script.Dialog_NotEnoughChalices_BodyA, energyCost) + " " + ScriptLocalization.Script.Dialog_NotEnoughChalices_BodyB,
                                     ScriptLocalization.Script.Dialog_RefillChalices_Title,
                                     true,
                                     ShowRefillEnergyDialog);
    }

    /// <summary>
    /// Offers to fill the chalices up to their cap for k_energyCostInPremium gems each.
    /// </summary>
    public static void ShowRefillEnergyDialog()
    {
        int missing = CurrencyCaps[CurrencyID.Energy] - Energy;
        if (missing <= 0)
        {
            GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_RefillChalices_Title, ScriptLocalization.Script.Dialog_Energy_Full);
            return;
        }

        int cost = missing * k_energyCostInPremium;
        GuiManager.ShowModal_PurchaseConfirmation(ScriptLocalization.Script.Dialog_RefillChalices_Title,
                                                  ScriptLocalization.Script.Dialog_RefillChalices_Body,
                                                  CurrencyID.Premium,
                                                  cost,
                                                  true,
                                                  () =>
                                                  {
                                                      Charge(CurrencyID.Premium, cost, EnumEconSpendType.BUY_ENERGY);
                                                      Credit(CurrencyID.Energy, missing, EnumEconEarnType.BUY_ENERGY);
                                                  });
    }

    #endregion
}
