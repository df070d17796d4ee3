/*
 * Groups the enums and string constants used for timers, level results, economy earn and spend
 * tracking, bundles and fog groups. Most are plain ordinals, but a few pin explicit numbers that
 * callers may store or compare.
 */
namespace BrataRen.MergeDragons
{
	public enum EnumTimerStatus
	{
		STOPPED,
		STARTED,
		PAUSED,
		EXPIRED
	}

	


	/// <summary>
	/// Values start at 1, so a default-initialized field of this type holds 0, which matches no
	/// named member.
	/// </summary>
	public enum EnumLevelEndStatus{
		SUCCESS = 1,
 
		LOSE = 2,
		LEAVE = 3,
		CAMP = 4,
		RESTART = 5
	}

    public enum EnumEconEarnType
	{
        COLLECT,
        SELL,
        IAP,
        DAILY,
        TIME_PASS,
        BUY_ENERGY,
        BUY_STONE,
        BUY_COIN
	}

    public enum EnumEconSpendType
	{
		/// <summary>
		/// UNLOCK is set to 2 and every later member counts on from it, so LEVEL_REWARD is 3,
		/// WAKE_UP is 4 and BUY_ITEM_KALA is 23, and no member has the value 1. Inserting a member
		/// mid-list shifts every value after it.
		/// </summary>
		SPEEDUP = 0,
		UNLOCK = 2,
		LEVEL_REWARD,
		WAKE_UP,
        
		BUY_ENERGY,
		BUY_STONE,
		BUY_COIN,
		BUY_ITEM,
		PLAY_LEVEL,
		BUY_GACHA,
		BUY_TIME,
		DOUBLE_REWARD,
		DUPLICATE,
		SPIN,
		RESPIN,
		EVENT_FINAL_ITEM,
		BUY_HEART,
        PLAY_SCORE_ATTACK,
		BOOSTER_PURCHASE,
		SPINNER_STANDARD,
		SPINNER_PREMIUM,
		BUY_BUNDLE,
        BUY_ITEM_KALA
	}
	
	public enum BundleEnableRuleType
	{
							CAMP_STARS, MANUALLY_TRIGGERED
	}
	
	public enum BundleEnableAction
	{
		STATIC_ON_MAP = 0,
		FALL_FROM_SKY = 1
	}
	
	public enum BundleItemType
	{
							IN_GAME_ITEM, COIN, STONE, GEM, MONSTER
	}

	public enum BundlePurchaseType
	{
		FREE,
		GEM,
		IAP
	}

	public enum BundleStatus
	{
		DEACTIVE,
		ACTIVE,
		PURCHASED,
		EXPIRED,
		AVAILABLE
	}

	public enum BundleType
	{
		STARTER_BUNDLE,
		ENABLE_BY_RULE
	}

	public enum CloudDungeonFogGroupID
	{
		Key_A,
		Key_B,
		Key_C,
		Key_D,
		Key_E,
		Key_F,
		Key_G,
		Key_H,
		Key_I,
		Key_J,
		Key_K,
		Key_L,
		Key_M,
		Key_N
	}
	
	public static class GGEventConsts
	{
		public const string EVENT_GACHA_TIER_SMALL = "small";
		public const string EVENT_GACHA_TIER_MEDIUM = "medium";
		public const string EVENT_GACHA_TIER_LARGE = "large";
	}

	public static class StatsKeys
	{
		public const string HOME_TOTAL_STAR = "hometotalstar";
	}
}
