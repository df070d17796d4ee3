/*
 * Scroll-lock toggle on the HUD. SetScrollLockState switches each paired locked/unlocked visual
 * and writes the choice to Game.Instance.ScrollLock_SavedState. That saved value is what the
 * button reads on its next press and when a level loads.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class Component_NGUI_Button_ScrollLock : MonoBehaviour 
{
	public GameObject Obj_LockBright;
	public GameObject Obj_LockDark;
	public GameObject Obj_ArrowsLight;
	public GameObject Obj_ArrowsDark;
	public GameObject Obj_BorderLocked;
	public GameObject Obj_BorderUnlocked;
	public GameObject Obj_LabelLocked;
	public GameObject Obj_LabelUnlocked;

	/// <summary>
	/// Restores the saved state when a level loads. In score-puzzle event areas the state and its
	/// punch animation are still applied, but the button is then hidden.
	/// </summary>
	internal void Init_LevelLoaded()
	{
		SetScrollLockState(Game.Instance.ScrollLock_SavedState);
		if (Game.InAnEventArea_Type2_ScorePuzzle)
		{
			this.gameObject.SetActive(false);
		}
	}
	
	public void SetScrollLockState(bool setScrollLockActive) 
	{
		if (setScrollLockActive)
		{
			ActivateScrollLock();
		}
		else 
		{
			DeactivateScrollLock();
		}
	}
	
	public void Event_ButtonPressed()
	{
		GGAnalyticsHelper.SendUIEvent("HUD", "ScrollLockButton");
		
		// Flips the saved value. SetScrollLockState also stores the new value, so the branch below
		// sees the new state.
		SetScrollLockState(!Game.Instance.ScrollLock_SavedState);
		
		TomeTip.ShowGameTip(GameTipTypeID.Tip_ScreenDragLock);
		
		BouncingArrow.Disable(HelpArrowTypeID.ScrollLock);
		
		// The state is already flipped at this point: true (lock now on) plays
		// SFX_OptionToggleOff, and false plays SFX_OptionToggleOn.
		if(Game.Instance.ScrollLock_SavedState)
		{
			AudioManager.Instance.Play(AudioManager.Instance.SFX_OptionToggleOff, 1.0f);
		}
		else
		{
			AudioManager.Instance.Play(AudioManager.Instance.SFX_OptionToggleOn, 1.0f);
		}
	}
	
	private void ActivateScrollLock()
	{
		Obj_ArrowsDark.SetActive(true);
		Obj_ArrowsLight.SetActive(false);
		Obj_LockBright.SetActive(true);
		Obj_LockDark.SetActive(false);
		
		Obj_BorderLocked.SetActive(true);
		Obj_BorderUnlocked.SetActive(false);
		Obj_LabelLocked.SetActive(true);
		Obj_LabelUnlocked.SetActive(false);		
		
		// This write is what keeps the toggle and the level-load restore in step with the visuals.
		Game.Instance.ScrollLock_SavedState = true;
		
		Tween.PunchScale(Obj_LabelLocked, "ScrollLock_Active", 0.65f);
	}
	
	private void DeactivateScrollLock()
	{
		Obj_ArrowsDark.SetActive(false);
		Obj_ArrowsLight.SetActive(true);
		Obj_LockBright.SetActive(false);
		Obj_LockDark.SetActive(true);
		
		Obj_BorderLocked.SetActive(false);
		Obj_BorderUnlocked.SetActive(true);
		Obj_LabelLocked.SetActive(false);
		Obj_LabelUnlocked.SetActive(true);		
		
		Game.Instance.ScrollLock_SavedState = false;
		
		Tween.PunchScale(Obj_LabelUnlocked, "ScrollLock_DeActive", 0.65f);
	}

}
