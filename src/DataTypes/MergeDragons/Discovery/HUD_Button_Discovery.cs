/*
 * Drives the HUD button that opens the discovery menu for the first entry of the shared
 * new-discovery list. The instance is looked up through the level's UI event handler rather than
 * stored, so it is null when no level is loaded or the game is not in a level or home area.
 */
using System.Collections.Generic;
using UnityEngine;

public class HUD_Button_Discovery : MonoBehaviour
{
	private static List<MatchObjectDefinition> DiscoveryList
	{
		get {

			return Menu_ItemsDiscovered.NewDiscoveryList;
		}
	}

	public static HUD_Button_Discovery Instance
	{
		get {
			if (Game.Instance.CurrentLevel == null) {
				return null;
			}

			if (! Game.InLevelOrHome) {
				return null;
			}

			return Singleton<InLevel_UIEventHandler>.Instance.DiscoveryHudButton;
		}
	}

	public static GameObject DiscoveryButtonObj
	{
		get {
			if (Instance == null) {
				return null;
			}

			return Instance.gameObject;
		}
	}

	public bool IsShowing
	{
		get {
			return gameObject.activeSelf;
		}
	}

	public void Pressed()
	{
		// Pressed while the list is empty, the button reports an error and hides itself instead of
		// opening the menu.
		if (DiscoveryList.Count == 0) {
			GuiManager.ErrorMessage("The Discovery button was showing, but the Discovery Queue is empty! Inconcievable!");
			gameObject.SetActive(false);
			return;
		}

		Singleton<InLevel_UIEventHandler>.Instance.DiscoveryMenu.ShowFor(DiscoveryList[0], DiscoveryMenuTypeID.Discovery);
	}

	public bool WantsToShow()
	{
		if (Game.Instance.CurrentLevel == null || ! Game.InLevelOrHome) {
			return false;
		}

		if (Game.Instance.CurrentLevel.State != LevelStateID.Playing) {
			return false;
		}

		return Menu_ItemsDiscovered.NewDiscoveryList.Count > 0;
	}
}
