/*
 * Forwards a click to the progress meter given through Init; without Init it reports an error and
 * does nothing.
 */
using UnityEngine;

public class Component_SpeedUpButton : MonoBehaviour
{
    Component_ProgressMeter m_progressMeter;
    
    // ==================================================
    // PUBLIC METHODS
    
    public void Init(Component_ProgressMeter progressMeter)
    {
        m_progressMeter = progressMeter;
    }
    
    public void Clicked()
    {
        if (m_progressMeter == null)
        {
            GuiManager.ErrorMessage("Component_SpeedUpButton didn't have m_progressMeter set.");
            return;
        }
        
        m_progressMeter.SpeedUpButtonClicked();
    }
}
