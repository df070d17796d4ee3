/*
 * Runs each dragon on the board as a per-frame state machine. Update hands off to MonsterUpdate,
 * which picks a handler for the current MonsterStateID, and most handlers move through the
 * inherited sub-states: en route, just arrived, then using the object. All instances share static
 * lists of every dragon, the active dragons and the dragons ranked by build speed, plus a running
 * dragon-power total. MainInitialization registers an instance in these, DestroyDrawnObject
 * removes it, and Monster_SceneChangeCleanup empties them between scenes. An idle dragon picks its
 * own task in a fixed priority order, while player drops, double taps and group orders all go
 * through DroppedOnPotentialActionObject. In home areas, actions spend work capacity through
 * TryUseAWorkCapacity, and save helpers store and restore names, level IDs, carried items,
 * capacity and sleeping or relaxing placement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BrataRen.MergeDragons;
using UnityEngine;

public class Monster : Being
{
	/// <summary>
	/// When false, MonsterUpdate_Idle returns before the idle timer ticks, so no dragon picks its
	/// own action. Player-directed drops and attacks do not pass through the idle handler and still
	/// work.
	/// </summary>
	public static bool Cheat_AllAutonomyOn = true;

	/// <summary>
	/// Only OverallDelta makes ThrowDragonPowerFloatingText start the delayed dragon-power popup
	/// for a new dragon.
	/// </summary>
	public static DragonPowerHeadlineStyleID DragonPowerHeadlineStyle = DragonPowerHeadlineStyleID.OverallDelta;

	/// <summary>
	/// Probability from 0 to 1 of a greeting shout when a dragon hatches outside a home area;
	/// inside a home area TryShowGreeting always greets.
	/// </summary>
	public const float k_chanceOfDragonGreeting = 0.3f;

	private const string k_dragonNameBaseLocKey = "DragonName/Name_";

	/// <summary>
	/// Upper bound given to Globals.RandomInt when JustBorn builds a name key by appending the
	/// index to "DragonName/Name_", giving keys such as "DragonName/Name_42".
	/// </summary>
	private const int k_maxDragonNameIndex = 279;

	/// <summary>
	/// Applied to walk speed while en route to build, harvest or work-on targets under user
	/// direction, so a walk speed of 1.2 becomes 6. Trips to sleep or relax never get it.
	/// </summary>
	private const float k_userDirectedMoveSpeedMultiplier = 5f;

	/// <summary>
	/// PickFillerAction over a dead tile wanders 20% of the time and otherwise stays idle; anywhere
	/// else it always wanders.
	/// </summary>
	private const float k_wanderChanceIfOverDeadTiles = 0.2f;

	/// <summary>
	/// Once IsBoardTooFullOfActiveMonsters is true, an idle dragon in a home area with capacity
	/// left has this chance per decision of heading to a house to relax.
	/// </summary>
	private const float k_relaxChanceWhenBoardTooFullOfMonsters = 0.33f;

	/// <summary>
	/// Dragons whose MonsterType is not Builder consider building with this chance per decision;
	/// Builder dragons always consider it.
	/// </summary>
	private const float k_buildChanceForNonBuilder = 0.3f;

	private const int k_maxActiveMonsters = 16;

	/// <summary>
	/// Random duration range for the idle timer that Awake creates; a dragon waits this long before
	/// choosing its next autonomous action.
	/// </summary>
	private RangeF k_idleTimeRange = new RangeF(2.5f, 5.5f);

	/// <summary>
	/// After a harvest, CarryAndDrop draws a value from this range and passes it to the idle
	/// timer's TimeTravelTo.
	/// </summary>
	private RangeF k_idleTimeRangeJustHarvested = new RangeF(0.5f, 1.5f);

	/// <summary>
	/// Added to s_baseNumConcurrentHarvesters in NumConcurrentHarvestersAllowed.
	/// </summary>
	public static int s_earnedAdditionalConcurrentHarvesters = 0;

	public static int s_baseNumConcurrentHarvesters;

	/// <summary>
	/// Remaining home-area action budget. TryUseAWorkCapacity lowers it and clamps it at 0, it is
	/// saved as is, and at zero ChooseAnAutonomousAction sends the dragon to sleep.
	/// </summary>
	public int m_workCapacityLeft;

	/// <summary>
	/// Starting budget that GetTotalWorkCapacity sums. It is set from the definition, the hatch
	/// bonus or RefreshWorkCapacity; after a load it equals the saved remaining value rather than
	/// the earlier start.
	/// </summary>
	private int m_workCapacityInitial;

	/// <summary>
	/// Every initialized, non-icon dragon in the level, in registration order; the send and count
	/// helpers iterate in this order.
	/// </summary>
	public static List<Monster> Monsters = new List<Monster>();

	/// <summary>
	/// Dragons currently on the board and awake. SetActiveState toggles membership, and the count
	/// of 16 is the "board too full" threshold.
	/// </summary>
	public static List<Monster> ActiveMonsters = new List<Monster>();

	/// <summary>
	/// Sorted by descending BuildSpeedMultiplier so GetMostEligibleBuilder tries the fastest
	/// builders first.
	/// </summary>
	public static List<Monster> BestBuilders = new List<Monster>();

	public string FirstName = string.Empty;

	/// <summary>
	/// Top-level state dispatched by MonsterUpdate; finer progress lives in the inherited
	/// BeingSubState_UseObjectState or BeingSubstate_InBattleState.
	/// </summary>
	private MonsterStateID MonsterState;

	/// <summary>
	/// Counts down the go-inside animation before MonsterUpdate_SleepOrRelax calls EnterHome.
	/// </summary>
	private Timer m_monsterStateDelay = new Timer(1f);

	/// <summary>
	/// Counts down the harvest duration already divided by HarvestSpeedMultiplier; the progress bar
	/// reads it too.
	/// </summary>
	public float m_harvestSecondsLeft;

	/// <summary>
	/// Empty means no home. It is set the first time the dragon initializes in a home area, and
	/// HasAHome, IsHome and AwayFromHome compare it with the current level.
	/// </summary>
	public string m_homeLevelID = string.Empty;

	public string m_currentLevelID = string.Empty;

	/// <summary>
	/// Maps a dragon GUID to the GUID of the house it slept in.
	/// InitMonsterFromSaveData_TryRestoreSleepingOrRelaxingState reads each entry once and removes
	/// it.
	/// </summary>
	public static UberDictionary<ulong, ulong> LoadingSleeperToHomeGuidMap = new UberDictionary<ulong, ulong>("LoadingSleeperToHomeGuidMap", "Monster.cs");

	/// <summary>
	/// Same as the sleeper map but for dragons that were relaxing; it is only checked when the
	/// sleeper map has no entry for the GUID.
	/// </summary>
	public static UberDictionary<ulong, ulong> LoadingRelaxerToHomeGuidMap = new UberDictionary<ulong, ulong>("LoadingRelaxerToHomeGuidMap", "Monster.cs");

	/// <summary>
	/// Remembers the last user-directed target and action. TryFindHarvestTarget tries that target,
	/// then objects of the same definition, before any other harvestable.
	/// </summary>
	private DragonIntent m_userCampIntent = new DragonIntent();

	/// <summary>
	/// One work-on tick: each time this timer finishes, one more unit of capacity is spent and the
	/// timer restarts.
	/// </summary>
	private Timer m_workOnTimer = new Timer(0.5f);

	/// <summary>
	/// Makes TryTrackNewDragonPower add this dragon's power at most once per instance.
	/// </summary>
	private bool m_dragonPowerTalliedThisLoad;

	/// <summary>
	/// Sum of DragonPower over counted dragons. It also sets the hatch capacity bonus and the
	/// special harvest limit when the total is exactly 2.
	/// </summary>
	public static int TotalDragonPower = 0;

	private static bool s_playedUserDirectedFeedbackThisFrame = false;

	public static int NumMonsters
	{
		get
		{
			return Monsters.Count;
		}
	}

	/// <summary>
	/// True only when dragons exist (power above 0) but none are active, so an empty board does not
	/// count as asleep.
	/// </summary>
	public static bool AllMonstersAlseep
	{
		get
		{
			return Monster.ActiveMonsters.Count == 0 && Monster.TotalDragonPower > 0;
		}
	}

	public static int NumConcurrentHarvestersAllowed
	{
		get
		{
			return Monster.s_baseNumConcurrentHarvesters + Monster.s_earnedAdditionalConcurrentHarvesters;
		}
	}

	public bool IsActive
	{
		get
		{
			return ActiveMonsters.Contains(this);
		}
	}

	/// <summary>
	/// Dragons carrying a harvested item still count against the cap. With a base of 2 and 1
	/// earned, 3 are allowed; 2 harvesting plus 1 dropping hits the cap.
	/// </summary>
	public bool HarvesterCapHit
	{
		get
		{
			return Monster.CountNumInState(MonsterStateID.Harvest) + Monster.CountNumInState(MonsterStateID.DropItem) >= Monster.NumConcurrentHarvestersAllowed;
		}
	}

	/// <summary>
	/// Limits harvesting to one dragon at a time; ChooseAnAutonomousAction applies it only in a
	/// home area when TotalDragonPower is exactly 2.
	/// </summary>
	public bool HarvesterCapForHomeStartHit
	{
		get
		{
			return Monster.CountNumInState(MonsterStateID.Harvest) + Monster.CountNumInState(MonsterStateID.DropItem) >= 1;
		}
	}

	public MonsterDefinition MonsterDef
	{
		get
		{
			return Definition as MonsterDefinition;
		}
	}

	public bool HasAHome
	{
		get
		{
			return m_homeLevelID != string.Empty;
		}
	}

	public bool IsHome
	{
		get
		{
			return HasAHome && m_homeLevelID == Game.Instance.CurrentLevel.ID;
		}
	}

	public bool AwayFromHome
	{
		get
		{
			return HasAHome && m_homeLevelID != Game.Instance.CurrentLevel.ID;
		}
	}

	public bool Summoned
	{
		get
		{
			return AwayFromHome;
		}
	}

	public Enemy EnemyTarget
	{
		get
		{
			return m_actionTarget.AsEnemy;
		}
	}

	/// <summary>
	/// The idle timer is built here so it exists before MainInitialization or the first Update uses
	/// it.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_idleTimer = new Timer(k_idleTimeRange);
	}

	public static void LevelLoadComplete()
	{
		GoalManager.DragonPowerChanged();
	}

	/// <summary>
	/// Returns early once m_initialized is set, so the call from Start after an earlier call does
	/// not register the dragon twice. Icon and draw-only copies, or a call with no level loaded,
	/// stop after the base setup and never join the lists or the power total. Capacity comes from
	/// the definition before JustBorn, so the hatch bonus adds on top of it. Power is tallied
	/// before JustBorn, so the bonus tiers see a total that already includes this dragon.
	/// </summary>
	public override void MainInitialization()
	{
		if (m_initialized)
		{
			return;
		}
		base.MainInitialization();
		if (MatchState == MatchStateID.Icon || MatchState == MatchStateID.DrawOnly || Game.Instance.CurrentLevel == null)
		{
			return;
		}
		Monsters.Add(this);
		InsertInBestBuildersList();
		InitLevelIDs();
		InitLocalMonsterDataFromDefinition();
		FindTemporaryHomeObject();
		TryTrackNewDragonPower();
		if (Game.InAHomeArea && MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE && GGDragonSleepingController.AreDragonsSleeping())
		{
			TrySendToSleep();
		}
		if (!LoadedFromSave)
		{
			JustBorn();
		}
	}

	protected override void Start()
	{
		base.Start();
		MainInitialization();
	}

	/// <summary>
	/// Runs only for dragons not restored from a save: it marks the dragon active, may greet, picks
	/// a random localized name and adds the hatch bonus.
	/// </summary>
	private void JustBorn()
	{
		ActiveMonsters.Add(this);
		TryShowGreeting();
		Singleton<MusicManager>.Instance.TryStartOrContinueTrack();
		if (FirstName == string.Empty)
		{
			string key = "DragonName/Name_" + Globals.RandomInt(0, 279);
			FirstName = I2.Loc.ScriptLocalization.Get(key);
			// Until the player has won at least one level the name stays empty, so Select shows an
			// empty label.
			if (LevelDataManager.GetNumLevelsWon() == 0)
			{
				FirstName = string.Empty;
			}
		}
		TryAddExtraActionsOnBeingHatched();
	}

	/// <summary>
	/// Keeps an existing home object that still verifies; otherwise it picks a random house in the
	/// level and leaves the field unchanged if there is none or the pick fails Verify.
	/// </summary>
	private void FindTemporaryHomeObject()
	{
		if (!Game.InAHomeArea)
		{
			return;
		}
		if (m_beingHomeObject == null || !m_beingHomeObject.Verify())
		{
			if (DrawnObject.CategoryObjects.ContainsKey(CategoryID.MonsterHouse))
			{
				List<DrawnObject> list = DrawnObject.CategoryObjects[CategoryID.MonsterHouse];
				if (list.Count == 0)
				{
					return;
				}
				DrawnObject drawnObject = Globals.RandomElement(list);
				if (drawnObject != null && drawnObject.Verify())
				{
					m_beingHomeObject = drawnObject;
				}
			}
		}
	}

	/// <summary>
	/// Only level-1 dragons hatched in a home area get bonus capacity, chosen by the current total
	/// power: below 2 adds 8, below 3 adds 7, below 10 adds 6, otherwise 5. For example, with
	/// WorkCapacity 3 and total power 4 the dragon starts with 9, and m_workCapacityInitial
	/// follows.
	/// </summary>
	private void TryAddExtraActionsOnBeingHatched()
	{
		if (!Game.InAHomeArea)
		{
			return;
		}
		if (Definition.ItemLevel == 1)
		{
			if (Monster.TotalDragonPower < 2)
			{
				m_workCapacityLeft += 8;
			}
			else if (Monster.TotalDragonPower < 3)
			{
				m_workCapacityLeft += 7;
			}
			else if (Monster.TotalDragonPower < 5)
			{
				m_workCapacityLeft += 6;
			}
			else if (Monster.TotalDragonPower < 7)
			{
				m_workCapacityLeft += 6;
			}
			else if (Monster.TotalDragonPower < 10)
			{
				m_workCapacityLeft += 6;
			}
			else
			{
				m_workCapacityLeft += 5;
			}
			m_workCapacityInitial = m_workCapacityLeft;
		}
	}

	/// <summary>
	/// Loaded dragons skip this; their capacity comes from InitMonsterFromSaveData.
	/// </summary>
	private void InitLocalMonsterDataFromDefinition()
	{
		if (LoadedFromSave)
		{
			return;
		}
		m_workCapacityLeft = MonsterDef.WorkCapacity;
		m_workCapacityInitial = MonsterDef.WorkCapacity;
	}

	/// <summary>
	/// Inserts before the first entry whose multiplier is less than or equal to this one, so equal
	/// speeds put the newest first. For example, [3, 2, 1] plus a 2 gives [3, 2(new), 2, 1].
	/// </summary>
	private void InsertInBestBuildersList()
	{
		for (int i = 0; i < BestBuilders.Count; i++)
		{
			if (BestBuilders[i].MonsterDef.BuildSpeedMultiplier <= MonsterDef.BuildSpeedMultiplier)
			{
				BestBuilders.Insert(i, this);
				return;
			}
		}
		BestBuilders.Add(this);
	}

	/// <summary>
	/// The current level ID always updates, but the home level is only set when still empty, so a
	/// dragon summoned elsewhere keeps its original home.
	/// </summary>
	public void InitLevelIDs()
	{
		m_currentLevelID = Game.Instance.CurrentLevel.Data.LevelID;
		if (Game.Instance.CurrentLevel.Data.IsAHomeArea && m_homeLevelID == string.Empty)
		{
			m_homeLevelID = Game.Instance.CurrentLevel.Data.LevelID;
		}
		OwnedMonsterManager.UpdateMonsterData(this);
	}

	/// <summary>
	/// Icon and draw-only states never count. Analytics tracking and the floating popup happen only
	/// for new dragons in a home area, not for ones restored from a save.
	/// </summary>
	private void TryTrackNewDragonPower()
	{
		if (!m_dragonPowerTalliedThisLoad)
		{
			if (ShouldCountDragonPower())
			{
				TotalDragonPower += MonsterDef.DragonPower;
				GoalManager.DragonPowerChanged();
				if (!LoadedFromSave && Game.InAHomeArea)
				{
					Track.DragonPowerIncreased(Game.Instance.CurrentLevel.ID, this, TotalDragonPower);
					ThrowDragonPowerFloatingText();
				}
			}
			m_dragonPowerTalliedThisLoad = true;
		}
	}

	/// <summary>
	/// Reads the stored camp stats of the level with ID "Level_Home"; a missing level (which also
	/// logs an error) or missing stats yields 0.
	/// </summary>
	public static int TryGetCampDragonPower()
	{
		if (!LevelDataManager.LevelData.ContainsKey("Level_Home"))
		{
			GuiManager.ErrorMessage("Could not find level with ID: Level_Home");
			return 0;
		}
		LevelData levelData = LevelDataManager.LevelData["Level_Home"];
		if (levelData.HomeStats == null)
		{
			return 0;
		}
		return levelData.HomeStats.m_dragonPower;
	}

	/// <summary>
	/// Same lookup as TryGetCampDragonPower but returns the stored star count.
	/// </summary>
	public static int TryGetCampTotalStars()
	{
		if (!LevelDataManager.LevelData.ContainsKey("Level_Home"))
		{
			GuiManager.ErrorMessage("Could not find level with ID: Level_Home");
			return 0;
		}
		LevelData levelData = LevelDataManager.LevelData["Level_Home"];
		if (levelData.HomeStats == null)
		{
			return 0;
		}
		return levelData.HomeStats.m_starsEarned;
	}

	private void TryShowGreeting()
	{
		if (LoadedFromSave || !Game.InLevelOrHome)
		{
			return;
		}
		// Home areas always greet; elsewhere the greeting happens with the
		// k_chanceOfDragonGreeting probability.
		if (Game.InAHomeArea || Globals.Chance(0.3f))
		{
			StartCoroutine(Co_ShowGreeting());
		}
	}

	/// <summary>
	/// After the 2 s wait the dragon may have been destroyed or picked up, so it re-checks before
	/// shouting. A Unity null test catches destroyed objects.
	/// </summary>
	public IEnumerator Co_ShowGreeting()
	{
		yield return new WaitForSeconds(2f);
		if (this != null && Verify() && !base.Selected)
		{
			Shouts.Shout(ShoutCategoryID.Hi, ShoutPrefabID.FloatingTextPro_ShoutYelloPurple, this);
		}
	}

	private void ThrowDragonPowerFloatingText()
	{
		if (DragonPowerHeadlineStyle == DragonPowerHeadlineStyleID.OverallDelta)
		{
			StartCoroutine(Co_ThrowDragonPowerFloatingText());
		}
	}

	/// <summary>
	/// Waits 4 s, then shows the power-up popup if the dragon still exists and verifies.
	/// </summary>
	public IEnumerator Co_ThrowDragonPowerFloatingText()
	{
		yield return new WaitForSeconds(4f);
		if (this != null && Verify())
		{
			FloatingText.CreateDragonPowerUp(this);
		}
	}

	/// <summary>
	/// Uses the same ShouldCountDragonPower test as the tally so removal subtracts exactly what was
	/// added.
	/// </summary>
	private void ReduceDragonPower()
	{
		if (ShouldCountDragonPower())
		{
			TotalDragonPower -= MonsterDef.DragonPower;
			GoalManager.DragonPowerChanged();
		}
	}

	/// <summary>
	/// Overwrites the total outright instead of adjusting it, then notifies goals.
	/// </summary>
	public static void CheatDragonPowerTo(int power)
	{
		TotalDragonPower = power;
		GoalManager.DragonPowerChanged();
	}

	/// <summary>
	/// Dragon logic only runs in the Basic match state, with a level loaded and the simulation not
	/// paused; base behaviour still updates in every case.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		if (Game.Instance.CurrentLevel != null && !Game.IsSimulationPaused() && MatchState == MatchStateID.Basic)
		{
			MonsterUpdate();
		}
	}

	/// <summary>
	/// DropItem and Wander use the inherited Being handlers; every other state has a
	/// Monster-specific handler, and an unknown value only logs an error.
	/// </summary>
	private void MonsterUpdate()
	{
		s_playedUserDirectedFeedbackThisFrame = false;
		if (MonsterState == MonsterStateID.Idle)
		{
			MonsterUpdate_Idle();
		}
		else if (MonsterState == MonsterStateID.Harvest)
		{
			MonsterUpdate_Harvest();
		}
		else if (MonsterState == MonsterStateID.Build)
		{
			MonsterUpdate_Build();
		}
		else if (MonsterState == MonsterStateID.WorkOn)
		{
			MonsterUpdate_WorkOn();
		}
		else if (MonsterState == MonsterStateID.DropItem)
		{
			BeingUpdate_DropItem();
		}
		else if (MonsterState == MonsterStateID.Attack)
		{
			MonsterUpdate_Attack();
		}
		else if (MonsterState == MonsterStateID.Wander)
		{
			BeingUpdate_Wander();
		}
		else if (MonsterState == MonsterStateID.Sleep)
		{
			MonsterUpdate_SleepOrRelax(HomeEnterReasonID.Sleep);
		}
		else if (MonsterState == MonsterStateID.Relax)
		{
			MonsterUpdate_SleepOrRelax(HomeEnterReasonID.Relax);
		}
		else
		{
			GuiManager.ErrorMessage("Unhandled Monster State: " + MonsterState);
		}
	}

	/// <summary>
	/// Resets autonomy to Autonomous, which ends the user-directed speed boost and lets the group
	/// send helpers pick this dragon again.
	/// </summary>
	protected override void SetToIdle()
	{
		base.SetToIdle();
		MonsterState = MonsterStateID.Idle;
		AutonomyLevel = AutonomyLevelID.Autonomous;
	}

	/// <summary>
	/// Called with forced drops disallowed, so dragons carrying items, sleeping or relaxing keep
	/// their state.
	/// </summary>
	public static void Save_TryForceAllMonstersToIdle()
	{
		foreach (Monster monster in Monsters)
		{
			monster.SetToIdleIfInterruptible(false);
		}
	}

	/// <summary>
	/// Returns whether the dragon is now idle. A carrying dragon goes idle only if a forced drop is
	/// allowed and succeeds, and a sleeping or relaxing dragon never does. Harvest, build, work-on
	/// and attack are stopped first to release reservations. Idle and Wander go straight to
	/// SetToIdle.
	/// </summary>
	public bool SetToIdleIfInterruptible(bool allowForceDropOfItem)
	{
		if (MonsterState == MonsterStateID.DropItem)
		{
			if (allowForceDropOfItem)
			{
				if (!TryForceDropCarriedItem(false))
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
		else
		{
			if (MonsterState == MonsterStateID.Sleep || MonsterState == MonsterStateID.Relax)
			{
				return false;
			}
			if (MonsterState == MonsterStateID.Harvest)
			{
				StopHarvesting();
			}
			else if (MonsterState == MonsterStateID.Build)
			{
				StopBuilding();
			}
			else if (MonsterState == MonsterStateID.WorkOn)
			{
				StopWorkingOn();
			}
			else if (MonsterState != MonsterStateID.Idle && MonsterState != MonsterStateID.Wander)
			{
				if (MonsterState == MonsterStateID.Attack)
				{
					StopAttacking();
				}
				else
				{
					GuiManager.ErrorMessage("Unhandled state in Monster.cs::SetToIdleIfInterruptible()");
					return false;
				}
			}
		}
		SetToIdle();
		return true;
	}

	private void MonsterUpdate_Idle()
	{
		if (!Cheat_AllAutonomyOn)
		{
			return;
		}
		// Camp autonomy switched off freezes autonomous choice only in home areas.
		if (!Game.CampAutonomyOn && Game.InAHomeArea)
		{
			return;
		}
		m_idleTimer.Update(Time.deltaTime);
		// While selected or highlighted the timer keeps running, but no action is chosen until the
		// player lets go.
		if (!Selected && !Highlighted && m_idleTimer.Done)
		{
			ChooseAnAutonomousAction();
		}
	}

	public override string GetDescriptionForInfoBar()
	{
		// With the newer sleeping system the bar shows rarity; otherwise home areas show remaining
		// over definition capacity and other levels show the unlimited text.
		if (MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE)
		{
			return I2.Loc.ScriptLocalization.Script.Rarity_Dragon_Label + " " + MonsterDef.Rarity.Name;
		}
		string text = I2.Loc.ScriptLocalization.Script.Dragon_ActionsLeft_Unlimited;
		if (Game.Instance.CurrentLevel.Data.IsAHomeArea)
		{
			text = I2.Loc.ScriptLocalization.Script.Dragon_ActionsLeft_Counted;
			text = text.Replace("{0}", m_workCapacityLeft.ToString());
			text = text.Replace("{1}", MonsterDef.WorkCapacity.ToString());
		}
		return text + " " + Definition.DescriptionShort_Base;
	}

	/// <summary>
	/// Two passes over the speed-ranked list: first dragons already idle or wandering, then any
	/// dragon in the Basic state that is not inside a home. SetToIdleIfInterruptible runs with
	/// forced drops disallowed, so carriers are skipped, and the returned dragon is already idle.
	/// Returns null if none qualifies.
	/// </summary>
	public static Monster GetMostEligibleBuilder()
	{
		foreach (Monster bestBuilder in BestBuilders)
		{
			if (bestBuilder.IsFreeToBuild() && bestBuilder.SetToIdleIfInterruptible(false))
			{
				return bestBuilder;
			}
		}
		foreach (Monster bestBuilder2 in BestBuilders)
		{
			if (bestBuilder2.CanInterruptToBuild() && bestBuilder2.SetToIdleIfInterruptible(false))
			{
				return bestBuilder2;
			}
		}
		return null;
	}

	protected override void SetToWander()
	{
		base.SetToWander();
		MonsterState = MonsterStateID.Wander;
	}

	/// <summary>
	/// Picking up a dragon interrupts its task, forcing any carried item down, and shows its name.
	/// </summary>
	public override void Select()
	{
		base.Select();
		SetToIdleIfInterruptible(true);
		SetLabel(FirstName);
	}

	public override void Deselect()
	{
		base.Deselect();
		ClearLabel();
	}

	/// <summary>
	/// Priority order: attack the closest target in range; in a home area sleep when out of
	/// capacity or relax when the board is crowded; build; harvest; and finally a filler action.
	/// Each step runs only if no earlier step committed the dragon.
	/// </summary>
	private void ChooseAnAutonomousAction()
	{
		bool flag = false;
		List<DrawnObject> potentialEnemyTargets = GetPotentialEnemyTargets();
		if (potentialEnemyTargets.Count > 0)
		{
			DrawnObject closestEnemy = GetClosestEnemy(potentialEnemyTargets);
			InitiateAttackOn(closestEnemy);
			flag = true;
		}
		if (!flag && Game.InAHomeArea)
		{
			// If no house exists the dragon falls back to a filler action and returns, so a tired
			// dragon never builds or harvests here.
			if (m_workCapacityLeft <= 0 || DEBUG.ForceAllMonstersToSleep)
			{
				flag = TrySendToSleep();
				if (!flag)
				{
					PickFillerAction();
					return;
				}
			}
			else if ((IsBoardTooFullOfActiveMonsters() && Globals.Chance(0.33f)) || DEBUG.ForceAllMonstersToRelax)
			{
				flag = TrySendToRelax();
			}
		}
		if (!flag)
		{
			if ((MonsterDef.MonsterType == MonsterTypeID.Builder || Globals.Chance(0.3f)) && Buildings.BuildingAvailableForWork())
			{
				flag = Buildings.TryReserveABuildTarget(this, AutonomyLevelID.Autonomous);
			}
		}
		// Harvesting also needs the cap not hit, and in a home area with total power exactly 2 no
		// other dragon may be harvesting or carrying.
		if (!flag && MonsterDef.Harvests && !HarvesterCapHit && (!Game.InAHomeArea || (Game.InAHomeArea && Monster.TotalDragonPower != 2) || (Game.InAHomeArea && Monster.TotalDragonPower == 2 && !HarvesterCapForHomeStartHit)))
		{
			if (!Singleton<Board>.Instance.BoardTooFullForBeingToHarvest)
			{
				flag = TryFindHarvestTarget();
			}
			else
			{
				// A board too full for new harvested items shows a red hint instead, and the
				// dragon then takes a filler action.
				FloatingText.CreateInfoText(I2.Loc.ScriptLocalization.Script.Info_NeedMoreSpace, InfoTextColorID.Red, this);
			}
		}
		if (!flag)
		{
			PickFillerAction();
		}
	}

	private void PickFillerAction()
	{
		if (IsOverDeadTile())
		{
			if (Globals.Chance(0.2f))
			{
				SetToWander();
			}
			else
			{
				SetToIdle();
			}
		}
		else
		{
			SetToWander();
		}
	}

	/// <summary>
	/// Capacity only limits dragons in home areas; elsewhere this always returns true.
	/// </summary>
	public bool HasWorkCapacityAvailable()
	{
		if (m_workCapacityLeft <= 0 && Game.InAHomeArea)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Only idle dragons react. The order is: attack a breakable (needs no capacity), refuse when
	/// tired, build, harvest, then work on. Each TryReserve call claims the target, so the first
	/// one that succeeds decides the action.
	/// </summary>
	protected override void DroppedOnPotentialActionObject(DrawnObject potentialTarget, bool showFeedbackTextIfAvailable)
	{
		if (MonsterState != MonsterStateID.Idle)
		{
			return;
		}
		if (potentialTarget.Definition.DragonBreakable && potentialTarget.AvailableForGeneralUse())
		{
			GoalManager.DropDragonOnObject(potentialTarget);
			InitiatePlayerDirectedAttackOn(potentialTarget);
		}
		else if (!HasWorkCapacityAvailable())
		{
			if (showFeedbackTextIfAvailable)
			{
				FloatingText.CreateInfoText(I2.Loc.ScriptLocalization.Script.Info_TooTired, InfoTextColorID.Red, this);
			}
		}
		else if (potentialTarget.TryReserveForBuild(this))
		{
			GoalManager.DropDragonOnObject(potentialTarget);
			InitiateBuildOnReservedObject(potentialTarget, AutonomyLevelID.UserDirected);
			PlayUserDirectedFeedback();
		}
		else if (potentialTarget.TryReserveForHarvest(this, AutonomyLevelID.UserDirected))
		{
			GoalManager.DropDragonOnObject(potentialTarget);
			InitiateHarvestOnReservedObject(potentialTarget, AutonomyLevelID.UserDirected);
			PlayUserDirectedFeedback();
		}
		else if (potentialTarget.WorkOnIsAvailable())
		{
			GoalManager.DropDragonOnObject(potentialTarget);
			InitiateWorkOnObject(potentialTarget, AutonomyLevelID.UserDirected);
			PlayUserDirectedFeedback();
		}
	}

	/// <summary>
	/// Sound and particle effect play at the action target, and 5% of drops also trigger a shout.
	/// </summary>
	private void PlayUserDirectedFeedback()
	{
		if (!s_playedUserDirectedFeedbackThisFrame)
		{
			Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_MonsterUserDirectedActionDrop, DrawnObjectPosition, 1f);
			Globals.CreateFromPrefabAt("ParticleRoot_UserDirectedAction", m_actionTarget.transform.position);
		}
		if (Globals.Chance(0.05f))
		{
			Shouts.Shout(ShoutCategoryID.UserDirect, ShoutPrefabID.FloatingTextPro_ShoutYelloPurple, this);
		}
	}

	/// <summary>
	/// Follows the same order as a real drop but only checks availability without reserving. It
	/// ignores capacity and work-on, so the highlight can differ from what the drop then does.
	/// </summary>
	protected override bool UpdateDragTargetFeedback(DrawnObject dropTarget)
	{
		bool flag = false;
		string text = string.Empty;
		if (MonsterState != MonsterStateID.Idle)
		{
			flag = false;
		}
		else if (dropTarget.Definition.DragonBreakable && dropTarget.AvailableForGeneralUse())
		{
			flag = true;
			text = I2.Loc.ScriptLocalization.Script.ActionText_Destroy;
			ClearLabel();
		}
		else if (dropTarget.Build_IsAvailable())
		{
			flag = true;
			text = I2.Loc.ScriptLocalization.Script.ActionText_Build;
			ClearLabel();
		}
		else if (dropTarget.Harvest_IsAvailable(AutonomyLevelID.UserDirected))
		{
			flag = true;
			text = I2.Loc.ScriptLocalization.Script.ActionText_Harvest;
			ClearLabel();
		}
		if (flag)
		{
			ShowDropTargetHighlight(dropTarget, text);
			return true;
		}
		HideDropTargetHighlightAndInfo();
		return false;
	}

	/// <summary>
	/// Capacity is spent once on arrival, however long the build takes. Progress each frame is
	/// deltaTime × BuildSpeedMultiplier, so a multiplier of 2 adds 1 per half second.
	/// </summary>
	private void MonsterUpdate_Build()
	{
		if (BadActionTarget())
		{
			StopBuilding();
			SetToIdle();
		}
		else if (BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.EnRoute)
		{
			float speed = MonsterDef.WalkSpeed;
			if (AutonomyLevel == AutonomyLevelID.UserDirected)
			{
				speed *= 5f;
			}
			Update_EnRoute(speed);
		}
		else if (BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.JustArrivedAtObject)
		{
			BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.UsingObject;
			MonsterAnim.PlayBuild(this);
			TryUseAWorkCapacity();
		}
		else if (BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.UsingObject)
		{
			// A target picked up by the player aborts the build and frees the dragon.
			if (m_actionTarget.Selected)
			{
				StopBuilding();
				SetToIdle();
				return;
			}
			float num = Time.deltaTime * MonsterDef.BuildSpeedMultiplier;
			m_actionTarget.Constructible.AddProgress(num);
			if (m_actionTarget.Constructible.Done)
			{
				StopBuilding();
				SetToIdle();
			}
		}
	}

	private void StopBuilding()
	{
		MonsterAnim.StopBuild(this);
		if (m_actionTarget != null)
		{
			m_actionTarget.ReleaseFromUse(this);
			m_actionTarget = null;
		}
	}

	/// <summary>
	/// Orders every autonomous dragon that is idle, wandering, harvesting or carrying and has
	/// capacity; interrupting force-drops carried items. Each goes through the full drop logic, so
	/// a dragon may build or harvest the target instead of working on it.
	/// </summary>
	public static void SendAllAvailableToWorkOn(DrawnObject target)
	{
		if (!target.WorkOnIsAvailable())
		{
			return;
		}
		int num = 0;
		foreach (Monster monster in Monsters)
		{
			if ((monster.MonsterState == MonsterStateID.Wander || monster.MonsterState == MonsterStateID.Idle || monster.MonsterState == MonsterStateID.DropItem || monster.MonsterState == MonsterStateID.Harvest) && monster.AutonomyLevel == AutonomyLevelID.Autonomous && monster.HasWorkCapacityAvailable() && monster.SetToIdleIfInterruptible(true))
			{
				monster.DroppedOnPotentialActionObject(target, true);
				target.Deselect();
				num++;
				LevelUtils.Stats.orderCount++;
			}
		}
		// The "no dragons" hint appears only if nobody was sent and the target has no current
		// users or dragon attackers.
		if (num == 0 && !target.HasUsers && !target.HasDragonAttackers)
		{
			FloatingText.CreateInfoText(I2.Loc.ScriptLocalization.Script.Info_NoDragonsAvailable, InfoTextColorID.Red, target);
		}
	}

	/// <summary>
	/// Each 0.5 s tick spends capacity, and progress per frame is VisibleLevel × deltaTime / 0.5. A
	/// level-3 dragon adds 3 per tick, or 6 per second.
	/// </summary>
	private void MonsterUpdate_WorkOn()
	{
		if (BadActionTarget())
		{
			StopWorkingOn();
			SetToIdle();
		}
		else if (BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.EnRoute)
		{
			float speed = MonsterDef.WalkSpeed;
			if (AutonomyLevel == AutonomyLevelID.UserDirected)
			{
				speed *= 5f;
			}
			Update_EnRoute(speed);
		}
		else if (BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.JustArrivedAtObject)
		{
			if (m_actionTarget.WorkableComponent == null)
			{
				GuiManager.ErrorMessage("Dragon is trying to Work On an object that has now WorkableOn component: " + m_actionTarget.name);
			}
			BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.UsingObject;
			MonsterAnim.PlayBuild(this);
			TryUseAWorkCapacity();
			m_workOnTimer.Reset();
		}
		else if (BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.UsingObject)
		{
			m_workOnTimer.Update(Time.deltaTime);
			if (m_actionTarget.Selected)
			{
				StopWorkingOn();
				SetToIdle();
				return;
			}
			float num = Time.deltaTime / m_workOnTimer.OriginalTime;
			m_actionTarget.WorkableComponent.AddWorkProgress((float)Definition.VisibleLevel * num);
			if (m_workOnTimer.Done)
			{
				// Work continues tick after tick while m_workCapacityLeft stays positive, then the
				// dragon stops and goes idle.
				if (m_workCapacityLeft > 0)
				{
					m_workOnTimer.Reset();
					TryUseAWorkCapacity();
				}
				else
				{
					StopWorkingOn();
					SetToIdle();
				}
			}
		}
	}

	private void StopWorkingOn()
	{
		MonsterAnim.StopBuild(this);
		if (m_actionTarget != null)
		{
			m_actionTarget = null;
		}
	}

	/// <summary>
	/// Tries the remembered user target first, then other objects of that definition, then every
	/// harvestable. The lists are shuffled copies, so autonomous dragons spread over targets and
	/// reservations do not change the shared lists while they are iterated.
	/// </summary>
	private bool TryFindHarvestTarget()
	{
		if (m_userCampIntent.ItemsAvailableForIntent(MonsterStateID.Harvest))
		{
			if (m_userCampIntent.Target != null && m_userCampIntent.Target.Verify() && m_userCampIntent.Target.TryReserveForHarvest(this, AutonomyLevelID.Autonomous))
			{
				InitiateHarvestOnReservedObject(m_userCampIntent.Target, AutonomyLevelID.Autonomous);
				return true;
			}
			List<DrawnObject> harvestablesToTry = Globals.RandomizedListCopy(DrawnObject.DrawnObjectLists[m_userCampIntent.TargetDef]);
			if (TryFindHarvestTarget_FromList(harvestablesToTry))
			{
				return true;
			}
		}
		List<DrawnObject> harvestablesToTry2 = Globals.RandomizedListCopy(DrawnObject.Harvestables);
		if (TryFindHarvestTarget_FromList(harvestablesToTry2))
		{
			return true;
		}
		return false;
	}

	private bool TryFindHarvestTarget_FromList(List<DrawnObject> harvestablesToTry)
	{
		foreach (DrawnObject item in harvestablesToTry)
		{
			if (item.TryReserveForHarvest(this, AutonomyLevelID.Autonomous))
			{
				InitiateHarvestOnReservedObject(item, AutonomyLevelID.Autonomous);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The caller must already have reserved the target. User-directed orders are stored as the
	/// camp intent that later autonomous harvests prefer.
	/// </summary>
	private void InitiateHarvestOnReservedObject(DrawnObject target, AutonomyLevelID autonomyLevel)
	{
		m_actionTarget = target;
		MonsterState = MonsterStateID.Harvest;
		BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.EnRoute;
		AutonomyLevel = autonomyLevel;
		if (autonomyLevel == AutonomyLevelID.UserDirected)
		{
			m_userCampIntent.Set(target, MonsterStateID.Harvest);
		}
	}

	/// <summary>
	/// Same contract as InitiateHarvestOnReservedObject: the target is already reserved, and user
	/// direction is stored as intent.
	/// </summary>
	public void InitiateBuildOnReservedObject(DrawnObject target, AutonomyLevelID autonomyLevel)
	{
		m_actionTarget = target;
		MonsterState = MonsterStateID.Build;
		BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.EnRoute;
		AutonomyLevel = autonomyLevel;
		if (autonomyLevel == AutonomyLevelID.UserDirected)
		{
			m_userCampIntent.Set(target, MonsterStateID.Build);
		}
	}

	/// <summary>
	/// Work-on needs no reservation; the target is only checked with WorkOnIsAvailable before this
	/// call.
	/// </summary>
	public void InitiateWorkOnObject(DrawnObject target, AutonomyLevelID autonomyLevel)
	{
		m_actionTarget = target;
		MonsterState = MonsterStateID.WorkOn;
		BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.EnRoute;
		AutonomyLevel = autonomyLevel;
		if (autonomyLevel == AutonomyLevelID.UserDirected)
		{
			m_userCampIntent.Set(target, MonsterStateID.WorkOn);
		}
	}

	private void MonsterUpdate_Harvest()
	{
		if (BadActionTarget())
		{
			StopHarvesting();
			SetToIdle();
		}
		else if (BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.EnRoute)
		{
			float speed = MonsterDef.WalkSpeed;
			if (AutonomyLevel == AutonomyLevelID.UserDirected)
			{
				speed *= 5f;
			}
			Update_EnRoute(speed);
		}
		else if (BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.JustArrivedAtObject)
		{
			// Duration is HarvestSeconds divided by the dragon's speed multiplier: 6 s at 1.5
			// takes 4 s.
			m_harvestSecondsLeft = m_actionTarget.Definition.HarvestSeconds;
			m_harvestSecondsLeft /= MonsterDef.HarvestSpeedMultiplier;
			BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.UsingObject;
			AttachProgressBar("NGUI_InWorld_ProgressMeter_Harvest", UpdateProgressMeterEvent_Harvest, false, 0f, null);
			MonsterAnim.PlayHarvest(this);
		}
		else if (BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.UsingObject)
		{
			if (m_actionTarget.Selected)
			{
				StopHarvesting();
				SetToIdle();
				return;
			}
			m_harvestSecondsLeft -= Time.deltaTime;
			if (m_harvestSecondsLeft <= 0f)
			{
				FinishHarvest();
			}
		}
	}

	/// <summary>
	/// The carried object is created and CarryAndDrop switches to DropItem before StopHarvesting
	/// runs. StopHarvesting then only releases the reservation and clears the target, leaving the
	/// carry state in place.
	/// </summary>
	private void FinishHarvest()
	{
		DetachProgressBar();
		DrawnObject carryObject = m_actionTarget.Harvest();
		CarryAndDrop(carryObject);
		TryUseAWorkCapacity();
		StopHarvesting();
	}

	private void StopHarvesting()
	{
		MonsterAnim.StopHarvest(this);
		if (m_actionTarget != null)
		{
			m_actionTarget.ReleaseFromHarvestReservation(this);
			m_actionTarget = null;
		}
	}

	/// <summary>
	/// MonsterState is set before the base call so the drop handler and the harvester cap count
	/// this dragon right away.
	/// </summary>
	public override void CarryAndDrop(DrawnObject carryObject)
	{
		MonsterState = MonsterStateID.DropItem;
		base.CarryAndDrop(carryObject);
		m_idleTimer.TimeTravelTo(k_idleTimeRangeJustHarvested.Random());
	}

	/// <summary>
	/// A dropped constructible is built automatically unless the player forced the drop.
	/// </summary>
	protected override void JustDroppedCarryItem(DrawnObject carryItem, bool wasForcedByPlayerInteraction)
	{
		if (!wasForcedByPlayerInteraction && carryItem.Constructible != null && carryItem.TryReserveForBuild(this))
		{
			InitiateBuildOnReservedObject(carryItem, AutonomyLevelID.Autonomous);
		}
	}

	protected void UpdateProgressMeterEvent_Harvest(UIProgressBar uiProgressBar, UILabel optionalUILabel)
	{
		if (uiProgressBar == null)
		{
			GuiManager.ErrorMessage(this + " Dragon has a uiProgressBar that is null in UpdateProgressMeter_Harvest()!");
		}
		else
		{
			// Elapsed over total harvest time: with 4 s total and 1 s left the bar shows 0.75.
			uiProgressBar.value = (m_actionTarget.Definition.HarvestSeconds / MonsterDef.HarvestSpeedMultiplier - m_harvestSecondsLeft) / (m_actionTarget.Definition.HarvestSeconds / MonsterDef.HarvestSpeedMultiplier);
		}
	}

	/// <summary>
	/// Sends at most one dragon. The first pass takes only idle or wandering autonomous dragons;
	/// the second takes any non-attacking one, interrupting its task and force-dropping carried
	/// items.
	/// </summary>
	public static void TrySendDragonToInteractWithTarget_FromDoubleTap(DrawnObject target)
	{
		if (!target.HasActionsAvailable(AutonomyLevelID.UserDirected))
		{
			return;
		}
		bool flag = false;
		foreach (Monster monster in Monsters)
		{
			if ((monster.MonsterState == MonsterStateID.Wander || monster.MonsterState == MonsterStateID.Idle) && monster.AutonomyLevel == AutonomyLevelID.Autonomous && monster.HasWorkCapacityAvailable() && monster.SetToIdleIfInterruptible(true))
			{
				monster.DroppedOnPotentialActionObject(target, true);
				flag = true;
				target.Deselect();
				LevelUtils.Stats.orderCount++;
				break;
			}
		}
		if (!flag)
		{
			foreach (Monster monster2 in Monsters)
			{
				if (monster2.MonsterState != MonsterStateID.Attack && monster2.AutonomyLevel == AutonomyLevelID.Autonomous && monster2.HasWorkCapacityAvailable() && monster2.SetToIdleIfInterruptible(true))
				{
					monster2.DroppedOnPotentialActionObject(target, true);
					flag = true;
					target.Deselect();
					LevelUtils.Stats.orderCount++;
					break;
				}
			}
		}
		if (!flag && !target.HasUsers && !target.HasDragonAttackers)
		{
			FloatingText.CreateInfoText(I2.Loc.ScriptLocalization.Script.Info_NoDragonsAvailable, InfoTextColorID.Red, target);
		}
	}

	/// <summary>
	/// Selecting or highlighting a dragon on its way home cancels the trip. On arrival, relaxing is
	/// dropped if the board is no longer crowded. Otherwise the go-inside animation plays for its
	/// set time before EnterHome, and sleep and relax walk without the user-directed boost.
	/// </summary>
	private void MonsterUpdate_SleepOrRelax(HomeEnterReasonID sleepOrRelax)
	{
		if (BadActionTarget())
		{
			SetToIdle();
		}
		else if (Selected || Highlighted)
		{
			SetToIdle();
		}
		else if (BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.EnRoute)
		{
			Update_EnRoute(MonsterDef.WalkSpeed);
		}
		else if (BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.JustArrivedAtObject)
		{
			if (sleepOrRelax == HomeEnterReasonID.Relax && !IsBoardTooFullOfActiveMonsters() && !DEBUG.ForceAllMonstersToRelax)
			{
				SetToIdle();
				return;
			}
			m_monsterStateDelay.Set(MonsterAnim.k_PlayGoInside_AnimTime);
			BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.StartUsingObject;
			MonsterAnim.PlayGoInside(this, m_actionTarget.Home);
		}
		else if (BeingSubState_UseObjectState == BeingSubState_UseObjectStateID.StartUsingObject)
		{
			m_monsterStateDelay.Update(Time.deltaTime);
			if (!m_monsterStateDelay.Going)
			{
				m_actionTarget.Home.EnterHome(this, sleepOrRelax, false);
				BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.UsingObject;
			}
		}
	}

	/// <summary>
	/// With the newer sleeping system in a home area, the shared controller either sends the dragon
	/// to sleep or uses an action, and refreshes sleep status when no action was granted;
	/// per-dragon capacity is untouched then. Otherwise one unit is spent only in home areas,
	/// clamped at 0.
	/// </summary>
	private void TryUseAWorkCapacity()
	{
		if (MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE && Game.InAHomeArea)
		{
			if (GGDragonSleepingController.AreDragonsSleeping())
			{
				TrySendToSleep();
			}
			else if (!GGDragonSleepingController.TryUseAction())
			{
				GGDragonSleepingController.RefreshDragonSleepStatus();
			}
			return;
		}
		if (Game.InAHomeArea)
		{
			m_workCapacityLeft--;
		}
		if (m_workCapacityLeft < 0)
		{
			m_workCapacityLeft = 0;
		}
	}

	/// <summary>
	/// Shows or hides the whole root and keeps ActiveMonsters free of duplicates; hidden dragons do
	/// not count toward the crowding limit.
	/// </summary>
	public void SetActiveState(bool active)
	{
		base.Root.SetActive(active);
		if (active)
		{
			if (!ActiveMonsters.Contains(this))
			{
				ActiveMonsters.Add(this);
			}
		}
		else
		{
			ActiveMonsters.Remove(this);
		}
	}

	/// <summary>
	/// Zeroing capacity keeps the dragon choosing sleep later. TrySendToSleep overrides the state
	/// even if the interrupt returned false.
	/// </summary>
	public void ForceSleep()
	{
		m_workCapacityLeft = 0;
		SetToIdleIfInterruptible(true);
		TrySendToSleep();
	}

	/// <summary>
	/// Picks the house whose occupants have the fewest sleep seconds left, breaking ties with a
	/// coin flip against the current best. For houses at 30, 0 and 0 it picks one of the two zeros.
	/// Returns false, after an error, when the level has no houses.
	/// </summary>
	public bool TrySendToSleep()
	{
		if (!DrawnObject.CategoryObjects.ContainsKey(CategoryID.MonsterHouse))
		{
			GuiManager.ErrorMessage("Monster could not find any Monster Homes in this level!");
			return false;
		}
		List<DrawnObject> list = DrawnObject.CategoryObjects[CategoryID.MonsterHouse];
		if (list.Count == 0)
		{
			GuiManager.ErrorMessage("Monster found a list of Monster Homes, but nothing was in it for this level!");
			return false;
		}
		Component_MonsterHome component_MonsterHome = null;
		float num = float.MaxValue;
		foreach (DrawnObject item in list)
		{
			float sleepSecondsLeftForAllOccupants = item.Home.GetSleepSecondsLeftForAllOccupants();
			if (component_MonsterHome == null || sleepSecondsLeftForAllOccupants < num || (sleepSecondsLeftForAllOccupants == num && Globals.CoinFlip()))
			{
				component_MonsterHome = item.Home;
				num = sleepSecondsLeftForAllOccupants;
			}
		}
		m_actionTarget = component_MonsterHome.m_drawnObject;
		MonsterState = MonsterStateID.Sleep;
		BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.EnRoute;
		AutonomyLevel = AutonomyLevelID.Autonomous;
		return true;
	}

	/// <summary>
	/// Capacity becomes the definition value plus the bonus: WorkCapacity 5 and bonus 2 give 7, and
	/// the initial value follows.
	/// </summary>
	public void RefreshWorkCapacity(int bonusEnergy = 0)
	{
		m_workCapacityLeft = MonsterDef.WorkCapacity;
		m_workCapacityLeft += bonusEnergy;
		m_workCapacityInitial = m_workCapacityLeft;
	}

	/// <summary>
	/// The house left becomes m_beingHomeObject, so later trips home can use it.
	/// </summary>
	public void ExitedHome(bool setToWander, DrawnObject homeObject)
	{
		m_beingHomeObject = homeObject;
		if (setToWander)
		{
			SetToWander();
		}
		else
		{
			SetToIdle();
		}
	}

	/// <summary>
	/// Unlike sleep, relaxing picks any random house without comparing occupancy.
	/// </summary>
	private bool TrySendToRelax()
	{
		if (!DrawnObject.CategoryObjects.ContainsKey(CategoryID.MonsterHouse))
		{
			GuiManager.ErrorMessage("Monster could not find any Monster Homes in this level!");
			return false;
		}
		List<DrawnObject> list = DrawnObject.CategoryObjects[CategoryID.MonsterHouse];
		if (list.Count == 0)
		{
			GuiManager.ErrorMessage("Monster found a list of Monster Homes, but nothing was in it for this level!");
			return false;
		}
		DrawnObject drawnObject = Globals.RandomElement(list);
		if (drawnObject == null || !drawnObject.Verify())
		{
			GuiManager.ErrorMessage("Got a Monster Home from a category list, but it was null: " + drawnObject);
			return false;
		}
		m_actionTarget = drawnObject;
		MonsterState = MonsterStateID.Relax;
		BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.EnRoute;
		AutonomyLevel = AutonomyLevelID.Autonomous;
		return true;
	}

	/// <summary>
	/// The flip target and shooting start immediately, while the sub-state begins at
	/// GetIntoPosition so MonsterUpdate_Attack moves the dragon to the chosen position first.
	/// </summary>
	private void InitiateAttackOn(DrawnObject enemy)
	{
		SetFlipTarget(enemy);
		MonsterState = MonsterStateID.Attack;
		BeingSubstate_InBattleState = BeingSubstate_InBattleID.GetIntoPosition;
		m_actionTarget = enemy;
		m_projectileLauncher.StartShootingAt(m_actionTarget);
		ChooseDesiredAttackPosition();
	}

	/// <summary>
	/// Sends only the first dragon in Monsters order that is not attacking and can be interrupted.
	/// </summary>
	public static void TrySendAttackerToTarget(DrawnObject target)
	{
		foreach (Monster monster in Monsters)
		{
			if (monster.MonsterState != MonsterStateID.Attack && monster.SetToIdleIfInterruptible(true))
			{
				monster.InitiatePlayerDirectedAttackOn(target);
				break;
			}
		}
	}

	/// <summary>
	/// Sends every non-attacking dragon that can be interrupted, force-dropping carried items.
	/// </summary>
	public static void TrySendAllAttackersToTarget(Enemy enemy)
	{
		foreach (Monster monster in Monsters)
		{
			if (monster.MonsterState != MonsterStateID.Attack && monster.SetToIdleIfInterruptible(true))
			{
				monster.InitiatePlayerDirectedAttackOn(enemy);
			}
		}
	}

	/// <summary>
	/// Besides attacking, it spawns a target marker under the target's parent at local x 0 and z
	/// -1, plays a sound, and records the attack as camp intent.
	/// </summary>
	public void InitiatePlayerDirectedAttackOn(DrawnObject target)
	{
		InitiateAttackOn(target);
		if (Globals.Chance(0.15f))
		{
			Shouts.Shout(ShoutCategoryID.BattleCry, ShoutPrefabID.FloatingTextPro_ShoutYelloPurple, this);
		}
		GameObject gameObject = Globals.CreateFromPrefab("RedTarget");
		gameObject.transform.position = new Vector3(0f, target.DrawnCenter.y, 0f);
		gameObject.transform.parent = target.transform.parent;
		gameObject.transform.localPosition = new Vector3(0f, gameObject.transform.localPosition.y, -1f);
		Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_TargetEnemy, gameObject.transform.position, 1f);
		m_userCampIntent.Set(target, MonsterStateID.Attack);
	}

	/// <summary>
	/// Movement and attacks use FastSpeed. Start-of-attack bookkeeping on the target happens once,
	/// in the JustArrivedAtTarget step.
	/// </summary>
	private void MonsterUpdate_Attack()
	{
		if (BadActionTarget())
		{
			StopAttacking();
			SetToIdle();
		}
		else if (BeingSubstate_InBattleState == BeingSubstate_InBattleID.GetIntoPosition)
		{
			BeingUpdate_Attack_GetIntoPosition(EnemyTarget, MonsterDef.FastSpeed);
		}
		else if (BeingSubstate_InBattleState == BeingSubstate_InBattleID.JustArrivedAtTarget)
		{
			m_actionTarget.Attackers_DragonStartedAttacking();
			BeingUpdate_Attack_JustArrivedAtTarget();
		}
		else if (BeingSubstate_InBattleState == BeingSubstate_InBattleID.Attacking)
		{
			BeingUpdate_Attack_Attacking(MonsterDef.FastSpeed);
		}
		else
		{
			GuiManager.ErrorMessage("Unhandled Attack State in Monster: " + BeingSubstate_InBattleState);
			SetToIdle();
		}
	}

	private void StopAttacking()
	{
		m_actionTarget.Attackers_DragonFinishedAttacking();
		ClearFlipTarget();
		m_projectileLauncher.StopShootingAt(m_actionTarget);
	}

	/// <summary>
	/// Enemies take priority: breakable objects are only considered when no enemy is attackable and
	/// in range.
	/// </summary>
	private List<DrawnObject> GetPotentialEnemyTargets()
	{
		List<DrawnObject> list = new List<DrawnObject>();
		for (int i = 0; i < Enemy.Enemies.Count; i++)
		{
			if (CanAutonomouslyAttack(Enemy.Enemies[i]))
			{
				list.Add(Enemy.Enemies[i]);
			}
		}
		if (list.Count != 0)
		{
			return list;
		}
		for (int j = 0; j < DrawnObject.LivingDragonBreakables.Count; j++)
		{
			if (CanAutonomouslyAttack(DrawnObject.LivingDragonBreakables[j]))
			{
				list.Add(DrawnObject.LivingDragonBreakables[j]);
			}
		}
		return list;
	}

	/// <summary>
	/// Compares squared distances to avoid square roots. Equal distances keep the earlier entry,
	/// and an empty list returns null.
	/// </summary>
	public DrawnObject GetClosestEnemy(List<DrawnObject> objs)
	{
		DrawnObject result = null;
		float num = float.MaxValue;
		foreach (DrawnObject obj in objs)
		{
			Vector2 vector = obj.Position2D - Position2D;
			float num2 = vector.SqrMagnitude();
			if (num2 < num)
			{
				num = num2;
				result = obj;
			}
		}
		return result;
	}

	private bool CanAutonomouslyAttack(DrawnObject target)
	{
		if (target.IsAnEnemy)
		{
			if (!target.AsEnemy.BeingIsAttackable())
			{
				return false;
			}
		}
		else if (!target.AvailableForGeneralUse())
		{
			return false;
		}
		if (!InRangeToAttack(target))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Works on a copy of Monsters so removals leave the shared list intact. Slots without a dragon
	/// get empty strings.
	/// </summary>
	public static void SetBestDragons(out string bestDragon1, out string bestDragon2, out string bestDragon3)
	{
		Monster monster = null;
		Monster monster2 = null;
		Monster monster3 = null;
		List<Monster> list = new List<Monster>(Monsters);
		monster = GetAndRemoveBestDragonFrom(list);
		monster2 = GetAndRemoveBestDragonFrom(list);
		monster3 = GetAndRemoveBestDragonFrom(list);
		bestDragon1 = ((!(monster != null)) ? string.Empty : monster.Definition.PrefabName);
		bestDragon2 = ((!(monster2 != null)) ? string.Empty : monster2.Definition.PrefabName);
		bestDragon3 = ((!(monster3 != null)) ? string.Empty : monster3.Definition.PrefabName);
	}

	/// <summary>
	/// Picks the highest DragonPower; on ties a coin flip may replace the current pick. Removes the
	/// pick from the pool so repeated calls give the next best.
	/// </summary>
	private static Monster GetAndRemoveBestDragonFrom(List<Monster> pool)
	{
		Monster monster = null;
		foreach (Monster item in pool)
		{
			if (monster == null)
			{
				monster = item;
			}
			else if (item.MonsterDef.DragonPower > monster.MonsterDef.DragonPower)
			{
				monster = item;
			}
			else if (item.MonsterDef.DragonPower == monster.MonsterDef.DragonPower && Globals.CoinFlip())
			{
				monster = item;
			}
		}
		if (monster != null)
		{
			pool.Remove(monster);
		}
		return monster;
	}

	/// <summary>
	/// Clears the shared lists and total power so dragons from the previous scene are not counted
	/// in the next.
	/// </summary>
	public static void Monster_SceneChangeCleanup()
	{
		if (Monsters != null)
		{
			Monsters.Clear();
		}
		if (ActiveMonsters != null)
		{
			ActiveMonsters.Clear();
		}
		if (BestBuilders != null)
		{
			BestBuilders.Clear();
		}
		TotalDragonPower = 0;
	}

	/// <summary>
	/// Harvest and build are stopped first so target reservations are released. Missing list
	/// entries are expected only for icons or objects destroyed immediately, and are reported
	/// otherwise. Unsummoned dragons stay in the owned-monster records, and power is subtracted in
	/// every case.
	/// </summary>
	public override void DestroyDrawnObject(DeathReasonID deathReason)
	{
		if (MonsterState == MonsterStateID.Harvest)
		{
			StopHarvesting();
		}
		else if (MonsterState == MonsterStateID.Build)
		{
			StopBuilding();
		}
		if (!Monsters.Contains(this))
		{
			if (MatchState != MatchStateID.Icon && !m_destroyedImmediately)
			{
				GuiManager.ErrorMessage("Trying to remove Monster from Monsters List, but it isn't there: " + base.name + " " + GUID);
			}
		}
		else
		{
			Monsters.Remove(this);
		}
		if (ActiveMonsters.Contains(this))
		{
			ActiveMonsters.Remove(this);
		}
		if (!BestBuilders.Contains(this))
		{
			if (MatchState != MatchStateID.Icon && !m_destroyedImmediately)
			{
				GuiManager.ErrorMessage("Trying to remove Monster from Best Builders List, but it isn't there: " + base.name + " " + GUID);
			}
		}
		else
		{
			BestBuilders.Remove(this);
		}
		if (deathReason != DeathReasonID.UnSummoned)
		{
			OwnedMonsterManager.TryRemoveMonster(this);
		}
		ReduceDragonPower();
		base.DestroyDrawnObject(deathReason);
	}

	public static bool IsBoardTooFullOfActiveMonsters()
	{
		return ActiveMonsters.Count >= 16;
	}

	public static bool WouldBoardBeTooFullOfActiveMonstersWithNMore(int numToAdd)
	{
		return ActiveMonsters.Count + numToAdd >= 16;
	}

	public bool InAHome
	{
		get
		{
			return MonsterState == MonsterStateID.Sleep || MonsterState == MonsterStateID.Relax;
		}
	}

	/// <summary>
	/// Only the Basic match state counts, and only idle or wandering dragons are free without
	/// interruption.
	/// </summary>
	public bool IsFreeToBuild()
	{
		if (State != MatchStateID.Basic)
		{
			return false;
		}
		if (MonsterState == MonsterStateID.Wander || MonsterState == MonsterStateID.Idle)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Any Basic-state dragon not sleeping or relaxing may be interrupted to build.
	/// </summary>
	public bool CanInterruptToBuild()
	{
		if (State != MatchStateID.Basic)
		{
			return false;
		}
		if (InAHome)
		{
			return false;
		}
		return true;
	}

	public override bool ShouldSave()
	{
		return base.ShouldSave();
	}

	protected override bool CanBringHome()
	{
		return base.CanBringHome();
	}

	private bool ShouldCountDragonPower()
	{
		return State != MatchStateID.Icon && State != MatchStateID.DrawOnly;
	}

	/// <summary>
	/// Linear scan over all Monsters, active or not.
	/// </summary>
	public static int CountNumInState(MonsterStateID monsterState)
	{
		int num = 0;
		for (int i = 0; i < Monsters.Count; i++)
		{
			if (Monsters[i].MonsterState == monsterState)
			{
				num++;
			}
		}
		return num;
	}

	public static int GetTotalWorkCapacity()
	{
		int num = 0;
		for (int i = 0; i < Monsters.Count; i++)
		{
			num += Monsters[i].m_workCapacityInitial;
		}
		return num;
	}

	public static int GetTotalRemainingWorkCapacity()
	{
		int num = 0;
		for (int i = 0; i < Monsters.Count; i++)
		{
			num += Monsters[i].m_workCapacityLeft;
		}
		return num;
	}

	/// <summary>
	/// Dragons away from home or inside a house cannot be claimed for a merge.
	/// </summary>
	public override bool TryClaimForMatch(DrawnObject requesterToIgnore)
	{
		if (AwayFromHome)
		{
			return false;
		}
		if (InAHome)
		{
			return false;
		}
		return base.TryClaimForMatch(requesterToIgnore);
	}

	/// <summary>
	/// Counts monster definitions marked discovered or just discovered and unlockable.
	/// </summary>
	public static int GetTotalDragonsDiscovered()
	{
		int num = 0;
		foreach (MatchObjectDefinition value in MatchObjectDefinition.Definitions.Values)
		{
			if ((value.m_discoveryState == DiscoveryItemStateID.Discovered || value.m_discoveryState == DiscoveryItemStateID.JustDiscoveredAndUnlockable) && value.IsAMonsterDef)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Dragons already in a pending match are excluded. Dragons inside a house count even though
	/// they would otherwise not be selectable.
	/// </summary>
	public bool IsMergeableFromDragonBookUI()
	{
		if (!Definition.Matchable)
		{
			return false;
		}
		if (MatchPartners != null && MatchPartners.Count > 0)
		{
			return false;
		}
		if (HomeCurrentlyInside != null)
		{
			return true;
		}
		return Verify() && IsInASelectableState();
	}

	/// <summary>
	/// Counts definitions with at least three mergeable dragons. Lists of two or fewer are skipped,
	/// and whether a list holds dragons is judged by its first element.
	/// </summary>
	public static int CountMergesForDragonBookPIP()
	{
		int num = 0;
		foreach (List<DrawnObject> value in DrawnObject.DrawnObjectLists.Values)
		{
			if (value == null || value.Count <= 2 || !value[0].Definition.IsAMonsterDef)
			{
				continue;
			}
			int num2 = 0;
			foreach (DrawnObject item in value)
			{
				if (item.AsMonster.IsMergeableFromDragonBookUI())
				{
					num2++;
				}
				if (num2 >= 3)
				{
					num++;
					break;
				}
			}
		}
		return num;
	}

	public void TryEjectFromHome()
	{
		if (HomeCurrentlyInside != null)
		{
			HomeCurrentlyInside.ForceDragonOutOfHome(this, false, false);
		}
	}

	/// <summary>
	/// Carrying and home restore are exclusive: a saved carried item goes back into carry,
	/// otherwise sleep or relax placement is restored. The initial capacity becomes the saved
	/// remaining value.
	/// </summary>
	public void InitMonsterFromSaveData(SaveData_Monster data)
	{
		m_currentLevelID = data.m_currentLevelID;
		m_homeLevelID = data.m_homeLevelID;
		FirstName = data.m_name;
		ActiveMonsters.Add(this);
		if (data.m_exists_carryObject)
		{
			GoIntoCarryOfSavedCarryObject(data.m_carryObject);
		}
		else
		{
			InitMonsterFromSaveData_TryRestoreSleepingOrRelaxingState();
		}
		m_workCapacityLeft = data.m_workCapacityLeft;
		m_workCapacityInitial = data.m_workCapacityLeft;
	}

	/// <summary>
	/// Only home areas restore placement. The sleeper map is checked first, and a relaxer entry is
	/// read only when no sleeper entry exists. An entry whose house no longer resolves leaves the
	/// dragon in its default state.
	/// </summary>
	private void InitMonsterFromSaveData_TryRestoreSleepingOrRelaxingState()
	{
		if (!Game.InAHomeArea)
		{
			return;
		}
		ulong key;
		if (Monster.LoadingSleeperToHomeGuidMap.ContainsKey(GUID))
		{
			key = Monster.LoadingSleeperToHomeGuidMap[GUID];
			Monster.LoadingSleeperToHomeGuidMap.Remove(GUID);
			DrawnObject drawnObject = DrawnObject.TryGetFromGuidMap(key);
			if (drawnObject != null)
			{
				MonsterState = MonsterStateID.Sleep;
				BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.UsingObject;
				drawnObject.Home.EnterHome(this, HomeEnterReasonID.Sleep, true);
			}
		}
		else
		{
			if (!Monster.LoadingRelaxerToHomeGuidMap.ContainsKey(GUID))
			{
				return;
			}
			key = Monster.LoadingRelaxerToHomeGuidMap[GUID];
			Monster.LoadingRelaxerToHomeGuidMap.Remove(GUID);
			DrawnObject drawnObject2 = DrawnObject.TryGetFromGuidMap(key);
			if (drawnObject2 != null)
			{
				MonsterState = MonsterStateID.Relax;
				BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.UsingObject;
				drawnObject2.Home.EnterHome(this, HomeEnterReasonID.Relax, false);
			}
		}
	}

	/// <summary>
	/// If the saved object cannot be recreated, the dragon simply does not carry anything.
	/// </summary>
	private void GoIntoCarryOfSavedCarryObject(SaveData_DrawnObject savedCarryObject)
	{
		DrawnObject drawnObject = DrawnObject.LoadFromSave_Entity(savedCarryObject, false);
		if (!(drawnObject == null))
		{
			CarryAndDrop(drawnObject);
		}
	}

	/// <summary>
	/// Only the remaining capacity is written; the initial capacity is rebuilt from it on load.
	/// </summary>
	public SaveData_Monster GetMonsterSaveDataObject()
	{
		SaveData_Monster saveData_Monster = new SaveData_Monster();
		saveData_Monster.m_currentLevelID = m_currentLevelID;
		saveData_Monster.m_homeLevelID = m_homeLevelID;
		saveData_Monster.m_name = FirstName;
		saveData_Monster.m_exists_carryObject = m_carryObject != null;
		if (saveData_Monster.m_exists_carryObject)
		{
			saveData_Monster.m_carryObject = m_carryObject.GetSaveDataObject();
		}
		saveData_Monster.m_workCapacityLeft = m_workCapacityLeft;
		return saveData_Monster;
	}
}
