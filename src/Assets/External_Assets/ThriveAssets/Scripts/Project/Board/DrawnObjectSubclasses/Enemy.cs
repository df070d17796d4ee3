using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enemy driven by a per-frame state machine. Every initialized enemy stays in the static Enemies
/// list until it is destroyed or Enemy_SceneChangeCleanup clears the list.
/// </summary>
public class Enemy : Being {
    public GameObject m_EyesEvil;

    /// <summary>
    /// Shared by all enemies. Entries are added in MainInitialization, removed in
    /// DestroyDrawnObject, and wiped by Enemy_SceneChangeCleanup.
    /// </summary>
    public static List<Enemy> Enemies = new List<Enemy>();

    private const float k_wanderChanceIfOverDeadTiles = 0.8f;
    private const int k_LIVING_CELLS_NEEDED_TO_KILL_IN_EVENT_LEVEL = 30;

    /// <summary>
    /// Seconds an enemy waits after SpawnInit before it picks its first action.
    /// </summary>
    private static RangeF k_spawnIdleTimeRange = new RangeF(4, 10);
    private static RangeF k_scaleVariation = new RangeF(0.8f, 1.2f);

    private EnemyStateID EnemyState;
    private Timer m_spawnTimer;
    private int m_darkMagicAudioLoopID = -1;

    public EnemyDefinition EnemyDef {
        get { return Definition as EnemyDefinition; }
    }

    // Initialization

    protected override void Awake() {
        base.Awake();
        // One factor scales x and y together, so proportions are kept: 1.1 turns a 2 by 3 scale
        // into 2.2 by 3.3, and z is forced to 1. Resting and original scale then store this varied
        // size, so later scale changes return to it rather than to the prefab size.
        float randomScale = k_scaleVariation.Random();
        transform.localScale = new Vector3(transform.localScale.x * randomScale, transform.localScale.y * randomScale, 1);
        m_restingScale = transform.localScale;
        m_originalScale = transform.localScale;
    }

    public override void MainInitialization() {
        // Start also calls this. Once m_initialized is set, repeat calls return before
        // Enemies.Add, so the list gets no duplicates.
        if(m_initialized) return;
        base.MainInitialization();
        m_idleTimer = new Timer(EnemyDef.IdleTimeRange);
        Enemies.Add(this);
    }

    protected override void Start() {
        base.Start();
        MainInitialization();
    }

    public void SpawnInit() {
        EnemyState = EnemyStateID.Spawning;
        m_spawnTimer = new Timer(k_spawnIdleTimeRange);
    }

    public override void Tapped() {
        base.Tapped();

        if(BeingIsAttackable()) {
            Monster.TrySendAttackerToTarget(this);
        }
    }

    public override void DoubleTapped() {
        base.DoubleTapped();

        if(BeingIsAttackable()) {
            Monster.TrySendAllAttackersToTarget(this);
        }
    }

    /// <summary>
    /// Returns null when no enemy is alive and in a killable state. The comparison is strict, so on
    /// a tie the first enemy in the list wins.
    /// </summary>
    public static Enemy GetEnemyWithLeastLife() {
        float lowestHPSeen = float.MaxValue;
        Enemy weakestEnemy = null;

        foreach(Enemy e in Enemies) {
            if(!e.Killed && e.IsInAKillableState() && e.HP < lowestHPSeen) {
                lowestHPSeen = e.HP;
                weakestEnemy = e;
            }
        }

        return weakestEnemy;
    }
    
    protected override void Update() {
        base.Update();

        // base.Update still runs while paused or outside the Normal match state; only the enemy
        // state machine is skipped.
        if(Game.IsSimulationPaused()) return;
        if(MatchState != MatchStateID.Normal) return;

        EnemyUpdate();
    }

    // Main update method for state machine
    private void EnemyUpdate() {
        if(EnemyState == EnemyStateID.Idle) {
            EnemyUpdate_Idle();
        }
        else if(EnemyState == EnemyStateID.Spawning) {
            EnemyUpdate_Spawning();
        }
        else if(EnemyState == EnemyStateID.DropItem) {
            BeingUpdate_DropItem();
        }
        else if(EnemyState == EnemyStateID.Wander) {
            BeingUpdate_Wander();
        }
        else if(EnemyState == EnemyStateID.BreakSomething) {
            EnemyUpdate_BreakSomething();
        }
        else if(EnemyState == EnemyStateID.StealSomething) {
            EnemyUpdate_StealSomething();
        }
        else if(EnemyState == EnemyStateID.KillTile) {
            EnemyUpdate_KillTile();
        }
        else {
            GuiManager.ErrorMessage("Unandled Enemey State: " + EnemyState);
        }
    }
    
