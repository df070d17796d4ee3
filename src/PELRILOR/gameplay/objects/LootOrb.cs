/*
 * Builds and runs an orb that holds a bundle of loot items, shown as one item sprite inside an orb
 * sprite. The static Create overloads spawn the orb prefab and fill the DrawnObject's
 * CustomLootBundle from a table, another bundle, save data, a single prefab or an existing object.
 * In Start, an orb that is still empty is filled from its definition's tap behaviour, then the
 * first item is shown and the sell value is set. Each later change to the loot recomputes the sell
 * value. With more than one item, Update cycles the shown item on a timer and picks the orb sprite
 * once from the summed item levels.
 */
using UnityEngine;
using System.Collections.Generic;

public class LootOrb : MonoBehaviour
{
    const float k_lootCycleScalePunch = 0.1f;

    /// <summary>
    /// Upper bounds on the summed item level, one per orb sprite name in
    /// PrefabDB.kPrefabNames_LootOrbs, checked in ascending order.
    /// </summary>
    static int[] k_itemLevelMaxesForLootOrbSprites = new int[] { 2, 4, 7, 12, 16, 20 };

    Timer m_lootSpriteTimer = new Timer(6.0f);

    InnerSprite m_innerSprite;
    DrawnObject m_drawnObject;
    Vector3 m_originalPositionOfInnerSprite;
    /// <summary>
    /// Index into CustomLootBundle of the item currently drawn inside the orb.
    /// </summary>
    int m_lootSpriteIndex = 0;

    bool m_orbSpriteRefreshed = false;  // prevents anims from lagging

    public static DrawnObject Create(LootTable lootTable, int numItems)
    {
        DrawnObject drawnObject = DrawnObject.Create(PrefabDB.GetPrefab("Loot_Orb_1_Root"), null, -0.5f);
        // Filling the orb right after spawning depends on Awake having already cached
        // m_drawnObject.
        LootOrb thisLootOrb = drawnObject.GetComponent<LootOrb>();

        for (int i=0; i<numItems; ++i)
        {
            thisLootOrb.AddTreasure(lootTable.DropPrefab());
        }
        return drawnObject;
    }

    public static DrawnObject Create(LootBundle lootBundle)
    {
        DrawnObject drawnObject = DrawnObject.Create(PrefabDB.GetPrefab("Loot_Orb_1_Root"), null, -0.5f);
        LootOrb thisLootOrb = drawnObject.GetComponent<LootOrb>();

        if (lootBundle.HasLoot)
        {
            thisLootOrb.AddAllTreasures(lootBundle);
            // Empties the passed bundle once its loot has been added to the orb's own bundle.
            lootBundle.Clear();
        }
        return drawnObject;
    }


    public static DrawnObject Create(List<SaveData_DrawnObject> drawnObjsSaveData)
    {
        DrawnObject drawnObject = DrawnObject.Create(PrefabDB.GetPrefab("Loot_Orb_1_Root"), null, -0.5f);
        LootOrb thisLootOrb = drawnObject.GetComponent<LootOrb>();
        thisLootOrb.AddTreasures(drawnObjsSaveData);
        return drawnObject;
    }


    public static DrawnObject Create(GameObject soloDropPrefab)
    {
        DrawnObject drawnObject = DrawnObject.Create(PrefabDB.GetPrefab("Loot_Orb_1_Root"), null, -0.5f);
        LootOrb thisLootOrb = drawnObject.GetComponent<LootOrb>();
        thisLootOrb.AddTreasure(soloDropPrefab);
        return drawnObject;
    }

    public static DrawnObject CreateFromInstance(DrawnObject existingObjectToCopy)
    {
        DrawnObject drawnObject = DrawnObject.Create(PrefabDB.GetPrefab("Loot_Orb_1_Root"), null, -0.5f);
        LootOrb thisLootOrb = drawnObject.GetComponent<LootOrb>();
        thisLootOrb.AddTreasure(existingObjectToCopy.GetSaveDataObject());
        // Places the new orb at the source object's position, where the particle effect and sound
        // are also played.
        thisLootOrb.m_drawnObject.SetRootPosition(existingObjectToCopy.Root.transform.position);

        Globals.CreateFromPrefabAt("ParticleRoot_OpenChest1", existingObjectToCopy.Root.transform.position);
        Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_OpenLootOrb, existingObjectToCopy.Root.transform.position, 1.0f);

