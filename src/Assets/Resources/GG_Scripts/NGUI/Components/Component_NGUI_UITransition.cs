using System;
using BrataRen.MergeDragons;
using UnityEngine;

/// <summary>
/// Fades a UIWidget's alpha through FullyHidden, an optional in-delay, TransitionIn, FullyVisible,
/// an optional out-delay, then TransitionOut. After the fade out the GameObject is deactivated.
/// Setup happens lazily on the first Show or Hide.
/// </summary>
public class Component_NGUI_UITransition : MonoBehaviour 
{
	private UIStateTransitionID m_state = UIStateTransitionID.FullyHidden;

	public float m_transInSeconds    = 0.05f;
	public float m_transOutSeconds   = 0.05f;

	public float m_delayTransInBySeconds = 0;
	public float m_delayTransOutBySeconds = 0;

	public bool m_triggerTransOutAfterTransIn = false;
	public YesNoUnsetID PlayPageSounds = YesNoUnsetID.Unset;

	// Is it showing because either transitioning in or fully visible
	public bool IsShowing { get { return m_state == UIStateTransitionID.TransitionIn || m_state == UIStateTransitionID.FullyVisible; } }

	/// <summary>
	/// With the defaults this is 0.05 + 0 + 0.05 + 0 = 0.1 seconds.
	/// </summary>
	public float TotalTransTime { get { return m_transInSeconds + m_delayTransInBySeconds + m_transOutSeconds + m_delayTransOutBySeconds; } }

	public float TotalTransInTime { get { return m_transInSeconds + m_delayTransInBySeconds; } }

    public float TotalTransOutTime { get { return m_transOutSeconds + m_delayTransOutBySeconds; } }

	private UIWidget UI_Container;
	private bool m_initialized = false;

	private Timer m_delayBeforeTransitionIn = null;
	private Timer m_delayBeforeTransitionOut = null;	
	
	private Timer m_transitionInTime;
	private Timer m_transitionOutTime;

	private bool UseDelay_TransitionIn { get { return m_delayBeforeTransitionIn != null; } }
	private bool UseDelay_TransitionOut { get { return m_delayBeforeTransitionOut != null; } }

	
	/// <summary>
	/// Durations are read once here, so later edits to the public time fields do not affect
	/// existing timers. Alpha starts at 0.
	/// </summary>
	private void Init()
	{
		UI_Container = GetComponent<UIWidget>();

		if (UI_Container == null)
		{
			GuiManager.ErrorMessage("Component_NGUI_Transition could not find a UI Widget on the object that it's attached to: " + gameObject);
			Destroy(this);
			return;
		}

		UI_Container.alpha = 0;
		m_initialized = true;

		m_transitionInTime = new Timer(m_transInSeconds);
		m_transitionOutTime = new Timer(m_transOutSeconds);

		// A delay timer exists only for a delay above zero; the UseDelay properties test for that.
		if (m_delayTransInBySeconds > 0)
		{
			m_delayBeforeTransitionIn = new Timer(m_delayTransInBySeconds);
		}

		if (m_delayTransOutBySeconds > 0)
		{
			m_delayBeforeTransitionOut = new Timer(m_delayTransOutBySeconds);
		}	
	}

	void Update()
	{
		//Transitioning in
		if (m_state == UIStateTransitionID.DelayBeforeTransitionIn)
		{
			m_delayBeforeTransitionIn.Update(UnityEngine.Time.deltaTime);

			if(m_delayBeforeTransitionIn.Done)
			{
				m_state = UIStateTransitionID.TransitionIn;
				m_transitionInTime.Reset();
			}
		}		
		else if (m_state == UIStateTransitionID.TransitionIn)
		{
			m_transitionInTime.Update(UnityEngine.Time.deltaTime);
			
			if (m_transitionInTime.Done)
			{
				UI_Container.alpha = 1;
				m_state = UIStateTransitionID.FullyVisible;
			}
			else
			{
				UI_Container.alpha = m_transitionInTime.PercentElapsed;
			}
		}
		//State is fully visible
		else if (m_state == UIStateTransitionID.FullyVisible)
		{
			// With auto-out set, a fully visible element starts hiding on the very next frame.
			if (m_triggerTransOutAfterTransIn)
			{
				Hide();
			}
		}

		//Transitioning out
		else if (m_state == UIStateTransitionID.DelayBeforeTransitionOut)
		{
			m_delayBeforeTransitionOut.Update(UnityEngine.Time.deltaTime);

			if (m_delayBeforeTransitionOut.Done)
			{
				m_state = UIStateTransitionID.TransitionOut;
				m_transitionOutTime.Reset();
			}
		}
		else if (m_state == UIStateTransitionID.TransitionOut)
		{
			m_transitionOutTime.Update(UnityEngine.Time.deltaTime);

			if (m_transitionOutTime.Done)
			{
				UI_Container.alpha = 0;
				m_state = UIStateTransitionID.FullyHidden;
				// UI_Container sits on this same GameObject, so this also stops Update until Show
				// reactivates it.
				UI_Container.gameObject.SetActive(false);
			}
			else
			{
				UI_Container.alpha = m_transitionOutTime.PercentLeft;
			}
		}	
	}

