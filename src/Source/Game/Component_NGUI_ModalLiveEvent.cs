/*
 * Base live-event progress modal: it lays out a segmented progress bar, places one reward disc per
 * reward along it, and shows the selected reward's name, description and icon. Init must run
 * before SetProgress and Show, because the dividers are built first and the discs are positioned
 * from the dividers' world positions. SetProgress stores the current tier and its completion flag,
 * sizes the fill bar and refreshes the discs; Show repeats that refresh from the stored state and
 * records whether the affirmative button enters a level or only closes. Subclasses reuse the
 * protected init steps with dividers hidden or click callbacks turned off.
 */
#region

using System;
using System.Linq;
using BrataRen.MergeDragons;
using UnityEngine;

#endregion

public class Component_NGUI_ModalLiveEvent : MonoBehaviour
{
    /// <summary>
    /// Description colour for dragons, eggs and storage items; other rewards use their rarity
    /// colours.
    /// </summary>
    public static Color Color_Default = new Color(0.121f, 0.215f, 0.457f, 1.0f);

    public UILabel titleLabel;

    public UILabel buttonLabel;

    public UILabel timeLeftLabel;

    public UILabel progressLabel;

    public UILabel currentRewardNameLabel;

    public UILabel currentRewardDescLabel;

    public Component_NGUI_DrawnObjectIcon currentRewardImage;

    public UISprite resourceIcon;

    public UIWidget rewardsContainer;

    public UIWidget progressContainer;

    public UISprite progressFillImage;

    public UIWidget rewardDiscPrefab;

    public UIWidget arrowWidget;

    public GameObject progressDividerPrefab;

    public Component_NGUI_UITransition transitioner;

    public int rewarDiscSeparationWidth;

    /// <summary>
    /// One disc per reward ID, indexed by tier; filled by InitRewards.
    /// </summary>
    protected Component_NGUI_LiveEvent_RewardDisc[] rewardDiscs;

    /// <summary>
    /// Filled only when InitRewards is asked for slot components; otherwise it is not assigned.
    /// </summary>
    protected Component_NGUI_LiveEvent_RewardDisc_Slot[] rewardSlots;

    private GameObject[] progressDividers;

    protected string[] rewardIds;

    /// <summary>
    /// Per-tier values kept by InitProgressDividers; they are summed into resourceTotalRequired and
    /// partly summed by GetTotalResourceUntilTier.
    /// </summary>
    private int[] tierSegments;

    /// <summary>
    /// Usable bar width: the progress container width minus 26, computed in Awake and again in each
    /// init.
    /// </summary>
    protected int progressFullWidth;

    private int resourceTotalRequired;

    /// <summary>
    /// Bar width divided by the tier count, so each tier takes an equal share whatever its resource
    /// amount.
    /// </summary>
    protected float dividerDistance;

    private int currentTier;

    private bool isCurrentTierCompleted;

    /// <summary>
    /// True for an entry popup, where the affirmative button runs enterLevelCallback instead of
    /// closing.
    /// </summary>
    private bool isEntryPopup;

    private Action cancelCallback;

    private Action enterLevelCallback;

    private void Awake()
    {
        progressFullWidth = progressContainer.width - 26;
    }

    public void Init(string eventName, long finishTime, string resourceId, string[] rewardIds, int[] tierSegments)
    {
        progressFullWidth = progressContainer.width - 26;
        // Dividers must exist before InitRewards, because it reads their positions.
        InitProgressDividers(tierSegments);
        InitRewards(rewardIds);
        // The finish value is turned into a TimeSpan as ticks.
        SetFinishTime(finishTime);

        titleLabel.text = string.Format(I2.Loc.ScriptLocalization.Script.Event_Title, GGEventDefinition.EventName);
        resourceIcon.spriteName = resourceId;
    }

    protected void InitProgressDividers(int[] tierSegments, bool showDividers = true)
    {
        this.tierSegments = tierSegments;

        resourceTotalRequired = tierSegments.Sum();

        // Dividers are placed from the bar's left edge, half the width left of centre. Example: a
        // width of 300 with 3 tiers gives dividerDistance 100 and two dividers at local x -50 and
        // 50.
        Vector2 progressFillContainerXOffset = new Vector2(-progressFullWidth / 2f, 0);
        dividerDistance = (float) progressFullWidth / tierSegments.Length;

        // N tiers need N-1 dividers between them; the last tier ends at the bar's right end.
        progressDividers = new GameObject[tierSegments.Length - 1];

        for (int i = 0; i < tierSegments.Length - 1; i++)
        {
            GameObject divider = (GameObject) Instantiate(progressDividerPrefab);
            divider.transform.SetParent(progressContainer.transform);
            divider.transform.localScale = Vector3.one;
            divider.transform.localPosition = progressFillContainerXOffset + new Vector2((i + 1) * dividerDistance, 0);

            divider.SetActive(showDividers);

            progressDividers[i] = divider;
        }
    }

