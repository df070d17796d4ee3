/*
 * Holds global save switches and helpers for the stored bring-home rewards. SAVE_DISABLED is true
 * when either flag is set, and GameRecompiled_SAVE_DISABLED starts as true. Deleting saves asks
 * for confirmation, wipes local storage, sets the deletion flag and quits. The reward helpers load
 * the stored list, add to it, update the loot button count and write the list back.
 */
using I2.Loc;
using System.Collections.Generic;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game;

public class SaveLoad
{
    public static bool GameRecompiled_SAVE_DISABLED =           true;
    public static bool DISABLE_SAVE_FOR_SAVE_DELETION =         false;
    public static bool SAVE_DISABLED
    { 
        get 
        {
            return DISABLE_SAVE_FOR_SAVE_DELETION || GameRecompiled_SAVE_DISABLED;
        }
    }


    
    // Delete save stuff..
    public static void DELETE_ALL_SAVES()
    {
        GuiManager.ShowModal_2Button("WARNING!", "Do you want to delete ALL SAVE DATA? This includes your balance of currencies!", "DELETE SAVES", true, DELETE_ALL_SAVES_CONFIRMED);
    }
    static System.Action deleteSavesCallback = null;
    private static void DELETE_ALL_SAVES_CONFIRMED()
    {
        // The flag is set after the wipe and before quitting, so any code that checks
        // SAVE_DISABLED during shutdown sees true.
        BrataRen.MergeDragons.GGSaveLoad.localManager.DeleteAll();
        DISABLE_SAVE_FOR_SAVE_DELETION = true;
        UnityEngine.Application.Quit();
    }


    



    #region Helper Functions

    public static void ProcessRewardObjectForSave(DrawnObject obj)
    {
        // Blanks a monster's level id before saving. Other objects are left unchanged.
        if (obj.IsAMonster) { obj.AsMonster.m_currentLevelID = ""; }
    }
    


    /// <summary>
    /// Looks up the prefab name in MatchObjectDefinition.Definitions, builds save data from it,
    /// stores it, and returns the same instance.
    /// </summary>
    public static SaveData_DrawnObject AddItemToSavedBringHomeRewards(string prefabName)
    {
        MatchObjectDefinition dObjDef = MatchObjectDefinition.Definitions[prefabName];
        SaveData_DrawnObject drawnObjSaveData = DrawnObject.Create_SaveData(dObjDef);

        AddItemToSavedBringHomeRewards(drawnObjSaveData);

        return drawnObjSaveData;
    }



    
    public static void AddItemToSavedBringHomeRewards(SaveData_DrawnObject reward)
    {
        // Load from disk..
        SaveData_BringHome saveData = GGSaveLoad.LoadBringHomeData();        
        // With nothing saved yet, this starts an empty list so the first reward can be added.
        if (saveData == null)
        {
            saveData = new SaveData_BringHome();
            saveData.m_drawnObjectsData = new List<SaveData_DrawnObject>();
        }

        // Alter, then save back to disk..
        saveData.m_drawnObjectsData.Add(reward);

        // The count includes the reward just added: two stored rewards plus this one gives 3.
        Component_NGUI_LevelLootWorldButton.CurrentLevelRewardCount = saveData.m_drawnObjectsData.Count;

        GGSaveLoad.SaveBringHomeData(saveData);
    }

    #endregion
}
