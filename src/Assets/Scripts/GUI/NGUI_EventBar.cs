/*
 * Renders the event progress bar: a row of tier indicators whose last one is a star, a slider and
 * count label for the current tier, an optional currency icon and the next reward's icon.
 * AnimateIncrease tweens a fractional level (tier level plus progress within the tier) from the
 * old value to the new one. Each time the value crosses a whole level, it fills indicators and
 * pauses the tween while a reward modal is open, resuming it on dismissal. It then moves on to the
 * next tier's reward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using BrataRen.MergeDragons;


public class Component_NGUI_EventBar : Singleton<Component_NGUI_EventBar>
{
    public UILabel progressLabel;
    public UISlider uiSlider;
    public UISprite[] progressIndicators;
    public UISprite resourceIcon;
    public Component_NGUI_DrawnObjectIcon nextReward;

    public string indicator_circle_unfilled_name;
    public string indicator_circle_filled_name;
    public string indicator_star_unfilled_name;
    public string indicator_star_filled_name;

    private int fullWidth;
    /// <summary>
    /// Id of the running progress tween, used by the reward modal to pause and resume it.
    /// </summary>
    private int tweenId;


    void Awake()
    {
        resourceIcon.gameObject.SetActive(false);
        nextReward.gameObject.SetActive(false);
    }
    
    public void SetEventCurrencyIcon(string resourceIconId)
	{
        // A null or empty id hides the icon instead of setting its sprite.
        resourceIcon.gameObject.SetActive(!string.IsNullOrEmpty(resourceIconId));
        if (resourceIcon.gameObject.activeSelf)
        {
            resourceIcon.spriteName = resourceIconId;
        }
	}

	public void SetReward(string nextRewardId)
	{
        nextReward.gameObject.SetActive(!string.IsNullOrEmpty(nextRewardId));
        if (nextReward.gameObject.activeSelf)
        {
			DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(nextRewardId), nextReward, false);
		}
	}
	
    /// <summary>
    /// Indicators below val show filled: with four indicators and val 2, the first two are filled
    /// circles and the last is an unfilled star.
    /// </summary>
    public void SetOverallRewardProgress(int val)
	{	
		for(int i = 0; i < progressIndicators.Length; i++)
		{
			progressIndicators[i].spriteName = GetSpriteName(i, val);
		}
	}
	
	public void SetCurrentRewardProgress(int val, int outOf)
	{
		SetBarFraction((float) val / (float) outOf);

		progressLabel.text = string.Format("{0}/{1}", val, outOf);
	}

	private void SetBarFraction(float fraction)
	{
		uiSlider.value = Mathf.Clamp01(fraction);
	}
    
	public void AnimateIncrease(int oldProgressInTier, int newProgressInTier, List<GGEventRewardTier> tiersComplete)
	{
        // Fractional level from the first tier: level 3 with 20 of 50 points gives 3.4. endLevel
        // is built the same way from the last tier in the list.
        var startLevel = (float)tiersComplete[0].level + (oldProgressInTier / (float)tiersComplete[0].pointsInTier);
        var endLevel = (float)tiersComplete[tiersComplete.Count - 1].level + (newProgressInTier / (float)tiersComplete[tiersComplete.Count - 1].pointsInTier);
		
		// .3 seconds per 1 full bar change
		float duration = 0.3f + (Mathf.Floor(endLevel - startLevel) * 0.3f);

        LTDescr tweenDescription = LeanTween.value(startLevel, endLevel, duration);
        tweenId = tweenDescription.id;

        int level = (int)startLevel;

        GGEventRewardTier rewardTier;

        tweenDescription.setOnUpdate((float value) =>
		{	
			int newLevel = (int)value;

            // The tier is looked up by how many levels have been crossed since the start, so index
            // 0 is the tier the animation began in.
            rewardTier = tiersComplete[level - (int)startLevel];
            
			if(newLevel > level)
			{
				level = newLevel;

				SetOverallRewardProgress(newLevel);

                // Show the reward received popup
                ShowRewardReceived(rewardTier.rewardId);
				
				// Update the next reward
				int rewardIndex = level - (int)startLevel;
                // Check if all the tiers are completed
                if (rewardIndex < tiersComplete.Count)
                {
                    rewardTier = tiersComplete[rewardIndex];
                    SetReward(rewardTier.rewardId);
                }
			}
			
			// Only the fractional part drives the bar: 4.6 with a 50 point tier shows 30/50 and a
			// 0.6 fill.
			float normalizedValue = value % 1;
			int currentValue = Mathf.RoundToInt(normalizedValue * rewardTier.pointsInTier);
			
            SetCurrentRewardProgress(currentValue, rewardTier.pointsInTier);
            SetBarFraction(normalizedValue);
		});
	}

    private void ShowRewardReceived(string rewardId)
    {
        // Pause the bar progress tween
        LeanTween.pause(tweenId);
        
        var rewardDef = MatchObjectDefinition.Definitions[rewardId];

        GuiManager.ShowModal_1Button(
            ScriptLocalization.Script.Event_Reward_Title,
            string.Format(ScriptLocalization.Script.Event_Reward_Description, 1, rewardDef.Name),
            ScriptLocalization.Script.Button_Okay,
            true,
            rewardId, true,
            () => {
                // Resume the bar progress tween
                LeanTween.resume(tweenId);
            });
    }
    
    private string GetSpriteName(int index, int progress)
    {
        return index < progress ? GetFilledSprite(index) : GetUnfilledSprite(index);
    }
    
    private string GetUnfilledSprite(int index)
	{
		return IsStar(index) ? indicator_star_unfilled_name : indicator_circle_unfilled_name;
	}
	
	private string GetFilledSprite(int index)
	{
		return IsStar(index) ? indicator_star_filled_name : indicator_circle_filled_name;
	}
	
	private bool IsStar(int index)
    {
        return index == progressIndicators.Length - 1;
    }
}
