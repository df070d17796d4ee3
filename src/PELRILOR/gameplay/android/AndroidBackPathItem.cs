/*
 * Keeps a static list used as a stack of back-button targets, either the world map or a level ID.
 * AddWorldMap and AddLevel push targets while the player navigates, and skip an entry identical to
 * the current top. AndroidBackButtonPressed first drops top entries that match where the player
 * already is, then pops one target and travels there, or quits the game when nothing is left.
 * LevelJustWonOrLost removes a trailing world-map entry and every entry for the finished level.
 */
using UnityEngine;
using System.Collections.Generic;

class AndroidBackPathItem
{
    public static List<AndroidBackPathItem> BackButtonStack = new List<AndroidBackPathItem>();
    
    public AndroidBackPathItemTypeID Type;
    public string TargetLevelID = string.Empty; // only in use if using AndroidBackPathItemTypeID.LoadLevel

    public AndroidBackPathItem(AndroidBackPathItemTypeID type, string levelID="")
    {
        Type = type;
        TargetLevelID = levelID;
    }

    public static void ResetAndInitStack()
    {
        AndroidBackPathItem.BackButtonStack.Clear();
    }
    
    public static void AndroidBackButtonPressed()
    {
        // prevent going to the main menu early 
        if(Game.InWorld && Game.NumModalsShowingOnWorldMap > 0)
        {
            return;
        }
        
        if(Game.NumAndroidBackButtonHandlersShowing > 0)
        {
            return;
        }

        if (Game.Instance.CurrentLevel != null && Game.Instance.CurrentLevel.ActivePausers.Count > 0)
        {
            return;
        }

        // Clears the simulated-press flag only once the press is going to be acted on.
        ConsoleCommands.TEST_SimulateAndroidBackButtonPress = false;
        
        if(Game.Instance.CurrentLevel != null && Game.Instance.CurrentLevel.State != LevelStateID.Playing)
        {
            return; // in this case no reason to modify the stack
        }

        // clean out dupes before we start
        CleanLastItemsIfDupesOfCurrentLocation();

        // An empty stack, including one emptied by the cleanup, means there is nowhere to go back
        // to.
        if (AndroidBackPathItem.BackButtonStack.Count == 0)
        {
            Game.Instance.Quit();
            return;
        }
        
        AndroidBackPathItem lastItem = AndroidBackPathItem.BackButtonStack[ (AndroidBackPathItem.BackButtonStack.Count-1) ];
        AndroidBackPathItem.BackButtonStack.RemoveAt( (AndroidBackPathItem.BackButtonStack.Count-1) );
        
        if (lastItem.Type == AndroidBackPathItemTypeID.LoadWorldMap)
        {
            Game.Instance.Request_LoadWorldMap();
        }
        else if(lastItem.Type == AndroidBackPathItemTypeID.LoadLevel)
        {
            // The false argument is passed through unchanged to the energy-charging entry call.
            bool wasEnter = WorldMapManager.TryEnterLevelAndChargeProperEnergyCost(lastItem.TargetLevelID, false);

            // if we failed to enter (aka charge energy)
            if (!wasEnter)
            {
                // then put it back so we don't lose the breadcrumb
                AndroidBackPathItem.BackButtonStack.Add(lastItem);
            }
        }
        else
        {
            GuiManager.ErrorMessage("Android Back Path Item tried to attempt travelling back, but there was an unknown type: " + lastItem.Type.ToString());
        }

        TryPrintDebugBackButtonStack();
    }
    
    private static void CleanLastItemsIfDupesOfCurrentLocation()
    {
        // Walks from the top and stops at the first entry that does not match the current
        // location, so only the trailing run of matches is removed.
        for(int i = (AndroidBackPathItem.BackButtonStack.Count-1); i >= 0; --i)
        {
            AndroidBackPathItem testItem = AndroidBackPathItem.BackButtonStack[i];
            
            if (testItem.Type == AndroidBackPathItemTypeID.LoadWorldMap)
            {
                if(Game.InWorld)
                {
                    AndroidBackPathItem.BackButtonStack.RemoveAt(i);
                }
                else
                {
                    return; // if we didn't find a match, then we must be at a level, and can return immediately
                }
            }
            else if(testItem.Type == AndroidBackPathItemTypeID.LoadLevel)
            {
                if( Game.Instance.CurrentLevel != null && Game.Instance.CurrentLevel.Data.LevelID == testItem.TargetLevelID )
                {
                    AndroidBackPathItem.BackButtonStack.RemoveAt(i);
                }
                else
                {
                    return; // if we didn't find a match, then we must be at a world map, and can return immediately;
                }
            }
            else 
            {
                // An unknown type is reported but not removed, and the loop continues with the
                // entry below.
                GuiManager.ErrorMessage("Unknown type in AndroidBackPathItem::CleanLastItemsIfDupesOfCurrentLocation(): " + testItem.Type);
            }
        }
    }
    
