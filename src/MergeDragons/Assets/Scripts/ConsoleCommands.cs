using UnityEngine;

/// <summary>
/// The developer console's commands: test switches that the game reads (all off unless a developer turns them on)
/// and test actions.
/// </summary>
public class ConsoleCommands : Singleton<ConsoleCommands>
{
	public static bool TEST_SimulateAndroidBackButtonPress = false;		// Game treats the next frame as a back-button press; cleared once handled
	public static bool TEST_ALWAYS_PROGRESSION_DUPE = false;			// every merge rolls a progression dupe
	public static bool TEST_CHALLENGES_MODE_ENABLED = false;			// world map locations offer their challenge levels

	/// <summary>
	/// Buys the first premium pack through Billing, as a player would.
	/// </summary>
	public void TestPurchase()
	{
		Billing.Instance.TryMakePurchase(PremiumCurrencyPackDefinition.Definitions[0]);
	}
}
