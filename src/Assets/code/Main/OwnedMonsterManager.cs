/*
 * Keeps a static registry of saved monster records keyed by each monster's GUID. Init replaces the
 * registry with loaded data, and GetSaveData wraps it for saving. UpdateMonsterData and its bulk
 * form copy a live Monster into the registry or drop it, using MonsterBelongsInOwnedList as the
 * test. ShouldSaveMonsterToNormalLevelFile covers monsters without a home level, which go to a
 * level's own file instead. GetMonsterOfTypeFromHomeArea picks a stored record that is at home,
 * and UnSummon sends a live monster back to its home level, updates its stored record and then
 * starts its death.
 */
using System.Collections.Generic;
using I2.Loc;

public class OwnedMonsterManager
{
    /// <summary>
    /// Seconds passed to TrySetToSetToDying as the shrink-and-die time when a monster is
    /// unsummoned.
    /// </summary>
    public const float k_unSummonTime = 5.0f;

    /// <summary>
    /// Registry of owned monster records keyed by GUID; Init replaces this whole reference with the
    /// one from the loaded save data.
    /// </summary>
    public static UberDictionary<ulong, SaveData_DrawnObject> OwnedMonsters = new UberDictionary<ulong, SaveData_DrawnObject>("Owned Monsters", "OwnedMonsterManager.cs");
    
    private const string k_file = "_ownedMonsters";

    public static void Init(BrataRen.MergeDragons.SaveData_OwnedMonsters data)
    {
        OwnedMonsters = data.OwnedMonsters;
    }

    public static BrataRen.MergeDragons.SaveData_OwnedMonsters GetSaveData()
    {
        return new BrataRen.MergeDragons.SaveData_OwnedMonsters ()
        {
            OwnedMonsters = OwnedMonsterManager.OwnedMonsters
        };
    }

    /// <summary>
    /// Adds a snapshot only the first time a GUID is seen; an existing entry is left unchanged, so
    /// refreshing one goes through UpdateMonsterData.
    /// </summary>
    public static void TryAddMonster(Monster monster)
    {
        if (OwnedMonsters.ContainsKey(monster.GUID) == true)
        {
            return;
        }

        SaveData_DrawnObject saveObjectData = monster.GetSaveDataObject();
        OwnedMonsters.Add(monster.GUID, saveObjectData);
    }

    public static void TryRemoveMonster(Monster monster)
    {
        if (OwnedMonsters.ContainsKey(monster.GUID) == false)
        {
            return;
        }

        OwnedMonsters.Remove(monster.GUID);
    }

    /// <summary>
    /// Linear scan of every owned record, keeping those whose saved current level ID equals the
    /// argument exactly; an empty list means none matched.
    /// </summary>
    public static List<SaveData_DrawnObject> GetMonstersWithCurrentLevel(string currentLevelID)
    {
        List<SaveData_DrawnObject> matchingObjects = new List<SaveData_DrawnObject>();
        foreach(SaveData_DrawnObject o in OwnedMonsters.Values)
        {
            if (o.m_monsterData.m_currentLevelID == currentLevelID)
            {
                matchingObjects.Add(o);
            }
        }

        return matchingObjects;
    }

    /// <summary>
    /// For a monster that qualifies, the add guarantees the key exists and the assignment then
    /// stores a fresh snapshot, replacing any older one; a monster that no longer qualifies is
    /// removed.
    /// </summary>
    public static void UpdateMonsterData(Monster monsterToUpdate)
    {
        if( MonsterBelongsInOwnedList(monsterToUpdate) == true )
        {
            TryAddMonster(monsterToUpdate);
            OwnedMonsters[monsterToUpdate.GUID] = monsterToUpdate.GetSaveDataObject();
        }
        else 
        {
            TryRemoveMonster(monsterToUpdate);
        }
    }

    /// <summary>
    /// Syncs every live monster in Monster.Monsters, which also removes the records of those that
    /// no longer qualify.
    /// </summary>
    public static void UpdateAllOwnedMonsterDataFromCurrentLevel()
    {      
        foreach(Monster m in Monster.Monsters)
        {         
            UpdateMonsterData(m);
        }
    }
    
    /// <summary>
    /// Owned means the monster saves at all and has a non-empty home level ID.
    /// </summary>
    public static bool MonsterBelongsInOwnedList(Monster monster)
    {
        if (monster.ShouldSave() == false)
        {
            return false;
        }

        if (monster.m_homeLevelID == string.Empty)
        {
            return false;
        }
        
        return true;
    }

