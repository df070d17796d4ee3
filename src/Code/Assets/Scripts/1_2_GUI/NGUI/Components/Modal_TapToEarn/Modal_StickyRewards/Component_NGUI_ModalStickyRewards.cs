/*
 * Runs a two-stage reward spinner modal. Show plays the transition and calls Init with the current
 * level's points, which fills a ten-slot standard wheel and a ten-slot premium wheel with reward
 * ids from the competition definition and places one disc per filled slot. Each spin press charges
 * premium currency, picks a slot and tweens the active wheel so that slot's disc ends straight up;
 * the standard wheel's slot 0 has no disc, and landing there slides the premium wheel in for a
 * further spin. Collect awards the last result on the active wheel. The shared _isLocked flag
 * blocks spin, collect and preview input while a tween runs.
 */
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * ABOUT...
 * 
 * This class is a widget that lets the user spin for an event reward.
 * The user spins the standard wheel and may land on the premium wheel (different sticky rewards).
 * 
 */

public class Component_NGUI_ModalStickyRewards : MonoBehaviour
{
    public UnityEngine.Transform        LeftButtonPosition;
    public UnityEngine.Transform        SpinButton;
    public UnityEngine.Transform        CollectButton;
    public UnityEngine.Transform        StandardWheel;
    public UnityEngine.Transform        PremiumWheel;
    public UILabel                      ButtonDescription;
    public UILabel                      Title;
    public Component_NGUI_StickyRewards_Item     RewardItemPrefab;
    public Component_NGUI_StickyRewards_Item     RewardItemPrefabPremium;
    public UnityEngine.Transform        StandardSpinnerContainer;
    public UnityEngine.Transform        PremiumSpinnerContainer;
    public GameObject                   PreviewWindow;
    public GameObject                   PreviewButton;
    public Transform                    RightTransform;
    public Transform                    CenterTransform;
    public Transform                    LeftTransform;
    public UILabel                      SpinnerCTA;

    /// <summary>
    /// Disc arrays are indexed like the reward arrays. Standard index 0 is never filled and stays
    /// null.
    /// </summary>
    private Component_NGUI_StickyRewards_Item[] rewardDiscsStandard;
    private Component_NGUI_StickyRewards_Item[] rewardDiscsPremium;
    private string[] standardRewards;
    private string[] premiumRewards;

    /// <summary>
    /// Local distance of each disc from its wheel's center.
    /// </summary>
    private float radius = 380;
    private bool _isLocked  = false;
    /// <summary>
    /// Index of the last landed slot on the active wheel. A value of -1 means there is nothing to
    /// collect.
    /// </summary>
    private int _result = -1;

    private bool _isPremiumWheel    =   false;
    /// <summary>
    /// Per-wheel spin counts. They index the cost tables and are never reset, so a second Init call
    /// keeps the current prices.
    /// </summary>
    private int _numSpinsWheel1     =   0;
    private int _numSpinsWheel2     =   0;
    private int purchaseCost;
    private bool _isPreviewWindowActive = false;
    /// <summary>
    /// Once set, this stays true until a premium spin consumes it, so a single query can steer both
    /// stages.
    /// </summary>
    private bool _isSpinRigged = false;

    public Component_NGUI_UITransition m_transitioner;

    /// <summary>
    /// Used to open the animation windows displaying results
    /// </summary>
    public void Show()
    {
        m_transitioner.Show();
        Init(Game.Instance.CurrentLevel.Points);
        PreviewWindow.SetActive(false);
    }

    /// <summary>
    /// Used to close the animation windows displaying results
    /// </summary>
    public void Hide()
    {
        m_transitioner.Hide();
    }

