using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.Services.GameBackend;
using BrataRen.Framework.Services.GameBackend.Common;
using BrataRen.MergeDragons;

using I2.Loc;

public class Game : MonoBehaviour {

	public static bool PausedByPlayer;

	public delegate void Delegate_VoidNoParams();
	
	public static bool TutorialOn = true;
	public static bool CampAutonomyOn = true;
	public static bool CampAllowChainReactions = true;
	
	/// <summary>
	/// 0.05 is a 5% chance.
	/// </summary>
	public const float k_chanceForBonusPointsOnMatch = 0.05f;	// #ON-17
	public const float k_chanceIncreasePerChainDepth = 0.25f;	// #ON-17
	public const float k_additionalMultiplierPerChainDepthForCreationPoints = 0.8f;		// #ON-17

	
	public static Game Instance;
	
	public static GameStateID GameState;
	public static bool IsChangingScenes;
	public static bool IsShuttingDown;
	
	// #SCENESWITCH
	public SceneID m_currentScene;
	public SceneID m_previousScene;

	public bool m_gameDataLoaded;
	public bool m_gameDataStartedLoading;
	public float m_loadProgress;
	/// <summary>
	/// 26 increments of this size add up to a full bar of 1.
	/// </summary>
	public const float k_loadProgressInc = 1f/26f;
	
	public bool DeleteCurrentLevel;
	
	private string m_nextLevelID = string.Empty;
	public string GamePreviouslyExitedOnLevelID = string.Empty;		// this is used for tutorials, so we know we need to load an away level right off the bat
	public string m_mostRecentHomeID = string.Empty;
	public string m_levelIDJustCompletedForFirstTime = string.Empty;		// so we can easily load the level that was just completed when the user chooses
	public string m_levelJustWon = string.Empty;
	
	public string m_mostRecentLevelID = string.Empty;		// set while loading a level (m_nextLevelID), just so the world map can look at it
	
	public Level CurrentLevel = null;
	
	public static int NumModalsShowingOnWorldMap = 0;
	
	public static int NumAndroidBackButtonHandlersShowing = 0;
 	
	// Settings
	public static bool ChildModeOn;
	public static bool TapConfirmSettingOn;
	
	public static bool CampMergeRequiresOverlapToInitiate;

	
	// for complete deselection including ObjectInfoBar not showing
	public bool ShowingObjectInfoBar = true;
	
	private bool hasShownUpdateMessage = false;
	public UnityEngine.Camera UIVFX_Camera;

	public GGCloudSaveManager CloudSaveManager;
	public GGNotifications Notifications;
	public DailyQuestManager DailyQuestManager;

	/// <summary>
	/// True if any kind of level is currently loaded (not if camp/world map is loaded)
	/// </summary>
	public static bool InLevelOrHome
	{
		get {return InAHomeArea || InAwayLevel;}
	}
	
	/// <summary>
	/// True if CurrentLevel loaded and is Level type
	/// </summary>
	public static bool InAwayLevel
	{
		get 
		{
			// Every static level check dereferences Instance, so none may be used before Awake has
			// run.
			return Instance.CurrentLevel != null && Instance.CurrentLevel.Data.IsALevel;
		}
	}
	
	/// <summary>
	/// True if CurrentLevel loaded and is Camp type
	/// </summary>
	public static bool InAHomeArea
	{
		get
		{
			return Instance.CurrentLevel != null && Instance.CurrentLevel.Data.IsAHomeArea;
		}
		
	}
	
	/// <summary>
	/// True if CurrentLevel loaded and is Event type
	/// </summary>
	public static bool InAnEventArea
	{
		get
		{
			return Instance.CurrentLevel != null && Instance.CurrentLevel.Data.IsEventLevel;
		}
	}
	
	public static bool InAnEventArea_Type1_ResourceCollection
	{
		get
		{
			return Instance.CurrentLevel != null && Instance.CurrentLevel.Data.IsEventLevel_Type1_ResourceCollection;
		}
	}
	
	public static bool InAnEventArea_Type2_ScorePuzzle
	{
		get
		{
			return Instance.CurrentLevel != null && Instance.CurrentLevel.Data.IsEventLevel_Type2_ScorePuzzle;
		}
	}
	
	/// <summary>
	/// True if CurrentLevel loaded and is Challenge type
	/// </summary>
	public static bool InAChallengeArea
	{
		get
		{
			return Instance.CurrentLevel != null && Instance.CurrentLevel.Data.IsChallenge;
		}
		
	}
	
	/// <summary>
	/// True if the game is currently on the world map
	/// </summary>
	public static bool InWorld
	{
		get
		{
			return GameState == GameStateID.WorldMap;
		}
	}

	
	public static bool ShouldSaveInLevel
	{
		// True only in an away level whose rewards have not been written to file yet; camps never
		// qualify.
		get { return InAwayLevel && ! Instance.CurrentLevel.RewardsSavedToFile; }
	}

	public static bool IsModalShowingInLevel
	{
		get 
		{ 
			return Instance.CurrentLevel != null && Instance.CurrentLevel.ActivePausers.Count > 0;
		}
	}
	
	public bool ScrollLock_SavedState = true;
	public bool ScrollLockActive
	{
		// The getter is forced true inside a Type2 score puzzle event. The setter only changes the
		// saved state, which applies again once the player leaves that event.
		get { return ScrollLock_SavedState || Game.InAnEventArea_Type2_ScorePuzzle ; }
		set	{ ScrollLock_SavedState = value; }
	}
	#region Monobehavior Functions
	void Awake ()
	{
		Instance = this;
		Application.targetFrameRate = 60;
		Helpshift.HelpshiftSdk.getInstance().install();

		initializeGramServices();
		GGSaveDirectory.FixPersistedSaveDirectoryFullPaths();
		Notifications = new GGNotifications();
		Notifications.ClearAllNotifications();
		Notifications.OnLaunch();

		GGSaveLoad.localManager = new GGLocalSaveManager(GGSaveDirectory.current);
		GGSaveLoad.cloudManager = new GGCloudSaveManager();
		CloudSaveManager = GGSaveLoad.cloudManager;
		// The save managers above must be assigned before this call, because the callback uses
		// them. The callback may run again later, so it checks the current scene and state each
		// time.
		CloudSaveManager.Initialize(()=>{
			//In world scene, we need to refresh the state to see sync icon
			if(m_currentScene == SceneID.Scene_WorldMap)
			{
				HUD_Button_CloudSettings.Instance.RefreshVisualState();
			}

			UpdateCurrentGameVersion();

			//We just want to update the remote time if the service is ready.
			if(CloudSaveManager.isReady)
			{
				GGServices.GetTimerManager().UpdateRemoteTime();
				
				// Skipped until game data has loaded, so an early cloud callback cannot save
				// before the save data exists. Also skipped while a sync is already running.
				if(m_gameDataLoaded && !CloudSaveManager.isSyncing)
				{
					GGSaveLoad.CloudSavePending();
				}
			
				// if this is callback, init is already finished since the service is ready
				if(InWorld && WorldMap_UIEventHandler.Exists)
					WorldMap_UIEventHandler.Instance.UpdateEventButton();
				else if (InAHomeArea && InLevel_UIEventHandler.Exists)
					InLevel_UIEventHandler.Instance.UpdateEventButton();
			}


		});

		// The rewarded-video handler only refreshes the world map UI, and only when that scene is
		// current.
		GGAds.Init();
		GGAds.OnRewardedVideoLoaded += (object sender, EventArgs e) =>
		{
			bool inWorld = (m_currentScene == SceneID.Scene_WorldMap);
			if(inWorld)
			{
				WorldMap_UIEventHandler.Instance.UpdateUI();
			}
		};
	}

