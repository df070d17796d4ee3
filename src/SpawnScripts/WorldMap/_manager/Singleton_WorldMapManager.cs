/*
 * Runs the world map scene. It decides which map locations are visible, moves a marker pawn and
 * the camera when a level is clicked or unlocked, plays the unlock animation after a first-time
 * level completion, and decides whether a level can be entered based on its save version and
 * energy cost. It shares state with the rest of the game through Game.Instance fields
 * (m_levelJustWon, m_levelIDJustCompletedForFirstTime), which Update polls every frame and clears
 * once they are handled. Start sets visibility from completed levels, and WorldFinishedLoading
 * then starts music and the HUD and places the pawn. The map's save data holds camera state and
 * the most recent level ID, and restoring it teleports the pawn to that level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EnumEconSpendType = BrataRen.MergeDragons.EnumEconSpendType;

/// <summary>
/// The component on GameObject Singleton_WorldMapManager.
/// </summary>
/// 
[RequireComponent (typeof(BoxCollider2D))]
public class WorldMapManager : Singleton<WorldMapManager>
{
	/// <summary>
	/// Every location here is searched by ID lookup, by the visibility pass and by the
	/// rightmost-level searches. When IDs repeat, list order decides which location
	/// GetLocationForLevelID returns.
	/// </summary>
	public List<WorldMapLocation> WorldMapLocations = new List<WorldMapLocation>();
	public GameObject m_markerPawn;
	/// <summary>
	/// Waits 1.5 seconds between noticing a first-time completion and sliding out the newly
	/// unlocked children. It only advances once an unlock sequence has started.
	/// </summary>
	Timer m_delayAfterLevelCompletion = new Timer(1.5f);
	const float k_newLevelSlideOutAndPawnMoveSeconds = 0.75f;
	/// <summary>
	/// Guards the one-time setup of an unlock sequence, so hiding the children and adding particles
	/// happen once rather than every frame.
	/// </summary>
	bool m_startedUnlockSequence = false;
	WorldMapLocation m_completedLocation = null;
	/// <summary>
	/// Time since the last click that opened a level's info panel. Update adds frame time and
	/// LevelClicked resets it to 0, so a second click on the same level within k_DOUBLE_CLICK_TIME
	/// plays that level.
	/// </summary>
	public Timer m_lastLevelClickTimer = new Timer();

	/// <summary>
	/// World-space bounds copied from the required BoxCollider2D in Start.
	/// </summary>
	public Bounds m_mapBounds;
	public const float k_DOUBLE_CLICK_TIME = 0.6f;

	const string k_saveFileName = "_WorldMap";

	public string m_mostRecentLevelID = string.Empty;

	// =========================================
	#region Save/Load File Interface
	// =========================================
	public static string SaveFileName{ get { return k_saveFileName + ".txt"; } }
	/// <summary>
	/// Together with SaveFileName these produce "_WorldMap.txt", "_WorldMap_TEMP.txt" and
	/// "_WorldMap_BACKUP.txt".
	/// </summary>
	public static string TempSaveFileName{ get { return k_saveFileName + "_TEMP" + ".txt"; } }
	public static string BackupSaveFileName{ get { return k_saveFileName + "_BACKUP" + ".txt"; } }

	/// <summary>
	/// Builds the snapshot from the live CameraManager and the live WorldMapManager singleton, so
	/// both instances must already exist.
	/// </summary>
	public static SaveData_Map_World GetSaveDataObject()
	{
		return new SaveData_Map_World()
		{
			m_cameraData = CameraManager.Instance.GetSaveDataObject(),
      		m_mostRecentLevelID = Singleton<WorldMapManager>.Instance.m_mostRecentLevelID
		};
	}

	public static void InitFromSaveData( SaveData_Map_World data )
	{
		// Init CameraManager first to make sure it's initialized (since it's an async call) and since CameraManager resets ALL camera data.
		CameraManager cameraManager = CameraManager.Instance;
		// If the camera manager is missing, only an error is shown; the level ID and pawn position
		// are still restored below.
		if( cameraManager == null )
		{
			GuiManager.ErrorMessage("Camera Manager Instance is null for some reason.");
		}
		else
		{
			CameraManager.Instance.InitFromSaveData( data.m_cameraData );
		}
		Singleton<WorldMapManager>.Instance.m_mostRecentLevelID = data.m_mostRecentLevelID;
		// Moves the pawn instantly with no tween. Nothing happens when the ID is empty or no
		// location matches it.
		Singleton<WorldMapManager>.Instance.PositionMarkerPawnAtMostRecentLevel();
	}
	#endregion
	// =========================================
	#region MonoBehaviour Methods
	// =========================================
	void Awake()
	{}
	void Start()
	{
		// The pawn appears only after the EzrasLevel location has ever been completed; that
		// location's arrow shows in exactly the opposite case.
		m_markerPawn.SetActive( Singleton<WorldMap_UIEventHandler>.Instance.EzrasLevel.m_regularLevelData.EverCompleted );
		Singleton<WorldMap_UIEventHandler>.Instance.EzrasLevelArrow.SetActive( ! Singleton<WorldMap_UIEventHandler>.Instance.EzrasLevel.m_regularLevelData.EverCompleted );

		ShowProperWorldLocations();

		m_mapBounds = GetComponent<BoxCollider2D>().bounds;

		// The camp button arrow shows while the camp marker is active and the home location has no
		// HomeStats yet.
		bool showCampButtonArr = Singleton<WorldMap_UIEventHandler>.Instance.CampLevelMarker.activeSelf 
								&& Singleton<WorldMap_UIEventHandler>.Instance.Location_Home.m_regularLevelData.HomeStats == null;
		
		Singleton<WorldMap_UIEventHandler>.Instance.ToggleCampLevelButtonArrow(showCampButtonArr);
	}



	/// <summary>
	/// Runs once the world is loaded. It starts music, refreshes the HUD, hides the chest HUD,
	/// places the pawn, checks for the event level, drops all timer listeners, and then may show
	/// the mastery popup.
	/// </summary>
	public void WorldFinishedLoading()
	{
		MusicManager musicManager = Singleton<MusicManager>.Instance;
		musicManager.StartTrack();

		Singleton<HUDButtonSpotManager>.Instance.UpdateButtonVisibility();
		BrataRen.MergeDragons.Components.Component_NGUI_VictoryChestsEntryButton.ShowChestHUD(false);

		ForcePawnToMostRecentLevel();
		ChecksForEventType2Leaderboard();

		BrataRen.MergeDragons.GGServices.GetTimerManager().RemoveAllListeners();

		if(LevelDataManager.AwaitingMasteryUpgradePopup && BrataRen.MergeDragons.MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE){
			// The flag is cleared before the popup is shown, so the popup appears only once per
			// pending upgrade.
			LevelDataManager.AwaitingMasteryUpgradePopup = false;
			Singleton<WorldMap_UIEventHandler>.Instance.ShowMasteryLevelUp();
		}
	}

	private void ChecksForEventType2Leaderboard()
	{
		string levelID = "Level_Event_ScorePuzzle_1";
		// This reads the game's most recent level ID, not this manager's field. The competition
		// view opens whenever it equals this event level.
		if(Game.Instance.m_mostRecentLevelID == levelID)
		{
			if(LevelDataManager.LevelData[levelID].TimesPlayed == 1)
			{
			}
			Singleton<WorldMap_UIEventHandler>.Instance.CompetitionEventButtonClicked();
		}
	}

	/// <summary>
	/// Acts only while the rightmost normal level is still uncompleted. While the pawn sits on a
	/// location that has a BigHomeStar, it jumps the pawn to the highest unlocked level.
	/// </summary>
	void ForcePawnToMostRecentLevel()
	{
		if( HasCompletedLevelPath() )
		{
			return;
		}

		foreach( WorldMapLocation worldLocation in WorldMapLocations )
		{
			if( worldLocation.BigHomeStar != null && IsPawnAtLocation(worldLocation) )
			{
				JumpToHighestUnlockedLevel();
			}
		}

	}

	bool IsPawnAtLocation( WorldMapLocation location )
	{
		// Each axis must be within 0.05 units. For example, a pawn at (3.02, 1.00) and a location
		// at (3.00, 1.04) count as matching.
		return Mathf.Abs(m_markerPawn.transform.position.x - location.transform.position.x) < 0.05f
			&& Mathf.Abs(m_markerPawn.transform.position.y - location.transform.position.y) < 0.05f;
	}

	void PositionMarkerPawnAtMostRecentLevel()
	{
		if( m_mostRecentLevelID != string.Empty )
		{
			TeleportPawnTo(m_mostRecentLevelID);
		}
	}

	void Update()
	{
		m_lastLevelClickTimer.AddTime( Time.deltaTime );

		Update_LevelJustCompleted();
	}
	/// <summary>
	/// Each frame first handles the just-won dialog. When a first-time completion ID is set, the
	/// first frame finds its location. If that location unlocks nothing, the ID is cleared at once.
	/// Otherwise its children are hidden and particles are added, and after the 1.5 s delay the
	/// children appear and the ID is cleared.
	/// </summary>
	void Update_LevelJustCompleted()
	{
		TryShowProgressRewardOrRatingsDialog_AndClearLevelJustWonID();

		if( Game.Instance.m_levelIDJustCompletedForFirstTime == String.Empty )
		{
			return;
		}
		if( m_startedUnlockSequence == false )
		{
			m_startedUnlockSequence = true;
			// The lookup matches either the regular ID or the challenge ID of a location.
			m_completedLocation = GetLocationForLevelID( Game.Instance.m_levelIDJustCompletedForFirstTime );

			if( m_completedLocation.m_unlocks == null || m_completedLocation.m_unlocks.Count == 0 )
			{
				Game.Instance.m_levelIDJustCompletedForFirstTime = string.Empty;
				m_completedLocation = null;
				return;
			}

			// Hiding the children first lets TriggerLocationChildrenAppearance reactivate them at
			// the parent's position and slide them out to their own spots.
			PrepareLocationChildrenForAppearance( m_completedLocation );
			m_completedLocation.AddNewlyCompletedParticles();
		}

		m_delayAfterLevelCompletion.Update( Time.deltaTime );
		if( m_delayAfterLevelCompletion.Done )
		{
			TriggerLocationChildrenAppearance( m_completedLocation );

			Game.Instance.m_levelIDJustCompletedForFirstTime = string.Empty;
			m_completedLocation = null;
		}
	}

	/// <summary>
	/// If a reward was earned, its modal is shown. Otherwise the rating dialog is tried, falling
	/// back to the notification permission request. m_levelJustWon is cleared in every non-empty
	/// case, so this runs once per win.
	/// </summary>
	void TryShowProgressRewardOrRatingsDialog_AndClearLevelJustWonID()
	{
		if( Game.Instance.m_levelJustWon == string.Empty )
		{
			return; // This event only happens whenenver HomeWon is triggered. Avoid clearing Won ID from nearly any level (non-camp)
		}

		// SHOW THE PROGRESS REWARD
		LevelData data = LevelDataManager.LevelData[ Game.Instance.m_levelJustWon ];
		if( data.RewardPrefabNameEarned != string.Empty )
		{
			string rewardGotten = MatchObjectDefinition.Definitions[data.RewardPrefabNameEarned].Name;
			string bodyText = I2.Loc.ScriptLocalization.Script.Level_MultiWinRewardGotten_Body;
			// The {0} placeholder in the localized body is replaced by the reward definition's
			// display name.
			bodyText = bodyText.Replace("{0}", rewardGotten );
			GuiManager.ShowModal_1Button( I2.Loc.ScriptLocalization.Script.Level_MultiWinRewardGotten_Title,
				bodyText, I2.Loc.ScriptLocalization.Script.Button_Awesome,
				true, data.RewardPrefabNameEarned, true );
			Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_GotLevelProgressReward, 1f );
			// Cleared so the same reward modal is not shown again.
			data.RewardPrefabNameEarned = string.Empty;
		}
		else
		{
			// TRY TO SHOW RATING DIALOG
			if( Game.Instance.TryShowRatingDialog() == false )
			{
				Game.Instance.TryAskForNotificationPermission();
			}
		}



		Game.Instance.m_levelJustWon = string.Empty;
	}
	void PrepareLocationChildrenForAppearance( WorldMapLocation completedLocation )
	{
		foreach(WorldMapLocation child in completedLocation.m_unlocks)
		{
			// Null entries are reported and skipped, and the rest are still hidden.
			if( VerifyChildLocation( child, completedLocation ) == false )
            {
                continue;
            }

			child.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Returns false only for a null child, after naming the parent in the error.
	/// </summary>
	bool VerifyChildLocation( WorldMapLocation child, WorldMapLocation parent )
	{
		if( child == null )
		{
			GuiManager.ErrorMessage("Level Unlock is null in m_unlocks list for: " + parent);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Only the first non-secret child moves the pawn and camera and plays the select sound. Secret
	/// children were hidden by PrepareLocationChildrenForAppearance and are skipped here, so they
	/// stay inactive.
	/// </summary>
	void TriggerLocationChildrenAppearance( WorldMapLocation completedLocation )
	{
		bool first = true;
		foreach(WorldMapLocation worldLocation in completedLocation.m_unlocks)
		{

			if( worldLocation.IsSecret )  // Don't animate the appearence of secret levels
			{
				continue;
			}
			// Properly set the world location and activate.
			worldLocation.transform.position = completedLocation.transform.position;
			// Each child starts at the parent's position and tweens back to its m_originalPosition
			// over 0.75 s, with a punch scale.
			worldLocation.gameObject.SetActive(true);
			worldLocation.UpdateDeadState(); // Because it was not updated when the child gameobject was deactivated

			// Kick off new level sliding out of previous one.
			Tween.MoveTo( worldLocation.gameObject, "NewLevelAppear_Slide", false, k_newLevelSlideOutAndPawnMoveSeconds, worldLocation.m_originalPosition.x, worldLocation.m_originalPosition.y );
			Tween.PunchScale( worldLocation.gameObject, "NewLevelAppear_PunchScale", 1.5f, .5f );

			// Kick off marker pawn moving to new level.
			if( first )
			{
				// The pawn targets the child's original position, not its current one, because the
				// child is still at the parent's position.
				MovePawnTo( worldLocation.m_originalPosition.x, worldLocation.m_originalPosition.y );
				first = false;

				// A home area gets a plain camera swoop with no info panel or sound. Other levels
				// get the panel-offset camera move, the panel and a select sound.
				bool isAHomeArea = worldLocation.ActiveLevelData.IsAHomeArea;
				if (isAHomeArea)
				{
					CameraManager.Instance.SwoopTo( worldLocation.m_originalPosition.x, worldLocation.m_originalPosition.y );
				}
				else
				{
					MoveCameraTo( worldLocation.ActiveLevelID ); // MovePawnTo kicks off a TWEEN!  Order matters!
					Singleton<WorldMap_UIEventHandler>.Instance.LevelInfoPanelScript.ShowForLevel( worldLocation.ActiveLevelID );

					if( LevelDataManager.LevelData[ worldLocation.ActiveLevelID ].IsSecret )
					{
						Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_SelectSecretLevel, 1f );
					}
					else
					{
						Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_Bundle_PageFlipSound, BundlePlayTypeID.Random );
					}
				}
			}

			TriggerLocationChildrenAppearance_SpecialCases( worldLocation ); // Like the camp button arrow...
		}

		// Played once per sequence, even when every child was secret.
		Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_WorldLevelUnlock, 1f);
	}

	void TriggerLocationChildrenAppearance_SpecialCases( WorldMapLocation location )
	{
		// When the home location appears, its camp arrow is turned on.
		if( location == Singleton<WorldMap_UIEventHandler>.Instance.Location_Home )
		{
			Singleton<WorldMap_UIEventHandler>.Instance.CampLevelArrow.SetActive(true);
		}
	}

	// =========================================
	#endregion
	// =========================================
	#region Public Methods

	public void ShowProperWorldLocations()
	{
		// Reveal child levels of all levels known to be completed.
		foreach( WorldMapLocation worldLocation in WorldMapLocations )
		{
			// Only locations that should show their children add unlock flags.
			if( ! worldLocation.ShouldShowChildrenOnMap() )
			{
				continue;
			}

			foreach( WorldMapLocation child in worldLocation.m_unlocks  )
			{
				if( VerifyChildLocation( child, worldLocation ) == false )
	            {
	                continue;
	            }
				
				// This class sets the flag but never clears it, so once a location is flagged it
				// stays eligible for display.
				child.UnlockedOnMap = true;
			}
		}

		// DO THE ACTUAL UPDATING OF VISIBILITY.
		foreach( WorldMapLocation worldLocation in WorldMapLocations )
		{
			// A location is visible if it starts visible, is unlocked, or the debug unlock-all is
			// on. Dead state is refreshed only for active locations.
			worldLocation.gameObject.SetActive( worldLocation.StartsVisibleOnMap() || worldLocation.UnlockedOnMap || DEBUG.UnlockAllLevels );
			if(worldLocation.gameObject.activeSelf)
			{
				worldLocation.UpdateDeadState();
			}
		}
	}
	/// <summary>
	/// A linear search that returns the first location whose regular or challenge ID matches, or
	/// null if none does.
	/// </summary>
	public WorldMapLocation GetLocationForLevelID( string levelID )
	{
		foreach( WorldMapLocation location in WorldMapLocations )
		{
			if( location.m_levelID == levelID  // Check for either levelID
				|| location.m_challengeLevelID == levelID )
			{
				return location;
			}
		}
		return null;
	}
	public void LevelClicked(WorldMapLocation location)
	{
		LevelClicked(location.ActiveLevelID);
	}
	/// <summary>
	/// The first click on a level not yet in the panel resets the timer, moves the pawn and camera,
	/// shows the panel and plays a sound. A second click while the panel shows that level and
	/// within 0.6 s presses play. A later click does only the special cases.
	/// </summary>
	public void LevelClicked(string levelID)
	{
		LevelClicked_HandleSpecialCases(levelID);

		if( Singleton<WorldMap_UIEventHandler>.Instance.LevelInfoPanelScript.IsShowingFor( levelID ) == true )
		{
			if(m_lastLevelClickTimer.Time <= k_DOUBLE_CLICK_TIME) // Double Click
			{
				Singleton<WorldMap_UIEventHandler>.Instance.LevelInfoPanelScript.PlayLevelButtonClicked();
			}
		}
		else
		{
			m_lastLevelClickTimer.Set(0.0f);
			
			MovePawnTo( levelID );
			MoveCameraTo( levelID ); // MovePawnTo kicks off a TWEEN!  Order matters!
			Singleton<WorldMap_UIEventHandler>.Instance.LevelInfoPanelScript.ShowForLevel( levelID );

			if( LevelDataManager.LevelData[ levelID ].IsSecret )
			{
				Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_SelectSecretLevel, 1f );
			}
			else
			{
				Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_Bundle_PageFlipSound, BundlePlayTypeID.Random );
			}
		}
	}

	/// <summary>
	/// The rightmost location (largest x) that is neither test nor secret marks the end of the
	/// path, and its completion is the result.
	/// </summary>
	bool HasCompletedLevelPath()
	{
		float x = float.MinValue;
		WorldMapLocation worldMapLocation = null;

		foreach( WorldMapLocation location in WorldMapLocations )
		{
			if( location.ActiveLevelData.IsTest || location.ActiveLevelData.IsSecret )
			{
				continue;
			}
			if( location.transform.position.x > x )
			{
				x = location.transform.position.x;
				worldMapLocation = location;
			}
		}

		return worldMapLocation.ActiveLevelData.EverCompleted;
	}


	/// <summary>
	/// Same rightmost search, limited to locations with UnlockedOnMap. Returns null when nothing
	/// qualifies.
	/// </summary>
	WorldMapLocation GetHighestUnlockedLevel()
	{
		float x = float.MinValue;
		WorldMapLocation locationSearch = null;

		foreach( WorldMapLocation location in WorldMapLocations )
		{
			if( ! location.UnlockedOnMap )
			{
				continue;
			}
			if( location.ActiveLevelData.IsTest || location.ActiveLevelData.IsSecret )
			{
				continue;
			}
			if( location.transform.position.x > x )
			{
				x = location.transform.position.x;
				locationSearch = location;
			}
		}

		return locationSearch;
	}

	public void JumpToHighestUnlockedLevel()
	{
		WorldMapLocation locationSearch = GetHighestUnlockedLevel();
		// With no qualifying location, the pawn, camera and panel are left unchanged.
		if( locationSearch == null )
		{
			return;
		}

		MovePawnTo( locationSearch.ActiveLevelID );
		MoveCameraTo( locationSearch.ActiveLevelID ); // MovePawnTo kicks off a TWEEN!  Order matters!
		Singleton<WorldMap_UIEventHandler>.Instance.LevelInfoPanelScript.ShowForLevel( locationSearch.ActiveLevelID );
		LevelData data = LevelDataManager.LevelData[ locationSearch.ActiveLevelID ];
		if( data.IsSecret )
		{
			Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_SelectSecretLevel, 1f);
		}
		else
		{
			Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_Bundle_PageFlipSound, BundlePlayTypeID.Random );
		}
	}
	#endregion
	// =========================================
	#region Private Movement Methods
	void LevelClicked_HandleSpecialCases(string levelID)
	{
		// Clicking the EzrasLevel location hides its arrow. Clicking home hides both camp arrows.
		if( Singleton<WorldMap_UIEventHandler>.Instance.EzrasLevel.m_levelID == levelID )
		{
			Singleton<WorldMap_UIEventHandler>.Instance.EzrasLevelArrow.SetActive(false);
		}
		else if( Singleton<WorldMap_UIEventHandler>.Instance.Location_Home.m_levelID == levelID )
		{
			Singleton<WorldMap_UIEventHandler>.Instance.CampLevelArrow.SetActive(false); // Kill the arrow pointing at camp.
			Singleton<WorldMap_UIEventHandler>.Instance.ToggleCampLevelButtonArrow(false); // Kill the button pointing at camp.
		}
	}

	void MovePawnTo( string levelID )
	{
		WorldMapLocation location = GetLocationForLevelID( levelID );
		MovePawnTo( location.transform.position.x, location.transform.position.y );
	}
	void MovePawnTo( float x, float y )
	{
		// The pawn tween is skipped while the pawn is hidden.
		if( m_markerPawn.activeSelf )
		{
			Tween.MoveTo( m_markerPawn, "WorldPawnMoveToLevel", true, k_newLevelSlideOutAndPawnMoveSeconds, x, y  );
		}
	}
	void TeleportPawnTo( string levelID )
	{
		WorldMapLocation location = GetLocationForLevelID( levelID );
		if( location == null )
		{
			return;
		}
		// Keeps the pawn's own z so only its map position changes.
		m_markerPawn.transform.position = new Vector3( location.transform.position.x, location.transform.position.y, m_markerPawn.transform.position.z );
	}
	void MoveCameraTo( string levelID )
	{
		WorldMapLocation location = GetLocationForLevelID( levelID );
		// The panel marker's width is converted from GUI to screen pixels and passed negated as a
		// horizontal offset to SwoopTo.
		float xToLeft = GuiManager.GuiPixelsToScreenPixels( Singleton<WorldMap_UIEventHandler>.Instance.LevelInfoPanelScript.CameraScreenOffsetWidthMarker.width );
		CameraManager.Instance.SwoopTo( location.m_originalPosition.x, location.m_originalPosition.y,0,(int)-xToLeft,0,0);
	}
	#endregion

	#region SAVE LOAD
/// <summary>
/// Returns true only when the level load starts. On a save version mismatch, a home area only logs
/// an error and carries on. Any other level has its save and backup deleted, a level-updated modal
/// is shown, and the method returns false.
/// </summary>
public static bool TryEnterLevelAndChargeProperEnergyCost(string levelID, bool addCurrentLevelToAndroidStack, Component_NGUI_UITransition uiTransitionerToHide=null, WorldMapLocation mapLocation=null)
	{
		LevelData levelData = LevelDataManager.LevelData[ levelID ];
		
		if( Level.LevelSaveFileExists(levelID) )
		{
			int saveMapVersion = Level.GetSaveFileMapVersion_IfSaveExists(levelID);
			int desiredMapVersion = Level.GetMostCurrentMapVersionNumber( levelID );

			if( saveMapVersion != desiredMapVersion )
			{
				if( levelData.IsAHomeArea )
				{
					GuiManager.ErrorMessage("Camp had an unexpected version number: " + saveMapVersion + ". Expected " + desiredMapVersion );
				}
				else
				{
					if( uiTransitionerToHide != null  )
					{
						uiTransitionerToHide.Hide();
					}

					Level.DeleteSaveFileAndBackup( levelID );

					if( mapLocation != null )
					{
						mapLocation.HideInProgressText();
					}
					GuiManager.ShowModal_1Button( I2.Loc.ScriptLocalization.Script.Dialog_LevelUpdated_Title,
						I2.Loc.ScriptLocalization.Script.Dialog_LevelUpdated_Body );
					return false;
				}
			}
		}

		// The cost is the base cost plus TimesExitedWithoutEnd when a save exists, capped at the
		// energy cap. For example, base 5 with 3 exits and a cap of 100 gives 8, while base 5 with
		// 200 exits gives 100.
		if (levelData.EnergyCost > 0)
		{
			int energyCost = levelData.EnergyCost;

			// NEW: "Exit Cost" kicks in if you have a save file AND this is not the first time you're playing
			if( Level.LevelSaveFileExists(levelID) )
			{
				energyCost += levelData.TimesExitedWithoutEnd;
				if( energyCost > Currencies.CurrencyCaps[CurrencyID.Energy] )
				{
					energyCost = Currencies.CurrencyCaps[CurrencyID.Energy];
				}
			}

			if (!Currencies.CanAfford(CurrencyID.Energy, energyCost))
			{
				Currencies.ShowNotEnoughEnergyDialog(energyCost);
				return false;
			}

			// Energy is charged only after the affordability check passes, and before the level
			// loads.
			Currencies.Charge(CurrencyID.Energy, energyCost, BrataRen.MergeDragons.EnumEconSpendType.PLAY_LEVEL);
		}

		// Recorded before loading so the next map save points the pawn here. The Exists guard lets
		// this static method run without a map manager.
		if( Singleton<WorldMapManager>.Exists )
		{
			Singleton<WorldMapManager>.Instance.m_mostRecentLevelID = levelID;
		}

		if( addCurrentLevelToAndroidStack )
		{
			// Adds a back-path entry for the world map, so going back from the level returns to
			// it.
			AndroidBackPathItem.AddWorldMap();
		}

		Game.Instance.LoadLevel( levelID );
		return true;
	}
	#endregion
}
