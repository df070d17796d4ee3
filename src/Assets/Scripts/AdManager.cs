/*
 * Reports whether an ad is ready and whether the ad criteria are met, both fixed at false here,
 * and offers a rewarded-ad entry point that takes one or two reward prefabs.
 */
using UnityEngine;

public class AdManager
{


    public const int k_hoursBetweenAds = 24;

    public const int k_daysTimeoutFromSpendToAd = 14;

    public const int k_daysTimeoutFromGameStart = 8;

    public static bool Ready
    {
        get
        {
            return false;
        }
    }
    public static bool AdIsPlaying = false;

    private static GameObject m_nextRewardPrefab1;
    private static GameObject m_nextRewardPrefab2;

    public static void TryShowRewardedAd(GameObject rewardPrefab1, GameObject rewardPrefab2 = null)
    {
    }


    public static bool MeetsCriteriaForShowingAd()
    {

        return false;
    }
}
