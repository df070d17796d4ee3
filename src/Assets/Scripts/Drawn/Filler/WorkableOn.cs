/*
 * Tracks the work done toward a total and shows a progress bar on the owning DrawnObject while
 * work keeps arriving. AddWorkProgress attaches the bar and resets an idle counter. Update
 * detaches the bar after a few frames without progress.
 */
using UnityEngine;

public class WorkableOn : MonoBehaviour 
{
	public float					WorkProgress = 0;
	public float					TotalWorkNeededToFinish = 1;
	public DrawnObject				m_owner;
	private Component_ProgressMeter	m_progressMeter = null;
	private int						m_updatesSinceLastProgress = 0;
	
	
	public float PercentDone
	{
		// Example: 0.5 progress out of 2 gives 0.25.
		get {return WorkProgress/TotalWorkNeededToFinish; }
	}
	public bool Done
	{
		get {return WorkProgress >= TotalWorkNeededToFinish; }
	}
	
	
	public void Init(float workNeededToFinish)
	{
		TotalWorkNeededToFinish = workNeededToFinish;
		// Init must run before AddWorkProgress, which uses m_owner to attach the bar.
		m_owner = GetComponent<DrawnObject>();
	}
	
	void Update()
	{
		m_updatesSinceLastProgress ++;
		// The bar is detached on the third Update after the last progress.
		if ( m_progressMeter != null && m_updatesSinceLastProgress > 2 )
		{
			m_progressMeter.DetachProgressBar();
			m_progressMeter = null;
		}
	}
	
	
	public void AddWorkProgress(float progress)
	{
		WorkProgress += progress;
		// Finishing returns before the counter reset, so a showing bar is detached a few frames
		// later.
		if ( Done )
			return;
			
		m_updatesSinceLastProgress = 0;
		
		// Show our progress meter.
		if ( m_progressMeter == null )
		{
			m_progressMeter = m_owner.AttachProgressBar
				(
						"NGUI_InWorld_ProgressMeter_Build", 
						Callback_UpdateProgressMeter
				);
		}
	}
	
	public void Callback_UpdateProgressMeter(UIProgressBar uiProgressBar, UILabel optionalUILabel)
	{
		uiProgressBar.value = PercentDone;
	}
}
