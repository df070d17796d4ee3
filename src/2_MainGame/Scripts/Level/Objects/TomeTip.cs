/*
 * Builds a static registry of multi-page tutorial dialogs from spreadsheet rows and drives their
 * display and completion. LoadTips reads a few rows per call until it reports AllDataLoaded. A row
 * with a Dialog ID creates a tip, and a row without one adds a page to the previous tip. Show
 * opens the window and resets the tip to its first page, then Advance and GoBackOnePage move
 * through pages numbered from 1. Finishing the last page records the ID in TipsShownBefore, which
 * is what is saved and restored.
 */
using System;
using System.Collections.Generic;
using BrataRen.MergeDragons;


#region TomeTip Class
public class TomeTip
{
	#region Constants
	const string k_DataResourceFileName = "_Data_Dialogs";
	const string k_TabName = "Dialogs";

	/// <summary>
	/// LoadTips processes at most this many rows per call, spreading the parse over several frames.
	/// </summary>
	const int k_rowsToLoadPerFrame = 20;
	#endregion Constants


	#region Data
	public string ID = "UNSET";
	/// <summary>
	/// Last page number handed out. It starts at 1 and each AddStep numbers its new page by
	/// incrementing it.
	/// </summary>
	public int NumSteps;
	public bool AutoWin = false;
	public bool OnlyOnce;
	public bool LockInput;
	public bool DeleteOnDone;
	public bool ForceEvenIfTutorialIsOff;
	/// <summary>
	/// Holds the header key of the most recent step whose own header key was not empty. Advance and
	/// GoBackOnePage update it when they move to such a step.
	/// </summary>
	public string m_locKey_header = string.Empty;
	/// <summary>
	/// Set when the last page is advanced past or when save data lists this ID. ResetAllProgress
	/// clears it.
	/// </summary>
	public bool EverViewed;
	#endregion  Data


	#region Dynamic Data
	public TomeTipStep CurrentStep;
	/// <summary>
	/// Stays null for single-page tips. The first AddStep creates it, so whenever it exists it
	/// holds at least two steps.
	/// </summary>
	public List<TomeTipStep> Steps;
	public bool DialogComplete = false;
	#endregion Dynamic Data


	#region Public Static Interface
	static public UberDictionary<string, TomeTip> Tips = new UberDictionary<string, TomeTip>("Tips", "TomeTip.cs");
	/// <summary>
	/// IDs of completed tips. OnlyOnce tips in this list are refused by Show, and the list itself
	/// is handed to save data.
	/// </summary>
	static public List<string> TipsShownBefore = new List<string>();
	/// <summary>
	/// Set on every Show, including to null. Advance notifies this component when a tip is
	/// completed.
	/// </summary>
	static public Component_TomeTipObj s_mostRecentTomeTipObjectComponent = null;
	/// <summary>
	/// Created lazily by LoadTips and released by CleanUpAfterLoad once loading is finished.
	/// </summary>
	static ExcelTextDatabase dbForLoad = null;
	/// <summary>
	/// Index of the next spreadsheet row. It carries across LoadTips calls so each call resumes
	/// where the last stopped.
	/// </summary>
	static int s_currentLoadRow = 0;
	/// <summary>
	/// Continuation rows, which have no Dialog ID, append their pages to this tip. A continuation
	/// row therefore needs an earlier row with an ID.
	/// </summary>
	static public TomeTip s_lastTipCreated = null;

	#endregion Public Static Interface


	#region Methods

	#region Constructor
	public TomeTip (string tomeID, string speakerPrefab, string focalObjectPrefab, HelpArrowTypeID arrowID, string locKeyHeader, string locKeytext, bool autoWin, bool onlyOnce, bool lockInput, bool deleteOnDone, bool force)
	{
		m_locKey_header = locKeyHeader;
		ID = tomeID;
		NumSteps = 1;
		AutoWin = autoWin;
		OnlyOnce = onlyOnce;
		LockInput = lockInput;
		DeleteOnDone = deleteOnDone;
		ForceEvenIfTutorialIsOff = force;
		CurrentStep = new TomeTipStep(speakerPrefab,focalObjectPrefab,arrowID,locKeyHeader,locKeytext,NumSteps);
	}
	#endregion Constructor