    // Set state to idle without interrupting something more important
    protected override void SetToIdle() {
        base.SetToIdle();
        EnemyState = EnemyStateID.Idle;
        if(m_EyesEvil != null) m_EyesEvil.SetActive(false);
    }

    // For instance, if we're pulling a character out of the house, and we drop it off next to this enemy,
    // normally we wouldn't interrupt the enemy from doing it evil. It will finish, and then tell us to drop
    // the character off somewhere (we need to do this, because characters can't sit on evil tiles). But there
    // are some times in the game when we will need to be able to kick this enemy out of his evil state and drop the
    // guy off. This method needs to handle all of the possible state "cleanups" that might be required.
    // Returns true if actually set to idle--even if it was already idle.
    // If we can't safely, return false and do something else
    public static void TryForceAllEnemiesToIdle() {
        // Results are ignored. Carriers are force-dropped without allowing the item to be
        // destroyed. Enemies in states other than Idle, Wander or DropItem log an error and keep
        // their state.
        foreach(Enemy e in Enemies) {
            e.SetToIdleIfInterruptible(true, false);
        }
    }

    /// <summary>
    /// Returns true only after SetToIdle has run. DropItem needs allowForceDropOfItem and a
    /// successful forced drop. Idle and Wander go straight to idle. Any other state returns false
    /// unchanged.
    /// </summary>
    public bool SetToIdleIfInterruptible(bool allowForceDropOfItem, bool allowDestructionOfDropItem) {
        if(EnemyState == EnemyStateID.DropItem) {
            if(allowForceDropOfItem) {
                if(!TryForceDropCarriedItem(allowDestructionOfDropItem)) {
                    return false;
                }
            }
            else {
                return false;
            }
        }
        else if(EnemyState == EnemyStateID.Idle || EnemyState == EnemyStateID.Wander) {
            // Do nothing, since we can just let this happen
        }
        else {
            GuiManager.ErrorMessage("Unhandled state in Enemy.cs::SetToIdleIfInterruptible()");
            return false; // Don't know what's safe from here.
        }

        SetToIdle();
        return true;
    }

    //
    // State: Idle
    // (Just little beautiful idle action. Happens for all characters.)
    private void EnemyUpdate_Idle() {
        m_idleTimer.Update(Time.deltaTime);
        if(m_idleTimer.Done) {
            ChooseAnAction();
        }
    }

    //
    // State: Spawning
    //
    private void EnemyUpdate_Spawning() {
        m_spawnTimer.Update(Time.deltaTime);
        // Stays in Spawning until the timer finishes. After that there is a 20% shout chance
        // before the first action is chosen.
        if(m_spawnTimer.Going) {
            return;
        }
        if(Globals.Chance(0.20f)) {
            Shouts.Shout(ShoutCategoryID.EnemyAppear, ShoutPrefabID.FloatingTextPro_ShoutRed, this);
        }
        ChooseAnAction();
    }

    //
    // State: Wander
    //
    protected override void SetToWander() {
        base.SetToWander();
        EnemyState = EnemyStateID.Wander;
    }

    //
    // Interfaces
    //
    public override void Select() {
        base.Select();
    }

    //
    // Action Selection
    //

    private void ChooseAnAction() {
        // If we're in a home area, we don't want to make trouble
        if(Game.Instance.CurrentLevel.Data.IsAHomeArea) {
            // Home areas never get evil actions, whatever Chance_EvilAction is.
            ChooseBenignAction();
        }
        else if(Globals.Chance(EnemyDef.Chance_EvilAction)) {
            ChooseEvilAction();
        }
        else {
            ChooseBenignAction();
        }
    }