    protected void InitRewards(string[] rewardIds, bool addCallbacks = true, bool SetSlotDiscs = false)
    {
        this.rewardIds = rewardIds;
        int numRewards = rewardIds.Length;

        if (SetSlotDiscs)
        {
            rewardSlots = new Component_NGUI_LiveEvent_RewardDisc_Slot[numRewards];
        }

        rewardDiscs = new Component_NGUI_LiveEvent_RewardDisc[numRewards];

        // Spacing between neighbouring dividers in world units; this read needs at least two
        // dividers, so three or more tiers.
        float prefabWidth = progressDividers[1].transform.position.x - progressDividers[0].transform.position.x;

        for (int i = 0; i < numRewards; i++)
        {
            // Disc i sits on divider i, and a disc with no divider of its own goes one spacing
            // past the last divider. With 3 tiers, discs 0 and 1 sit on the two dividers and disc
            // 2 sits at the bar's right end.
            float positionX = progressDividers[progressDividers.Length - 1].transform.position.x +
                              prefabWidth;
            if (i < progressDividers.Length)
            {
                positionX = progressDividers[i].transform.position.x;
            }

            GameObject newDisc = (GameObject) Instantiate(rewardDiscPrefab.gameObject);
            newDisc.transform.SetParent(rewardsContainer.transform);
            newDisc.transform.localScale = Vector3.one;
            // World x is taken from the divider, then local y is zeroed so the discs line up in
            // one row inside the rewards container.
            newDisc.transform.position = new Vector2(positionX, 0);
            newDisc.transform.localPosition = new Vector3(newDisc.transform.localPosition.x, 0);

            rewardDiscs[i] = newDisc.GetComponent<Component_NGUI_LiveEvent_RewardDisc>();
            
            if (SetSlotDiscs)
            {
                rewardSlots[i] = newDisc.GetComponent<Component_NGUI_LiveEvent_RewardDisc_Slot>();
            }
            
            if (addCallbacks)
            {
                rewardDiscs[i].clickCallback += OnClickReward;
            }
            

            Debug.Log("Reward Id: " + rewardIds[i]);

            // The disc's tier is the index OnClickReward uses to look up its reward ID.
            rewardDiscs[i].tier = i;

            rewardDiscs[i].ShowUncompleted();
            rewardDiscs[i].RemoveHighlight();
            rewardDiscs[i].SetRewardIcon(rewardIds[i]);
        }
    }

    /// <summary>
    /// Shows the tapped disc's reward in the detail area with a scale punch and moves the arrow
    /// over that disc; progress state is left unchanged.
    /// </summary>
    private void OnClickReward(Component_NGUI_LiveEvent_RewardDisc reward)
    {
        int tier = reward.tier;
        var rewardId = rewardIds[tier];
        var definition = MatchObjectDefinition.Definitions[rewardId];
        SetSelectedRewardText(definition);

        currentRewardImage.enabled = true;

        DrawnObject drawnDefinition = DrawnObject.CreateIcon_ForNGUI(
            PrefabDB.GetPrefab(rewardId), currentRewardImage
            );

        Tween.PunchScale(drawnDefinition, "Punch Event Reward", 1.5f, 0.25f);
        
        arrowWidget.transform.position = new Vector2(rewardDiscs[tier].transform.position.x, arrowWidget.transform.position.y);
    }

    /// <summary>
    /// Dragons show their power, eggs and stone or coin storage show their short description, and
    /// everything else shows its rarity name in rarity colours.
    /// </summary>
    private void SetSelectedRewardText(MatchObjectDefinition definition)
    {
        currentRewardNameLabel.text = definition.InfoPanelHeadlineText;

        if (definition.IsAMonsterDef)
        {
            currentRewardDescLabel.text = I2.Loc.ScriptLocalization.Script.DragonPower + ": " + definition.AsMonsterDef.DragonPower;
            currentRewardDescLabel.color = Color_Default;
            currentRewardDescLabel.effectColor = Color.white;
        }
        else if (definition.IsEgg || definition.HasCategory(CategoryID.StoneStorage) || definition.HasCategory(CategoryID.CoinStorage))
        {
            currentRewardDescLabel.text = definition.DescriptionShort_Base;
            currentRewardDescLabel.color = Color_Default;
            currentRewardDescLabel.effectColor = Color.white;
        }
        else
        {
            currentRewardDescLabel.text = definition.Rarity.Name;
            currentRewardDescLabel.color = definition.Rarity.TextColor;
            currentRewardDescLabel.effectColor = definition.Rarity.TextShadowColor;
        }
    }

