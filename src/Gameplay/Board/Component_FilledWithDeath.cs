using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Death filling land (a board cell) or an object: its sprites are drawn at the dead level. Dead land holds HP, a
/// revival score, and heals back to life.
/// </summary>
public class Component_FilledWithDeath : MonoBehaviour {
    /// <summary>The dead levels from the tileset data, level 1 first.</summary>
    public static List<DeadLevel> LowToHighDeadLevels = new List<DeadLevel>();

    private const string k_healLandMeterPrefabName = "NGUI_InWorld_ProgressMeter_HealLand";
    private const string k_immuneLandPopupPrefabName = "NGUI_InWorld_ImmuneLand_Popup";
    private const string k_tileRestoredParticlesPrefabName = "ParticleRoot_TileRestored";
    private const float k_secondsToShowMeter = 3f;

    private static GameObject s_healLandMeterPrefab;
    private static bool s_healLandMeterPrefabCached;

    private DeadLevel m_deadLevel;
    private int m_HP_Target;
    private int m_maxHP;
    private int m_revivalPoints;
    private float m_revivalPointsMultiplier = 1f;
    private Cell m_cell;
    private GameObject m_root;
    private List<SpriteRenderer> m_deadSprites = new List<SpriteRenderer>();
    private List<Material> m_livingMaterials = new List<Material>();
    private GameObject m_meter;
    private Timer m_meterTimeout;
    private bool m_removed;

    public DeadLevel DeadLevel {
        get { return m_deadLevel; }
    }

    /// <summary>Whether healing still has to come to revive this land.</summary>
    public bool NeedsMoreHealing {
        get { return m_HP_Target > 0; }
    }

    /// <summary>
    /// Reads one "Dead Level" row of the tileset data. Many tiles share a level; the first row read for it stands.
    /// </summary>
    public static void AddDeadLevel(int level, int hp, float saturation, float brightness, int revivalScore) {
        int index = 0;
        for (; index < LowToHighDeadLevels.Count; index++) {
            if (LowToHighDeadLevels[index].Level == level) {
                return;
            }
            if (LowToHighDeadLevels[index].Level > level) {
                break;
            }
        }

        LowToHighDeadLevels.Insert(index, new DeadLevel(level, hp, saturation, brightness, revivalScore));
    }

    private static DeadLevel GetDeadLevel(int level) {
        foreach (DeadLevel deadLevel in LowToHighDeadLevels) {
            if (deadLevel.Level == level) {
                return deadLevel;
            }
        }

        GuiManager.ErrorMessage("No Dead Level " + level + " was read from the tileset data.");
        return null;
    }

    /// <summary>
    /// Looks up the heal meter prefab once, so that touching dead land later finds it at hand.
    /// </summary>
    public void CacheProgressBar() {
        if (!s_healLandMeterPrefabCached) {
            s_healLandMeterPrefab = PrefabDB.GetPrefab(k_healLandMeterPrefabName);
            s_healLandMeterPrefabCached = true;
        }
    }

    public void InitDeadLevel(int deadLevel, GameObject root) {
        InitDeadLevel(deadLevel, root, false);
    }

    /// <summary>
    /// Fills root with death at the given level. Land (a board cell) also takes the level's HP and revival score.
    /// </summary>
    public void InitDeadLevel(int deadLevel, GameObject root, bool isLand) {
        m_deadLevel = GetDeadLevel(deadLevel);
        m_root = root;

        if (isLand) {
            m_maxHP = m_deadLevel.HP;
            m_HP_Target = m_maxHP;
            m_revivalPoints = m_deadLevel.RevivalScore;
            m_cell = GetComponent<Cell>();
            if (m_cell != null) {
                m_cell.DeathComponent = this;
            }
        }

        DrawDead();
    }

    /// <summary>
    /// The map now starts this land at a lower dead level than it was saved at: bring it down to that level.
    /// </summary>
    public void SetOriginalDeadLevelValue(int originalDeadLevel) {
        if (originalDeadLevel <= 0 || m_deadLevel == null || m_deadLevel.Level <= originalDeadLevel) {
            return;
        }

        m_deadLevel = GetDeadLevel(originalDeadLevel);
        m_maxHP = m_deadLevel.HP;
        m_HP_Target = (m_HP_Target < 0) ? m_maxHP : Mathf.Min(m_HP_Target, m_maxHP); // land saved immune now needs the new level's HP
        DrawDead();
    }