    /// <summary>
    /// Initialize the script with all the required variables.
    /// </summary>
    /// <param name="score">Number of points used for the score based rewards</param>
    public void Init(int score)
    {
        // Runs first so the button label matches the current wheel and spin counts before the
        // wheels are built.
        SetPurchaseCost();

        BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGCompetitionDefinition compDefinition = Singleton<BrataRen.MergeDragons.GGEventManager>.Instance.GetCompetitionDefinition();
        standardRewards = BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGCompetitionDefinitionUtils.GenerateStandardSpinnerItems(compDefinition.GetEventData(), score);
        premiumRewards = BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGCompetitionDefinitionUtils.GeneratePremiumSpinnerItems(compDefinition.GetEventData());


        // Ten slots match the ten 36° wedges used by InitWheel, RotateAfterDelay and SpinWheel.
        rewardDiscsStandard = new Component_NGUI_StickyRewards_Item[10];
        rewardDiscsPremium = new Component_NGUI_StickyRewards_Item[10];

        InitWheel(StandardWheel, rewardDiscsStandard, standardRewards, false);
        InitWheel(PremiumWheel, rewardDiscsPremium, premiumRewards, true);

        StartCoroutine(RotateAfterDelay());

        SpinnerCTA.text = I2.Loc.ScriptLocalization.Script.Competition_Spin;
        Title.text = I2.Loc.ScriptLocalization.Script.Get_Your_Reward;
        CollectButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Creates one disc per wedge as a child of the wheel and stores it in discs at the same index
    /// as its reward. rewards must have at least ten entries.
    /// </summary>
    private void InitWheel(UnityEngine.Transform wheelTransform, Component_NGUI_StickyRewards_Item[] discs, string[] rewards, bool isPremium)
    {
        // where each chunk of the pie will be.
        float angleStep = 360f / 10;
        for (int i = 0; i < 10; i++)
        {
            // don't initialize one of the zones. that will stay sleeping for now.
            if (i == 0 && !isPremium)
                continue;

            // The disc sits at the middle of its wedge. For example, i = 2 gives (2 + 0.5) × 36 =
            // 90°.
            float angle = (i + 0.5f) * angleStep;
            Component_NGUI_StickyRewards_Item item = isPremium ? RewardItemPrefabPremium : RewardItemPrefab;
            Component_NGUI_StickyRewards_Item it = (Component_NGUI_StickyRewards_Item)Instantiate(item, wheelTransform);
            // Rotates the up vector about the z axis and scales it. At 90° that gives (0, 1, 0) →
            // (−1, 0, 0), so the local position is (−380, 0, 0).
            it.transform.localPosition = radius * (Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.up);
            it.SetRewardIcon(rewards[i]);
            it.SetHighlight(false);
            discs[i] = it;
        }
    }

    /// <summary>
    /// This method is required to execute after one frame so rotation values are not inherited but set by the user.
    /// </summary>
    private IEnumerator RotateAfterDelay()
    {
        yield return new WaitForEndOfFrame();
        float degreesPerItem = 36;
        for (int i = 0; i < 10; i++)
        {
            // Uses the same wedge angle as InitWheel, so each disc is turned to face outward along
            // its own spoke. It is set as a world rotation.
            float wedgeAngle = (i + 0.5f) * degreesPerItem;

            // skip the first standard slot, it has no item
            if (i != 0)
                rewardDiscsStandard[i].transform.rotation = Quaternion.Euler(0, 0, wedgeAngle);

            // Every premium slot has a disc, so no skip is needed here.
            rewardDiscsPremium[i].transform.rotation = Quaternion.Euler(0, 0, wedgeAngle);
        }
    }

    /// <summary>
    /// Picks the next price for the active wheel. The spin count is clamped to the last entry, so
    /// with a three-entry table the fifth spin still uses index 2.
    /// </summary>
    private void SetPurchaseCost()
    {
        if (_isPremiumWheel)
        {
            purchaseCost = MDConsts.CHALLENGE_SPINNER_2_COSTS[Mathf.Min(_numSpinsWheel2, MDConsts.CHALLENGE_SPINNER_2_COSTS.Length - 1)];
        }
        else
        {
            purchaseCost = MDConsts.CHALLENGE_SPINNER_1_COSTS[Mathf.Min(_numSpinsWheel1, MDConsts.CHALLENGE_SPINNER_1_COSTS.Length - 1)];
        }

        if (purchaseCost == 0)
        {
            ButtonDescription.text = I2.Loc.ScriptLocalization.Script.Event_Gacha_Free_Label;
        }
        else
        {
            ButtonDescription.text = purchaseCost.ToString();
        }
    }

    /// <summary>
    /// Order matters. The player is charged and the spin is recorded first. The count is then
    /// bumped so the label shows the next price, the old highlight is cleared, a slot is chosen,
    /// and the wheel is tweened.
    /// </summary>
    private void SpinWheel()
    {
        // Returns before charging, so a refused spin changes no state.
        if (!Currencies.CanAfford(CurrencyID.Premium, purchaseCost))
        {
            Currencies.ShowNotEnoughPremiumCurrency();
            return;
        }
        Currencies.Charge(CurrencyID.Premium, purchaseCost);
        EnumEconSpendType spendType = _isPremiumWheel ? EnumEconSpendType.SPINNER_PREMIUM : EnumEconSpendType.SPINNER_STANDARD;
        GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, 
                                             spendType, 
                                             Singleton<BrataRen.MergeDragons.GGEventManager>.Instance.GetCompetitionDefinition().levelId, 
                                             null, 
                                             -1, 
                                             purchaseCost);

        // Asked only when no forced outcome is pending, so a pending one is not overwritten before
        // the premium spin uses it.
        if (!_isSpinRigged)
        {
            _isSpinRigged = Singleton<BrataRen.MergeDragons.GGEventManager>.Instance.IsNextSpinRigged();
        }

        Singleton<BrataRen.MergeDragons.GGEventManager>.Instance.RecordSpin();


        if (_isPremiumWheel)
        {
            ++_numSpinsWheel2;
        }
        else
        {
            ++_numSpinsWheel1;
        }
        SetPurchaseCost();
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_PressSpinButton);