    private void UpdateCurrentGameVersion()
    {
        GGServices.GetGameBackendService().
            GetCommonBackendSubService().
            GetApplicationSettings("mergedragonsa",
                OnAppCurrentVersionSuccess,
                OnAppCurrentVersionError);
    }

    private void OnAppCurrentVersionSuccess(RemoteAppSettings settings) {
        GGServices.GetDB().SetString("liveAppVersion", settings.CurrentVersion);
        GGServices.GetDB().SetBool(false, settings.ForceUpdate);
    }

    private void OnAppCurrentVersionError(GameBackendServiceException exception)
    {
        Debug.LogError("--------------------->>> Game.UpdateCurrentVersion.Error " + exception);
    }

    private bool LiveAppVersionIsGreaterThanCurrentVersion()
    {
        // If no live version has been stored, the default equals the running version. The
        // comparison is then 0, so no update is offered.
        if (GGServices.GetDB().GetBool(false)) {
            string liveAppVersion = GGServices.GetDB().GetString("liveAppVersion",
                BrataRen.Framework.Core.App.GGApp.AppVersion);
            return GGUtils.CompareAppVersions(liveAppVersion,
                BrataRen.Framework.Core.App.GGApp.AppVersion) > 0;
        }
        return false;
    }

    private void OnUpdatePressed() {
        GGUtils.OpenMergeDragonsStorePage();
    }
        
	private void initializeGramServices(){
		GGServices.Init();
		GGIAPStoreHelper.Init();
				
		Debug.Log("[BRATAREN] Built with define symbol: NO_GPGS");
	}

	/// <summary>
	/// Called to request a full reload from the most recent save
	/// Intended to be used with debug commands or after a cloud sync
	/// </summary>
	public void ReloadFromSave()
	{
		// Tips are reset first, so a save without tutorial data leaves them fresh instead of
		// keeping the old progress.
		TomeTip.ResetAllProgress();
		
		//Load playerData if it exists.
		SaveData_PlayerData playerData = BrataRen.MergeDragons.GGSaveLoad.LoadPlayerData() as SaveData_PlayerData;
		// A null player save means a new game: currencies get their new-game values instead.
		if(playerData != null)
		{
			playerData.InitGameWithLoadedPlayerData();
		}
		else
		{
			// only do this for new game data
			Currencies.SetNewGameData();
		}
	
		//monster data
		BrataRen.MergeDragons.SaveData_OwnedMonsters monsters = BrataRen.MergeDragons.GGSaveLoad.LoadMonsters();
		if(monsters != null)
		{
			OwnedMonsterManager.Init(monsters);
		}
		
		//Tutorial data
		SaveData_Tutorial tutorial = BrataRen.MergeDragons.GGSaveLoad.LoadTutorial();
		if(tutorial != null)
		{
			TomeTip.InitFromSaveData(tutorial);
		}
		
		//ObjectDef Unlock State
		SaveData_ObjectDefState objectStates = BrataRen.MergeDragons.GGSaveLoad.LoadObjectStates();
		if(objectStates != null)
		{
			objectStates.InitObjectDefStateFromSaveData();
		}
		
		SaveData_InnerMetrics metrics = BrataRen.MergeDragons.GGSaveLoad.LoadMetrics();
		InnerMetrics.Init(metrics);
		
		SaveData_Settings settings = BrataRen.MergeDragons.GGSaveLoad.LoadSettings();
		if(settings != null)
		{
			settings.InitSettingsFromSaveData();
		}
		
		LevelDataManager.ReloadFromSave();
		GoalManager.LoadGoals();		// #SVG
		Singleton<WorldMap_UIEventHandler>.Instance.UpdateUI();

		// false: the scene being left is not written back over the save that was just loaded.
		Request_LoadWorldMap(false);

	}

	/// <summary>
	/// Registers for UniRate failure events.
	/// </summary>
	void Start()
	{
		UniRate.Instance.OnUniRateFaild += Event_UniRateFailDetected;
	}

	void Update ()
	{
		// The flag makes sure the loading coroutine starts only once, on the first frame.
		if(!m_gameDataStartedLoading)
		{
			m_gameDataStartedLoading = true;
			StartCoroutine(Coroutine_LoadGameData());
		}
		
		// Until loading finishes, no transitions, level updates or back-button handling take
		// place.
		if(!m_gameDataLoaded)
		{
			return;
		}

		// check if a level is expected to be loaded
		if(GameState == GameStateID.LoadingLevel)
		{
			Update_FinishLevelLoad();
		}
		else if(GameState == GameStateID.LoadingWorldMap)
		{
			Update_FinishLoadingWorldMap();
		}
		else if(GameState == GameStateID.InLevel)
		{
			// DO LEVEL STUFF HERE ====================================================================================
			CurrentLevel.Update();
		}
		
		Update_AndroidBackButtonPress();
	} // update
	
	private void Update_AndroidBackButtonPress()
	{
		// Back presses are ignored while loading or before any state is set.
		if(GameState == GameStateID.InLevel || GameState == GameStateID.WorldMap)
		{
			if(AndroidBackButtonOrESCPressed())
			{
				AndroidBackPathItem.AndroidBackButtonPressed();
			}
		}

		
	}


	#endregion


