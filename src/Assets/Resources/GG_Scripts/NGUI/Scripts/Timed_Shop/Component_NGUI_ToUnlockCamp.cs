/*
 * Shows how many more level wins are needed to unlock the camp, or hides itself when the unlocking
 * level was ever completed or two or fewer levels are won.
 */
using UnityEngine;
using I2.Loc;

public class Component_NGUI_ToUnlockCamp : MonoBehaviour 
{
	public const string k_levelIDThatUnlocksCamp = "Level_Grasslands_2";
	public const int k_numLevelsToUnlockCamp = 6;
	public const int k_numLevelsBeforeWhichDoNotShow = 2;

    public GameObject m_container;
	public UILabel m_label;

	private void Start()
	{
		// A missing level id logs an error and removes only this component, leaving the object as
		// it is.
		if (!LevelDataManager.LevelData.ContainsKey(k_levelIDThatUnlocksCamp))
		{
			GuiManager.ErrorMessage("Component_NGUI_ToUnlockCamp cannot find level that unlocks camp in level data: " + k_levelIDThatUnlocksCamp);
			Destroy(this);
			return;
		}
		
		int numLevelsCompleted = LevelDataManager.GetNumLevelsWon();
		
		if (LevelDataManager.LevelData[k_levelIDThatUnlocksCamp].EverCompleted || numLevelsCompleted <= k_numLevelsBeforeWhichDoNotShow)
		{
			gameObject.SetActive(false);
			return;
		}
		
		// For example, 4 levels won leaves 6 − 4 = 2; when exactly one remains, the localized
		// plural word is swapped for the singular.
		int numLevelsStillToPlay = k_numLevelsToUnlockCamp - numLevelsCompleted;

        string textToShow = ScriptLocalization.Script.ToUnlockCamp;
		textToShow = textToShow.Replace("{0}", numLevelsStillToPlay.ToString());
        if (numLevelsStillToPlay == 1)
        {
            textToShow = textToShow.Replace(ScriptLocalization.Script.GameLevel_Plural, ScriptLocalization.Script.GameLevel_Singular);
        }
		
		m_label.text = textToShow;
		m_container.SetActive(true);
	}
	
	
}