        CollectButton.gameObject.SetActive(false);
        SpinButton.gameObject.SetActive(false);
        SpinnerCTA.gameObject.SetActive(false);

        // we don't want to leave the highlight on when we start another spin
        if (_result >= 0)
        {
            if (_isPremiumWheel)
            {
                rewardDiscsPremium[_result].SetHighlight(false);
            }
            else if (_result > 0)
            {
                rewardDiscsStandard[_result].SetHighlight(false);
            }
        }

        float degreesPerItem = 36;

        // A forced spin sends the standard wheel to the empty slot 0, which leads to the premium
        // wheel. The premium spin then lands on slot 4 and clears the flag.
        if (_isSpinRigged)
        {
            if (_isPremiumWheel)
            {
                _result = 4;
                _isSpinRigged = false;
            }
            else
            {
                _result = 0;
            }
        }
        else
        {
            // The integer overload excludes the maximum, so the result is 0–9.
            _result = (int)UnityEngine.Random.Range(0, 10);
        }

        // The final angle ≡ −(result + 0.5) × 36 (mod 360), which cancels the disc's own wedge
        // angle and puts it straight up. The −1080 adds three extra turns. For example, result 3
        // gives 6.5 × 36 − 1080 = −846.
        float finalAngle = (9 - _result + 0.5f) * degreesPerItem - 1080;

        float initialAngle = StandardWheel.transform.rotation.eulerAngles.z % 360.0f;

        // set locked state!
        _isLocked = true;
        UnityEngine.Transform wheel = _isPremiumWheel ? PremiumWheel : StandardWheel;

        float previousRotation = 0;
        int previousItemPassed = 0;
        int previousNotchPassed = 0;
        float currentRotation = 0;
        int currentItemPassed = 0;
        int currentNotchPassed = 0;

