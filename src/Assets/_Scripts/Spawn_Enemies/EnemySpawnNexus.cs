/*
 * Sits on a DrawnObject and, after a random 2 to 4 second delay, creates one enemy at that
 * object's root position. The spawn comes with an appear sound, a 25% chance of a laugh and an
 * appear animation. InitZomblinType_NoPositionChange or InitFromSaveData must run first to supply
 * the prefab name and owner.
 */
using UnityEngine;

public class EnemySpawnNexus : MonoBehaviour
{
    #region Definition

    string m_enemyPrefabName;
    #endregion Definition

    #region Varaibles

    DrawnObject m_owner;

    bool m_spawned = false;
    /// <summary>
    /// Drawn once per instance, and it only advances while the simulation is unpaused. It is not
    /// saved, so a restored nexus that has not yet spawned waits a fresh 2 to 4 seconds.
    /// </summary>
    Timer m_spawnDelay = new Timer( Globals.Random(2f,4f) );      // zomblins are "born", and you can see it happen into an object.

    #endregion Variables

    #region Init

    public void InitZomblinType_NoPositionChange(string enemyPrefabToSpawn)
    {
        UniversalInit();
        m_enemyPrefabName = enemyPrefabToSpawn;
    }
    void UniversalInit()
    {
        m_owner = GetComponent<DrawnObject>();
    }

    #endregion Init

    #region Main

    void Update()
    {
        if (m_spawned)
            return;
        // else:

        if (Game.IsSimulationPaused())
            return;
        // else:
        m_spawnDelay.Update(Time.deltaTime);
        if (m_spawnDelay.Going)
            return;
        // else:

        SpawnEnemy();

        // Set after spawning so Update spawns only once; it is saved, so a loaded nexus that
        // already spawned does not spawn again.
        m_spawned = true;
    }


    /// <summary>
    /// Calling this directly does not set m_spawned, so Update can still spawn another enemy.
    /// </summary>
    public void SpawnEnemy()
    {
        DrawnObject enemy = DrawnObject.Create(PrefabDB.GetPrefab(m_enemyPrefabName), null, -0.5f);                //z = -0.5f
        enemy.SetRootPosition(m_owner.Root.transform.position);

        enemy.AsEnemy.SpawnInit();

        Singleton<AudioManager>.Instance.PlayAt_ItemLevelBased( Singleton<AudioManager>.Instance.SFX_Bundle_EnemyAppear,
            BundlePlayTypeID.BasedOnItemLevel, this.gameObject, enemy.Definition.ItemLevel);
        if (Globals.Chance(.25f))
            Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_Bundle_EnemyLaugh, BundlePlayTypeID.Random, this.gameObject);

        ObjectAnim.PlayNewEnemyAppear(enemy);
    }
    #endregion Main

     #region Load/Save

    public SaveData_EnemyNexus GetSaveDataObject()
    {
        return new SaveData_EnemyNexus
        {
            m_enemyPrefabName = this.m_enemyPrefabName,
            m_spawned = this.m_spawned
        };
    }
    public void InitFromSaveData(SaveData_EnemyNexus data)
    {
        m_enemyPrefabName = data.m_enemyPrefabName;
        m_spawned = data.m_spawned;

        UniversalInit();
    }
    #endregion Load/Save
}