    /// <summary>
    /// The level-file counterpart: a saving monster with no home level that still has a current
    /// level to be filed under. A monster that saves but has neither level ID passes neither this
    /// nor MonsterBelongsInOwnedList.
    /// </summary>
    public static bool ShouldSaveMonsterToNormalLevelFile(Monster monster)
    {
        if (monster.ShouldSave() == false)
        {
            return false;
        }

        // Not owned, should save to level file
        if (monster.m_homeLevelID != string.Empty)
        {
            return false;
        }

        // Needs to have a current region, so we know what to save it with
        if (monster.m_currentLevelID == string.Empty)
        {
            return false;
        }
        
        return true;
    }

    public static string SaveFileName
    {
        get { return k_file + ".txt"; }
    }

    public static string TempSaveFileName
    {
        get { return k_file + "_TEMP.txt"; }
    }

    public static string BackupSaveFileName
    {
        get { return k_file + "_BACKUP.txt"; }
    }

    /// <summary>
    /// Scans from a random position to the end, then wraps to the start, and returns the first
    /// record that is at home, matches the type (RANDOM matches any) and, unless allowed, carries
    /// nothing. With five records and randomStart 3, the first pass checks indices 3 and 4 and the
    /// second checks 0 to 3. Returns null when nothing matches.
    /// </summary>
    public static SaveData_DrawnObject GetMonsterOfTypeFromHomeArea(MonsterTypeID type, bool allowMonstersThatAreCarryingSomething)
    {
        int randomStart = Globals.RandomInt(0, OwnedMonsters.Count - 1);
        
        SaveData_DrawnObject monsterToReturn = null;
        
        ICollection<SaveData_DrawnObject> values = OwnedMonsters.Values;
        int currentIndex = -1;
        foreach (KeyValuePair<ulong, SaveData_DrawnObject> kvp in OwnedMonsters)
        {
            currentIndex++;
            
            if (currentIndex < randomStart) 
            {
                continue;
            }
            
            if (IsMonsterAtIndexOfTypeAndAtHome(currentIndex, type, kvp.Value) == true)
            {
                if (allowMonstersThatAreCarryingSomething == false &&
                    kvp.Value.m_monsterData.m_exists_carryObject == true)
                {
                    continue;
                }

                monsterToReturn = kvp.Value;
                break;
            }
        }

        if (monsterToReturn == null)
        {
            // Wrap-around pass over the entries up to the random start, stopping once past it.
            currentIndex = -1;
            foreach (KeyValuePair<ulong, SaveData_DrawnObject> kvp in OwnedMonsters)
            {
                currentIndex++;
                
                if (currentIndex > randomStart) 
                {
                    break;
                }
                
                if (IsMonsterAtIndexOfTypeAndAtHome(currentIndex, type, kvp.Value) == true)
                {
                    if (allowMonstersThatAreCarryingSomething == false &&
                        kvp.Value.m_monsterData.m_exists_carryObject == true)
                    {
                        continue;
                    }
                    
                    monsterToReturn = kvp.Value;
                    break;
                }
            }
        }
            
        return monsterToReturn;
    }

    /// <summary>
    /// Only records marked at home are checked; their definition is looked up by prefab name to
    /// compare its monster type.
    /// </summary>
    private static bool IsMonsterAtIndexOfTypeAndAtHome(int index, MonsterTypeID type, SaveData_DrawnObject objData)
    {
        MonsterDefinition monsterDef = null;
        if (objData.m_monsterData.IsAtHome == true)
        {
            monsterDef = MatchObjectDefinition.Definitions[objData.m_prefabName] as MonsterDefinition;
            if (type == MonsterTypeID.RANDOM 
                ||  monsterDef.MonsterType == type)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Points both the live monster and its stored record at the home level, so the monster is
    /// expected to be in OwnedMonsters under its GUID.
    /// </summary>
    public static void UnSummon(Monster monster)
    {
        monster.m_currentLevelID = monster.m_homeLevelID;

        SaveData_Monster monsterData = OwnedMonsters[monster.GUID].m_monsterData;
        monsterData.m_currentLevelID = monster.m_homeLevelID;

        Globals.CreateFromPrefabAt("ParticleRoot_UnSummon", monster.transform.position);
        Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_UnSummonDragon, monster.transform.position, 1.0f);
        FloatingText.CreateInfoText(ScriptLocalization.Script.Info_ReturningToCamp, InfoTextColorID.Green, monster);
        DrawnObject.CreateMatchParticlesFor(monster);

        // If the dying state cannot be entered, the monster is destroyed outright so that it still
        // leaves the current level.
        bool success = monster.TrySetToSetToDying(DeathReasonID.UnSummoned, instakillOverride: false, timeToShrinkAndDie: k_unSummonTime);
        if (success == false)
        {
            monster.DestroyDrawnObject(DeathReasonID.UnSummoned);
        }
    }
}
