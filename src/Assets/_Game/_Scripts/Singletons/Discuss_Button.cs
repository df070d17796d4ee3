/*
 * Singleton behind a HUD discuss button. Its container is hidden on Start. Pressing the button
 * logs a UI event and shows a localized confirm modal. Confirming opens a web page in the browser
 * through Application.OpenURL.
 */
using UnityEngine;
using I2.Loc;
using BrataRen.MergeDragons;

public class Discuss_Button : Singleton<Discuss_Button>
{
    public GameObject ButtonContainerObj;
	
	// ==================================================
	// PUBLIC METHODS

    void Start()
    {
        ButtonContainerObj.SetActive(false);
    }
    
	public void Event_Pressed()
	{
		GGAnalyticsHelper.SendUIEvent("HUD", "Discuss");
		// Discuss_Confirmed is the confirm callback; cancelling runs nothing.
		GuiManager.ShowModal_2Button(ScriptLocalization.Script.Dialog_DiscussConfirm_Title, ScriptLocalization.Script.Dialog_DiscussConfirm_Body, ScriptLocalization.Script.Button_Discuss, ScriptLocalization.Script.Button_Cancel, Discuss_Confirmed, null, null, true, true, "Icon_SpeechWithDragon", false);
	}
	
	// ==================================================
	// PRIVATE METHODS
	
	void Discuss_Confirmed()
	{
		Application.OpenURL("http://www.game-forum.example/discuss.html");
	}
}