	#region Properties
	/// <summary>
	/// True only after AddStep, so a tip built from a single row has no Steps list and counts as
	/// one page.
	/// </summary>
	public bool HasMultiplePages
	{
		get { return (Steps != null); }
	}

	public int NumPages
	{
		get
		{
			if (HasMultiplePages)
			{
				return (Steps.Count);
			}
			else
			{
				return (1);
			}
		}
	}

	public bool OnLastPage
	{
		// Page numbers start at 1, so the last page's number equals the count; for example, page 3
		// of 3 is last.
		get { return(CurrentStep.PageNumber == NumPages); }
	}
	#endregion Properties

	#region Public Public Interface

	public static void ResetAllProgress ()
	{
		TipsShownBefore.Clear();
		foreach (TomeTip tip in Tips.Values)
		{
			tip.ClearProgress();
		}
	}

	public static bool AnyTutorialShowing()
	{
		return Singleton<InLevel_UIEventHandler>.Instance.TomeTipWindowComponent.IsShowing;
	}

	void ClearProgress ()
	{
		EverViewed = false;
	}

	/// <summary>
	/// On the first call the existing page 1 is moved into the new list, then page 2 is appended.
	/// Each later call appends page NumSteps + 1.
	/// </summary>
	public void AddStep (string speakerPrefab, string focalObjectPrefab, HelpArrowTypeID arrowID, string locKeyHeader,string locKeyText)
	{
		// If we only had one step, but now we need a dictionary
		// Copy the one step first.
		if (Steps == null)
		{
			Steps = new List<TomeTipStep>();
			// The last thing we added and created is the first step.
			Steps.Add(this.CurrentStep);
		}

		// (Always do this next expensive step)
		// Create and add the new step provided
		NumSteps++;
		TomeTipStep newStep = new TomeTipStep(speakerPrefab, focalObjectPrefab, arrowID, locKeyHeader,locKeyText, NumSteps);
		Steps.Add(newStep);
	}

	/// <summary>
	/// An unknown ID returns false without any error message, unlike the enum overload of
	/// ShowGameTip.
	/// </summary>
	public static bool ShowDialog (string id)
	{
		if (Tips.ContainsKey (id))
		{	
			TomeTip tip = Tips[id];
			if (!Game.TutorialOn && !tip.ForceEvenIfTutorialIsOff) return (false);

			return( tip.Show());
		}
		return (false);
	}

	public static bool ShowGameTip (string tipID)
	{
		return (ShowDialog (tipID));
	}

	public static bool ShowGameTip (GameTipTypeID tipID)
	{
		// The enum member's name is used as the key in Tips.
		if (!Tips.ContainsKey (tipID.ToString()))
		{
			GuiManager.ErrorMessage("Trying to show gameTip that isn't in the Tips Dictionary: " + tipID);
			return(false);
		}

		TomeTip tip = Tips[tipID.ToString()];

		if (!Game.TutorialOn && !tip.ForceEvenIfTutorialIsOff) return (false);

		return (Tips [tipID.ToString ()].Show ());
	}

	public bool Show()
	{
		return (Show(null));
	}

	/// <summary>
	/// Returns false when tutorials are off and the tip is neither player-requested nor forced,
	/// when an OnlyOnce tip was already completed (unless DEBUG.Tips_AllowRepeats), or when the
	/// in-level tip window is already showing. Otherwise it returns true, even if neither the
	/// level/home window nor the world window was chosen.
	/// </summary>
	public bool Show(Component_TomeTipObj tomeTipObjectComponent, bool tipRequestedManuallyByPlayer = false)
	{
		if (!Game.TutorialOn && !tipRequestedManuallyByPlayer && !ForceEvenIfTutorialIsOff) return(false);
		
		if (OnlyOnce && TipsShownBefore.Contains(ID) && !DEBUG.Tips_AllowRepeats)
		{
			return (false);
		}
		
		if (Singleton<InLevel_UIEventHandler>.Instance.TomeTipWindowComponent.IsShowing) return false;

		s_mostRecentTomeTipObjectComponent = tomeTipObjectComponent;

		DialogComplete = false;
		
		// Each showing restarts at the first page, even if the tip was left part-way through
		// before.
		if (HasMultiplePages)
		{
			CurrentStep = Steps[0];
		}
		
		if(Game.InLevelOrHome)
		{
			Singleton<InLevel_UIEventHandler>.Instance.TomeTipWindowComponent.SetData(this);
			Singleton<InLevel_UIEventHandler>.Instance.TomeTipWindowComponent.m_transitioner.Show(false);
		}
		else if (Game.InWorld)
		{
			Singleton<WorldMap_UIEventHandler>.Instance.TomeTipWindowComponent.SetData(this);
			Singleton<WorldMap_UIEventHandler>.Instance.TomeTipWindowComponent.m_transitioner.Show(false);
		}

		Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_OpenTomeTip, 1 );