	IEnumerator Coroutine_LoadGameData()
	{
		//Loading bar stuff
		GameLoader.Instance.ShowSplashAndProgressBar();

		LoadScript.IncLoadProgress(LoadScriptID.ABTest, 1f);
		// Only waits when an AB test fetch is actually in progress; otherwise loading continues at
		// once.
		if(GGServices.GetABTestService().IsABTestLoading()) {
			while (! GGServices.GetABTestService().IsABTestLoaded()) {
				yield return null;
			}
		}
		bool done = false;
		int scriptNumber = 1;

		// if we return true, we go to the next script on the next call
		while( ! done )
		{
			// Returns true only after step 21 has completed and the next call falls into the final
			// else, so there is one extra frame after the last loader.
			done = InitializeNextScript( ref scriptNumber );	
			// return false if we're not done with this loading step (ie we need to repeat the current load)
			
			yield return null;	// let UI draw for each one for now
		
			// The yield above gives the UI a frame to draw progress before each step or repeat.
			if(done) // checks for loop end
			{
				break;
			}
		}

		// We need to wait for game backend load to finish before we launch billing
		Billing.Initialize();
		LoadScript.IncLoadProgress(LoadScriptID.Billing, 1f);
		yield return null;
		// LOAD DYNAMIC DATA FROM DISK
		SaveData_PlayerData playerData = BrataRen.MergeDragons.GGSaveLoad.LoadPlayerData();
		if(playerData != null)
		{
			playerData.InitGameWithLoadedPlayerData();
		}
		else
		{
			// only do this for new game data
			Currencies.SetNewGameData();
		}
		LoadScript.IncLoadProgress(LoadScriptID.LoadPlayerData, 1f); yield return null;
	
		//monster data
		BrataRen.MergeDragons.SaveData_OwnedMonsters monsters = BrataRen.MergeDragons.GGSaveLoad.LoadMonsters();
		if(monsters != null)
		{
			OwnedMonsterManager.Init(monsters);			
		}
		LoadScript.IncLoadProgress(LoadScriptID.LoadAllOwnedMonsters, 1f); yield return null;
		
		//Tutorial data
		SaveData_Tutorial tutorial = BrataRen.MergeDragons.GGSaveLoad.LoadTutorial();
		if(tutorial != null)
		{
			TomeTip.InitFromSaveData(tutorial);			
		}
		LoadScript.IncLoadProgress(LoadScriptID.LoadTutorial, 1f); yield return null;
		
		//ObjectDef Unlock State
		SaveData_ObjectDefState objectStates = BrataRen.MergeDragons.GGSaveLoad.LoadObjectStates();
		if(objectStates != null)
		{
			objectStates.InitObjectDefStateFromSaveData();			
		}
		LoadScript.IncLoadProgress(LoadScriptID.LoadObjectDefState, 1f); yield return null;
		
		// custom events for metrics
		SaveData_InnerMetrics metrics = BrataRen.MergeDragons.GGSaveLoad.LoadMetrics();
		InnerMetrics.Init(metrics);
		LoadScript.IncLoadProgress(LoadScriptID.LoadInnerMetrics, 1f); yield return null;
		
		// Load settings
		SaveData_Settings settings = BrataRen.MergeDragons.GGSaveLoad.LoadSettings();
		if(settings != null)
		{
			settings.InitSettingsFromSaveData();
		}
		LoadScript.IncLoadProgress(LoadScriptID.LoadSettings, 1f);	yield return null;

		// Saved daily quest progress is restored when present; otherwise quests start from the
		// data table alone.
		if(playerData != null && playerData.m_dailyQuestData != null)
		{
			DailyQuestManager = new DailyQuestManager(new ExcelTextDatabase("_Data_DailyQuests", "DailyQuests"), playerData.m_dailyQuestData);
		}
		else
		{
			DailyQuestManager = new DailyQuestManager(new ExcelTextDatabase("_Data_DailyQuests", "DailyQuests"));
		}

		// Init event manager
		LoadScript.IncLoadProgress(LoadScriptID.Events, 1f);
		GGEventManager.Instance.Init();
		// Loading is not marked done until events are loaded, so Update keeps skipping the state
		// machine until then.
		while(! GGEventManager.Instance.IsEventLoaded())
		{
			yield return null;
		}

		//** Clean up after all loads
		LoadScript.CleanUpAfterLoad();
		MatchObjectDefinition.CleanUpAfterLoad();
		
		// From here Update starts running level and world map transitions, and the cloud callback
		// in Awake may queue cloud saves.
		m_gameDataLoaded = true;

		AdjustEvents.OnLaunch();

		// We do a sync at the end of game initialization if the user signed in to the cloud already.
		// Otherwise, we do the sync at sign in callback
		// If device is offline, then we sync when app goes back to user focus
		if(CloudSaveManager.isReady && !CloudSaveManager.isSyncing)
		{
			// Covers the case where cloud sign-in finished before loading did. The callback in
			// Awake skips its save while m_gameDataLoaded is false.
			GGSaveLoad.CloudSavePending();
		}
	} // LoadGameData
	
	
	/// <summary>
	/// Runs the load script for the current step and advances to the next step once that script has loaded all its data
	/// </summary>
	/// <param name="scriptCount">Number of the current load step, starting at 1.</param>
	/// <returns>True once all load scripts have run.</returns>
	private bool InitializeNextScript( ref int scriptCount )
	{
		// Defaults to AllDataLoaded, so loaders that don't take the state by ref always finish in
		// a single call.
		DataLoadStateID loadState_placeholder = DataLoadStateID.AllDataLoaded;
		// real ids start at 1
		
		// some scripts update their own progress (for example, objectDefinitions loads iteratively)

		float loadProgress_placeholder = 1f;
		// Steps run strictly in numeric order, one call per frame. Loaders that depend on earlier
		// data (for example step 19's recipe cleanup after step 6's recipes) rely on this
		// numbering.
		if(scriptCount == 1)
		{
			GameLoader.Instance.TryShowDebugLoadText("Globals");
			Globals.Init();
			LoadScript.IncLoadProgress(LoadScriptID.Globals, loadProgress_placeholder);
		}
		else if(scriptCount == 2 )
		{
			GameLoader.Instance.TryShowDebugLoadText("Tome Tips");
			TomeTip.LoadTips(ref loadState_placeholder, ref loadProgress_placeholder);
			
			LoadScript.IncLoadProgress(LoadScriptID.TomeTips, loadProgress_placeholder); // store
		}
		else if(scriptCount == 3 )
		{
			GameLoader.Instance.TryShowDebugLoadText("Land Tileset");
			TilesetManager.Instance.GetTileset("Land");	// primes the tileset manager for the world, which needs a land tileset
			LoadScript.IncLoadProgress(LoadScriptID.PrimeTilesets, loadProgress_placeholder);
		}
		else if(scriptCount == 4 )
		{
			GameLoader.Instance.TryShowDebugLoadText("Currencies");
			Currencies.Init();
			LoadScript.IncLoadProgress(LoadScriptID.Currencies, loadProgress_placeholder);
		}
		else if(scriptCount == 5 )
		{
			GameLoader.Instance.TryShowDebugLoadText("Loot Tables");
			LootTable.LoadLootTables();
			LootListDefinition.LoadPredefinedBundles();
			LoadScript.IncLoadProgress(LoadScriptID.LootTables, loadProgress_placeholder);
		}
		else if(scriptCount == 6 )
		{
			GameLoader.Instance.TryShowDebugLoadText("Match Recipes");
			MatchRecipe.LoadRecipes();
			LoadScript.IncLoadProgress(LoadScriptID.MatchRecipes, loadProgress_placeholder);
		}
		else if(scriptCount == 7 )
		{
			GameLoader.Instance.TryShowDebugLoadText("Object Definitions");
			MatchObjectDefinition.LoadMatchObjectDefs(ref loadState_placeholder, ref loadProgress_placeholder);
			LoadScript.IncLoadProgress(LoadScriptID.MatchObjectDefinitions, loadProgress_placeholder);
		}
		else if(scriptCount == 8 )
		{
			GameLoader.Instance.TryShowDebugLoadText("Projectiles");
			ProjectileDefinition.LoadProjectileDefinitions();
			LoadScript.IncLoadProgress(LoadScriptID.ProjectileDefinitions, loadProgress_placeholder);
		}
		else if(scriptCount == 9 )
		{
			GameLoader.Instance.TryShowDebugLoadText("Dragon Definitions");
			MonsterDefinition.LoadMonsterDefs();
			LoadScript.IncLoadProgress(LoadScriptID.MonsterDefinitions, loadProgress_placeholder);
		}
		else if(scriptCount == 10 )
		{
			GameLoader.Instance.TryShowDebugLoadText("Enemy Definitions");
			EnemyDefinition.LoadEnemyDefs();
			LoadScript.IncLoadProgress(LoadScriptID.EnemyDefinitions, loadProgress_placeholder);
		}
		else if(scriptCount == 11 )
		{
			GameLoader.Instance.TryShowDebugLoadText("Enemy Scenarios");
			EnemyScenarioDefinition.LoadEnemyScenarioDefs();
			LoadScript.IncLoadProgress(LoadScriptID.EnemyScenarioDefinitions, loadProgress_placeholder);
		}
		else if(scriptCount == 12 )
		{
			GameLoader.Instance.TryShowDebugLoadText("Level Data");
			LevelDataManager.LoadLevelData();
			LoadScript.IncLoadProgress(LoadScriptID.LevelData, loadProgress_placeholder);
		}
		else if(scriptCount == 13 )
		{
			GameLoader.Instance.TryShowDebugLoadText("Build Menu Data");
			BuildMenu_ItemDefinition.Init_LoadDefinitions();
			LoadScript.IncLoadProgress(LoadScriptID.BuildMenu_ItemDefinitions, loadProgress_placeholder);
		}
		else if(scriptCount == 14 )
		{
			GameLoader.Instance.TryShowDebugLoadText("Shop Menu Data");
			ShopMenu_ItemDefinition.Init_LoadDefinitions();
			LoadScript.IncLoadProgress(LoadScriptID.ShopMenu_ItemDefinitions, loadProgress_placeholder);
		}
		else if(scriptCount == 15 )
		{
			GameLoader.Instance.TryShowDebugLoadText("Goals");
			GoalManager.LoadGoals();		// #SVG
			LoadScript.IncLoadProgress(LoadScriptID.Goals, loadProgress_placeholder);
		}
		else if(scriptCount == 16 )
		{
			GameLoader.Instance.TryShowDebugLoadText("Shouts");
			Shouts.LoadShouts();			// #SVG
			LoadScript.IncLoadProgress(LoadScriptID.Shouts, loadProgress_placeholder);
		}
		else if(scriptCount == 17 )
		{
			GameLoader.Instance.TryShowDebugLoadText("Egg Nest Chest Map");
			EggNestChestMap.Load();
			LoadScript.IncLoadProgress(LoadScriptID.MatchRecipeCleanup, loadProgress_placeholder);
		}
		else if(scriptCount == 18 )
		{
			GameLoader.Instance.TryShowDebugLoadText("Retention Chests");
			//don't change the location until loading will be after player initialization
			DailyChestDefinition.LoadDailyChestDefinitions();
			LoadScript.IncLoadProgress(LoadScriptID.RetentionChests, loadProgress_placeholder);
		}
		else if(scriptCount == 19 )
		{
			GameLoader.Instance.TryShowDebugLoadText("Match Recipe Cleanup");
			MatchRecipe.CleanUp();
			LoadScript.IncLoadProgress(LoadScriptID.MatchRecipeCleanup, loadProgress_placeholder);
		}
		else if(scriptCount == 20 )
		{
			GameLoader.Instance.TryShowDebugLoadText("Timed Shop Menu Data");
			TimedShopMenu_ItemDefinition.Init_LoadDefinitions();
			LoadScript.IncLoadProgress(LoadScriptID.ShopMenu_ItemDefinitions, loadProgress_placeholder);
		}
        else if(scriptCount == 21 )
        {
            GameLoader.Instance.TryShowDebugLoadText("Sleeping Time Data");
            SleepingTimeData.LoadData();
            LoadScript.IncLoadProgress(LoadScriptID.SleepingTimeData, loadProgress_placeholder);
        }
		else
		{
			GameLoader.Instance.TryShowDebugLoadText("ALL SCRIPTS INITIALIZED");
			return true; // reached end of loads
		}
		
		// based on dataLoadState passed in - check if we've completed the section and move on IF SO
		if(loadState_placeholder == DataLoadStateID.AllDataLoaded)
		{
			// The step only advances once its loader reports AllDataLoaded. A loader that leaves
			// the state otherwise (tips, object definitions) runs again on the next call for the
			// same step.
			scriptCount++;
		}
		
		// if we reached here, falls through to another loop for this script (NOT NEXT SCRIPT)
		return false;
	}
	
