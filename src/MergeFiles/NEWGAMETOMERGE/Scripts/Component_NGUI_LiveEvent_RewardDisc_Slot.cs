/*
 * A reward disc whose face is a slot-machine wheel made from two textures. The wheel starts on a
 * resting frame, and SpinTheWheel tweens the texture offset, shows the blurred texture while
 * moving fast, and lights the frame glow when the wheel lands on zero.
 */
using UnityEngine;

public class Component_NGUI_LiveEvent_RewardDisc_Slot : Component_NGUI_LiveEvent_RewardDisc
{
    public GameObject FrameGlow;
    public UITexture BlurredNumbers;
    public UITexture UnblurredImage;

    private void Start()
    {
        FrameGlow.gameObject.SetActive(false);
        SetWheel(0.5f);

        UnblurredImage.gameObject.SetActive(true);
        BlurredNumbers.gameObject.SetActive(false);

    }

    void SetWheel(float value)
    {
        // Each texture shows half its height at the given vertical offset, so steps of 0.5 move
        // the wheel by one face.
        UnblurredImage.uvRect = new Rect(0, value, 1, 0.5f);
        BlurredNumbers.uvRect = new Rect(0, value, 1, 0.5f);
    }

    public void SpinTheWheel(int targetNumber, System.Action onSpinComplete = null, int slotIndex = 0)
    {
        FrameGlow.gameObject.SetActive(false);
        // Any non-zero target lands on 5.5, so every non-zero number shows the same face.
        float target_y = targetNumber == 0 ? 5 : 5.5f; //Multiples of 0.5. 5 is the first 0, 5.5 first blurred empty
        // Duration grows with the slot index for a staggered stop: slot 0 spins 1.2–1.3 s and slot
        // 2 spins 1.6–1.7 s.
        LeanTween.value(gameObject, 0, 1, 1.2f + slotIndex * 0.2f + Random.Range(0.0f, 0.1f)).
            setOnUpdate((float value) =>
            {
                SetWheel(value * target_y);

                // The blurred texture is shown for tween values below 0.8; with easeOutBack the
                // value overshoots past 1 and settles back, and the sharp texture stays visible
                // during that overshoot.
                if (value < 0.8f)
                {
                    UnblurredImage.gameObject.SetActive(false);
                    BlurredNumbers.gameObject.SetActive(true);
                }
                else
                {
                    UnblurredImage.gameObject.SetActive(true);
                    BlurredNumbers.gameObject.SetActive(false);
                }
            }).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
            {
                // The glow shows only for a zero result; the completion callback runs after it, if
                // one was given.
                FrameGlow.gameObject.SetActive(targetNumber == 0);
                if (onSpinComplete != null)
                {
                    onSpinComplete();
                }
            });
    }
}
