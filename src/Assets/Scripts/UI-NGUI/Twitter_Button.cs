/*
 * Button that, when pressed, sends an analytics event and asks in a two-button dialog whether to
 * open a Twitter hashtag search. The container is hidden as soon as the script starts.
 */
using UnityEngine;
using I2.Loc;

public class Twitter_Button : Singleton<Twitter_Button>
{
	private const string 	k_HASHTAG = "#mergedragons";
	private const string 	k_TWITTER = "Twitter";
	public GameObject	 	ButtonContainerObj;
	
	void Start () 
	{
		// Update visibility.
		ButtonContainerObj.SetActive(false);
	}

	public void Event_Pressed()
	{
		BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent( "HUD", k_TWITTER );	
		
		GuiManager.ShowModal_2Button
			(
				k_TWITTER, 
				ScriptLocalization.Script.Twitter_Dialog_Body, 
				ScriptLocalization.Script.Twitter_Dialog_Button,
				true, 
				Twitter_Confirmed
			);
	}
	
	private void Twitter_Confirmed()
	{
		// Opens the search in the system browser or app.
		Application.OpenURL("https://twitter.com/search?src=typd&q=%23mergedragons");
	}
}
