using UnityEngine;

/// <summary>
/// A build site bought from the build menu: dragons work on it for the item's build time, and when the time is
/// worked off, the site turns into the item it was bought for.
/// </summary>
public class Component_Constructible : MonoBehaviour
{
	public string					m_targetPrefabName = string.Empty;
	public int						m_speedUpCost;
	private Timer					m_timeLeft = new Timer();
	private bool					m_done = false;
	private DrawnObject				m_owner;
	private Component_ProgressMeter	m_progressMeter = null;
	
	
	public bool Done
	{
		get { return m_done; }
	}
	
	
	void Awake()
	{
		m_owner = GetComponent<DrawnObject>();
	}
	
	public void Init(BuildMenu_ItemDefinition itemDefinition)
	{
		m_targetPrefabName = itemDefinition.Prefab.name;
		m_timeLeft = new Timer(Timer.GetSeconds(itemDefinition.BuildTime_Hours, itemDefinition.BuildTime_Mins, itemDefinition.BuildTime_Seconds));
		m_speedUpCost = itemDefinition.SpeedUpCost;
	}
	
	/// <summary>
	/// Works off the given seconds of build time; the site turns into its item once none is left.
	/// </summary>
	public void AddProgress(float seconds)
	{
		if ( m_done )
			return;
		
		m_timeLeft.Update(seconds, true);
		
		if ( m_timeLeft.Done )
		{
			FinishConstruction();
			return;
		}
		
		if ( m_progressMeter == null )
		{
			m_progressMeter = m_owner.AttachProgressBar("NGUI_InWorld_ProgressMeter_Build", Callback_UpdateProgressMeter, false);
		}
	}
	
	public void Callback_UpdateProgressMeter(UIProgressBar uiProgressBar, UILabel optionalUILabel)
	{
		uiProgressBar.value = m_timeLeft.PercentElapsed;
	}
	
	private void FinishConstruction()
	{
		m_done = true;
		
		if ( m_progressMeter != null )
		{
			m_progressMeter.DetachProgressBar();
			m_progressMeter = null;
		}
		
		m_owner.DestroyAndReplaceWith(MatchObjectDefinition.Definitions[m_targetPrefabName], true);
	}
	
	public SaveData_Constructible GetSaveDataObject()
	{
		return new SaveData_Constructible()
		{
			m_targetPrefabName = m_targetPrefabName,
			m_timeLeft = m_timeLeft.GetSaveDataObject(),
			m_speedUpCost = m_speedUpCost
		};
	}
	
	public void InitFromSaveData(SaveData_Constructible data)
	{
		m_targetPrefabName = data.m_targetPrefabName;
		m_timeLeft = new Timer(data.m_timeLeft);
		m_speedUpCost = data.m_speedUpCost;
	}
}
