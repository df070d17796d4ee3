/*
 * When a newly made item rolls its dupe chance, a case holding a copy of that item is swooped onto
 * the board and given a one-hour countdown. The countdown is registered with the timer manager and
 * mirrored in the DB, both under an id built from the case's prefab name and GUID.
 * OnProgressionDupeCaseCreation runs whenever a case appears: it resumes a running timer, destroys
 * an expired unpurchased case, or starts a new timer. When the listener sees expiry it destroys
 * the case. Tapping a running case opens the purchase offer, and tapping a purchased case plays
 * the shatter sequence and swaps the case for the item. DailyChestDefinition loads chest rows from
 * a data table and picks one by day index, wrapping around.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using BrataRen.MergeDragons;

public class GGProgressionDupeController : Singleton<GGProgressionDupeController>
{
    /// <summary>
    /// 60 * 60 = 3600 seconds. It is read when each timer starts, so a change affects only timers
    /// started afterwards.
    /// </summary>
    public static int ExpireSeconds = 60 * 60;

    /// <summary>
    /// The same id keys the DB entry, the timer manager entry and the purchase lookup in
    /// ShopSaveManager, so all three stay linked to one case. Prefab name "X" and GUID "g" give
    /// "Xg".
    /// </summary>
    public string GetTimerId(DrawnObject drawnObject)
    {
        return drawnObject.Definition.PrefabName + drawnObject.GUID_String;
    }

    public void StartTimer(DrawnObject drawnObject)
    {
        string timerId = GetTimerId(drawnObject);
        // The DB entry gets 1 here. DestroyDupeCase later overwrites it with 3.
        GGServices.GetDB().SetInt(timerId, 1);

        // TimeSpan(0, 0, 3600).TotalSeconds is 3600.0, so the duration is passed as seconds from
        // the current UTC time.
        GGServices.GetTimerManager().AddTimer(new TimerData(timerId, DateTime.UtcNow, new TimeSpan(0, 0, ExpireSeconds).TotalSeconds));
        // The listener is attached at once, so a case that expires in this session is removed
        // without waiting for a reload.
        AddListener(drawnObject);
    }

    public void StopTimer(string timerId)
    {
        
        if (!string.IsNullOrEmpty(timerId))
        {
            GGServices.GetTimerManager().StopTimer(timerId);
        }
    }

    public void AddListener(DrawnObject obj)
    {
        string timerId = GetTimerId(obj);
        // The callback ignores the status it is given and reads the timer again, acting only when
        // that reads EXPIRED. The closure keeps the DrawnObject passed in, so expiry acts on that
        // object.
        GGServices.GetTimerManager().AddListener(timerId, (string i_timerID, double i_duration, double i_remaining, EnumTimerStatus i_timerStatus) =>
        {
            TimerData timerData = GGServices.GetTimerManager().GetTimer(i_timerID);
            if (timerData.Status == EnumTimerStatus.EXPIRED)
            {
                DestroyDupeCase(obj, i_timerID, timerData);
            }
        });
    }

    void DestroyDupeCase(DrawnObject obj, string timerId, TimerData timerData)
    {
        GGAnalyticsHelper.SendProgressionDupeEvent("expire", MatchObjectDefinition.Definitions[GetLoot(obj).name], 0, timerData.RemainingTime);
        // The impact effect is placed half a unit nearer in z than the case's proper depth, so it
        // draws in front of the case.
        GameObject confetti = Globals.CreateFromPrefabAt("ParticleRoot_EarthImpact", new Vector3(obj.transform.position.x, obj.transform.position.y, obj.GetProperZDepth() - .5f));
        obj.DestroyDrawnObject();
        // The DB value is written before the timer is stopped, under the same id.
        GGServices.GetDB().SetInt(timerId, 3);
        StopTimer(timerId);
    }

    /// <summary>
    /// If the timer is running, the listener is re-added only when absent, and the icon and meter
    /// are rebuilt. If it has expired and was not bought, the case is destroyed at once. If there
    /// is no timer, a fresh one is started. An expired but purchased case, or any other status,
    /// gets only the sound.
    /// </summary>
    public void OnProgressionDupeCaseCreation(DrawnObject obj)
    {
        string timerId = GetTimerId(obj);
        TimerData timerData = GGServices.GetTimerManager().GetTimer(timerId);
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_DupeAppears);

        if (timerData != null)
        {
            if (timerData.Status == EnumTimerStatus.STARTED)
            {
                // Each listener calls DestroyDupeCase on expiry, so without this check a second
                // listener would destroy the same case twice.
                if (!GGServices.GetTimerManager().HasListener(timerId))
                {
                    AddListener(obj);
                }
                CreateDupeIcon(obj);
                AttachProgressMeterTimer(obj, timerData);
            }
            else if (timerData.Status == EnumTimerStatus.EXPIRED && !ShopSaveManager.HasPurchasedProgressionDupe(timerId))
            {
                DestroyDupeCase(obj, timerId, timerData);
            }
        }
        else
        {
            StartTimer(obj);
            CreateDupeIcon(obj);
            // The local copy is still null from the lookup above. It has to be read again after
            // StartTimer registered the timer, or the meter and the analytics would get nothing.
            timerData = GGServices.GetTimerManager().GetTimer(timerId);
            AttachProgressMeterTimer(obj, timerData);
            GGAnalyticsHelper.SendProgressionDupeEvent("visible", MatchObjectDefinition.Definitions[GetLoot(obj).name], 0, timerData.RemainingTime);
        }
    }

    /// <summary>
    /// Builds a draw-only copy of the loot item and shrinks it to fit within the case's scaled
    /// height. It then centres the copy's rendered bounds on the case, parents it under the case
    /// and disables its own 2D colliders. Finally it destroys the parent object that Create gave
    /// it.
    /// </summary>
    private void CreateDupeIcon(DrawnObject obj)
    {
        DrawnObject newDrawnObj = DrawnObject.Create(GetLoot(obj), null, -0.5f);
        newDrawnObj.InitAsDrawOnly();
        newDrawnObj.SetRootPosition(obj.DrawnCenter.x, obj.DrawnCenter.y);

        // The copy is unparented while it is sized and moved, so its local values equal world
        // values. The old parent is kept so it can be destroyed at the end.
        Transform oldPar = newDrawnObj.transform.parent;
        newDrawnObj.transform.parent = null;

        Renderer r = newDrawnObj.GetComponent<Renderer>();
        if (newDrawnObj.Definition.PrefabName.StartsWith("LifeTree_"))
        {
            //Attempting to allow a reasonable scaling of LifeTree items since child colliders don't get calculated into render bounds by default
            Bounds newBounds = Globals.GetTotalColliderBounds(newDrawnObj.gameObject);
            Bounds oldBounds = Globals.GetTotalColliderBounds(obj.gameObject);
            // The copy only ever shrinks. For example, a case collider height of 2 with
            // m_originalScale.y 0.5 gives a target of 1, so a 1.5-high copy is passed to
            // SetLocalScaleToXOnLargestSide with 1, while a 0.8-high copy is left alone.
            if (newBounds.size.y > oldBounds.size.y * obj.m_originalScale.y)
            {
                float desiredHeight = oldBounds.size.y * obj.m_originalScale.y;
                Globals.SetLocalScaleToXOnLargestSide(newDrawnObj.gameObject, desiredHeight);
            }
        }
        else if (r.bounds.size.y > Globals.GetTotalBounds(obj.gameObject).size.y * obj.m_originalScale.y)
        {
            float desiredHeight = Globals.GetTotalBounds(obj.gameObject).size.y * obj.m_originalScale.y;
            Globals.SetLocalScaleToXOnLargestSide(newDrawnObj.gameObject, desiredHeight);
        }

        // SetRootPosition put the pivot at the case centre. Adding the pivot minus the bounds
        // centre moves the bounds centre onto that point, so the visible art, not the pivot, sits
        // centred.
        Vector3 currentToPivotOffset = newDrawnObj.transform.position - r.bounds.center;
        newDrawnObj.transform.localPosition = new Vector3(
            newDrawnObj.transform.localPosition.x + currentToPivotOffset.x,
            newDrawnObj.transform.localPosition.y + currentToPivotOffset.y, 0.01f);

        // Once the copy is reparented, z is set to 0.01 in the case's local space.
        // Hero_DragonSkull also gets a fixed local x of 0.35.
        newDrawnObj.transform.parent = obj.transform;
        if(newDrawnObj.Definition.PrefabName == "Hero_DragonSkull")
        {
            newDrawnObj.transform.localPosition = new Vector3(0.35f, newDrawnObj.transform.localPosition.y, 0.01f);
        }
        else
        {
            newDrawnObj.transform.localPosition = new Vector3(newDrawnObj.transform.localPosition.x, newDrawnObj.transform.localPosition.y, 0.01f);
        }

        // GetComponents reads only the copy's root object. Colliders on its children stay enabled.
        Collider2D[] colliders = newDrawnObj.GetComponents<Collider2D>();
        foreach (Collider2D collider in colliders)
        {
            collider.enabled = false;
        }

        UnityEngine.Object.Destroy(oldPar.gameObject);
    }

    /// <summary>
    /// Rebuilds a bought case: it zeroes the cracks' local z, removes the countdown meter,
    /// recreates the item copy, shows the confirmation popup and plays both crack sounds.
    /// </summary>
    public void OnProgressionDupeCasePurchasedCreation(DrawnObject obj)
    {
        obj.GetComponent<ProgressionDupe>().cracks.transform.localPosition = new Vector3(obj.GetComponent<ProgressionDupe>().cracks.transform.localPosition.x, obj.GetComponent<ProgressionDupe>().cracks.transform.localPosition.y, 0f);
        obj.DetachProgressBar();
        CreateDupeIcon(obj);
        obj.ShowConfirmationPopup();
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_DupeGlassCracks_1);
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_DupeGlassCracks_2);
    }

    private static void AttachProgressMeterTimer(DrawnObject obj, TimerData timerData)
    {
        obj.AttachProgressBar("NGUI_InWorld_TimedownMeter_Dupe", (uiProgressBar, optionalUILabel) =>
        {
            // With no timer, both duration and seconds left are 0.
            uiProgressBar.GetComponent<ProgressMeter_TimeDown>().m_duration = timerData != null ? (float)timerData.Duration : 0;
            uiProgressBar.GetComponent<ProgressMeter_TimeDown>().m_secondsLeft = timerData != null ? (float)timerData.RemainingTime : 0;
        }, false);
    }

    public string GetPrefabForWidthAndHeight(MatchObjectDefinition definition, bool purchased = false)
    {
        // A 2x1 definition gives "ProgressionDupe_Case_2x1", or
        // "ProgressionDupe_Case_Purchased_2x1" when purchased is true.
        return "ProgressionDupe_Case" + "_" + (purchased ? "Purchased_" : string.Empty) + definition.WidthInTiles + "x" + definition.HeightInTiles;
    }

    public void CreateCase(DrawnObject mainNewObject)
    {
        // The test flag bypasses both the HasDupeChance check and the random roll. The board-space
        // check still applies.
        if (mainNewObject.Definition.HasDupeChance || ConsoleCommands.TEST_ALWAYS_PROGRESSION_DUPE)
        {
            if (Globals.Chance(mainNewObject.Definition.DupeChance) || ConsoleCommands.TEST_ALWAYS_PROGRESSION_DUPE)
            {
                GameObject dupeCasePrefab = PrefabDB.GetPrefab(GetPrefabForWidthAndHeight(mainNewObject.Definition));
                if (!Board.Instance.BoardTooFullFor(dupeCasePrefab))
                {
                    // The case starts at the new item's centre. Its custom loot bundle holds the
                    // item's own prefab, and GetLoot later reads that prefab back as
                    // PrefabLoot[0].
                    DrawnObject.CreateAndSwoopAndSetCustomLootBundle(dupeCasePrefab, mainNewObject.DrawnCenter, PrefabDB.GetPrefab(mainNewObject.Definition.PrefabName));
                }
            }
        }
    }

    /// <summary>
    /// Returns the first prefab in the case's loot bundle. If the bundle is missing or has no
    /// prefab loot, it shows an error and returns null.
    /// </summary>
    private GameObject GetLoot(DrawnObject obj)
    {
        if (obj.CustomLootBundle == null || !obj.CustomLootBundle.HasPrefabLoot)
        {
            GuiManager.ErrorMessage("Tried to obtain prefab from loot bundle but it was empty.");
            return null;
        }

        return obj.CustomLootBundle.PrefabLoot[0];
    }

    public void CustomCall_ProgressionDupeDialogOpen(DrawnObject drawnObject)
    {
        Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> CustomCall_ProgressionDupeDialogOpen : " + drawnObject.Definition.PrefabName + " -- " + drawnObject.CustomLootBundle.HasLoot);

        string timerID = GetTimerId(drawnObject);

        // The offer opens only for an unbought case whose timer exists and has not expired.
        // Otherwise the tap does nothing.
        bool purchased = ShopSaveManager.HasPurchasedProgressionDupe(timerID);
        if (!purchased)
        {
            TimerData timer = GGServices.GetTimerManager().GetTimer(timerID);
            if (timer != null && timer.Status != EnumTimerStatus.EXPIRED)
            {
                Singleton<InLevel_UIEventHandler>.Instance.ShowProgressionDupeOffer(drawnObject, GetLoot(drawnObject));
                GGAnalyticsHelper.SendProgressionDupeEvent("click", MatchObjectDefinition.Definitions[GetLoot(drawnObject).name], 0, timer.RemainingTime);
            }
        }
    }

    public void CustomCall_ProgressionDupePurchasedTap(DrawnObject obj)
    {
        // The coroutine runs on this controller, not on the case, so it keeps going through the
        // case's destruction and relies on its own checks instead.
        StartCoroutine(AwardDupe(obj));
    }

    /// <summary>
    /// Runs the reveal in three timed steps: particles for 0.8 s, then the shatter sound and 0.2 s,
    /// then the glass and cracks are hidden for 0.75 s. After that the case is replaced with the
    /// loot item, which flashes white. After each wait it stops if the level changed or the case no
    /// longer verifies.
    /// </summary>
    IEnumerator AwardDupe(DrawnObject obj)
    {
        foreach (ParticleSystem particle in obj.GetComponentsInChildren<ParticleSystem>())
        {
            particle.transform.localScale = Vector3.one;
            particle.Play();
        }
        obj.GetComponent<ProgressionDupe>().explosionParent.transform.localScale = Vector3.one;

        Level currentLevel = Game.Instance.CurrentLevel;

        yield return new WaitForSeconds(0.8f);

        //Deals with victory in the mean time.
        if (currentLevel != Game.Instance.CurrentLevel || obj.Verify() == false) yield break;

        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_DupeGlassShatters);
        yield return new WaitForSeconds(0.2f);

        //Deals with victory in the mean time.
        if (currentLevel != Game.Instance.CurrentLevel || obj.Verify() == false) yield break;

        foreach (ParticleSystem particle in obj.GetComponentsInChildren<ParticleSystem>())
        {
            // Particles are detached so the coming replacement of the case does not destroy them
            // mid-play. Each one removes itself after 3 seconds instead.
            particle.transform.parent = null;

            Component_AutoKillTimer autoKiller = particle.gameObject.AddComponent<Component_AutoKillTimer>() as Component_AutoKillTimer;
            autoKiller.Init(3.0f);

            particle.transform.localScale = Vector3.one;
        }

        obj.GetComponent<ProgressionDupe>().glass.enabled = false;
        obj.GetComponent<ProgressionDupe>().cracks.enabled = false;
        yield return new WaitForSeconds(0.75f);

        //Deals with victory in the mean time.
        if (currentLevel != Game.Instance.CurrentLevel || obj.Verify() == false) yield break;

        DrawnObject purchased = obj.DestroyAndReplaceWith(MatchObjectDefinition.Definitions[GetLoot(obj).name], false);
        Flasher.FlashWhite(purchased);
    }
}
public class DailyChestDefinition
{
    public int Step;
    public string ChestId;

    /// <summary>
    /// Reads the "Step" and "Chest ID" columns by direct cast, so a row must hold values of those
    /// types.
    /// </summary>
    public DailyChestDefinition(ExcelRow row)
    {
        Step = (int)row["Step"];
        ChestId = (string)row["Chest ID"];
    }

    private const string k_TabName = "DailyChests";
    private const string k_DataResourceFileName = "_Data_DailyChests";

    public static List<DailyChestDefinition> Definitions = new List<DailyChestDefinition>();

    /// <summary>
    /// Appends to Definitions without clearing it first, so each call adds the table's rows again.
    /// </summary>
    public static void LoadDailyChestDefinitions()
    {
        ExcelTextDatabase database = new ExcelTextDatabase(DailyChestDefinition.k_DataResourceFileName, DailyChestDefinition.k_TabName);

        foreach (ExcelRow row in database.Rows)
        {
            //Ignore header and blank rows.
            if (string.IsNullOrEmpty(row["Step"].String())) continue;

            DailyChestDefinition definition = new DailyChestDefinition(row);
            DailyChestDefinition.Definitions.Add(definition);
        }
    }

    public static DailyChestDefinition GetChestDefinitionAfterDays(int index)
    {
        // The index wraps around the list: with 7 definitions, day 9 gives entry 2. This needs at
        // least one loaded definition, and a non-negative index, because C# % keeps the sign of
        // the left operand.
        index = index % DailyChestDefinition.Definitions.Count;
        return DailyChestDefinition.Definitions[index];
    }
}