    private void ChooseEvilAction() {
        // Only behaviours the definition enables go into the bag, each weighted by its Weight_
        // value.
        ChanceBag<EnemyStateID> actionChances = new ChanceBag<EnemyStateID>();

        if(EnemyDef.Steals) {
            actionChances.Add(EnemyStateID.StealSomething, EnemyDef.Weight_Steal);
        }
        if(EnemyDef.Breaks) {
            actionChances.Add(EnemyStateID.BreakSomething, EnemyDef.Weight_Break);
        }
        if(EnemyDef.KillsTiles) {

            // Watch for legned crash!
            //    If we are in an event level and we have wandering enemies, make sure the living cell count is sufficiently high,
            //    or it's possible for enemies to perpetually kill the level and force it to clean up on the next update
            bool goodConditionsForKillTile = true;
            // In event areas, tile killing is only offered while more than 30 living cells remain
            // (31 or more) and at least one monster is active.
            if(Game.InAnEventArea) {
                if(!(Singleton<Board>.Instance.LivingCells.Count > k_LIVING_CELLS_NEEDED_TO_KILL_IN_EVENT_LEVEL && Monster.ActiveMonsters.Count > 0)) {
                    goodConditionsForKillTile = false;
                }
            }
            if(goodConditionsForKillTile) {
                actionChances.Add(EnemyStateID.KillTile, EnemyDef.Weight_KillTile);
            }
        }

        bool actionInitiated = false;
        // A pick that fails to start is removed, so each action is tried at most once. If none
        // starts, the enemy falls back to a benign action and the evil eyes stay off.
        while (actionChances.HasElements && !actionInitiated) {
            ChanceBagPair<EnemyStateID> actionPair = actionChances.RandomPair();
            actionInitiated = TryInitiateEvilAction(actionPair.Item);
            if(!actionInitiated) {
                actionChances.Remove(actionPair); // Remove it and try a new one
            }
        }

        if(actionInitiated) {
            // SetToIdle hides the eyes again when the evil action ends.
            if(m_EyesEvil != null) m_EyesEvil.SetActive(true);
        }
        else {
            ChooseBenignAction();
        }
    }

    private void ChooseBenignAction() {
        // Over a dead tile the enemy wanders 80% of the time and idles 20%; elsewhere it always
        // wanders.
        if(IsOverDeadTile()) {
            if(Globals.Chance(k_wanderChanceIfOverDeadTiles)) {
                SetToWander();
            }
            else {
                SetToIdle();
            }
        }
        else {
            SetToWander();
        }
    }

    // Initiate the evil action (find a targe and move into position)
    private bool TryInitiateEvilAction(EnemyStateID actionToTake) {
        if(actionToTake == EnemyStateID.StealSomething) {
            return TrySetToStealSomething();
        }
        else if(actionToTake == EnemyStateID.BreakSomething) {
            return TrySetToBreakSomething();
        }
        else if(actionToTake == EnemyStateID.KillTile) {
            return TrySetToKillTile();
        }
        else {
            GuiManager.ErrorMessage("Unhandled EnemyStateID in TryInitiateEvilAction() --> " + actionToTake);
            return false;
        }
    }

    //
    // Drop On: Anything
    //
    protected override void DroppedOnPotentialActionObject(DrawnObject potentialTarget, bool showFeedbackTextIfAvailable) {
        if(EnemyState != EnemyStateID.Idle) return;
    }

    //
    // State: Steal Something
    //
    // Returns true if decided on something to steal
    private bool TrySetToStealSomething() {
        return false;
    }

    private void EnemyUpdate_StealSomething() {
    }

    //
    // State: Break Something
    //
    // Returns true if decided on something to break
    private bool TrySetToBreakSomething() {
        // Get an object to break
        List<DrawnObject> objectsToConsider = Globals.RandomizedListCopy<DrawnObject>(DrawnObject.EnemyBreakables);
        // The list is shuffled first, so the first eligible object below is a random pick.
        if(objectsToConsider.Count == 0) {
            return false; // nothing found!
        }
        // Even with candidates, nothing is broken while the board is too full.
        if(Singleton<Board>.Instance.BoardTooFullForBeingToMakeNewObjects) {
            return false; // Scripted special case!
        }
        foreach(DrawnObject dObj in objectsToConsider) {
            // Make sure it's available and the enemy can break it
            if(dObj.EnemeyCanTargetForUse() && dObj.Definition.ItemLevel <= EnemyDef.Break_UpToLevel) {
                InitiateBreak(dObj);
                return true;
            }
        }
        return false;
    }