    public static void AddWorldMap()
    {
        if( AndroidBackPathItem.IsLastItemWorldMap() == true )
        {
            return; // no need to add it again
        }
        
        AndroidBackPathItem.BackButtonStack.Add(new AndroidBackPathItem(AndroidBackPathItemTypeID.LoadWorldMap));
        TryPrintDebugBackButtonStack();
    }
    
    public static void AddLevel(string levelID)
    {
        if( AndroidBackPathItem.IsLastItemLevelId(levelID) == true )
        {
            return; // no need to add it again
        }
    
        AndroidBackPathItem.BackButtonStack.Add(new AndroidBackPathItem(AndroidBackPathItemTypeID.LoadLevel, levelID));
        TryPrintDebugBackButtonStack();
    }
    
    private static bool IsLastItemWorldMap()
    {
        if(AndroidBackPathItem.BackButtonStack.Count == 0)
        {
            return false;
        }
        
        AndroidBackPathItem lastItem = AndroidBackPathItem.BackButtonStack[ (AndroidBackPathItem.BackButtonStack.Count-1) ];
        
        return (lastItem.Type == AndroidBackPathItemTypeID.LoadWorldMap);
    }
    
    private static bool IsLastItemLevelId(string levelID)
    {
        if(AndroidBackPathItem.BackButtonStack.Count == 0)
        {
            return false;
        }
        
        AndroidBackPathItem lastItem = AndroidBackPathItem.BackButtonStack[ (AndroidBackPathItem.BackButtonStack.Count-1) ];
        
        if(lastItem.Type == AndroidBackPathItemTypeID.LoadLevel)
        {
            return (lastItem.TargetLevelID == levelID);
        }
        
        return false;
    }
    
    /// <summary>
    /// Called when a level ends. After a trailing world-map entry is dropped, the loop scans the
    /// whole stack rather than stopping early, removing that level at any depth. Walking backwards
    /// keeps RemoveAt from shifting entries that have not been checked yet.
    /// </summary>
    public static void LevelJustWonOrLost(string levelID)
    {
        if(AndroidBackPathItem.BackButtonStack.Count == 0){
            return;
        }
        
        AndroidBackPathItem lastItem = AndroidBackPathItem.BackButtonStack[ (AndroidBackPathItem.BackButtonStack.Count-1) ];

        if (lastItem.Type == AndroidBackPathItemTypeID.LoadWorldMap)
        {
            AndroidBackPathItem.BackButtonStack.RemoveAt( (AndroidBackPathItem.BackButtonStack.Count-1) );
        }

        for(int i = (AndroidBackPathItem.BackButtonStack.Count-1); i >= 0; --i)
        {
            AndroidBackPathItem testItem = AndroidBackPathItem.BackButtonStack[i];

            if(testItem.Type == AndroidBackPathItemTypeID.LoadLevel && testItem.TargetLevelID == levelID)
            {
                AndroidBackPathItem.BackButtonStack.RemoveAt(i);
            }
        }
    }
    
    public static void TryPrintDebugBackButtonStack()
    {
        if (DEBUG.PrintBackButtonStack)
        {
            string stackString = GetAsString();
            Globals.LogUnityMessage("BACK BUTTON STACK:\n" + stackString);
        }
    }

    /// <summary>
    /// Lists entries bottom to top, each as its index and type, with level entries followed by a
    /// home marker or the level banner and every entry followed by four spaces. Each level ID is
    /// looked up in LevelDataManager.LevelData.
    /// </summary>
    public static string GetAsString()
    {
        string stackString = string.Empty;

        for(int i = 0; i < AndroidBackPathItem.BackButtonStack.Count; ++i)
        {
            AndroidBackPathItem testItem = AndroidBackPathItem.BackButtonStack[i];

            string itemString = "[" + i.ToString() + "] - " + testItem.Type.ToString();
            if( testItem.Type == AndroidBackPathItemTypeID.LoadLevel )
            {
                LevelData data = LevelDataManager.LevelData[testItem.TargetLevelID];

                if(data.IsAHomeArea)
                {
                    itemString += "--> ---HOME---";
                }
                else
                {
                    itemString += data.LevelBanner;
                }
            }
            itemString += "    ";

            stackString += itemString;
        }

        return stackString;
    }
}
