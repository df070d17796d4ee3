using System.Collections;
using UnityEngine;

/// <summary>
/// Controls logic specific for timed level challenges
/// </summary>
public class GGChallengeLevelController : Singleton<GGChallengeLevelController>
{
    /// <summary>
    /// Static, so the free boost is used once across all levels. It is persisted through
    /// OnSave/OnLoad.
    /// </summary>
    private static bool hasReceivedFreeTimeBoost;

    /// <summary>
    /// The time left (In seconds)
    /// </summary>
    public float TimeLeftInSeconds => timeLeftInSeconds;

    /// <summary>
    /// Number of purchases that the player has bought for additional time
    /// </summary>
    public int NumPurchasesMade => numPurchasesMade;

    /// <summary>
    /// Time taken (In seconds)
    /// </summary>
    public float TotalTimeTaken => totalTimeInSeconds - timeLeftInSeconds;

    /// <summary>
    /// Invoked when extra time has been bought by the user
    /// </summary>
    public void OnExtraTimePurchased()
    {
        // Read before the flag changes, so the first boost costs 0.
        int cost = GetTimeBoostCost();

        // Validate premium currency
        if (!Currencies.CanAfford(CurrencyID.Premium, cost))
        {
            Currencies.ShowNotEnoughPremiumCurrency(false);
            return;
        }

        // If first purchase set flag
        if (!hasReceivedFreeTimeBoost)
        {
            SetFreeTimeBoostUsed();
        }
        else
        {
            numPurchasesMade++;
        }


        float timeAdded = GetTimeAwarded();
        //Give player additional time
        Currencies.Charge(CurrencyID.Premium, cost);
        Singleton<GGChallengeLevelController>.Instance.AwardMoreTime(timeAdded);
        Singleton<InLevel_UIEventHandler>.Instance.ModalBuyTime.gameObject.SetActive(false);
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Challenge_TimeAdded, 1f);
        MusicManager.AudioPlayer.FadeIn(1, false);

        // Save game
        Level level = Game.Instance.CurrentLevel;
        level.Data.TimesExitedWithoutEnd++;
        SaveData_Level saveData = level.GetSaveDataObject();
        BrataRen.MergeDragons.GGSaveLoad.SaveLevelData(saveData, level.ID);