    private void InitiateBreak(DrawnObject target) {
        m_actionTarget = target;
        EnemyState = EnemyStateID.BreakSomething;
        // Breaking reuses the attack substates. Shooting starts at once, before the enemy reaches
        // its position.
        BeingSubstate_InBattleState = BeingSubstate_InBattleID.GetIntoPosition;
        ChooseDesiredAttackPosition();
        m_projectileLauncher.StartShootingAt(m_actionTarget);

        // Laugh all the time randomly! :D
        if(Globals.Chance(k_attackPositionYRangeOfX)) {
            Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_Bundle_EnemyLaugh, BundlePlayTypeID.Random, Root);
        }
    }

    // NOTE: Breaking is an attack, so we are using an attack state here
    private void EnemyUpdate_BreakSomething() {
        // Checked before any substate work, so the claim is released and shooting stops as soon as
        // the target goes bad.
        if(BadActionTarget()) {
            BreakObject_StopAndCleanUp();
            SetToIdle();
            return;
        }
        if(BeingSubstate_InBattleState == BeingSubstate_InBattleID.GetIntoPosition) {
            BeingUpdate_Attack_GetIntoPosition(m_actionTarget, EnemyDef.FastSpeed);
        }
        else if(BeingSubstate_InBattleState == BeingSubstate_InBattleID.JustArrivedAtTarget) {
            EnemyUpdate_BreakObject_JustArrivedAtTarget();
        }
        else if(BeingSubstate_InBattleState == BeingSubstate_InBattleID.Attacking) {
            m_usageTimer.Update(Time.deltaTime);
            // The attack ends when the timer runs out or when the target dies first.
            if(m_usageTimer.Done || m_actionTarget.Killed) {
                BreakObject_StopAndCleanUp();
                SetToIdle();
            }
        }
    }

    private void EnemyUpdate_BreakObject_JustArrivedAtTarget() {
        // The claim is only taken on arrival, so two enemies can travel to the same target and the
        // loser goes idle. Board fullness is checked again here because it can change during
        // travel. A claim that was won is released before going idle.
        bool claimed = m_actionTarget.TryClaimForEnemyAction();
        if(!claimed || Singleton<Board>.Instance.BoardTooFullForBeingToMakeNewObjects) {
            ClearFlipTarget();
            m_projectileLauncher.StopShootingAt(m_actionTarget);
            if(claimed) {
                m_actionTarget.UnclaimByEnemy();
            }
            SetToIdle(); // The target was claimed already.
            return;
        }
        // Attack length is drawn once per arrival from SecondsToAttackForRange.
        m_usageTimer.Set(EnemyDef.SecondsToAttackForRange.Random());
        SetFlipTarget(m_actionTarget);
        BeingUpdate_Attack_JustArrivedAtTarget();
    }

    private void BreakObject_StopAndCleanUp() {
        DetachProgressBar();
        ClearFlipTarget();
        m_projectileLauncher.StopShootingAt(m_actionTarget);
        if(m_actionTarget != null) {
            m_actionTarget.UnclaimByEnemy();
        }
    }

    //
    // State: Kill Tile
    //
    private bool TrySetToKillTile() {
        // With no living cells there is no target, and RandomElement is never called on an empty
        // list.
        if(Singleton<Board>.Instance.LivingCells.Count == 0) {
            return false;
        }
        Cell targetCell = Globals.RandomElement<Cell>(Singleton<Board>.Instance.LivingCells);
        InitiateKillTile(targetCell);
        return true;
    }

    private void InitiateKillTile(Cell targetCell) {
        m_targetCell = targetCell;
        EnemyState = EnemyStateID.KillTile;
        BeingSubState_InteractingWithCellState = BeingSubState_InteractWithCellID.EnRoute;

        // Laugh all the time randomly! :D
        if(Globals.Chance(k_attackPositionYRangeOfX)) {
            Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_Bundle_EnemyLaugh, BundlePlayTypeID.Random, Root);
        }
    }

    private void EnemyUpdate_KillTile() {
        if(BeingSubState_InteractingWithCellState == BeingSubState_InteractWithCellID.EnRoute) {
            Update_InteractWithCell_EnRoute(EnemyDef.AttackObjectRange, EnemyDef.FastSpeed);
        }
        else if(BeingSubState_InteractingWithCellState == BeingSubState_InteractWithCellID.JustArrived) {
            Update_InteractWithCell_JustArrived();
        }
        else if(BeingSubState_InteractingWithCellState == BeingSubState_InteractWithCellID.Interacting) {
            Update_InteractWithCell_Interacting();
        }
    }

    private void Update_InteractWithCell_JustArrived() {
        // Particles are keyed by GUID_String so that KillTile_StopAndCleanUp removes only this
        // enemy's loop. The audio loop ID is kept for the same cleanup.
        ParticleManager.AddLoopedParticlesTo(EnemyDef.ChannelSpellPrefabEffectName, m_projectileLauncher.gameObject, GUID_String);
        BeingSubState_InteractingWithCellState = BeingSubState_InteractWithCellID.Interacting;
        Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_Bundle_EnemyChamberDarkMagic, BundlePlayTypeID.Random, gameObject);
        m_darkMagicAudioLoopID = Singleton<AudioManager>.Instance.LoopAt(Singleton<AudioManager>.Instance.SFX_EnemyChannelMagic_LOOP, gameObject, true);
    }

    private void Update_InteractWithCell_Interacting() {
        // Progress is a fraction of KillTile_Seconds. With 5 seconds and 0.02 s frames, each frame
        // adds 0.004, so 250 frames add 1.0.
        float progressThisFrame = Time.deltaTime / EnemyDef.KillTile_Seconds;
        m_targetCell.AddDeadeningProgress(progressThisFrame, EnemyDef.KillTile_UpToLevel);
        if(m_targetCell.Dead) {
            KillTile_StopAndCleanUp();
            SetToIdle();
        }
    }

    private void KillTile_StopAndCleanUp() {
        ParticleManager.RemoveLoopedParticlesFrom(EnemyDef.ChannelSpellPrefabEffectName, m_projectileLauncher.gameObject, GUID_String, false);
        Singleton<AudioManager>.Instance.StopLoop(m_darkMagicAudioLoopID);
    }

    //
    // State: Drop Item
    //
    // Even if we want to reuse this, we need to override it to set the state at the end
    public override void CarryAndDrop(DrawnObject carryObject) {
        // DropItem is set before the base carry runs.
        EnemyState = EnemyStateID.DropItem;
        base.CarryAndDrop(carryObject);
    }

    public static void Enemy_SceneChangeCleanup() {
        // After this clear, destroying a listed enemy takes the not-found branch in
        // DestroyDrawnObject.
        if(Enemies != null) Enemies.Clear();
    }

    protected override void DieFromNoHP() {
        GoalManager.ZomblinKilled();
        base.DieFromNoHP();
    }

    //
    // Destruction
    //
    public override void DestroyDrawnObject(DeathReasonID deathReason) {
        // Claims, shooting, particles and audio loops are stopped before the enemy leaves the list
        // and the base destroy runs.
        if(EnemyState == EnemyStateID.BreakSomething) {
            BreakObject_StopAndCleanUp();
        }
        else if(EnemyState == EnemyStateID.KillTile) {
            KillTile_StopAndCleanUp();
        }
        if(!Enemies.Contains(this)) {
            // A missing entry is only reported outside the Icon match state and when the enemy was
            // not destroyed immediately.
            if(MatchState != MatchStateID.Icon && !m_destroyedImmediately) {
                GuiManager.ErrorMessage("Trying to remove Enemy from Enemies List, but it isn't there: " + name + " " + GUID);
            }
        }
        else {
            Enemies.Remove(this);
        }
        base.DestroyDrawnObject(deathReason);
    }
    
    public static int GetNumLivingEnemies() {
        // Counts every enemy still in Enemies. Unlike GetEnemyWithLeastLife, it does not skip
        // Killed ones.
        return Enemies.Count;
    }

    //
    // Saving
    //
    public override bool ShouldSave() {
        return base.ShouldSave();
    }

    //
    // Limitations
    //
    protected override bool CanBringHome() {
        return base.CanBringHome();
    }

    public static int CountNumInState(EnemyStateID enemyState) {
        int count = 0;
        for(int i = 0; i < Enemies.Count; ++i) {
            if(Enemies[i].EnemyState == enemyState) {
                ++count;
            }
        }

        return count;
    }
}
