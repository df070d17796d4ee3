/*
 * Holds the saved state of one drawn object: its GUID, its prefab name and a series of optional
 * parts. Each part is preceded by an m_exists flag, so only the parts that are present are
 * written. Write always emits format 4, and Read follows the same order, skipping or defaulting
 * the fields that older formats lack. Reading also resolves Definition from the loaded prefab
 * name, and that definition then fills in spawn charges the file did not hold.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveData_DrawnObject
{
    public const int Format = 4;

    /// <summary>
    /// Cached definition for m_prefabName, set only during Read and left null when the name is null
    /// or unknown.
    /// </summary>
    public MatchObjectDefinition Definition;

	public ulong m_guid;
	public string m_prefabName;

	public bool m_exists_position;
	public Vector3 m_position;

	public bool m_exists_tapsLeft;
	public int m_tapsLeft;
    public int m_startingTaps;
    public bool m_onTapCostPaid;

    public bool m_exists_tapRechargeTimer;
    public SaveData_Timer m_tapRechargeTimer;

    public bool m_exists_harvestCharges;
    public int m_harvestChargesLeft;
    public int m_startingHarvestCharges;

	public bool m_exists_deathTimer;
	public SaveData_Timer m_deathTimerData;

	public bool m_exists_constructible;
	public SaveData_Constructible m_constructibleData;

    public bool m_exists_customLootBundle;
    public SaveData_LootBundle m_customLootData;

    public bool m_exists_spawnChargesLeft;
    public int m_spawnChargesLeft;

    public bool m_exists_dynamicStrength;
    public float m_dynamicStrength;

    public bool m_exists_objectLabelComponent;
    public SaveData_ObjectLabelComponent m_objectLabelComponent;

    public bool m_exists_monsterData;
    public SaveData_Monster m_monsterData;

    public bool m_exists_enemyNexus;
    public SaveData_EnemyNexus m_enemyNexus;

    public bool m_exists_monsterHome;
    public SaveData_MonsterHome m_monsterHomeComponent;

    public float m_hp;

    public bool m_isBeingCarried;

    public bool m_wasDeadWhenSaved;

    // Alarm Message
    public bool m_exists_alarmBonus;
    public string m_alarmBonusId;
    public long m_alarmBonusStartingTime;
	
	public SaveData_DrawnObject() {}
	
	public SaveData_DrawnObject(GGBinaryReader r)
	{
		Read(r);
	}

    /// <summary>
    /// Checks the current prefab name against the definitions table at call time, without using the
    /// cached Definition.
    /// </summary>
    public bool IsValid()
    {
        // Prefab name is valid?
        if (MatchObjectDefinition.Definitions.ContainsKey(m_prefabName) == false)
        {            
            return false;
        }
        
        return true;
    }

    /// <summary>
    /// Returns the cached Definition, which is null when Read found no matching definition or was
    /// never called.
    /// </summary>
    public MatchObjectDefinition GetDefIfValid()
    {

        return this.Definition;
    }
	
    // Do this AFTER the prefab name has been read from file
    private void SetDefFromLoadedPrefabNameIfValid()
    {
        if (m_prefabName == null)
        {
            return;
        }

        // Prefab name is valid?
        if (MatchObjectDefinition.Definitions.ContainsKey(m_prefabName) == false)
        {            
            return;
        }
        
        this.Definition = MatchObjectDefinition.Definitions[m_prefabName];
    }

    /// <summary>
    /// Writes the fields in the exact order Read consumes them; each optional part writes its flag
    /// first and its data only when that flag is true.
    /// </summary>
    public void Write(GGBinaryWriter w)
	{
		w.Write(Format); // 0
        w.Write(m_guid);
		w.Write(m_prefabName);
		w.Write(m_exists_position);
		if(m_exists_position)
		{
            // Replaces the stored position with the checked value before writing, so this call
            // also changes the field itself.
            m_position = Globals.InfinityAndNaNCheck(m_position);

            w.Write(m_position);
		}

        w.Write(m_exists_tapsLeft);
        if (m_exists_tapsLeft)
		{
			w.Write(m_tapsLeft);
            w.Write(m_startingTaps);
		}

        w.Write(m_exists_tapRechargeTimer);
        if (m_exists_tapRechargeTimer)
        {
            m_tapRechargeTimer.Write(w);
        }
        // Written whether or not the recharge timer exists, right after that optional block.
        w.Write(m_onTapCostPaid);

        w.Write(m_exists_harvestCharges);
        if (m_exists_harvestCharges)
        {
            w.Write(m_harvestChargesLeft);
            w.Write(m_startingHarvestCharges);
        }

		w.Write(m_exists_deathTimer);
		if(m_exists_deathTimer)
		{
			m_deathTimerData.Write(w);
		}

		w.Write(m_exists_constructible);
		if(m_exists_constructible)
		{
			m_constructibleData.Write(w);
		}

        w.Write(m_exists_customLootBundle);	
        if (m_exists_customLootBundle)
        {
            m_customLootData.Write(w);
        }  

        w.Write(m_exists_spawnChargesLeft);
        if (m_exists_spawnChargesLeft)
        {
            w.Write(m_spawnChargesLeft);
        }

        w.Write(m_exists_objectLabelComponent);
        if (m_exists_objectLabelComponent)
        {
            m_objectLabelComponent.Write(w);
        }

        w.Write(m_exists_monsterData);	
        if (m_exists_monsterData)
        {
            m_monsterData.Write(w);
        }                            

        w.Write(m_exists_enemyNexus);
        if (m_exists_enemyNexus)
        {
            m_enemyNexus.Write(w);
        }

        w.Write(m_hp);

        w.Write(m_exists_dynamicStrength);
        if (m_exists_dynamicStrength)
        {
            w.Write(m_dynamicStrength);
        }

        w.Write(m_exists_monsterHome);
        if (m_exists_monsterHome)
        {
            m_monsterHomeComponent.Write(w);
        }

        w.Write(m_isBeingCarried);
        w.Write(m_wasDeadWhenSaved);

        // Alarm Message
        w.Write(m_exists_alarmBonus);
        if (m_exists_alarmBonus)
        {
            w.Write(m_alarmBonusId);
            w.Write(m_alarmBonusStartingTime);
        }
    }


	
	/// <summary>
	/// Fields common to every format are read in Write's order, and the format-gated fields sit
	/// where Write places them, so the two methods must stay mirrored.
	/// </summary>
	public void Read(GGBinaryReader r)
	{
		int format = r.Read<int>();

        m_guid = r.Read<ulong>();
        m_prefabName = r.Read<string>();
        // Runs right after the prefab name is read, because the spawn-charge fallback below
        // depends on Definition.
        SetDefFromLoadedPrefabNameIfValid();

		m_exists_position = r.Read<bool>();
		if(m_exists_position)
        {
            m_position = r.Read<Vector3>();

            m_position = Globals.InfinityAndNaNCheck(m_position);
        }

        m_exists_tapsLeft = r.Read<bool>();
        if(m_exists_tapsLeft)
		{
			m_tapsLeft = r.Read<int>();
            m_startingTaps = r.Read<int>();
		}

        m_exists_tapRechargeTimer = r.Read<bool>();
        if (m_exists_tapRechargeTimer)
        {
            m_tapRechargeTimer = new SaveData_Timer(r);
        }
        m_onTapCostPaid = r.Read<bool>();

        m_exists_harvestCharges = r.Read<bool>();
        if (m_exists_harvestCharges)
        {
            m_harvestChargesLeft = r.Read<int>();
            m_startingHarvestCharges = r.Read<int>();
        }

        m_exists_deathTimer = r.Read<bool>();
		if(m_exists_deathTimer)
		{
			m_deathTimerData = new SaveData_Timer(r);
		}

		m_exists_constructible = r.Read<bool>();
		if(m_exists_constructible)
		{
			m_constructibleData = new SaveData_Constructible(r);
		}

        m_exists_customLootBundle = r.Read<bool>();
        if (m_exists_customLootBundle)
        {
            m_customLootData = new SaveData_LootBundle(r);
        }

        m_exists_spawnChargesLeft = r.Read<bool>();
        if (m_exists_spawnChargesLeft)
        {
            m_spawnChargesLeft = r.Read<int>();
        }
        else if (this.Definition != null && this.Definition.SpawnDefinition != null)
        {
            if (this.Definition.SpawnDefinition.HasInfiniteSpawns == false)
            {
                m_spawnChargesLeft = this.Definition.SpawnDefinition.SpawnCycleCharges;
            }
        }

        m_exists_objectLabelComponent = r.Read<bool>();
        if (m_exists_objectLabelComponent)
        {           
            m_objectLabelComponent = new SaveData_ObjectLabelComponent(r);
        }

        m_exists_monsterData = r.Read<bool>();
        if (m_exists_monsterData)
        {           
            m_monsterData = new SaveData_Monster(r);
        }

        // not used
        if (format < 3)
        {
            bool exists_abilities = r.Read<bool>();
            if (exists_abilities)
            {
                List<string> abilityPrefabNames = r.ReadList<string>();
            }
        }

        m_exists_enemyNexus = r.Read<bool>();
        if (m_exists_enemyNexus)
        {           
            m_enemyNexus = new SaveData_EnemyNexus(r);
        }

        m_hp = r.Read<float>();

        m_exists_dynamicStrength = r.Read<bool>();
        if (m_exists_dynamicStrength)
        {
            m_dynamicStrength = r.Read<float>();
        }


        m_exists_monsterHome = r.Read<bool>();
        if (m_exists_monsterHome)
        {
            m_monsterHomeComponent = new SaveData_MonsterHome(r);
        }

        m_isBeingCarried = r.Read<bool>();

        // Format 1 files lack this flag, so the object counts as alive when saved.
        if (format >= 2)
        {
            m_wasDeadWhenSaved = r.Read<bool>();
        }
        else
        {
            m_wasDeadWhenSaved = false;
        }

        // Alarm Message
        if (format >= 4)
        {
            m_exists_alarmBonus = r.Read<bool>();
            if (m_exists_alarmBonus)
            {
                m_alarmBonusId = r.Read<string>();
                m_alarmBonusStartingTime = r.Read<long>();
            }
        }
    }
}
