/*
 * Ties a world-map marker to a regular level ID and, optionally, a challenge level ID, and drives
 * the marker's label, star count, trophy icon and "dead" look from that level data. Awake checks
 * both IDs against LevelDataManager.LevelData, caches their LevelData, decides ImmuneToDeath, and
 * registers the marker with WorldMapManager. Members that read m_regularLevelData or
 * m_challengeLevelData rely on Awake having run first. ActiveLevelID and ActiveLevelData pick the
 * challenge level until it counts as done, and the regular level after that. UpdateDeadState adds
 * or removes a Component_FilledWithDeath on MainIcon so it matches the dead level reported by the
 * active level data.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using BrataRen.MergeDragons;
using UnityEngine;

public class WorldMapLocation : MonoBehaviour 
{
	// One of these must be set.
	public string m_levelID; // must be set by inspector
	public string m_challengeLevelID; // must be set by inspector
	public GameObject m_challengeIconLocator;
	public GameObject MainIcon = null;
	public Localization_TextObjectToggler TextToggler_LevelName;
	public Localization_TextObjectToggler TextToggler_InProgressIndicator; // turned on and off for in-progress levels
	public GameObject BigHomeStar;
	public UILabel BigHomeStar_StarCount;
	public LevelData m_regularLevelData; // derived from level ID
	public LevelData m_challengeLevelData; // derived from level ID
	public bool UnlockedOnMap;
	public List<WorldMapLocation> m_unlocks = new List<WorldMapLocation>();
	[HideInInspector]
	public Vector3 m_originalPosition;
	[HideInInspector]
	public bool ImmuneToDeath; // should never be dead
	Component_MapStarSet m_starSet;
	Component_FilledWithDeath m_death;

	/// <summary>
	/// The test-challenges console flag returns the challenge ID whenever one is set, whatever the
	/// config or progress. Otherwise, with version 2 active, TimesWon of 2 still gives the
	/// challenge ID and 3 gives the regular one; without version 2, the first completion switches
	/// to the regular ID.
	/// </summary>
	public string ActiveLevelID
	{
		get
		{
			if (ConsoleCommands.TEST_CHALLENGES_MODE_ENABLED && HasChallengeLevel)
				return m_challengeLevelID;

			if (MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED && HasChallengeLevel)
			{
				if (MergeDragonsAppConfig.CHALLENGE_LEVEL_VERSION_2_ACTIVE && m_challengeLevelData.TimesWon < 3)
					return m_challengeLevelID;
				
				if (!MergeDragonsAppConfig.CHALLENGE_LEVEL_VERSION_2_ACTIVE && !m_challengeLevelData.EverCompleted)
					return m_challengeLevelID;
			}

			return m_levelID;
		}
	}

	/// <summary>
	/// Applies the same config and progress rules as ActiveLevelID to choose which LevelData to
	/// return.
	/// </summary>
	public LevelData ActiveLevelData // levelData for either the regular level or the challenge level
	{
		get
		{
			if (MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED && HasChallengeLevel)
			{
				if (MergeDragonsAppConfig.CHALLENGE_LEVEL_VERSION_2_ACTIVE && m_challengeLevelData.TimesWon < 3)
					return m_challengeLevelData;

				if (!MergeDragonsAppConfig.CHALLENGE_LEVEL_VERSION_2_ACTIVE && !m_challengeLevelData.EverCompleted)
					return m_challengeLevelData;
			}

			return m_regularLevelData;
		}
	}

	void Awake()
	{		
		// An empty regular ID is rejected even when a challenge ID is set. The marker's GameObject
		// is destroyed, and the return skips the rest of setup.
		if (m_levelID == string.Empty)
		{
			if (HasChallengeLevel)
				GuiManager.ErrorMessage("There is a level marker that has no regular level ID set for it, but does have a Challenge Level ID set. Currently, this is not supported. All challenges must have a regular level ID set that they will turn into once the challenge is completed.");
			else
				GuiManager.ErrorMessage("There is a level marker that has no level ID set on it. Currently, this is not supported.");
			Destroy(gameObject);
			return;
		}

		if (HasRegularLevel && !LevelDataManager.LevelData.ContainsKey(m_levelID))
		{
			GuiManager.ErrorMessage("Level Marker has invalid regular level ID: " + m_levelID);
			Destroy(gameObject);
			return;
		}
		else
			m_regularLevelData = LevelDataManager.LevelData[m_levelID];
		
		if (!HasRegularLevel)
		{
			if (HasChallengeLevel)
				GuiManager.ErrorMessage("There is a level marker that has no regular level ID set for it, but does have a Challenge Level ID set. Currently, this is not supported. All challenges must have a regular level ID set that they will turn into once the challenge is completed.");
			else
				GuiManager.ErrorMessage("There is a level marker that has no level ID set on it. Currently, this is not supported.");
		}
		
		// A challenge ID that is not found in LevelData also destroys the marker, so
		// m_challengeLevelData is set whenever HasChallengeLevel holds past this point.
		if (HasChallengeLevel)
		{
			if (!LevelDataManager.LevelData.ContainsKey(m_challengeLevelID))
			{
				GuiManager.ErrorMessage("Level Marker has invalid challenge level ID: " + m_challengeLevelID);
				Destroy(gameObject);
				return;
			}
			else
				m_challengeLevelData = LevelDataManager.LevelData[m_challengeLevelID];
		}

		// A marker is immune when it has no MainIcon, is a home area, is secret, or has a
		// challenge while challenges are enabled. UpdateDeadState and TryMakeDead then return
		// straight away, so no death component is ever added to a missing MainIcon.
		ImmuneToDeath = MainIcon == null || ActiveLevelData.IsAHomeArea || IsSecret || (MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED && HasChallengeLevel);
		
		// A MainIcon without a SpriteRenderer is also made immune, which keeps the death component
		// off it.
		if (MainIcon != null && MainIcon.GetComponent<SpriteRenderer>() == null)
		{
			GuiManager.ErrorMessage("WorldMapLocation for level [" + ActiveLevelID + "] has a MainIcon set, but it must be wrong because it has no sprite renderer.");
			ImmuneToDeath = true;
		}

		m_originalPosition = transform.position;

		m_starSet = GetComponent<Component_MapStarSet>();
					
		WorldMapManager.Instance.WorldMapLocations.Add(this);
		
		// The in-progress label is shown only when a save file exists for the active level ID, and
		// it is never set up for home areas.
		if (TextToggler_InProgressIndicator != null && !ActiveLevelData.IsAHomeArea)
		{			
			TextToggler_InProgressIndicator.SetText_ByLocKey("Script/Level_InProgressLabel");
			TextToggler_InProgressIndicator.m_pollForLanguageUpdate = true;
			TextToggler_InProgressIndicator.gameObject.SetActive(Level.LevelSaveFileExists(ActiveLevelID));
		}

		// Level names are hidden for secret levels.
		TextToggler_LevelName.SetText_ByLocKey(ActiveLevelData.M_LocKey_OnMap, string.Empty, string.Empty, ActiveLevelData.LevelChainNumberString);
		TextToggler_LevelName.m_pollForLanguageUpdate = true;
		TextToggler_LevelName.gameObject.SetActive(!IsSecret);

		UpdateBigHomeStar();
		SetupChallengeLevel();
	}

	/// <summary>
	/// Picks the trophy prefab. A completed challenge under version 2 gets trophy 1 or 2 from
	/// TimesWon, or the complete trophy from 3 wins up. An uncompleted challenge gets trophy 0,
	/// unless the level is secret, in which case no icon is made. The icon replaces MainIcon at the
	/// locator with zero position and unit scale.
	/// </summary>
	private void SetupChallengeLevel()
	{
		if (!MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED)
			return;

		if (!HasChallengeLevel)
			return;

		if (m_challengeIconLocator == null)
			return;

		GameObject challengeIcon;
		if (m_challengeLevelData.EverCompleted)
		{
			if (MergeDragonsAppConfig.CHALLENGE_LEVEL_VERSION_2_ACTIVE)
			{
				if (m_challengeLevelData.TimesWon == 1)
					challengeIcon = Globals.CreateFromPrefab("ChallengeTrophy_1");
				else if (m_challengeLevelData.TimesWon == 2)
					challengeIcon = Globals.CreateFromPrefab("ChallengeTrophy_2");
				else
					challengeIcon = Globals.CreateFromPrefab("ChallengeTrophy_Complete");
			}
			else
			{
				challengeIcon = Globals.CreateFromPrefab("ChallengeTrophy_Complete");
			}
		}
		else
		{
			if (IsSecret)
				return;

			challengeIcon = Globals.CreateFromPrefab("ChallengeTrophy_0");
		}

		challengeIcon.transform.parent = m_challengeIconLocator.transform;
		challengeIcon.transform.localPosition = Vector3.zero;
		challengeIcon.transform.localScale = Vector3.one;
		
		// Disable the original sprite.
		MainIcon.SetActive(false);

		// Make the challenge icon scale with the UIButton so the button gets bigger too.
		UIButton parentButton = GetComponentInChildren<UIButton>();
		if (parentButton != null)
		{
			// Pointing the button's scale tween at the trophy makes presses scale the new icon
			// instead of the hidden MainIcon.
			UIButtonScale buttonScaler = parentButton.gameObject.GetComponent<UIButtonScale>();
			if (buttonScaler != null)
			{
				buttonScaler.tweenTarget = challengeIcon.transform;
			}
		}
	}
	
	public void HideInProgressText()
	{
		if (TextToggler_InProgressIndicator != null)
			TextToggler_InProgressIndicator.gameObject.SetActive(false);
	}
	
	void UpdateBigHomeStar()
	{
		if (BigHomeStar == null)
			return;
		
		// A null HomeStats counts as zero stars, and fewer than one star hides the big star.
		int totalStars = 0;
		if (ActiveLevelData.HomeStats != null)
			totalStars = ActiveLevelData.HomeStats.m_starsEarned;
		
		if (totalStars < 1)
		{
			BigHomeStar.SetActive(false);
		}
		else
		{
			BigHomeStar_StarCount.text = totalStars.ToString();
		}
		
	}
	
	public void OnClick()
	{
		WorldMapManager.Instance.LevelClicked(ActiveLevelID);
		Tween.PunchScale(gameObject, "LevelTapped", 1.5f, 0.3f);
	}

	/// <summary>
	/// Compares the wanted dead level with the current component. No component and level 0 or
	/// below, or an unchanged level, does nothing. No component means one is created. Level 0 or
	/// below removes it. Any other change, such as 3 to 2, removes the component and then builds a
	/// new one.
	/// </summary>
	public void UpdateDeadState()
	{
		if (ImmuneToDeath) return;

		int mapLocationDeadLevel = ActiveLevelData.GetMapLocationDeadLevel ();


		if (mapLocationDeadLevel <= 0 && m_death == null)
			return;

		if (m_death != null && mapLocationDeadLevel == m_death.DeadLevel.Level)
			return;
		
		if (m_death == null)
		{
			// Need a new death, isn't one already.
			TryMakeDead(mapLocationDeadLevel);
		}
		else
		{
			// Need to update death, shit changed.
			if (mapLocationDeadLevel <= 0) // Dead level just got completely removed.
			{
				RemoveDeathIfPresent();
			}
			else
			{
				RemoveDeathIfPresent();
				TryMakeDead(mapLocationDeadLevel);
			}
		}

	}

	void TryMakeDead(int targetDeadLevel)
	{
		if (ImmuneToDeath) return;
		if (targetDeadLevel <= 0) return;


		// The component lives on MainIcon, so the immunity check above is what keeps a null
		// MainIcon out of this path.
		m_death = MainIcon.AddComponent<Component_FilledWithDeath>();
		m_death.InitDeadLevel(targetDeadLevel, MainIcon, false);
		TryAddDeathParticles(targetDeadLevel);
	}

	void RemoveDeathIfPresent()
	{
		if (m_death == null) return;
		
		m_death.RemoveAllDeathComponents();
		m_death = null;
	}

	void TryAddDeathParticles(int deadLevel)
	{
		if (IsSecret)
			return;
		
		// Only add particles for the very first death (which is the highest level).
		if (deadLevel == Component_FilledWithDeath.LowToHighDeadLevels.Count)
		{
			GameObject particles = Globals.CreateFromPrefab(PrefabDB.GetPrefab("Particles_DeadLevel"));
			particles.transform.position = transform.position;
			particles.gameObject.transform.parent = transform;
		}
	}

	public void AddNewlyCompletedParticles()
	{
		GameObject particles = Globals.CreateFromPrefab(PrefabDB.GetPrefab("ParticleRoot_MapLoc_Unlocked"));
		particles.transform.position = transform.position;
		particles.gameObject.transform.parent = transform;
	}

	public bool IsSecret
	{
		get
		{
			return ActiveLevelData.IsSecret;
		}
	}

	public bool HasRegularLevel
	{
		get
		{
			return m_levelID != string.Empty;
		}
	}

	public bool HasChallengeLevel
	{
		get
		{
			return m_challengeLevelID != string.Empty;
		}
	}

	/// <summary>
	/// Children show once the challenge, when challenges are enabled, or the regular level has ever
	/// been completed.
	/// </summary>
	public bool ShouldShowChildrenOnMap()
	{
		if (MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED && HasChallengeLevel && m_challengeLevelData.EverCompleted)
			return true;

		if (HasRegularLevel && m_regularLevelData.EverCompleted)
			return true;

		return false;
	}

	/// <summary>
	/// Whenever challenges are enabled and a challenge is set, visibility comes from the challenge
	/// data regardless of its progress.
	/// </summary>
	public bool StartsVisibleOnMap()
	{
		if (MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED && HasChallengeLevel)
			return m_challengeLevelData.StartsVisible;
		else
			return m_regularLevelData.StartsVisible;
	}
}