    private void DrawDead() {
        DrawAlive();

        if (m_root == null) {
            return;
        }

        foreach (SpriteRenderer sprite in m_root.GetComponentsInChildren<SpriteRenderer>(true)) {
            m_deadSprites.Add(sprite);
            m_livingMaterials.Add(sprite.sharedMaterial);
            sprite.sharedMaterial = DeadLevel.GetSharedMaterialForSpriteAtDeadLevel(sprite, m_deadLevel);
        }
    }

    private void DrawAlive() {
        for (int i = 0; i < m_deadSprites.Count; i++) {
            if (m_deadSprites[i] != null) {
                m_deadSprites[i].sharedMaterial = m_livingMaterials[i];
            }
        }

        m_deadSprites.Clear();
        m_livingMaterials.Clear();
    }

    /// <summary>
    /// Land no ordinary healing can reach: its dead level has no HP in the data.
    /// </summary>
    public bool IsImmune() {
        return m_maxHP < 0;
    }

    /// <summary>
    /// Revives the land at once, scoring its revival points times the multiplier.
    /// </summary>
    public void InstantHeal(float revivalPointsMultiplier) {
        if (m_removed) {
            return;
        }

        m_revivalPointsMultiplier = revivalPointsMultiplier;
        m_HP_Target = 0;
        Revive();
    }

    private void Revive() {
        int points = (int)(m_revivalPoints * m_revivalPointsMultiplier);
        if (points > 0 && Game.Instance.CurrentLevel != null) {
            Game.Instance.CurrentLevel.UpdatePointsCount(points);
        }

        Globals.CreateFromPrefabAt(PrefabDB.GetPrefab(k_tileRestoredParticlesPrefabName), transform.position);
        Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_ReviveDeadLand, gameObject);

        Cell cell = m_cell;
        RemoveAllDeathComponents();

        if (cell != null) {
            cell.Revived();
        }
    }

    /// <summary>
    /// Takes the death away: the sprites are drawn alive again, the meter goes and this component is destroyed.
    /// </summary>
    public void RemoveAllDeathComponents() {
        if (m_removed) {
            return;
        }

        m_removed = true;
        DrawAlive();
        HideMeter();

        if (m_cell != null && m_cell.DeathComponent == this) {
            m_cell.DeathComponent = null;
        }

        Destroy(this);
    }

    #region Meter
    /// <summary>
    /// The player touched this land: show how far it is healed, or that it is immune, for a few seconds.
    /// </summary>
    public void TryShowMeterFromPlayerTouch() {
        if (m_meter != null) {
            m_meterTimeout.Set(k_secondsToShowMeter);
            return;
        }

        GameObject prefab;
        if (IsImmune()) {
            prefab = PrefabDB.GetPrefab(k_immuneLandPopupPrefabName);
        }
        else {
            CacheProgressBar();
            prefab = s_healLandMeterPrefab;
        }

        m_meter = Globals.CreateFromPrefabAt(prefab, transform.position);
        if (m_meter == null) {
            return;
        }

        UIProgressBar bar = m_meter.GetComponentInChildren<UIProgressBar>();
        if (bar != null) {
            bar.value = (m_maxHP > 0) ? 1f - (float)m_HP_Target / m_maxHP : 0f;
        }

        m_meterTimeout = new Timer(k_secondsToShowMeter);
    }

    private void Update() {
        if (m_meter == null) {
            return;
        }

        m_meterTimeout.Update(Time.deltaTime);
        if (m_meterTimeout.Done) {
            HideMeter();
        }
    }

    private void HideMeter() {
        if (m_meter != null) {
            Destroy(m_meter);
            m_meter = null;
        }
    }
    #endregion

    #region Save
    public SaveData_DeathComponent GetSaveDataObject() {
        SaveData_DeathComponent saveData = new SaveData_DeathComponent();
        saveData.m_deadLevel = m_deadLevel.Level;
        saveData.m_HP_Target = m_HP_Target;
        saveData.m_maxHP = m_maxHP;
        saveData.m_revivalPoints = m_revivalPoints;
        saveData.m_revivalPointsMultiplier = m_revivalPointsMultiplier;
        return saveData;
    }

    public void InitFromSaveData(SaveData_DeathComponent saveData) {
        InitDeadLevel(saveData.m_deadLevel, gameObject, true);
        m_HP_Target = saveData.m_HP_Target;
        m_maxHP = saveData.m_maxHP;
        m_revivalPoints = saveData.m_revivalPoints;
        m_revivalPointsMultiplier = saveData.m_revivalPointsMultiplier;
    }
    #endregion
}