		BrataRen.MergeDragons.GGAnalyticsHelper.SendTutorialEvent( Game.Instance.CurrentLevel.ID, ID, CurrentStep.PageNumber );

		return(true);

	}

	/// <summary>
	/// Completes the tip on the last page; otherwise it moves one page forward. The sound and the
	/// analytics event follow in both cases.
	/// </summary>
	public void Advance()
	{
		if (OnLastPage)
		{
			DialogComplete = true;
			EverViewed = true;
			
			// Allow Input again
			if (Game.Instance.CurrentLevel != null)
			{
				Game.Instance.CurrentLevel.TomeTipFinishedShowing();
			}
			// The ID is recorded and tracked only the first time the tip is completed.
			SaveCompletedState();

			if (s_mostRecentTomeTipObjectComponent != null)
			{
				s_mostRecentTomeTipObjectComponent.UpdateQuestionMarkAndEffectsState();
				s_mostRecentTomeTipObjectComponent.CompletedTheTip();
			}
			
			// If this is a win-tutorial, just win now.
			if (AutoWin)
			{
				// Tips marked Auto Win in the spreadsheet complete the current level as soon as
				// they are finished.
				Game.Instance.CurrentLevel.SetState (LevelStateID.Complete);
			}
		}
		else
		{
			// A page's number equals its list index plus one, so indexing by the current number
			// gives the next page; from page 2, Steps[2] is page 3.
			CurrentStep = Steps[CurrentStep.PageNumber];
			if (CurrentStep.m_locKey_header != string.Empty)
			{
				this.m_locKey_header = CurrentStep.m_locKey_header;
			}
		}

		BrataRen.MergeDragons.GGAnalyticsHelper.SendTutorialEvent( Game.Instance.CurrentLevel.ID, ID, CurrentStep.PageNumber );

		Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_Bundle_PageFlipSound, BundlePlayTypeID.Random );
	}

	internal void GoBackOnePage()
	{
		// Page 1 has nothing before it, so the call changes nothing and plays no sound.
		if (CurrentStep.PageNumber <= 1) return;

		// The current page sits at index PageNumber - 1, so the previous one is at PageNumber - 2;
		// from page 3, Steps[1] is page 2.
		CurrentStep = Steps[CurrentStep.PageNumber - 2];
		if (CurrentStep.m_locKey_header != string.Empty)
		{
			this.m_locKey_header = CurrentStep.m_locKey_header;
		}
		Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Bundle_PageFlipSound, BundlePlayTypeID.Random);
		BrataRen.MergeDragons.GGAnalyticsHelper.SendTutorialEvent(Game.Instance.CurrentLevel.ID, ID, CurrentStep.PageNumber);

	}
	void SaveCompletedState()
	{
		if (!TipsShownBefore.Contains(ID))
		{
			TipsShownBefore.Add(ID);

			// Track it
			Track.TutorialStepComplete(ID);
		
		}
	}

	/// <summary>
	/// Only runs in away levels. It handles two cases: the double-tap tip in one named level, which
	/// places an arrow and skips the challenge check, and a challenge area's start tip, which
	/// starts that challenge level.
	/// </summary>
	public void TomeTipFinishedShowing()
	{
		if (Game.InAwayLevel)
		{
			if (Game.Instance.CurrentLevel.Data.LevelID == "Level_Grasslands_1")
			{
				if (GameTipTypeID.Tip_DoubleTap.ToString().Equals(ID))
				{
					ShowDoubleTapArrowOnFlower();
					return;
				}
			}

			if (Game.InAChallengeArea && ID == Game.Instance.CurrentLevel.Data.LevelStartTipID)
			{
				Singleton<InLevel_UIEventHandler>.Instance.Component_NGUI_ModalChallengeIntro.StartLevel();
			}
		}

	}

	/// <summary>
	/// Gathers the drawn objects of both flower definitions, with Dreamflower_2 first. It stops at
	/// the first object that accepts a double-tap arrow, so at most one arrow is added.
	/// </summary>
	void ShowDoubleTapArrowOnFlower()
	{
		MatchObjectDefinition flora2 = MatchObjectDefinition.Definitions["Dreamflower_2"];
		MatchObjectDefinition flora3 = MatchObjectDefinition.Definitions["Dreamflower_3"];
		bool hasAdded = false;

		var arrowSet = new List<DrawnObject>();

		if (DrawnObject.DrawnObjectLists.ContainsKey(flora2))
		{
			arrowSet.AddRange(DrawnObject.DrawnObjectLists[flora2]);
		}

		if (DrawnObject.DrawnObjectLists.ContainsKey(flora3))
		{
			arrowSet.AddRange(DrawnObject.DrawnObjectLists[flora3]);
		}

		foreach (DrawnObject dObj in arrowSet)
		{
			hasAdded = dObj.TryAddDoubleTapArrow();
			if (hasAdded) return;
		}
	}

	/// <summary>
	/// In a home area, shows the first-unfog tip only once the drag-lock tip has been viewed and
	/// the first-unfog tip has not. The exit-level arrow is disabled first.
	/// </summary>
	public static void CheckAndShowGoToWorldMapTutorial()
	{
		if (Game.InAHomeArea)
		{
			if (!Tips[GameTipTypeID.Tip_FirstUnfog.ToString()].EverViewed)
			{
				if (Tips[GameTipTypeID.Tip_ScreenDragLock.ToString()].EverViewed)
				{
					BouncingArrow.Disable(HelpArrowTypeID.ExitLevel);
					ShowGameTip(GameTipTypeID.Tip_FirstUnfog.ToString());
				}
			}
		}
	}
	#endregion Public Interface
	
	#region Loading

	// loadState will tell whether we are done or not
	// scriptLoadPercent shows you how far done that we are in the parsing of this data.
	public static void LoadTips(ref DataLoadStateID loadState, ref float scriptLoadPercent)
	{
		// With 45 rows, the first call loads rows 0 to 19 (20/45 done), and the second loads rows
		// 20 to 39 (40/45). The third loads rows 40 to 44 and then gets AllDataLoaded at row 45.
		// With exactly 40 rows, the second call reaches a percent of 1 but still returns
		// MoreDataToLoad, so a third call is needed.
		if (dbForLoad == null)
		{
			dbForLoad = new ExcelTextDatabase(k_DataResourceFileName, k_TabName);
		}

		loadState = DataLoadStateID.AllDataLoaded;
		
		for (int i = 0; i < k_rowsToLoadPerFrame; i++)
		{
			loadState = LoadRow(s_currentLoadRow);
			
			if (loadState == DataLoadStateID.AllDataLoaded)
			{
				break;
			}
		}
		
		scriptLoadPercent = (float)s_currentLoadRow / (float)dbForLoad.Rows.Count;
	}

	public static void CleanUpAfterLoad()
	{
		dbForLoad = null;
	}

	/// <summary>
	/// The index advances even for skipped rows, so the percent counts rows consumed rather than
	/// tips built. Rows with an empty body key are skipped entirely.
	/// </summary>
	public static DataLoadStateID LoadRow(int index)
	{
		ExcelRow row;

		if (index < dbForLoad.Rows.Count)
		{
			row = dbForLoad.Rows[index];
			s_currentLoadRow++;
			if (row["Key - Body"].String() != string.Empty)
			{
				LoadRow(row);
			}
			return (DataLoadStateID.MoreDataToLoad);
		}
		else
		{
			return (DataLoadStateID.AllDataLoaded);
		}

	}
	
	/// <summary>
	/// A non-empty Dialog ID starts a new one-page tip; an empty one makes this row another page of
	/// the most recently created tip.
	/// </summary>
	public static void LoadRow(ExcelRow row)
	{
		string tomeID = (string)row["Dialog ID"];
		string speakerPrefab = (string)row["Speaker Prefab"];
		string focalObjectPrefab = (string)row["Focal Object Prefab"];
		string locKeyHeader = (string)row["Key - Header"];
		string locKeyText = (string)row["Key - Body"];
		bool autoWin = (bool)row["Auto Win?"];
		bool onlyOnce = (bool)row["Once Only?"];
		bool lockInput = (bool)row["Lock Input?"];
		bool deleteOnDone = (bool)row["Delete on Done?"];
		bool force = (bool)row["Force?"];

		HelpArrowTypeID arrowID = HelpArrowTypeID.NONE;
		// Arrow ID is optional, and a row without it gets HelpArrowTypeID.NONE.
		if (row["Arrow ID"].HasValue)
		{
			arrowID = Globals.GetEnumValue<HelpArrowTypeID>((string)row["Arrow ID"]);
		}
		
		GameTipTypeID gameTipID = GameTipTypeID.NONE;
		if ((bool)row["Code-Triggered"])
		{
			gameTipID = Globals.GetEnumValue<GameTipTypeID>(tomeID);
		}
		
		if (tomeID != string.Empty)
		{
			TomeTip newTipObject = new TomeTip(tomeID, speakerPrefab, focalObjectPrefab, arrowID, locKeyHeader, locKeyText, autoWin, onlyOnce, lockInput, deleteOnDone, force);
			Tips.Add(tomeID, newTipObject);
			s_lastTipCreated = newTipObject;
		}
		else
		{
			s_lastTipCreated.AddStep(speakerPrefab, focalObjectPrefab, arrowID, locKeyHeader, locKeyText);
		}
		
	}
	#endregion Loading
	
	#region Save

	/// <summary>
	/// Hands over the live list, not a copy, so later completions also appear in the returned
	/// object.
	/// </summary>
	public static SaveData_Tutorial GetSaveDataObject()
	{
		return new SaveData_Tutorial {
			m_tipsShownBefore = TipsShownBefore
		};
	}

	/// <summary>
	/// Replaces the completed list and marks the matching loaded tips as viewed. This must run
	/// after loading, because IDs not yet in Tips are skipped and their tips are never marked.
	/// </summary>
	public static void InitFromSaveData(SaveData_Tutorial data)
	{
		TipsShownBefore = data.m_tipsShownBefore;
		
		foreach (string tipID in TipsShownBefore)
		{
			if (Tips.ContainsKey(tipID))
			{
				Tips[tipID].EverViewed = true;
			}
		}

	}
	#endregion Save
	#endregion Methods
	
}
#endregion TomeTip Class














