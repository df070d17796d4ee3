/*
 * Shows a goal progress popup through its transition, with the given count text and either the
 * complete or the in-progress label; it shows nothing once the level is complete.
 */
using UnityEngine;

public class Component_NGUI_GoalProgressPopup : MonoBehaviour
{
	public UILabel m_progressText;
	public UILabel m_completeText;
	public UILabel m_labelCount;
	
	private Component_NGUI_UITransition m_transitioner;
	
	// Use this for initialization
	void Start ()
	{
		// The transition is fetched in Start, so Show must not be called before Start has run.
		m_transitioner = GetComponent<Component_NGUI_UITransition>();
	}
	
	public void Show(string countText, bool isComplete)
	{	
		if(Game.Instance.CurrentLevel.State == LevelStateID.Complete)
		{
			return;	
		}
		if(isComplete)
		{
			m_completeText.gameObject.SetActive(true);
			m_progressText.gameObject.SetActive(false);
		}
		else
		{
			m_progressText.gameObject.SetActive(true);	
			m_completeText.gameObject.SetActive(false);	
		}
		
		m_labelCount.text = countText + " ";
		
		m_transitioner.Show();
	}
}
