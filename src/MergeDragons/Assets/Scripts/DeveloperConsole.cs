using UnityEngine;

/// <summary>
/// The developer console: the HUD's console button opens and closes it. It shows the switches of ConsoleCommands, to turn
/// them on and off, and its test actions.
/// </summary>
public class DeveloperConsole : Singleton<DeveloperConsole>
{
	private static bool s_showConsoleButtonPressed = false;

	private bool m_showing = false;

	/// <summary>
	/// Set by the console button: the console opens (or, if open, closes) on its next update.
	/// </summary>
	public static bool ShowConsoleButtonPressed
	{
		get { return s_showConsoleButtonPressed; }
		set
		{
			s_showConsoleButtonPressed = value;
			if(value)
			{
				Instance.enabled = true;	// there is a console to open
			}
		}
	}

	void Update()
	{
		if(s_showConsoleButtonPressed == false)
		{
			return;
		}

		s_showConsoleButtonPressed = false;
		m_showing = !m_showing;
	}

	void OnGUI()
	{
		if(m_showing == false)
		{
			return;
		}

		GUILayout.BeginArea(GuiManager.GetScreenSpaceRectOfSize(500, 400));

		if(GUILayout.Button("Simulate Android back button"))
		{
			ConsoleCommands.TEST_SimulateAndroidBackButtonPress = true;
		}
		if(GUILayout.Button("Always progression dupe: " + OnOff(ConsoleCommands.TEST_ALWAYS_PROGRESSION_DUPE)))
		{
			ConsoleCommands.TEST_ALWAYS_PROGRESSION_DUPE = !ConsoleCommands.TEST_ALWAYS_PROGRESSION_DUPE;
		}
		if(GUILayout.Button("Challenges mode: " + OnOff(ConsoleCommands.TEST_CHALLENGES_MODE_ENABLED)))
		{
			ConsoleCommands.TEST_CHALLENGES_MODE_ENABLED = !ConsoleCommands.TEST_CHALLENGES_MODE_ENABLED;
		}
		if(GUILayout.Button("Test purchase"))
		{
			Singleton<ConsoleCommands>.Instance.TestPurchase();
		}
		if(GUILayout.Button("Close"))
		{
			m_showing = false;
		}

		GUILayout.EndArea();
	}

	private static string OnOff(bool on)
	{
		return on ? "ON" : "OFF";
	}
}