        return drawnObject;
    }
    
    
    void Awake()
    {
        m_drawnObject = gameObject.GetComponent<DrawnObject>();
        m_innerSprite = gameObject.GetComponentInChildren<InnerSprite>();
        // Kept so that each sprite change can rebuild the inner position from this offset rather
        // than from a drifted one.
        m_originalPositionOfInnerSprite = m_innerSprite.transform.localPosition;    // innerSprite position refreshes when it gets a new sprite (from bundles with more than 1 item)
    }
    
    
    void Start()
    {
        SetDefaultLootIfNeeded();
        SetTreasureSprite(0);
        RefreshDynamicSellValue();
    }
    
    
    public void AddTreasure(GameObject treasureInsidePrefab)
    {
        m_drawnObject.CustomLootBundle.AddLoot(treasureInsidePrefab);
        RefreshDynamicSellValue();
    }

    public void AddTreasure(SaveData_DrawnObject drawnObjsSaveData)
    {
        m_drawnObject.CustomLootBundle.AddLoot(drawnObjsSaveData);
        RefreshDynamicSellValue();
    }
    
    public void AddAllTreasures(LootBundle lootBundle)
    {
        m_drawnObject.CustomLootBundle.AddLoot(lootBundle);
        RefreshDynamicSellValue();
    }
    
    public void AddTreasures(List<SaveData_DrawnObject> drawnObjsSaveData)
    {
        m_drawnObject.CustomLootBundle.AddLoot(drawnObjsSaveData);
        RefreshDynamicSellValue();
    }
    
    void SetDefaultLootIfNeeded()
    {
        // Orbs filled by a Create overload keep their loot; only empty orbs roll a count from
        // CreationCount_Range and drop that many items from the CreateOnTap table.
        if (m_drawnObject.CustomLootBundle != null && 
            m_drawnObject.CustomLootBundle.HasLoot) {
           
            return;
        }
        
        LootTable lootTable = m_drawnObject.Definition.TapBehavior.CreateOnTap;
        int numItems = m_drawnObject.Definition.TapBehavior.CreationCount_Range.Random();
        
        for (int i=0; i<numItems; ++i) {
            AddTreasure(lootTable.DropPrefab());
        }
        RefreshDynamicSellValue();
    }
    
    
    void SetTreasureSprite(int lootBundleIndex)
    {
        // unparent the innerChest (for now) so that the scale code below doesn't include the scale of the DrawnObject in its calculation
        m_innerSprite.transform.parent = null;
        // Resets the scale so that the largest-side scaling below starts from one.
        m_innerSprite.transform.localScale  = Vector3.one;
        
        SpriteRenderer myTreasureRenderer = m_innerSprite.GetComponent<SpriteRenderer>();
        SpriteRenderer treasureRenderer = PrefabDB.GetSpriteRendererFromPrefab(m_drawnObject.CustomLootBundle.GetPrefabAtIndex(lootBundleIndex));
        myTreasureRenderer.sprite = treasureRenderer.sprite;

        if (m_drawnObject.Dead)
        {
            // Dead orbs take a material derived from the item renderer for their dead level
            // instead of the item's own material.
            myTreasureRenderer.sharedMaterial = DeadLevel.GetSharedMaterialForSpriteAtDeadLevel(treasureRenderer, m_drawnObject.DeathComponent.DeadLevel);
        }
        else
        {
            myTreasureRenderer.sharedMaterial = treasureRenderer.sharedMaterial;
        }
        
        BoxCollider2D orbCol = GetComponentInChildren<DrawnObject>().GetComponent<BoxCollider2D>();
        
        // The item is sized to the collider width times the resting scale, so it fills the orb's
        // width at rest.
        float targetSize = orbCol.size.x * m_drawnObject.m_restingScale.x;
        Globals.SetLocalScaleToXOnLargestSide(m_innerSprite.gameObject, targetSize);
        m_innerSprite.transform.position = new Vector3(transform.position.x + m_originalPositionOfInnerSprite.x * m_drawnObject.m_restingScale.x,
                                                       transform.position.y + m_originalPositionOfInnerSprite.y * m_drawnObject.m_restingScale.y,
                                                       m_originalPositionOfInnerSprite.z);
        
        // adjust inner sprite to be center of orb (as best we can calculate it)
        Vector3 innerSpriteDiff = m_innerSprite.transform.position - myTreasureRenderer.bounds.center;
        // Moving by position minus bounds center puts the sprite's visual center on the computed
        // point, even when the sprite pivot is off-center.
        m_innerSprite.transform.position = new Vector3(m_innerSprite.transform.position.x + innerSpriteDiff.x, m_innerSprite.transform.position.y + innerSpriteDiff.y, m_innerSprite.transform.position.z);

        // reparent innerChest (world space below can be off if chest has already been parented by DrawnObject.cs)
        m_innerSprite.transform.parent = m_drawnObject.transform;
        // After reparenting, only the local z is forced to 0.01, which keeps the item's depth
        // fixed relative to the orb.
        m_innerSprite.transform.localPosition = new Vector3(m_innerSprite.transform.localPosition.x, m_innerSprite.transform.localPosition.y, 0.01f);

        Tween.PunchScale(m_innerSprite.gameObject, "LootOrbTreasureCycle", 1.0f, k_lootCycleScalePunch);
    }
    
    
    void RefreshLootSprite()
    {
        m_lootSpriteIndex += 1;
        // Wraps the index, so with three items the shown index runs 1, 2, 0 and repeats.
        m_lootSpriteIndex %= m_drawnObject.CustomLootBundle.Count;
        SetTreasureSprite(m_lootSpriteIndex);
        m_lootSpriteTimer.Reset();
    }
    
    void RefreshOrbSprite()
    {
        string prefabName = GetDesiredOrbSpritePrefabNameAndSetTapAudioOverrideIfNeeded();

        SpriteRenderer thisRenderer = gameObject.GetComponent<SpriteRenderer>();
        SpriteRenderer otherRenderer = PrefabDB.GetSpriteRendererFromPrefab(PrefabDB.GetPrefab(prefabName));
        thisRenderer.sprite = otherRenderer.sprite;
    }
    
    string GetDesiredOrbSpritePrefabNameAndSetTapAudioOverrideIfNeeded()
    {
        // Picks the first bound that the level sum fits. A sum of 5 passes 2 and 4 and stops at 7
        // (index 2); a sum of 25 exceeds every bound.
        int sumOfItemLevels = m_drawnObject.CustomLootBundle.GetItemLevelSumOfLoot();
        
        string prefabName = string.Empty;
        
        int i = 0;
        for (; i<k_itemLevelMaxesForLootOrbSprites.Length; ++i)
        {
            if (sumOfItemLevels <= k_itemLevelMaxesForLootOrbSprites[i])
            {
                prefabName = PrefabDB.kPrefabNames_LootOrbs[i];
                break;
            }
        }
        
        // The loop ends with i past every bound when no sprite matched, so the oversized case also
        // gets the high-level tap sound.
        if (i > 1)  // about level 4
        {
            m_drawnObject.OnTapAudioOverride = Singleton<AudioManager>.Instance.SFX_PopHighLevelLootOrb;
        }
        
        if (prefabName == string.Empty)
        {
            // A sum above the last bound uses the last orb sprite name.
            prefabName = PrefabDB.kPrefabNames_LootOrbs[(PrefabDB.kPrefabNames_LootOrbs.Length - 1)];
        }

        return prefabName;
    }
    
    void RefreshDynamicSellValue()
    {
        // Skips when Awake has not yet cached the DrawnObject or when there is no custom loot.
        if (m_drawnObject == null || !m_drawnObject.HasCustomLoot)
        {
            return;
        }
        m_drawnObject.SetDynamicSellValue(m_drawnObject.CustomLootBundle.GetSellValueOfLoot());
    }
    
    
    void Update()
    {
        // Single-item orbs never cycle and keep the orb sprite from the prefab, because the orb
        // sprite refresh below also happens only in this branch.
        if (m_drawnObject.CustomLootBundle.Count > 1) 
        {
            m_lootSpriteTimer.Update(Time.deltaTime);
         
            if (m_lootSpriteTimer.Done)
            {
                RefreshLootSprite();
            }
            
            if (!m_orbSpriteRefreshed)
            {
                RefreshOrbSprite();
                m_orbSpriteRefreshed = true;
            }
        }
    }
}
