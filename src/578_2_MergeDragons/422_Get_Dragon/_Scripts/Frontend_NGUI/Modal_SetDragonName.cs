/*
 * Modal for renaming a dragon from the dragon book. ShowFor stores the dragon and its book row,
 * draws the dragon's icon, fills the input and opens the modal. Event_OkayPressed wraps the typed
 * name in quotes, rejects profane names, and writes the name to the dragon, its floating label and
 * the book row. The okay and close paths then reactivate the dragon book modal, but the profanity
 * path shows a name-not-allowed modal instead. ShowFor must run first, because the okay handler
 * returns early while no valid dragon is held.
 */
using UnityEngine;
using I2.Loc;

public class Modal_SetDragonName : MonoBehaviour
{
  // Settings.
  public static string k_NO_NAME_FLAG { get { return ScriptLocalization.Script.TapToSetName; } }
  
  // External References.
  public UILabel m_nameInputText;
  public UIInput m_input;
  public Component_NGUI_UITransition m_transitioner;
  public Component_NGUI_DrawnObjectIcon m_dragonIconObj;

  // Internal Object References.
  Monster m_currentDragon;
  ScrollItem_DragonBookDragon m_dragonsItemInDragonBook;

  // Methods ///////////////////////////////////////////////////
  #region Public Methods

  public void ShowFor(Monster dragon, ScrollItem_DragonBookDragon itemInDragonBook)
  {
    m_currentDragon = dragon;
    m_dragonsItemInDragonBook = itemInDragonBook;
    // On failure both references are cleared, so a later okay press finds no dragon and returns
    // without renaming anything.
    if (m_currentDragon == null || !m_currentDragon.Verify() || m_dragonsItemInDragonBook == null)
    {
      m_currentDragon = null;
      m_dragonsItemInDragonBook = null;
      GuiManager.ErrorMessage("Trying to rename a dragon, but the dragon is either null or destroyed.");
      return;
    }
    DrawnObject.CreateIcon_ForNGUI(m_currentDragon.Definition.Prefab, m_dragonIconObj, true);
    ResetInputDefaults();
    m_transitioner.Show();
  }

  public void ResetInputDefaults()
  {
    string defaultName;
    // Falls back to the localized tap-to-set-name prompt when no valid dragon is held or its name
    // is empty.
    if (m_currentDragon == null || !m_currentDragon.Verify() || m_currentDragon.name == string.Empty)
    {
      defaultName = Modal_SetDragonName.k_NO_NAME_FLAG;
    }
    else
    {
      defaultName = m_currentDragon.FirstName;
    }
    // The same text goes into the label, the input value and the placeholder, so all three start
    // out matching.
    m_nameInputText.text = defaultName;
    m_input.value = defaultName;
    m_input.defaultText = defaultName;
  }

  // UI EVENTS //////////////////////////////////////////
  public void Event_OkayPressed()
  {
    if (m_currentDragon == null || !m_currentDragon.Verify())
      return;

    // The name is read from the label bound to the input, not from m_input.value.
    string dragonName = m_nameInputText.text;

    // Adds an opening straight quote unless the name already starts with one of the accepted quote
    // marks, e.g. Sparky ends up as "Sparky" after this check and the closing check. An empty name
    // is skipped by both checks and stays empty.
    if (dragonName != string.Empty && !dragonName.StartsWith("\"") && !dragonName.StartsWith("„") && !dragonName.StartsWith("“") && !dragonName.StartsWith("”"))
    {
        dragonName = "\"" + dragonName;
    }

    if (dragonName != string.Empty && !dragonName.EndsWith("\"") && !dragonName.EndsWith("“") && !dragonName.EndsWith("”"))
    {
        dragonName = dragonName + "\"";
    }
    
    // The profanity check runs on the quoted name, so the added quotes are part of the text it
    // tests.
    bool isProfane = ProfanityCheck.IsProfane(dragonName);
    if (isProfane)
    {
      // Reset the UI.
      ResetInputDefaults();
      
      // Hide the modal.
      m_transitioner.Hide();
      
      ProfanityCheck.ShowNameNotAllowedModal(dragonName);
      
      return;
    }
    
    // Set the dragon's floating name
    if (m_currentDragon.Selected)
    {
      // Only a selected dragon has its floating label refreshed here, while FirstName is set in
      // every case.
      m_currentDragon.SetLabel(dragonName);
    }
    
    // Set the stats.
    m_currentDragon.FirstName = dragonName;
    
    // Hide the modal.
    m_transitioner.Hide();
    
    // Keeps the open book row showing the new name without rebuilding the list.
    if (m_dragonsItemInDragonBook != null)
    {
      m_dragonsItemInDragonBook.m_dragonName.text = dragonName;
    }
    
    // Reshow the DragonBook modal.
    Singleton<InLevel_UIEventHandler>.Instance.Modal_DragonBook.gameObject.SetActive(true);
  }
  
  /// <summary>
  /// Cancelling leaves the dragon's name unchanged and goes straight back to the dragon book.
  /// </summary>
  public void Event_ClosePressed()
  {
    m_transitioner.Hide();
    Singleton<InLevel_UIEventHandler>.Instance.Modal_DragonBook.gameObject.SetActive(true);
  }
  #endregion
}
