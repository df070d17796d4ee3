/*
 * Runs a monument whose workable component needs an amount of work taken from a per-level table,
 * and replaces it with the next monument in a named discovery chain once the work is done. Init
 * runs lazily on the first Update. It pulls in the owner and work components, sizes the work and
 * looks up a successor. Tapping opens a two-button modal, and confirming it sends all available
 * monsters to work on the owner.
 */
using UnityEngine;
using I2.Loc;

public class DragoniaMonument : MonoBehaviour
{
    /// <summary>
    /// Key of the discovery chain whose following entry becomes this monument's upgrade target.
    /// </summary>
    static string K_CHAIN_NAME = "Dragonia Monuments";
    
    // inspector
    public DrawnObject m_owner;
    public WorkableOn m_workComponent;
    
    // static public data
    public static float[] WorkRequiredPerLevel =
    {   0,      10,     100,    200,    400,    1000,   2000,   3500,   5000,   7500,  10000,   15000,   25000,   50000 };
    
    // private
    float m_workNeeded;
    
    /// <summary>
    /// Set at the start of Init, so Init runs only once, from the first Update.
    /// </summary>
    bool m_initialized;
    int m_chainPosition;
    /// <summary>
    /// Stays null when this monument is the last in its chain, and then finished work never
    /// replaces it.
    /// </summary>
    MatchObjectDefinition m_nextMonumentDef;
    
    
    // ==================================================
    // PROPERTIES
    
    bool HasNextMonument
    {
        get { return m_nextMonumentDef != null; }
    }
    
    void Init()
    {
        m_initialized = true;
        // Overwrites whatever the inspector assigned with the components on this same object.
        m_owner = GetComponent<DrawnObject>();
        m_workComponent = GetComponent<WorkableOn>();

        m_chainPosition = m_owner.Definition.ChainPosition;
        // The table holds 14 entries, so a chain position of 14 or more falls back to the last
        // entry and reports an error.
        if (WorkRequiredPerLevel.Length <= m_owner.Definition.ChainPosition)
        {
            m_workNeeded = WorkRequiredPerLevel[WorkRequiredPerLevel.Length - 1];
            GuiManager.ErrorMessage("Hit the end of the Work Required per Level array in DragonMonument component for Monument with chain position: " + m_owner.Definition.ChainPosition);
        }
        else
        {
            m_workNeeded = WorkRequiredPerLevel[m_owner.Definition.ItemLevel];
        }
        
        m_workComponent.Init(m_workNeeded);
        
        // see if we have a next monument to upgrade to
        DiscoveryChain monuments = DiscoveryChain.DiscoveryChains[K_CHAIN_NAME];
        // Example: in a chain of 5, position 3 gives 5 > 4, so index 4 is the successor; position
        // 4 gives 5 > 5, which is false, so there is none.
        if (monuments.ChainSize > m_chainPosition + 1)
        {
            m_nextMonumentDef = monuments.Chain[m_chainPosition + 1];
        }

    }
    
    void Update()
    {
        if (! m_initialized)
        {
            Init();
        }
        
        // Checked every frame, so the swap happens on the first frame the work reads as done.
        if (m_workComponent.Done && HasNextMonument)
        {
            m_owner.DestroyAndReplaceWith(m_nextMonumentDef, false);
        }
    }
    
    public void Tapped()
    {
        GuiManager.ShowModal_2Button("Send All Dragons?", "Send all of your active dragons to work on the monument? It will spend the rest of their actions, and then they will all go to sleep. Better monuments increase Dragon Power.", "Send Dragons", true, Event_SendConfirmed);
    }

    public void Event_SendConfirmed()
    {
        Monster.SendAllAvailableToWorkOn(m_owner);
    }
}