#region TomeTipStep Class
/// <summary>
/// One page of a tip: localization keys, optional speaker and focal-object prefabs, an arrow, and
/// its page number.
/// </summary>
public class TomeTipStep
{
	// (optional) escape hatch for step-specific header override
	public string  m_locKey_header = string.Empty;

	public string  m_locKey_body = string.Empty;

	public HelpArrowTypeID ArrowID;
	
	public string  SpeakerPrefab = string.Empty;
	public string  FocalObjectPrefab = string.Empty;

	/// <summary>
	/// Numbered from 1, one more than the page's index in the owning tip's Steps list.
	/// </summary>
	public int PageNumber;
	
	public TomeTipStep(string speakerPrefab, string focalObjectPrefab, HelpArrowTypeID arrowID, string locKeyHeader, string locKeyText, int pageNumber)
	{
		m_locKey_header = locKeyHeader;
		m_locKey_body = locKeyText;
		SpeakerPrefab = speakerPrefab;
		FocalObjectPrefab = focalObjectPrefab;
		ArrowID = arrowID;
		PageNumber = pageNumber;
	}

	public string Header
	{
		// An empty key yields an empty string without a localization lookup. Text below behaves
		// the same way.
		get { return m_locKey_header == string.Empty ? string.Empty : I2.Loc.ScriptLocalization.Get(m_locKey_header); }
	}

	public string Text
	{
		get { return m_locKey_body == string.Empty ? string.Empty : I2.Loc.ScriptLocalization.Get(m_locKey_body); }
	}

	public bool HasSpeaker
	{
		// An empty prefab name means the page has no speaker, and HasFocalObject treats an empty
		// focal prefab the same way.
		get { return (SpeakerPrefab != string.Empty); }
	}
	
	public bool HasFocalObject
	{
		get { return (FocalObjectPrefab != string.Empty); }
	}
}
#endregion TomeTipStep Class