	/// <summary>
	/// Loads the level.
	/// </summary>
	/// <param name="levelID">Level identifier.</param>
	public void LoadLevel(string levelID)
	{
		PreSceneChange();
		GoalManager.DisableGoalProgression();

		GameState = GameStateID.LoadingLevel;
		// #SCENESWITCH
		Globals.LogUnityMessage("Load Level from XML Started: " + levelID);
		// Chooses the loading text for the transition screen: a camp gets the entering-camp text,
		// anything else the entering-level text.
		string loadScreenText = (LevelDataManager.LevelData[levelID].IsAHomeArea) ? ScriptLocalization.Script.Load_EnteringCamp : ScriptLocalization.Script.Load_EnteringLevel;
		LoadUnityScene(SceneID.Scene_Level, loadScreenText);
		
		// Read by Update_FinishLevelLoad, which only runs after the scene switch completes. So
		// setting it after LoadUnityScene still comes before that read.
		m_nextLevelID = levelID;

	}
		
	/// <summary>
	/// Loads the world map.
	/// </summary>
	/// // DOES NOT TRACK m_mostRecentHomeID AND m_mostRecentLevelID
	public void Request_LoadWorldMap()
	{
		// only save the level if we're in one
		if(Instance.CurrentLevel != null)
		{
			if (Instance.CurrentLevel.Data.IsAHomeArea)
			{
				LevelUtils.EndLevel(Instance.CurrentLevel, EnumLevelEndStatus.CAMP);
			}
			else if (CurrentLevel.State == LevelStateID.Playing)
			{
				LevelUtils.EndLevel(Instance.CurrentLevel, EnumLevelEndStatus.LEAVE);
			}
		}
		Request_LoadWorldMap(true);
	}
	
