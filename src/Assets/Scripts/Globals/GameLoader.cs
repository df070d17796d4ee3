/*
 * Drives the loading screen: it shows a splash picked by screen aspect and a progress bar, and
 * rotates localized loading tips every few seconds while game data loads. Once Game reports its
 * data loaded, it decides once whether to reopen the level the player last exited or go to the
 * world map. The static Instance is set in Awake and cleared in OnDestroy so other code can reach
 * this loader while it exists.
 */
using UnityEngine;

public class GameLoader : MonoBehaviour
{
	public UILabel m_label_loadProgress;
	public UILabel m_debugLoadText;
	public UISlider m_loadProgressBar;
	public GameObject m_progressBarContainer;

	public GameObject m_gameLogo;
	public GameObject m_splash_16x9;
	public GameObject m_splash_4x3;
	public UILabel m_loadingText;

	public static GameLoader Instance = null;

	public static string[] s_loadingTexts = new string[] {
		"LoadText/Load_0",
		"LoadText/Load_1",
		"LoadText/Load_2",
		"LoadText/Load_3",
		"LoadText/Load_4",
		"LoadText/Load_5",
		"LoadText/Load_6",
		"LoadText/Load_7",
		"LoadText/Load_8",
		"LoadText/Load_9",
		"LoadText/Load_10",
		"LoadText/Load_11",
		"LoadText/Load_12",
		"LoadText/Load_13",
		"LoadText/Load_14",
		"LoadText/Load_15",
		"LoadText/Load_16",
		"LoadText/Load_17",
		"LoadText/Load_18",
		"LoadText/Load_19",
		"LoadText/Load_20",
		"LoadText/Load_21",
		"LoadText/Load_22",
		"LoadText/Load_23"
	};

	/// <summary>
	/// Aspect ratio at or above which the 16:9 splash is used; 16/9 ≈ 1.778 passes, while 16/10 =
	/// 1.6 and 4/3 ≈ 1.333 fall to the 4x3 splash.
	/// </summary>
	private const float m_aspectCutoffFor16x9 = 1.6777778f;

	/// <summary>
	/// Update calls LoadLevelOrWorld every frame once data is loaded, so this flag makes the load
	/// request happen only on the first of those calls.
	/// </summary>
	private bool m_loadTriggered;
	private Timer m_loadingTextTimer = new Timer(3.2f);

	public static bool UseAspect16x9
	{
		get { return Camera.main.aspect >= m_aspectCutoffFor16x9; }
	}

	public static bool UseAspect4x3
	{
		get { return !UseAspect16x9; }
	}

	void Awake()
	{
		Instance = this;
		LanguageManager.Initialize();
	}

	void Start()
	{
		SaveLoad.GameRecompiled_SAVE_DISABLED = false;
	}

	public void ShowSplashAndProgressBar()
	{
		if (Camera.main.aspect >= GameLoader.m_aspectCutoffFor16x9)
		{
			m_splash_16x9.SetActive(true);
		}
		else
		{
			m_splash_4x3.SetActive(true);
		}

		m_progressBarContainer.SetActive(true);

		m_gameLogo.SetActive(false);
		m_debugLoadText.gameObject.SetActive(false);
		if (Debug.isDebugBuild)
		{
			m_debugLoadText.text = string.Empty;
		}
	}

	public void SetLoadProgressTo(float m_loadProgress)
	{
		// The argument is a fraction: 0.5 shows "50" on the label and sets the bar halfway.
		m_label_loadProgress.text = (m_loadProgress * 100f).ToString();
		m_loadProgressBar.value = m_loadProgress;
	}

	public void TryShowDebugLoadText(string descriptor)
	{
		if (!Debug.isDebugBuild)
		{
			return;
		}
		// In non-debug builds the label is left untouched.
		this.m_debugLoadText.text = "Loading: " + descriptor;
	}

	void Update()
	{
		if (Game.Instance.m_gameDataLoaded)
		{
			LoadLevelOrWorld();
		}
		else
		{
			// Unscaled time keeps the tips rotating on the 3.2 second timer even when the game's
			// time scale is paused.
			m_loadingTextTimer.Update(Time.unscaledDeltaTime);
			if (m_loadingTextTimer.Done)
			{
				string randomLoadText = s_loadingTexts[Globals.RandomInt(0, s_loadingTexts.Length - 1)];
				m_loadingText.text = I2.Loc.ScriptLocalization.Get(randomLoadText);
				m_loadingTextTimer.Reset();
			}
		}
	}

	/// <summary>
	/// Finally, finished loading. Let's decide what to do next. If quit from a dungeon, load that. Otherwise go
	/// to the world map and encourage a normal relaunch.
	/// </summary>
	private void LoadLevelOrWorld()
	{
		if (m_loadTriggered)
		{
			return;
		}
		m_loadTriggered = true;

		// Resuming needs a non-empty previous level ID that still exists in the level data;
		// otherwise control falls through to the world map.
		if (Game.Instance.GamePreviouslyExitedOnLevelID != string.Empty
			&& LevelDataManager.LevelData.ContainsKey(Game.Instance.GamePreviouslyExitedOnLevelID))
		{
			LevelData previousLevelDevelop = LevelDataManager.LevelData[Game.Instance.GamePreviouslyExitedOnLevelID];
			// An event level reopens only if the current event uses this level and is Live; no
			// event, a different event or a non-live event all go to the world map.
			if (previousLevelDevelop.IsEventLevel)
			{
				BrataRen.MergeDragons.GGEventDefinition mEvandef = BrataRen.MergeDragons.GGEventManager.Instance.GetCurrentEvent();
				if (mEvandef == null)
				{
					Game.Instance.Request_LoadWorldMap();
					return;
				}
				if (mEvandef.GetLevelId() == Game.Instance.GamePreviouslyExitedOnLevelID)
				{
					if (mEvandef.GetEventState() != BrataRen.MergeDragons.GGEventDefinition.EventState.Live)
					{
						Game.Instance.Request_LoadWorldMap();
						return;
					}
				}
				else
				{
					Game.Instance.Request_LoadWorldMap();
					return;
				}
			}

			// A save whose map version matches the current build is loaded directly.
			if (Level.IsSaveFileMapVersionCurrent(Game.Instance.GamePreviouslyExitedOnLevelID))
			{
				Game.Instance.LoadLevel(Game.Instance.GamePreviouslyExitedOnLevelID);
				return;
			}

			// Otherwise, if it's a new build, there's a difference in the saved map now vs what's in the game. Because of this
			// we do not want to load that level, so simply load the world map instead.
			// We don't want to delete the save file for a home area
			if (!previousLevelDevelop.IsAHomeArea)
			{
				Level.DeleteSaveFileAndBackup(Game.Instance.GamePreviouslyExitedOnLevelID);
			}
			else
			{
				GuiManager.ErrorMessage("Either the home area was not present, or it was an outdated version. Either way, we will not delete the save file or backup if either exist.");
			}
			// Clearing the ID keeps the stale level from being retried on a later launch.
			Game.Instance.GamePreviouslyExitedOnLevelID = string.Empty;
		}

		Game.Instance.Request_LoadWorldMap();
	}


	void OnDestroy()
	{
		Instance = null;
	}
}
