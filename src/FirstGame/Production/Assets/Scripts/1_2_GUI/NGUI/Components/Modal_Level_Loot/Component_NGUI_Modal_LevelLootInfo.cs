using UnityEngine;

/*
 * Modal UI that opens when you click to see the level loot info 
 */

public class Component_NGUI_Modal_LevelLootInfo : MonoBehaviour 
{
    public UILabel m_labelCount;
    public UILabel m_labelBody;
    public Component_NGUI_UITransition m_transitioner;

    private void OnEnable()
    {
        string text = I2.Loc.ScriptLocalization.Script.Dialog_LevelLootInfo_Body;

        m_labelCount.text = Component_NGUI_LevelLootWorldButton.CurrentLevelRewardCount.ToString();
        // The body's "{0}" is replaced by the current level reward count each time the modal is
        // enabled.
        m_labelBody.text = text.Replace("{0}", m_labelCount.text);
    }

    public void Event_Close()
    {
        m_transitioner.Hide();
    }
}