	/// <summary>
	/// Loads the world map.
	/// </summary>
	/// <param name="saveState">If set to <c>true</c> save state, else don't.</param>
	public void Request_LoadWorldMap(bool saveState)
    {
        // Saving must happen here, while m_currentScene still names the scene being left.
        // LoadUnityScene then sets SCENE_SWITCH, and SaveCurrentSceneAndPlayerData returns early
        // in that state.
        PreSceneChange(saveState);

		GameState = GameStateID.LoadingWorldMap;
		LoadUnityScene(SceneID.Scene_WorldMap, ScriptLocalization.Script.Load_FlyingToWorldMap);
	}
	
	public void Request_LoadHome(bool fallbackToWorld = false)
	{
		// An empty ID means no home area has finished loading. A fallback goes to the world map;
		// otherwise the request is refused with an error.
		if(m_mostRecentHomeID == string.Empty)
		{
			if(fallbackToWorld == true)
			{
				Debug.Log ("Cannot load camp, defaulting to world map");
				Request_LoadWorldMap();
			}
			else
			{
				GuiManager.ErrorMessage("Requested to load recent Home level, but m_mostRecentHomeID is an empty string.");
			}
			return;
		}
		
		LoadLevel(m_mostRecentHomeID);
	}
	
	public bool IsCampUnlocked()
	{
		return m_mostRecentHomeID != string.Empty;
	}
	
	/// <summary>
	/// Changes scenes
	/// </summary>
	private void PreSceneChange()
	{
		PreSceneChange(true);
	}
	
	private void PreSceneChange(bool saveState)
	{
		IsChangingScenes = true;
		
		if(saveState)
		{
			SaveCurrentSceneAndPlayerData(true);
		}
	}

	private void SaveCurrentSceneAndPlayerData(bool syncRemote)
	{
		// Nothing is written during a switch: the old scene is gone and the new one is not
		// initialised yet.
		if(SaveLoad.SAVE_DISABLED || (int) m_currentScene == (int) SceneID.SCENE_SWITCH)
        {
            return;
        }

		// In a level, save or reset through TrySaveLevel_OrResetCompletedLevel. On the map, save
		// the world map. In any other scene, only the essential data is saved.
		if(m_currentScene == SceneID.Scene_Level)
		{
			TrySaveLevel_OrResetCompletedLevel();
		}
		else if(m_currentScene == SceneID.Scene_WorldMap)
		{
			GGSaveLoad.SaveWorldMap(WorldMapManager.GetSaveDataObject());
		}
		else
		{
			GGSaveLoad.SaveEssentials();
		}
	}

    private void ShowScreenTransition(SceneID scene,
        string loadingText)
    {
        if (m_currentScene == SceneID.Scene_WorldMap)
        {
            WorldMap_UIEventHandler.Instance.LoadTransitionScreen.SetActive(true);
            WorldMap_UIEventHandler.Instance.LoadTransitionLabel.text = loadingText;
        }
        else if (m_currentScene == SceneID.Scene_Level)
        {
            InLevel_UIEventHandler.Instance.LoadTransitionScreen.SetActive(true);
            InLevel_UIEventHandler.Instance.LoadTransitionLabel.text = loadingText;
        }
    }

    private void LoadUnityScene(SceneID scene,
        string loadText)
    {
        ShowScreenTransition(scene, loadText);

        // set next scene level, so we're not in it anymore
        m_previousScene = m_currentScene;
        // Must run after ShowScreenTransition, which picks the transition screen from the scene
        // being left. While this is SCENE_SWITCH, saving returns early and both Update_Finish
        // methods keep waiting until OnLevelWasLoaded stores the real scene.
        m_currentScene = SceneID.SCENE_SWITCH;

        SceneExitCleanup();

        // load it
        Application.LoadLevel(scene.ToString());
    }
	
	/// <summary>
	/// Raises the level won event (called by GamePhase somewhere).
	/// </summary>
	public void LevelCompleted()
	{

		// Once a level is Complete or Defeat, later calls are ignored, so whichever outcome
		// happens first wins.
		if(CurrentLevel.State == LevelStateID.Complete || CurrentLevel.State == LevelStateID.Defeat)
		{
			return;
		}

		CurrentLevel.SetState(LevelStateID.Complete);
	}
	
	/// <summary>
	/// Defeated this instance.
	/// </summary>
	public void Defeated()
	{
		// Same first-outcome-wins rule as LevelCompleted.
		if(CurrentLevel.State == LevelStateID.Complete || CurrentLevel.State == LevelStateID.Defeat)
		{
			return;
		}

		CurrentLevel.SetState(LevelStateID.Defeat);
	}
	
	
	/// <summary>
	/// Called every frame when game state == loading level
	/// </summary>
	private void Update_FinishLevelLoad()
	{
		if(m_currentScene == SceneID.SCENE_SWITCH)
		{
			return;		// wait for Level scene to load, then we'll initialize it
		}
		// We just loaded into level scene here
		SceneChangeCleanup();
		
		// LOAD NEW LEVEL
		Level level = Level.Load(m_nextLevelID);
		m_mostRecentLevelID = m_nextLevelID;
		
		
		Globals.LogUnityMessage("Load Level Complete.");
		// This is set even when loading fails. The failure branch then switches the state to
		// LoadingWorldMap through Request_LoadWorldMap.
		GameState = GameStateID.InLevel;
		
		if(level == null)
		{
			// FAILED TO LOAD
			CurrentLevel = null;

			BrataRen.MergeDragons.GGAnalyticsHelper.SendLoadFailedEvent(m_nextLevelID);
			Track.ErrorLoadingLevel(m_nextLevelID);
			GuiManager.ErrorMessage("Error when loading level: " + m_nextLevelID + ". Returning to world map. If it isn't a camp level, its save will also be deleted.");
			
			GoalManager.EnableGoalProgression();
			// return to the world map
			Request_LoadWorldMap(false);
			// Only away level saves are deleted after a failed load; camp saves are always kept.
			if(! LevelDataManager.LevelData[m_nextLevelID].IsAHomeArea )
			{
				Level.DeleteSaveFileAndBackup(m_nextLevelID);
			}
				
			return;
		}
		else
		{
			Track.LevelLoadSuccessful(m_nextLevelID);
		}

        // This must go before CurrentLevel.LoadComplete_StartPlaying() so touches aren't captured by the game yet
        InLevel_UIEventHandler.Instance.CurrentLevelReady();

		// Start playing the level
		CurrentLevel.LoadComplete_StartPlaying();
		// Goal progression was disabled in LoadLevel and is re-enabled on both the success and the
		// failure path.
		GoalManager.EnableGoalProgression();

		// Only a home area updates m_mostRecentHomeID. Request_LoadHome and IsCampUnlocked read
		// it.
		if(CurrentLevel.Data.IsAHomeArea)
		{
			m_mostRecentHomeID = CurrentLevel.Data.LevelID;
			GoalManager.HomeLoaded_RefreshHaveObjectGoals();
			GGAlarmClockManager.OnEnterHome();
			DailyQuestManager.OnEnterCamp();
		}
		
		Monster.LevelLoadComplete();
		BrataRen.MergeDragons.GGAds.PrepareRewardedVideo();


	}
	
