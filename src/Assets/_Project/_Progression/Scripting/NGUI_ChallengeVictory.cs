/*
 * Victory popup for a finished challenge. Init draws the reward twice with the second copy hidden,
 * then shows its name, its dragon power, the elapsed time clamped at zero and the gem price for
 * doubling. The OK button saves one copy of the reward as a bring-home reward. The double button
 * runs only if the player can afford the gems: it charges them, saves two copies and plays the
 * split animation. Both paths set uiLocked, and both end by telling the current level that the
 * bring-home menu is done after a delay.
 */
using UnityEngine;
using System.Collections;
using BrataRen.MergeDragons;
using System.Collections.Generic;
using System;
using I2.Loc;

public class Component_NGUI_ChallengeVictory : MonoBehaviour
{
	public Component_NGUI_DrawnObjectIcon DrawnObjectIcon;
	public Component_NGUI_DrawnObjectIcon DoubledDrawnObjectIcon;
	
	public UILabel RewardDescription;
	public UILabel RewardSubdescription;
	public UILabel TimeElapsedLabel;
	public UILabel GemCost;
	
	public UIWidget DoubleParticleLocator;
	
	/// <summary>
	/// Set by the first accepted button action and never cleared in this class, so one popup grants
	/// the reward only once.
	/// </summary>
	private bool uiLocked;
	
	public void Init(MatchObjectDefinition objectDefinition)
	{
		DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(objectDefinition.PrefabName), DrawnObjectIcon, false, false, RenderQueueModifierID.FRONT);
		DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(objectDefinition.PrefabName), DoubledDrawnObjectIcon, false, false, RenderQueueModifierID.FRONT);
		DoubledDrawnObjectIcon.gameObject.SetActive(false);

		GemCost.text = Game.Instance.CurrentLevel.Data.GetChallengeV2Data().RewardDupeCostGems.ToString();

		RewardDescription.text = objectDefinition.Name;
		if (objectDefinition.IsAMonsterDef)
		{
			RewardSubdescription.text = objectDefinition.AsMonsterDef.DragonPower.ToString() + " Dragon Power";
			RewardSubdescription.gameObject.SetActive(true);
		}
		else
		{
			RewardSubdescription.gameObject.SetActive(false);
		}
		// A negative total time is clamped to zero before it is formatted.
		TimeElapsedLabel.text = Component_NGUI_LevelTimer.FormatTimeSpan(TimeSpan.FromSeconds(Mathf.Max(GGChallengeLevelController.Instance.TotalTimeTaken, 0.0f)));
	}
	
	public void OnOKClicked()
	{
		if (uiLocked)
		{
			return;
		}
		
		SaveLoad.AddItemToSavedBringHomeRewards(Game.Instance.CurrentLevel.Data.GetChallengeV2Data().Reward.PrefabName);
		uiLocked = true;
		StartCoroutine(ReturnToMapAfterDelay(0.5f));
	}
	
	private IEnumerator ReturnToMapAfterDelay(float delayInSeconds)
	{
		yield return new WaitForSeconds(delayInSeconds);
		Game.Instance.CurrentLevel.BringHomeMenuDone();
	}
	
	private void ShowDoubleDragonEffect()
	{
		DoubledDrawnObjectIcon.gameObject.SetActive(true);
		
		// Each icon slides 170 local units in 0.2 s in opposite directions, so the two end 340
		// units apart and the hidden copy is revealed.
		float iconOffsetAmount = 170.0f;
		LeanTween.moveLocal(DoubledDrawnObjectIcon.gameObject, DoubledDrawnObjectIcon.transform.localPosition + (iconOffsetAmount * Vector3.right), 0.2f)
			.setEase(LeanTweenType.easeInOutQuad);
		LeanTween.moveLocal(DrawnObjectIcon.gameObject, DrawnObjectIcon.transform.localPosition - (iconOffsetAmount * Vector3.right), 0.2f)
			.setEase(LeanTweenType.easeInOutQuad);
		
		StartCoroutine(ReturnToMapAfterDelay(2.5f));
	}
	
	public void OnDoubleRewardsClicked()
	{
		if (uiLocked)
		{
			return;
		}

		var cost = Game.Instance.CurrentLevel.Data.GetChallengeV2Data().RewardDupeCostGems;
		
		// Not affording the cost only shows the premium shortage prompt and leaves uiLocked false,
		// so the player can still press OK or try again.
		if (!Currencies.CanAfford(CurrencyID.Premium, cost))
		{
			Currencies.ShowNotEnoughPremiumCurrency(false);
		}
		else
		{
			Currencies.Charge(CurrencyID.Premium, cost);
			SaveLoad.AddItemToSavedBringHomeRewards(Game.Instance.CurrentLevel.Data.GetChallengeV2Data().Reward.PrefabName);
			SaveLoad.AddItemToSavedBringHomeRewards(Game.Instance.CurrentLevel.Data.GetChallengeV2Data().Reward.PrefabName);
			uiLocked = true;
			ShowDoubleDragonEffect();
			AudioManager.Instance.Play(AudioManager.Instance.SFX_Challenge_DoubleReward, 1.0f);
			Tween.ShakeCamera(2.0f);
			Globals.CreateParticlesOverUI("ParticleRoot_StarSlam", DoubleParticleLocator, DoubleParticleLocator.gameObject);
			GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, EnumEconSpendType.DOUBLE_REWARD, Game.Instance.CurrentLevel.ID, null, -1, cost);
		}

	}
}
