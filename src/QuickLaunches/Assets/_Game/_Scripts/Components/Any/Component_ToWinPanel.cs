/*
 * Panel describing the current level's win goal: an icon of the goal object, the required count
 * and its name. Show turns off the win-goal help arrow, builds the contents once, then plays the
 * transition in. Hide plays it out. If the level has no win condition, the first Show deactivates
 * the panel and reports an error.
 */
using UnityEngine;

public class Component_ToWinPanel : MonoBehaviour
{
    // inspector
    public Component_NGUI_DrawnObjectIcon m_drawnIcon_winObject;
    public UILabel m_label_count;
    public UILabel m_label_objectName;
    public Component_NGUI_UITransition m_transitioner;
    
    /// <summary>
    /// Set before the win-condition check, so a failed setup is never retried.
    /// </summary>
    bool m_initialized;
    
    // ==================================================
    // PUBLIC METHODS
    
    public void Show()
    {
        BouncingArrow.Disable(HelpArrowTypeID.LevelWinGoal);
        
        TryInit();
        m_transitioner.Show();
    }

    public void Hide()
    {
        m_transitioner.HideWithParams(true);
    }

    // ==================================================
    // PRIVATE METHODS

    void TryInit()
    {
        if (m_initialized)
            return;
        
        m_initialized = true;
        
        if (! Game.Instance.CurrentLevel.Data.HasWinCondition)
        {
            gameObject.SetActive(false);
            GuiManager.ErrorMessage("To Win info panel trying to show, but this level has no win objective.");
            return;
        }
        
        // The same prefab name later serves as the key into MatchObjectDefinition.Definitions for
        // the label.
        DrawnObject drawnObject = DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(Game.Instance.CurrentLevel.Data.LevelCompletion_PrefabName), m_drawnIcon_winObject, false, true, RenderQueueModifierID.FRONT);

        // Manually flip the thing if needed.
        if (drawnObject.IsABeing)
        {
            // A positive x scale is read as facing right, and negating it mirrors the icon to face
            // left.
            if (drawnObject.transform.localScale.x > 0f) // it is facing right
            {
                // this should really use ObjectAnim, but the Beings in this display are always in a default state ever.
                drawnObject.transform.localScale = new Vector3(-1f * drawnObject.transform.localScale.x, drawnObject.transform.localScale.y, drawnObject.transform.localScale.z);
            }
        }

        // Required amount of the goal object, shown as plain text.
        m_label_count.text = Game.Instance.CurrentLevel.Data.LevelCompletion_PrefabAmount.ToString();
        m_label_objectName.text = MatchObjectDefinition.Definitions[Game.Instance.CurrentLevel.Data.LevelCompletion_PrefabName].Name;
    }
}