	/// <summary>
	/// This is called once when the Level scene loads (see OnLevelWasLoaded)
	/// Use this for any and all scene change cleanup
	/// </summary>
	private void SceneChangeCleanup()
	{
		// scene switch cleanup per scene
		if(m_previousScene == SceneID.Scene_Level)
		{
			Component_NGUI_BuildMenu.SceneChangeCleanup();
			Component_NGUI_ShopMenu.SceneChangeCleanup();	// list objects only
			Component_NGUI_BringHomeMenu.SceneChangeCleanup(); // destroys
			Component_NGUI_TimedShopMenu.SceneChangeCleanup();
		}
			
		Component_NGUI_PremiumCurrencyMenu.SceneChangeCleanup();
		
		DrawnObject.SceneChangeCleanup();
		Monster.Monster_SceneChangeCleanup();
		Enemy.Enemy_SceneChangeCleanup();
		
		Globals.GarbageCollect();
		ParticleManager.SceneChangeCleanup();		
		GuiManager.Instance.SceneChangeCleanup();
		MasterObjectMover.Instance.SceneChangeCleanup();
		CriticalMassRemoval.SceneChangeCleanup();	// we're in a new scene, so array gets screwed up - reset

		// The world map modal count starts at zero in every new scene.
		NumModalsShowingOnWorldMap = 0;

		// IsChangingScenes is cleared only after all cleanup below has run.
		BrataRen.MergeDragons.LevelUtils.Stats.Reset();


		// at the very end, remove change scene block
		IsChangingScenes = false;
	}
	
	/// <summary>
	/// This is called once when leaving a scene without fail (so not when pressing Android Back-Button)
	/// </summary>
	private void SceneExitCleanup()
	{
		BouncingArrow.SceneExitCleanup();
	}
	/// <summary>
	/// Called every update to check if the world map has been loaded
	/// </summary>
	private void Update_FinishLoadingWorldMap()
	{
		if(m_currentScene == SceneID.SCENE_SWITCH)
		{
			return;		// wait for WorldMap scene to load, then we'll initialize it
		}

		// cleanup our levels first
		CurrentLevel = null;

		// Cleanup from switches
		SceneChangeCleanup();

		Globals.LogUnityMessage("*World Map Load Complete.*");
		GameState = GameStateID.WorldMap;
		
		SaveData_Map_World saveFileData = BrataRen.MergeDragons.GGSaveLoad.LoadWorldMap() as SaveData_Map_World;
		// With no world map save, the manager keeps its defaults and still finishes loading.
		if(saveFileData != null)
		{
			WorldMapManager.InitFromSaveData(saveFileData);
		}

		WorldMapManager.Instance.WorldFinishedLoading();

		BrataRen.MergeDragons.GGAds.PrepareRewardedVideo();
		
	}

