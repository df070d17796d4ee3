/*
 * Lets the player choose high performance (60 fps) or a battery-saving 30 fps. Flipping the toggle
 * only updates the bar labels as a preview. Okay commits the toggle to the static
 * IsHighPerformance and applies the frame rate, while X resets the toggle to the saved value. The
 * float helpers turn the setting into 1 or 0 for storage and read it back using a 0.5 threshold.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class Modal_Battery : MonoBehaviour
{
	public UILabel Battery_Label;
	public UILabel FPS_Label;
	public Component_NGUI_UITransition m_transitioner;
	public ToggleButton m_performanceToggle;

    /// <summary>Stores the user's preferred performance.</summary>
    public static bool IsHighPerformance = true;

    /// <summary>Used to describe the performance from the user's perspective.</summary>
    public static string FillHigh = "||||||||||||";
	public static string FillLow  = "||||||";

	private void Start()
	{
		m_performanceToggle.Turn(IsHighPerformance);
		SetLabelFills();
	}

    public void Event_PerformanceToggled()
    {
        GGAnalyticsHelper.SendUIEvent("ModalBattery", "Performance");
        SetLabelFills();

		// The sound follows the toggle's new state.
		if (m_performanceToggle.isOn)	{
			Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_OptionToggleOn, 1f);
		}
		else{
			Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_OptionToggleOff, 1f);
		}
    }

    public void Event_OkayPressed()
    {
        GGAnalyticsHelper.SendUIEvent("ModalBattery", "Okay");
        // Only this path writes the toggle into the stored setting.
        IsHighPerformance = m_performanceToggle.isOn;
		SetApplicationFrameRate();
		m_transitioner.Hide();
	}

	public void Event_XPressed()
	{
		GGAnalyticsHelper.SendUIEvent("ModalBattery", "X");
		m_performanceToggle.Turn(IsHighPerformance);
		m_transitioner.Hide();
	}

	public static void SetApplicationFrameRate()
	{
		// The target frame rate is 60 for high performance and 30 otherwise.
		int frameRate = IsHighPerformance ? 60 : 30;
		Debug.Log("Setting Target FPS to: " + frameRate);
		Application.targetFrameRate = frameRate;
	}

	private void SetLabelFills()
	{
		// When on, battery shows the short bar and FPS shows the long one; when off, the two are
		// swapped.
		Battery_Label.text = m_performanceToggle.isOn ? FillLow : FillHigh;
		FPS_Label.text     = m_performanceToggle.isOn ? FillHigh : FillLow;
	}

	public static float GetPerformanceAsFloat()
	{
		if(IsHighPerformance)
		{
			return 1f;
		}
		else
		{
			return 0f;
		}
	}

	public static void InitPerformanceWithFloat(float performance)
	{
		// Inverse of GetPerformanceAsFloat: 0.7 gives high, 0.4 gives low, and a stored 1 or 0
		// round-trips exactly.
		if(performance >= .5f)
		{
			IsHighPerformance = true;
		}
		else
		{
			IsHighPerformance = false;
		}
	}
}
