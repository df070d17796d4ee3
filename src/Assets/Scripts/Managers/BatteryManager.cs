/*
 * Defines seven fixed slider positions, each pairing a target frame rate with two gauge strings
 * made of repeated "I" characters. The static constructor builds the table once and reports an
 * error if its size differs from k_SLIDER_NOTCH_COUNT, and GetNotchForSliderValue maps a slider
 * value back to its notch.
 */
using UnityEngine;
using System.Collections.Generic;



public class BatterySliderNotch
{
	static BatterySliderNotch()
	{
		// Positions step by 1/6 from 0 to 1 while FPS rises from 30 to 60 and the two fill counts
		// trade off; for example, slider 0.5 gives 45 FPS with 11 bars each.
		Notches = new List<BatterySliderNotch>
		{
			new BatterySliderNotch (0f,    30, 17, 5),
			new BatterySliderNotch (k_SLIDER_STEP,   35, 15, 7),
			new BatterySliderNotch ((k_SLIDER_STEP * 2), 40, 13, 9),
			new BatterySliderNotch ((k_SLIDER_STEP * 3), 45, 11, 11),
			new BatterySliderNotch ((k_SLIDER_STEP * 4), 50,  9, 13),
			new BatterySliderNotch ((k_SLIDER_STEP * 5), 55,  7, 15),
			new BatterySliderNotch (1f,  60,  5, 17)
		};
		
		if(Notches.Count != k_SLIDER_NOTCH_COUNT) {
			GuiManager.ErrorMessage("Battery Slider Notch Count does not equal the size of the Notch list: " + k_SLIDER_NOTCH_COUNT + " vs. " + Notches.Count);
		}
	}
	
	public BatterySliderNotch(float approximateSliderValue, int targetFPS, int batteryFillCount, int fpsFillCount)
	{
		ApproximateSliderValue = approximateSliderValue;
		FPS_Target = targetFPS;
		BatteryLabelFill = GetLabelFillString(batteryFillCount);
		FPSLabelFill = GetLabelFillString(fpsFillCount);
	}
	
	private string GetLabelFillString(int fillCount)
	{
		string label = string.Empty;
		for(int i = 0; i < fillCount; ++i) {
			label += "I";
		}
		return label;
	}
	
	/// <summary>
	/// Needs a value within 0.0001 of a notch; any other value, such as 0.25, is reported and falls
	/// back to the last notch, at 60 FPS.
	/// </summary>
	public static BatterySliderNotch GetNotchForSliderValue(float sliderValue)
	{
		foreach(BatterySliderNotch notch in Notches) {
			if(Mathf.Abs(sliderValue - notch.ApproximateSliderValue) < k_TOLERANCE) {
				return notch;
			}
		}
		
		GuiManager.ErrorMessage("Could not find a matching BatterySliderNotch for slider value: " + sliderValue);
		return Notches[Notches.Count - 1];
	}
	
	public const float k_TOLERANCE = 0.0001f;
	public const int k_SLIDER_NOTCH_COUNT = 7;
	public const float k_SLIDER_STEP = 1f / (float)(k_SLIDER_NOTCH_COUNT - 1);
	
	public float ApproximateSliderValue;
	public int FPS_Target;
	public string BatteryLabelFill;
	public string FPSLabelFill;
	
	
	public static List<BatterySliderNotch> Notches;

}