    public void SetFinishTime(long finishTime)
    {
        timeLeftLabel.text = GGEventDefinition.FormatTimeSpan(new TimeSpan(finishTime));
    }

    public void SetProgress(int currentTierIndex, int currentResourceAmount, int tierTargetResourceAmount)
    {
        currentTier = currentTierIndex;
        // A tier counts as done only when the amount equals the target exactly.
        isCurrentTierCompleted = currentResourceAmount == tierTargetResourceAmount;

        progressLabel.text = string.Format("{0}/{1}", currentResourceAmount, tierTargetResourceAmount);

        // The fill covers every earlier tier in full plus the fraction of the current one.
        // Example: dividerDistance 100, tier 2 and 5 of 20 give 200 + 25 = 225.
        progressFillImage.width = Mathf.FloorToInt(
            dividerDistance * currentTierIndex
            + (((float)currentResourceAmount) / tierTargetResourceAmount) * dividerDistance
            );

        // Places the fill's centre half its width from the left edge, so the fill grows rightwards
        // from the start of the bar.
        progressFillImage.transform.localPosition =
            new Vector2(-progressFullWidth / 2f + progressFillImage.width / 2f, 0);

        SetActiveReward(currentTier, isCurrentTierCompleted);
    }

    private int GetTotalResourceUntilTier(int tier)
    {
        // Sums the first tier entries; tier 0 gives 0.
        int[] subset = tierSegments.Take(tier).ToArray();
        return subset.Sum();
    }

    private void SetActiveReward(int tier, bool isCurrentTierCompleted)
    {
        // A tier past the last reward, or a reward ID missing from the definitions, leaves the
        // detail area and the discs as they were.
        if (tier >= rewardIds.Length)
        {
            return;
        }

        string monsterId = rewardIds[tier];

        if (MatchObjectDefinition.Definitions.ContainsKey(monsterId) == false)
        {
            return;
        }

        MatchObjectDefinition definition = MatchObjectDefinition.Definitions[monsterId];
        SetSelectedRewardText(definition);

        currentRewardImage.enabled = true;

        DrawnObject drawnDefinition = DrawnObject.CreateIcon_ForNGUI(
            PrefabDB.GetPrefab(monsterId), currentRewardImage
            );

        arrowWidget.transform.position = new Vector2(rewardDiscs[tier].transform.position.x, arrowWidget.transform.position.y);

        // Earlier tiers show as completed; the current tier shows as completed only when its
        // target is met, and it is highlighted only while still open.
        for (int i = 0; i < rewardDiscs.Length; i++)
        {
            if ((i < tier) || ((i == tier) && isCurrentTierCompleted))
            {
                rewardDiscs[i].ShowCompleted();
            }
            else
            {
                rewardDiscs[i].ShowUncompleted();
            }

            if ((i == tier) && (isCurrentTierCompleted == false))
            {
                rewardDiscs[i].Highlight();
            }
            else
            {
                rewardDiscs[i].RemoveHighlight();
            }
        }
    }

    public void Show(bool isEntryPopup, Action enterLevelCallback, Action cancelCallback = null)
    {
        this.isEntryPopup = isEntryPopup;
        this.cancelCallback = cancelCallback;
        this.enterLevelCallback = enterLevelCallback;

        if (isEntryPopup)
        {
            buttonLabel.text = I2.Loc.ScriptLocalization.Script.Level_Play;
        }
        else
        {
            buttonLabel.text = I2.Loc.ScriptLocalization.Script.Button_Okay;
        }

        // Refreshes the detail area from the last SetProgress, replacing any reward the player
        // tapped earlier.
        SetActiveReward(currentTier, isCurrentTierCompleted);
        transitioner.Show();
    }

    public void Hide()
    {
        transitioner.Hide();
    }

    /// <summary>
    /// In entry mode the modal stays open and the callback decides what happens next; otherwise the
    /// button just closes the modal.
    /// </summary>
    public void OnAffirmativeButtonClick()
    {
        if (isEntryPopup == false)
        {
            Hide();
        }
        else if (enterLevelCallback != null)
        {
            enterLevelCallback.Invoke();
        }
    }

    /// <summary>
    /// Both modes hide the modal; only the entry popup then runs the cancel callback, after hiding.
    /// </summary>
    public void OnCancelButtonClick()
    {
        if (isEntryPopup == false)
        {
            Hide();
        }
        else
        {
            Hide();

            if (cancelCallback != null)
            {
                cancelCallback.Invoke();
            }
        }
    }
}
