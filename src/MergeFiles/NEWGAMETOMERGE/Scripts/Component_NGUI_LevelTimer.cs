/*
 * Draws a level countdown as a coloured slider and a text label. Below a quarter of the time left
 * it shakes the clock and enables the buy-time popup. The static formatters turn seconds into
 * minutes and seconds for display.
 */
using UnityEngine;
using System;
using BrataRen.MergeDragons;

public class Component_NGUI_LevelTimer : MonoBehaviour
{
    public Transform PlusButtonTransform;
    public Transform ClockTransform;
    public UILabel TimerLabel;
    public UISlider Slider;
    public UISprite sliderFill;

    Vector3 initialClockPosition;
    bool isBuyTimeActive = false;
    private float shakeAmplitude = 15;
    private float shakeFrequency = 60;

    void Start()
    {
        initialClockPosition = ClockTransform.localPosition;
    }

    public void SetTimerValue(float currentTimeInSeconds, float totalTimeInseconds, bool isPaused)
    {
        //Set Slider
        float value = currentTimeInSeconds / totalTimeInseconds;
        // The ratio is clamped to 0–1 for the slider: 10 of 60 seconds gives about 0.17, which
        // falls in the red band.
        value = Mathf.Clamp01(value);
        Slider.value = value;
        // Reset on every update, so a tap opens the buy-time popup only if the last update was in
        // the red band.
        isBuyTimeActive = false;

        //Set Slider Color
        if (value < 0.25f)
        {
            sliderFill.color = Color.red;
            PlusButtonTransform.gameObject.SetActive(true);
            // Offsets the clock from its starting position by a sine of the game time, swinging at
            // most one unit to either side along x.
            ClockTransform.localPosition = initialClockPosition + Mathf.Sin(shakeFrequency * Time.time) * Vector3.right;
            isBuyTimeActive = true;
        }
        else if(value < 0.5f)
        {
            sliderFill.color = Color.yellow;
            PlusButtonTransform.gameObject.SetActive(false);
        }
        else
        {
            sliderFill.color = Color.green;
            PlusButtonTransform.gameObject.SetActive(false);
        }

        //Set Time Text
        if (isPaused)
        {
            TimerLabel.text = I2.Loc.ScriptLocalization.Script.Paused;
        }
        else
        {
            // Negative remaining time is shown as zero seconds.
            TimerLabel.text = FormatTimeSpan(TimeSpan.FromSeconds(Mathf.Max(currentTimeInSeconds, 0.0f)));
        }
    }

    public void OnTimerClicked()
    {
        if (isBuyTimeActive == false)
            return;

        InLevel_UIEventHandler.Instance.ShowBuyTimePopup();
    }

    public static string FormatTimeSpan(float timeInSeconds)
    {
        return FormatTimeSpan(TimeSpan.FromSeconds(timeInSeconds));
    }

    public static string FormatTimeSpan(TimeSpan timeSpan)
    {
        // Only the minutes and seconds parts are shown: 125 seconds gives "2m 5s", and 45 seconds
        // gives "45s".
        if (timeSpan.Minutes > 0)
        {
            return string.Format("{0}m {1}s", timeSpan.Minutes, timeSpan.Seconds);
        }
        else
        {
            return string.Format("{0}s", timeSpan.Seconds);
        }
    }

}
