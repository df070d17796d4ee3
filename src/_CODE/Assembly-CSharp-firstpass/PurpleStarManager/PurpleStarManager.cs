/*
 * Decides at random, once per call, whether a purple star may be created. Child mode and event or
 * challenge areas always refuse. Otherwise, MergeDragonsAppConfig.PURPLE_STARS_AB_TEST picks
 * either a fixed probability or one read from a table by the current level's energy cost. That
 * probability is then passed to Globals.Chance.
 */
using BrataRen.MergeDragons;
using UnityEngine;

public static class PurpleStarManager 
{
    #region Members
    private const float K_CHANCE_OF_DRAGON_STAR = 0.05f;

    // A/B testing
    private const float K_FLAT_CHANCE_LOW = 0.01f;
    private const float K_FLAT_CHANCE_MID = 0.025f;
    private const float K_FLAT_CHANCE_HIGH = 0.10f;

    private static float[] K_CHALICE_BASED_LOW = new float[] { .007f, .014f, .021f, .028f, .035f, .042f, .05f };
    private static float[] K_CHALICE_BASED_MID = new float[] { .014f, .028f, .0425f, .056f, .070f, .085f, .1f };
    private static float[] K_CHALICE_BASED_HIGH = new float[] { .030f, .06f, .09f, .12f, .15f, .18f, .21f };

    #endregion // Members

    #region Unity
    public static bool CanCreatePurpleStar() 
	{
		// Don't allow during child mode
		if (Game.ChildModeOn) 
		{
			return false;
		}

		// don't allow in the event / challenge area
		if (Game.InAnEventArea || Game.InAChallengeArea) 
		{
			return false;
		}

        // An EnergyCost of 1 maps to index 0, and anything of 7 or more maps to 6, matching the
        // seven entries in each table. For example, cost 3 gives index 2, so case 5 uses 0.0425.
        int energyCostIndex = Mathf.Clamp(Game.Instance.CurrentLevel.Data.EnergyCost - 1, 0, 6);

        switch (MergeDragonsAppConfig.PURPLE_STARS_AB_TEST) 
		{
            case 0:
                return Globals.Chance(K_CHANCE_OF_DRAGON_STAR);

            // A/B test
            case 1:
                return Globals.Chance(K_FLAT_CHANCE_LOW);
            case 2:
                return Globals.Chance(K_FLAT_CHANCE_MID);
            case 3:
                return Globals.Chance(K_FLAT_CHANCE_HIGH);

            case 4:
                return Globals.Chance(K_CHALICE_BASED_LOW[energyCostIndex]);
            case 5:
                return Globals.Chance(K_CHALICE_BASED_MID[energyCostIndex]);
            case 6:
                return Globals.Chance(K_CHALICE_BASED_HIGH[energyCostIndex]);
            // Unknown config values fall back to the same 0.05 as case 0.
            default:
                return Globals.Chance(K_CHANCE_OF_DRAGON_STAR);

        }


    }
	#endregion // Unity
}