        // Drives a 0→1 value over 4 seconds with ease-out. Each update lerps the wheel's z
        // rotation. A tick sound plays whenever the rotation crosses into a new 36° wedge.
        LeanTween.value(gameObject, 0, 1, 4f).setOnUpdate((float value) =>
        {
            previousRotation = 360.0f - wheel.transform.rotation.eulerAngles.z;
            previousItemPassed = (int)(previousRotation / degreesPerItem);
            previousNotchPassed = (int)(previousRotation + (degreesPerItem / 2) / degreesPerItem);
            wheel.transform.rotation = Quaternion.Euler(0, 0, Mathf.LerpUnclamped(initialAngle, finalAngle, value));
            currentRotation = 360.0f - wheel.transform.rotation.eulerAngles.z;
            currentItemPassed = (int)(currentRotation / degreesPerItem);
            currentNotchPassed = (int)(currentRotation + (degreesPerItem / 2) / degreesPerItem);

            if (currentItemPassed != previousItemPassed)
            {
                PassedItemOnWheel();
            }

            if (currentNotchPassed != previousNotchPassed)
            {
                PassedNotchOnWheel();
            }

        }).setOnComplete(() =>
        {
            // When the spin finishes, the buttons return and input is unlocked, ready for collect
            // or another paid spin.
            CollectButton.gameObject.SetActive(true);
            SpinButton.gameObject.SetActive(true);
            SpinnerCTA.gameObject.SetActive(true);
            SpinnerCTA.text = I2.Loc.ScriptLocalization.Script.Thanksgiving_End_of_Event_Offer2_Unlucky;
            _isLocked = false;

            if (_isPremiumWheel)
            {
                rewardDiscsPremium[_result].SetHighlight(true);
                Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_WheelPremiumStopped);
            }
            else
            {
                // Result 0 on the standard wheel has no disc to highlight, so the premium-wheel
                // sound plays instead.
                if (_result > 0)
                {
                    rewardDiscsStandard[_result].SetHighlight(true);
                    Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_WheelStop);
                }
                else
                {
                    Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_WheelGotPremiumWheel);
                }
            }
            Debug.Log("You've selected item number: " + _result);

            // the empty slot on the standard wheel moves the user to the premium wheel
            if (_result == 0 && !_isPremiumWheel)
            {
                SetAsPremium();
            }

        }).setEase(LeanTweenType.easeOutQuad);
    }

    private void PassedItemOnWheel()
    {
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_WheelTick);
    }

    private void PassedNotchOnWheel() { }

    /// <summary>
    /// Switches this modal to the premium wheel. The cost table changes, and _result is reset so
    /// Collect is refused until a premium spin lands. Input stays locked through the 0.3 s delay
    /// and the 0.4 s slide.
    /// </summary>
    private void SetAsPremium()
    {
        CollectButton.gameObject.SetActive(false);

        SpinnerCTA.text = I2.Loc.ScriptLocalization.Script.Competition_Spin;
        Title.text = I2.Loc.ScriptLocalization.Script.Premium_Spinner;
        _isPremiumWheel = true;
        _isLocked = true;
        PreviewButton.SetActive(false);
        SetPurchaseCost();
        _result = -1;

        LeanTween.value(gameObject, 0, 1, .4f).setOnUpdate((float value) =>
        {
            // Slides the standard container from center to left and the premium container from
            // right to center.
            StandardSpinnerContainer.transform.position = Vector3.Lerp(CenterTransform.position, LeftTransform.position, value);
            PremiumSpinnerContainer.transform.position = Vector3.Lerp(RightTransform.position, CenterTransform.position, value);

        }).setOnComplete(() =>
        {
            _isLocked = false;
        }).setDelay(.3f).setEase(LeanTweenType.easeInOutQuad);
    }

    public void OnSpinPressed()
    {
        if (_isLocked)
        {
            return;
        }
        SpinWheel();
    }
	
    /// <summary>
    /// Reads the reward for _result from the active wheel's array and awards it. _isLocked is never
    /// cleared afterwards, so further spins and collects are ignored.
    /// </summary>
    public void OnCollectedPressed()
    {
        if (_result < 0 || _isLocked)
        {
            return;
        }
        _isLocked = true;

        string rewardString;

        if (_isPremiumWheel)
        {
            rewardString = premiumRewards[_result];
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_WheelCollectPremiumReward);
        }
        else
        {
            rewardString = standardRewards[_result];
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_WheelCollectNormalReward);
        }

        AwardReward(rewardString);
    }

    public void OnPreviewPressed()
    {
        TogglePreviewWindow();
    }

    /// <summary>
    /// Shows the premium wheel in the center beside the preview window and moves it back to the
    /// right when the window closes. PreviewButton is hidden after switching to premium.
    /// </summary>
    private void TogglePreviewWindow()
    {
        if (_isLocked)
        {
            return;
        }

        _isPreviewWindowActive = !_isPreviewWindowActive;
        PreviewWindow.SetActive(_isPreviewWindowActive);
        if (_isPreviewWindowActive)
        {
            PremiumSpinnerContainer.position = CenterTransform.position;
        }
        else
        {
            PremiumSpinnerContainer.position = RightTransform.position;
        }
    }

    /// <summary>
    /// Passed as the callback of the reward modal. A level that has never been played opens the
    /// name-entry modal. Otherwise the score-puzzle level is completed.
    /// </summary>
    private void OnPopupExit()
    {
        string levelId = "Level_Event_ScorePuzzle_1";

        if (LevelDataManager.LevelData[levelId].TimesPlayed == 0)
        {
            Singleton<InLevel_UIEventHandler>.Instance.ShowCompetitionSetNameModal();
        }
        else
        {
            Singleton<BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGScorePuzzleLevelController>.Instance.CompleteLevel();
        }
    }

    /// <summary>
    /// Saves the reward id for later, reports which wheel paid out, hides both spinners and shows a
    /// one-button modal with a count of 1 and the reward's name.
    /// </summary>
    private void AwardReward(string rewardId)
    {
        SaveLoad.AddItemToSavedBringHomeRewards(rewardId);
        MatchObjectDefinition definition = MatchObjectDefinition.Definitions[rewardId];

        string wheelType = _isPremiumWheel ? "premium" : "standard";
        GGAnalyticsHelper.SendEventRewardEvent(Singleton<BrataRen.MergeDragons.GGEventManager>.Instance.GetCompetitionDefinition().GetEventName(), wheelType, definition);

        PremiumSpinnerContainer.gameObject.SetActive(false);
        StandardSpinnerContainer.gameObject.SetActive(false);
        GuiManager.ShowModal_1Button(I2.Loc.ScriptLocalization.Script.YouWon, string.Format(I2.Loc.ScriptLocalization.Script.Event_Reward_Description, 1, definition.Name), I2.Loc.ScriptLocalization.Script.Button_Okay, true, rewardId, true, OnPopupExit);
    }
}
