/// <summary>
/// The developer console: the HUD's console button asks for it. The switches it turns are ConsoleCommands'.
/// </summary>
public class DeveloperConsole : Singleton<DeveloperConsole>
{
	/// <summary>
	/// Set by the console button.
	/// </summary>
	public static bool ShowConsoleButtonPressed = false;
}