	/// <summary>
	/// Called when a scene has loaded; stores the current scene and shows the update dialog once if a newer app version is live
	/// </summary>
	/// <param name="scene">Scene.</param>
	private void OnLevelWasLoaded(int scene)
	{
		// Ends the SCENE_SWITCH wait that Update_FinishLevelLoad and Update_FinishLoadingWorldMap
		// poll for. The loaded scene name must parse back to a SceneID, just as LoadUnityScene
		// loads by the enum's name.
		m_currentScene = Globals.GetEnumValue<SceneID>(Application.loadedLevelName);
		Globals.LogUnityMessage("Scene finished loading: " + m_currentScene + " with ID: " + scene);

        // hasShownUpdateMessage is an instance field, so the dialog shows at most once per app
        // run, however many scenes load.
        if (LiveAppVersionIsGreaterThanCurrentVersion() && !hasShownUpdateMessage) {
			string updateText = ScriptLocalization.Script.Dialog_Update_NewVersion_Text;
			string updateButton = ScriptLocalization.Script.Dialog_Update_NewVersion_Button;
			// The store name goes into the {0} placeholder of the localized text.
			updateText = updateText.Replace("{0}", ScriptLocalization.Script.Dialog_Update_NewVersion_GoogleStore);
			hasShownUpdateMessage = true;
			GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_Update_NewVersion_Title,
					updateText,
					updateButton,
					true,
					OnUpdatePressed );
		}
	}

	void LateUpdate()
	{
		// Input and camera are not updated before game data is ready or during either load. The
		// NULL and loading states skip all late updates.
		if(GameState == GameStateID.NULL || GameState == GameStateID.LoadingLevel || GameState == GameStateID.LoadingWorldMap)
		{
			return;
		}
		
		
		InputManager.LateUpdate_Custom();
		CameraManager.Instance.LateUpdate_Custom();
		
		FinalUpdates();
	}
	
	
	/// <summary>
	/// Called every frame at the end of the LateUpdate function.
	/// </summary>
	private void FinalUpdates()
	{			
		InputManager.FinalUpdate();
	}
	
	public static bool IsSimulationPaused()
	{
		// The simulation is paused when the level says not to simulate, or when the player paused.
		// Without a level, only the player flag counts.
		if(Instance.CurrentLevel != null && !Instance.CurrentLevel.ShouldSimulateLevel())
			return true;

		if(PausedByPlayer)
			return true;

		return false;
	}


	/// <summary>
	/// 1 / 0.25 = 4.
	/// </summary>
	public const float k_chanceIncreasePerChainDepthReciprical = 1f/k_chanceIncreasePerChainDepth;			// #ON-17

    public bool NotificationPermissionPromptShown_1;
    public bool NotificationPermissionPromptShown_2;

	const int k_numLevelUnlocksBeforeRatingPrompt = 16;
    const int k_numLevelUnlocksBeforeNotificationsPrompt_1 = 5;
    const int k_numLevelUnlocksBeforeNotificationsPrompt_2 = 40;

	public void TryAskForNotificationPermission()
	{
		// Nothing is asked once local notifications are already on.
		if ( Notifications.isLocalNotificationsOn ) {
			return;
		}

		if ( NotificationPermissionPromptShown_1 && NotificationPermissionPromptShown_2 ) {
			return;
		}

		// Each prompt shows at most once per flag. The 5-win prompt goes first: if it was skipped,
		// reaching 40 wins still shows the first prompt. The second prompt can only come on a
		// later call.
		if( LevelDataManager.GetNumLevelsWon() >= k_numLevelUnlocksBeforeNotificationsPrompt_1 && !NotificationPermissionPromptShown_1 )
		{
			NotificationPermissionPromptShown_1 = true;
		
			string title = ScriptLocalization.Script.Notifications_AskPermission_Header;
			string messageText = ScriptLocalization.Script.Notifications_AskPermission_Body_1;
			string button1 = ScriptLocalization.Script.Notifications_AskPermission_ButtonYes; // for permission, yes
			string button2 = ScriptLocalization.Script.Notifications_AskPermission_ButtonNo; // for permission, no
			
			GuiManager.ShowModal_2Button(
				title,
				messageText,
				button1,
				button2,
				TryAskForNotificationPermission_PreRequestDialog_CONFIRMED,
				TryAskForNotificationPermission_PreRequestDialog_DENIED,
				null,
				false,
				true );
		}
		else if( LevelDataManager.GetNumLevelsWon() >= k_numLevelUnlocksBeforeNotificationsPrompt_2 && !NotificationPermissionPromptShown_2 )
		{
			NotificationPermissionPromptShown_2 = true;

			string title = ScriptLocalization.Script.Notifications_AskPermission_Header;
			string messageText = ScriptLocalization.Script.Notifications_AskPermission_Body_2;
			string button1 = ScriptLocalization.Script.Notifications_AskPermission_ButtonYes; // for permission, yes
			string button2 = ScriptLocalization.Script.Notifications_AskPermission_ButtonNo; // for permission, no

			GuiManager.ShowModal_2Button(
				title,
				messageText,
				button1,
				button2,
				TryAskForNotificationPermission_PreRequestDialog_CONFIRMED,
				TryAskForNotificationPermission_PreRequestDialog_DENIED,
				null,
				false,
				true );
		}
	}

	void TryAskForNotificationPermission_PreRequestDialog_CONFIRMED()
	{
		string header = ScriptLocalization.Script.Notifications_Ask_Confirmed_Header;
		string body = ScriptLocalization.Script.Notifications_Ask_Confirmed_Body;
		string okBtn = ScriptLocalization.Script.Button_OkayExclaim;
		
		GuiManager.ShowModal_1Button(
			header,
			body,
			okBtn,
			true,
			TryAskForNotificationPermission_PreRequestDialog_CONFIRMED_AndClosed );
	}

	void TryAskForNotificationPermission_PreRequestDialog_CONFIRMED_AndClosed()
	{
		Notifications.ToggleLocalNotifications();
	}

	void TryAskForNotificationPermission_PreRequestDialog_DENIED()
	{
		string header = ScriptLocalization.Script.Notifications_Ask_Denied_Header;
		string body = ScriptLocalization.Script.Notifications_Ask_Denied_Body;

		GuiManager.ShowModal_1Button(
			header,
			body );
	}


	/// <summary>
	/// Sends off a dialog/modal to have the user rate the app, if UniRate's Should Prompt for Rating class returns true.
	/// </summary>
	public bool TryShowRatingDialog()
	{
		// Both conditions must hold: UniRate agrees and at least 16 levels have been won.
		if( UniRate.Instance.ShouldPromptForRating() && LevelDataManager.GetNumLevelsWon() >= k_numLevelUnlocksBeforeRatingPrompt )
		{
			ShowPreRateDialog();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sends off a dialog/modal to have the user rate the app, if applicable
	/// </summary>
	void ShowSimpleAppRateFlowiOS()
	{
		// if in-app modal is available
		if(GGAppRateUtils.SupportsInsideAppReview())
		{
			// if so, show simple rate request using UniRate
			UniRate.Instance.OpenRatePage();
		}
		else  
		{
			// otherwise show the pre-rate dialog
			ShowPreRateDialog();
		}
	}

	public void ShowPreRateDialog()
	{			
		GuiManager.ShowModal_2Button(
			ScriptLocalization.Script.Dialog_PreRate_Title, 
			ScriptLocalization.Script.Dialog_PreRate_Body, 
			ScriptLocalization.Script.Dialog_PreRate_Lots + " :)", 
			ScriptLocalization.Script.Dialog_PreRate_Meh + " :|", 
			Event_PreRatingDialog_Response_YES, 
			Event_PreRatingDialog_Response_NO, 
			null, 
			false, 
			true );
	}
	
	/// <summary>
	/// Delegated function when the user presses YES on the PreRateDialog
	/// </summary>
	public void Event_PreRatingDialog_Response_YES()
	{
		GGAnalyticsHelper.SendUIEvent("PreRatingDialog","Yes");
		Track.PreRatingPopup_LoveIt();
		UniRate.Instance.PromptIfNetworkAvailable();
	}
	
	/// <summary>
	/// Delegated function when the user presses NO on the PreRateDialog
	/// </summary>
	public void Event_PreRatingDialog_Response_NO()
	{
		GGAnalyticsHelper.SendUIEvent("PreRatingDialog","No");
		// interrupt the unirate call
		Component myComponent = (Component) UniRate.Instance;
		// SendMessage calls the method by name, so this string must match the method on the
		// UniRate component.
		myComponent.SendMessage("UniRateUserDeclinedPrompt");
		
		// notify with a quick dialog that an email would be appreciated
		Track.PreRatingPopup_Meh();
		GuiManager.ShowModal_1Button(
			ScriptLocalization.Script.Dialog_SendFeedback_Title, 
			ScriptLocalization.Script.Dialog_SendFeedback_Body				
		);
	}	
	
	/// <summary>
	/// Delegated function when the PostRating Dialog resulted in the "send an email?" response
	/// </summary>
	public void Event_EmailNegativeFeedbackRequested()
	{	
		Globals.SendFeedbackEmail_Negative();
	}
	
	
	/// <summary>
	/// Event_s the unirate fail detected On the event that something failed regarding the rating portion of a feedback.
	/// </summary>
	/// <param name="error">Error.</param>
	public void Event_UniRateFailDetected(UniRate.Error error)
	{
		if(error == UniRate.Error.AppNotFoundOnAppStore)
		{
			Track.UnirateError("AppNotFoundOnAppStore");
		}
		else if(error == UniRate.Error.BundleIdDoesNotMatchAppStore)
		{
			Track.UnirateError("BundleIdDoesNotMatchAppStore");
		}
		else if(error == UniRate.Error.NetworkError)
		{
			Track.UnirateError("Network");
		}
		else if(error == UniRate.Error.NotTheLatestVersion)
		{
			Track.UnirateError("NotTheLatestVersion");
		}
		else if(error == UniRate.Error.AppStoreIDNotFound)
		{
			Track.UnirateError("AppStoreIDNotFound");
		}
		else
		{
			Track.UnirateError("Other: " + error.ToString());
		}
		
		GuiManager.ErrorMessage("UniRate Error: " + error.ToString());
	}

	/// <summary>
	/// True if the Android back button (or ESC) was released this frame, or a back press is being simulated
	/// </summary>
	public static bool AndroidBackButtonOrESCPressed()
	{
		if(ConsoleCommands.TEST_SimulateAndroidBackButtonPress)
		{
			return true;
		}
		// GetKeyUp is true only on the frame the key is released, so holding the key triggers one
		// back press.
		return Input.GetKeyUp(KeyCode.Escape);
	}
	
	/// <summary>
	/// When the Android back button is pressed, this is the global method to call
	/// Right now it's only used for the WorldMap and a Level
	/// </summary>
	public void Quit()
	{
		// Android asks for confirmation first; other platforms only run the shutdown tasks here.
		if(Application.platform == RuntimePlatform.Android)
		{
			string header = ScriptLocalization.Script.Android_BackExitConfirm_Header;
			string message = ScriptLocalization.Script.Android_BackExitConfirm_Body;
			string yesButton = ScriptLocalization.Script.Button_Exit;
			string noButton = ScriptLocalization.Script.Button_Cancel;
			GuiManager.ShowModal_2Button(
				header,
				message,
				yesButton,
				noButton,
				AndroidQuitConfirmed,
				null,
				null,
				true );
		}
		else
		{
			RunShutdownTasks();
		}
	}
	
	/// <summary>
	/// Runs when the user confirms leaving the game after the Android back-button
	/// </summary>
	void AndroidQuitConfirmed()
	{
		RunShutdownTasks();
		
		AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
		// moveTaskToBack(true) sends the activity to the background for any activity instead of
		// finishing it.
		activity.Call<bool>("moveTaskToBack", true);
	}
	
	/// <summary>
	/// App paused when home button pressed or Android back button clicked while on world map, or game was quit explicitly by code
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{

		if(Application.isEditor && DEBUG.SkipApplicationPauseEventInEditor)
		{
			return;
		}

		if(pauseStatus)
		{
			// Saves locally when the app is suspended. Notifications are scheduled here and
			// cleared again on resume.
			SaveCurrentSceneAndPlayerData(false);
			Notifications.ScheduleNotifications();
            CloudSaveManager.OnApplicationPause();
		}
		else
		{
			Notifications.ClearAllNotifications();
			Component_MonsterHome.Application_UnSuspended();
			UnityCustomEventSender.Application_UnSuspended();
			// The back-button stack is rebuilt on resume instead of keeping its state from before
			// the pause.
			AndroidBackPathItem.ResetAndInitStack();		// back-stack pres-set must be lost
		}
	}
	
	/// <summary>
	/// Application quits
	/// </summary>
	void OnApplicationQuit()
	{
		RunShutdownTasks();
	}

	private void RunShutdownTasks()
	{
		// Set first, so code that runs during the save below can tell the app is shutting down.
		IsShuttingDown = true;
		Globals.LogUnityMessage("Shutting Down...");

		SaveCurrentSceneAndPlayerData(false);

        // OnApplicationQuit is not called on Android so CloudSaveManager.OnApplicationPause still has
        // to be called here. For all other operating systems OnApplicationPause is called when quitting.
        CloudSaveManager.OnApplicationPause();
	}


	/// <summary>
	/// It is more efficient to save level data less often but make that data only what is necessary
	/// </summary>
	private void TrySaveLevel_OrResetCompletedLevel()
	{
		if(CurrentLevel == null)
		{
			return;		// nothing to save
		}
		
		// Levels that never save still honour a pending delete request.
		if(! CurrentLevel.Data.Saves)
		{
			if(DeleteCurrentLevel)
			{
				DeleteCurrentLevelNow();
			}
			return;		
		}
		
		// Owned monster data is copied from the level before either deleting or saving it.
		OwnedMonsterManager.UpdateAllOwnedMonsterDataFromCurrentLevel();
		
		if(DeleteCurrentLevel)
		{
			DeleteCurrentLevelNow();
		}
		else
		{
			Level levelToSave = Instance.CurrentLevel;
			// This increments each time the level is saved through this path, which includes app
			// pauses as well as scene changes.
			levelToSave.Data.TimesExitedWithoutEnd++;
			
			if(InAHomeArea)
			{
				GGSaveLoad.SaveCamp(levelToSave);
				LevelDataManager.SaveFileJustUpdated();
			}
			else
			{		
				GGSaveLoad.SaveLevel(levelToSave);
				
			}
		}

	}
	
	private void DeleteCurrentLevelNow()
	{
		if(! DeleteCurrentLevel)
		{
			GuiManager.ErrorMessage("Trying to delete the current level's save data (" + CurrentLevel.Data.LevelID +") but the variable DeleteCurrentLevel is false");
			return;
		}
		
		// Camps are never deleted. The flag is cleared so the request does not repeat.
		if(CurrentLevel.Data.IsAHomeArea)
		{
			GuiManager.ErrorMessage("Trying to call DeleteCurrentLevelNow() on a Camp area. This is currently prevented right here so we don't ever delete a camp. If this is what you really intend, please update this code.");
			DeleteCurrentLevel = false;
			return;
		}
		// if we don't save, we shouldn't increment this value (for subsequent puzzle considerations)
        CurrentLevel.Data.TimesExitedWithoutEnd = 0;
		// Exit count is reset first, so the deleted level starts again from zero exits.
		GGSaveLoad.DeleteLevelData(CurrentLevel.ID);

		GoalManager.ResetCurrentGoals();

		// The flag is cleared only after a delete, so each request deletes at most once.
		DeleteCurrentLevel = false;
	}

}