        // Send analytic event
        BrataRen.MergeDragons.GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, BrataRen.MergeDragons.EnumEconSpendType.BUY_TIME, Game.Instance.CurrentLevel.ID, null, -1, cost);
    }

    /// <summary>
    /// Returns 0 until the free boost is used, then 50 * 2^n with n capped at 2. For 0, 1 and 2+
    /// paid purchases that gives 50, 100 and 200.
    /// </summary>
    public int GetTimeBoostCost()
    {
        if (!hasReceivedFreeTimeBoost)
        {
            return 0;
        }

        int numPurchases = Mathf.Min(numPurchasesMade, 2);
        return 50 * (int)Mathf.Pow(2, numPurchases);
    }

    /// <summary>
    /// Player data is saved at once so the used flag persists even if the level is abandoned.
    /// </summary>
    private void SetFreeTimeBoostUsed()
    {
        hasReceivedFreeTimeBoost = true;
        BrataRen.MergeDragons.GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
    }

    public float GetTimeAwarded()
    {
        return Game.Instance.CurrentLevel.Data.ChallengeTimeLimitSecondsPurchase;
    }

    public void OnExtraTimeCancelled()
    {
        if (Singleton<GGChallengeLevelController>.Instance.IsTimeUp())
        {
            Game.Instance.CurrentLevel.SetState(LevelStateID.Resetting);
        }
        else
        {
            Singleton<InLevel_UIEventHandler>.Instance.ModalBuyTime.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Invoked first to show the timed Challenge bar and start the timer
    /// </summary>
    public void Init(float totalTimeInSeconds)
    {
        this.totalTimeInSeconds = totalTimeInSeconds;

        // Don't update if it already has a value
        if (timeLeftInSeconds < 0)
        {
            timeLeftInSeconds = totalTimeInSeconds;
        }

        Singleton<InLevel_UIEventHandler>.Instance.LevelTimer.gameObject.SetActive(true);
        levelState = LevelState.Intro;

        StartTimer();
    }

    /// <summary>
    /// Fired when this level state has become disabled. For example, the user has won the level
    /// </summary>
    public void SetAsDisabled()
    {
        levelState = LevelState.Disabled;
    }

    /// <summary>
    /// For saved data
    /// </summary>
    public void SetSavedData(float timeLeftInSeconds, int numPurchases)
    {
        this.timeLeftInSeconds = timeLeftInSeconds;
    }

    /// <summary>
    /// Starts the timer
    /// </summary>
    public void StartTimer()
    {
        levelState = LevelState.Running;
    }

    public void SetPaused(bool isPaused)
    {
        // Finished and Disabled ignore pause toggling. Only AwardMoreTime, StartTimer or Init
        // leave them.
        if (levelState == LevelState.Disabled || levelState == LevelState.Finished)
        {
            return;
        }

        if (isPaused)
        {
            levelState = LevelState.Paused;
        }
        else
        {
            levelState = LevelState.Running;
        }
    }

    /// <summary>
    /// Callback invoked when the player has paid for more time
    /// </summary>
    public void AwardMoreTime(float additionalTimeInSeconds)
    {
        timeLeftInSeconds += additionalTimeInSeconds;
        // This also revives a Finished timer after the time-up banner.
        levelState = LevelState.Running; //Change state back to running if it wasn't
    }

    /// <summary>
    /// Fired when this needs to be disabled, for example Event has closed
    /// </summary>
    public void Deactivate()
    {
        Singleton<InLevel_UIEventHandler>.Instance.LevelTimer.gameObject.SetActive(false);
        levelState = LevelState.Disabled;
    }

    private void Update()
    {
        if (levelState == LevelState.Disabled)
        {
            return;
        }

        if (levelState == LevelState.Running)
        {
            timeLeftInSeconds -= Time.deltaTime;

            // Triggers at 30% remaining, e.g. 90 s of a 300 s limit. It runs every frame, but
            // ShowShopTutorial only acts while the tutorial is Disabled and the tip is unseen.
            if (timeLeftInSeconds <= 0.3 * totalTimeInSeconds)
            {
                ShowShopTutorial();
            }

            // Time limit passed
            if (timeLeftInSeconds < 0)
            {
                StartCoroutine(ShowTimeUpBanner());
                levelState = LevelState.Finished;
            }

            timeLeftInSeconds = Mathf.Max(0, timeLeftInSeconds);
        }
        else if (levelState == LevelState.Paused && ShopTutorialState == TutorialState.ShowingGameTip)
        {
            UpdateShopTutorial();
        }

        Singleton<InLevel_UIEventHandler>.Instance.LevelTimer.SetTimerValue(timeLeftInSeconds, totalTimeInSeconds, levelState == LevelState.Paused);

        // ShopIsOpen falls back to Disabled as soon as no shop is showing.
        if (ShopTutorialState == TutorialState.ShopIsOpen && !Singleton<InLevel_UIEventHandler>.Instance.IsAnyShopShowing)
        {
            // The player closed the shop, so we destroy the tutorial bits
            ShopTutorialState = TutorialState.Disabled;
            Component_NGUI_ShopMenu.ClearGrid();
        }
    }

    /// <summary>
    /// Determines whether time has run out or is about to run out.
    /// </summary>
    /// <returns><c>true</c> if is time up; otherwise, <c>false</c>.</returns>
    public bool IsTimeUp()
    {
        // Anything under 0.2 s counts as up, so a nearly expired timer is treated as expired.
        return timeLeftInSeconds < 0.2f;
    }

    private void UpdateShopTutorial()
    {
        if (TomeTip.TipsShownBefore.Contains(GameTipTypeID.Tip_Challenge_Levels_Shop.ToString()) && Game.Instance.CurrentLevel.ActivePausers.Count == 0
            && Game.Instance.CurrentLevel.State == LevelStateID.Playing)
        {
            ShopTutorialState = TutorialState.ShowShopButton;
            Singleton<InLevel_UIEventHandler>.Instance.ShowChallengeLevelsShopTutorialBackground();
        }
    }

    private void ShowShopTutorial()
    {
        if (!TomeTip.TipsShownBefore.Contains(GameTipTypeID.Tip_Challenge_Levels_Shop.ToString()) && ShopTutorialState == TutorialState.Disabled
            && Game.Instance.CurrentLevel.ActivePausers.Count == 0 && Game.Instance.CurrentLevel.State == LevelStateID.Playing)
        {
            TomeTip.ShowGameTip(GameTipTypeID.Tip_Challenge_Levels_Shop);
            ShopTutorialState = TutorialState.ShowingGameTip;
        }
    }

    private IEnumerator ShowTimeUpBanner()
    {
        Debug.Log("Showing time up banner");
        Singleton<InLevel_UIEventHandler>.Instance.TimeUpBanner.SetActive(true);
        Singleton<InLevel_UIEventHandler>.Instance.TimeUpBanner.GetComponent<Component_NGUI_UITransition>().Show();
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Challenge_OutOfTime, 1f);
        MusicManager.AudioPlayer.FadeOut(1, 0, false);
        yield return new WaitForSeconds(1);

        // The level may have left Playing during the 1 s wait. The buy-time popup is only offered
        // if it is still playing.
        if (Game.InAChallengeArea)
        {
            if (Game.Instance.CurrentLevel.State == LevelStateID.Playing)
            {
                Singleton<InLevel_UIEventHandler>.Instance.TimeUpBanner.GetComponent<Component_NGUI_UITransition>().Hide();
                Singleton<InLevel_UIEventHandler>.Instance.ShowBuyTimePopup();
            }
            else
            {
                Singleton<InLevel_UIEventHandler>.Instance.TimeUpBanner.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Notified when data is gonna be saved
    /// </summary>
    public static void OnSave(SaveData_PlayerData data)
    {
        data.HasReceivedFreeTimeBoost = hasReceivedFreeTimeBoost;
    }

    /// <summary>
    /// Notified when data is loaded
    /// </summary>
    public static void OnLoad(SaveData_PlayerData data)
    {
        hasReceivedFreeTimeBoost = data.HasReceivedFreeTimeBoost;
    }

    private LevelState levelState;
    private float timeLeftInSeconds = -1;
    private float totalTimeInSeconds;
    private int numPurchasesMade = 0;
    public TutorialState ShopTutorialState = TutorialState.Disabled;

    public enum TutorialState
    {
        ShowingGameTip,
        ShowShopButton,
        ShopIsOpen,
        Disabled
    }

    private enum LevelState
    {
        Intro,
        Running,
        Paused,
        Finished,
        Disabled
    }
}