    public void Show()
    {
        // Unset counts as yes; only an explicit No silences the open sound.
        Show(PlayPageSounds == YesNoUnsetID.No ? false : true);
    }

	//Call this method and get this element to show itself regardless it's current state
	//This means if it's transitioning out then it will transition back in
	public void Show(bool playOpenPageSound)
	{
		if (!m_initialized)
		{
			Init();
		}

		if (!UI_Container.gameObject.activeSelf)
		{
			UI_Container.gameObject.SetActive(true);
		}

		//State cases
		if (m_state == UIStateTransitionID.DelayBeforeTransitionOut)
		{
			m_state = UIStateTransitionID.FullyVisible;
		}		
		else if (m_state == UIStateTransitionID.TransitionOut)
		{
			m_state = UIStateTransitionID.TransitionIn;
			// Reverses a fade-out mid-way without passing through FullyHidden. The in timer starts
			// from the out timer's elapsed fraction.
			m_transitionInTime.ResetToPercent(m_transitionOutTime.PercentElapsed);
		}
		else if (m_state == UIStateTransitionID.FullyHidden)
		{
			if (UseDelay_TransitionIn)
			{
				m_state = UIStateTransitionID.DelayBeforeTransitionIn;
				m_delayBeforeTransitionIn.Reset();
			}
			else
			{
				m_state = UIStateTransitionID.TransitionIn;
				m_transitionInTime.Reset();
			}

			//Play menu open sound came from the actual menu source.
			if (playOpenPageSound)
			{
				// The sound plays only when starting from FullyHidden, so repeated Show calls
				// while visible or fading stay silent.
				Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Bundle_PageFlipSound, BundlePlayTypeID.Random);
			}
			
		}
	}

    /// <summary>
    /// Hide with play sounds status depending on what component wants. The sound is played unless told not to in the inspector.
    /// </summary>
    public void Hide()
    {
        HideWithParams(PlayPageSounds == YesNoUnsetID.No ? false : true);
    }

	public void HideImmediate()
	{
		// Unlike Hide, Unset means no sound here; only an explicit Yes plays it.
		bool playSFX = (PlayPageSounds == YesNoUnsetID.Yes);
		HideWithParamsEx(playSFX, true);
	}

    /// <summary>
    /// Hide with more options
    /// </summary>
    /// <param name="playCloseSound">If set to <c>true</c> play chime that means menu closed.</param>
    /// <remarks><seealso cref="Hide()"/></remarks>
	public void HideWithParams(bool playCloseSound)
	{
		HideWithParamsEx(playCloseSound, false);
	}

	/// <summary>
	/// Hide and HideWithParams pass false, so a pending out-delay keeps running. HideImmediate and
	/// the default jump straight to the fade.
	/// </summary>
	public void HideWithParamsEx(bool playCloseSound, bool skipAutoTransDelay = true)
	{
		if (!m_initialized)
		{
			Init();
		}

		//State cases		
		if (m_state == UIStateTransitionID.DelayBeforeTransitionIn)
		{
			// A pending show is cancelled at alpha 0, but the GameObject is left active.
			m_state = UIStateTransitionID.FullyHidden;
		}
		else if (m_state == UIStateTransitionID.TransitionIn)
		{
			m_state = UIStateTransitionID.TransitionOut;
			m_transitionOutTime.ResetToPercent(m_transitionInTime.PercentElapsed);
		}
		else if (m_state == UIStateTransitionID.FullyVisible)
		{
			if (UseDelay_TransitionOut)
			{
				m_state = UIStateTransitionID.DelayBeforeTransitionOut;
				m_delayBeforeTransitionOut.Reset();
			}
			else
			{
				m_state = UIStateTransitionID.TransitionOut;
				m_transitionOutTime.Reset();
			}

			//Play menu close sound
			//But skip them being played when: possible to trigger out directly after transition in (only playCloseSound == true is allowed)
			if (!playCloseSound || !m_triggerTransOutAfterTransIn)
			{
				Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Bundle_PageFlipSound[2]);
			}
		}
		else if (m_state == UIStateTransitionID.DelayBeforeTransitionOut)
		{
			//In the case of sequence conductor request to cancel, skip this delay
			if (skipAutoTransDelay)
			{
				m_delayBeforeTransitionOut.Reset();
				m_state = UIStateTransitionID.TransitionOut;
			}
		}
	}
}
