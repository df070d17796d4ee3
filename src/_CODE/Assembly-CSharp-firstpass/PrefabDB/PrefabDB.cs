/*
 * Holds the resource names of prefabs that code instantiates, and turns a name into a loaded
 * prefab GameObject. The constants and arrays are only strings. GetPrefab resolves a name by first
 * checking NameToPrefabMap; on a miss it loads the prefab with Resources.Load and stores it in
 * that map, so a name that loads successfully touches the resources system once per run.
 * PrefabExists answers the same question but adds nothing to the cache.
 * GetSpriteRendererFromPrefab builds a temporary in-world icon from a prefab that is already
 * loaded. The cache is static and shared by every caller, and nothing shown here removes entries
 * from it.
 */
using UnityEngine;
using System;

/// <summary>
/// Centralizes references to all Prefabs that are body drawn through code.
/// This class should provide tools for instantiating, loading, destroying and
///  most importantly optimizing the resource usage of those objects.
/// 
/// This class is where Unity "File->New Scene" GameObjects meet Code/Prefabs.
/// </summary>
public static class	PrefabDB {
	
	
	/// <summary>
	/// Each name must equal the asset's path relative to a Resources folder, without its extension.
	/// A mismatch still compiles and only shows up at run time, when GetPrefab reports the error
	/// and returns null.
	/// </summary>
	public const string kPrefabName_TomeTipWindow						= "TomeTipContainer";
	public const string kPrefabName_Tutorial_GoalStar 					= "Tutorial_GoalStar";
	public const string kPrefabName_GoToCampIcon 						= "Tutorial_GoToCamp";
	public const string kPrefabName_TapArrow							= "TapArrow_Root";
	public const string kPrefabName_DoubleTapArrow						= "DoubleTapArrow_Root";
	public const string kPrefabName_SpeechBubbleWithDragon				= "Icon_SpeechWithDragon";
	public const string kPrefabName_ScreenshotSetCapture				= "ScreenshotSetCapture";
	
	// World Map 
	public const string kPrefabName_ImmuneLand							= "NGUI_InWorld_ImmuneLand";
	public const string kPrefabName_ImmuneLand_Popup					= "NGUI_InWorld_ImmuneLand_Popup";
	public const string kPrefabName_KeyObject_Popup					    = "NGUI_InWorld_KeyObject_Popup";
	
	// Daily Quests
	public const string kPrefabName_DailyQuest_Ship						= "Kala_Ship";
	public const string kPrefabName_DailyQuest_ProgressOverlay			= "NGUI_InWorld_DailyQuest_Progress";
	public const string kPrefabName_DailyQuest_Rucksack					= "QuestGiver_Rucksack";
	public const string kPrefabName_DailyQuest_Rucksack_Bonus			= "QuestGiver_Rucksack_Bonus";
	public const string kPrefabName_DailyQuest_ItemTrail_FX				= "ItemTrailFX";
	public const string kPrefabName_DailyQuest_ItemHit_FX				= "ItemHitFX";
	
	// Assorted In Level Placed Art
	public const string kPrefabName_LifeFlower2							= "Dreamflower_2";
	public const string kPrefabName_LifeFlower3							= "Dreamflower_3";
	public const string kPrefabName_DragonCrimson1						= "Dragon_Crimson_1_Root";
	
	// Tile Highlights
	public const string kPrefabName_GreenHighlight_Iso					= "Highlight_SelectedObject";
	public const string kPrefabName_HighlightCircle_Iso					= "Highlight Circle";
	public const string kPrefabName_HighlightRed_Iso					= "Highlight_Red1x1";
	
	// Alarm Bonus highlights
	public const string kPrefabName_AlarmBonus_0							= "Alarm_Bonus_0";
	public const string kPrefabName_AlarmBonus_1							= "Alarm_Bonus_1";
	public const string kPrefabName_AlarmBonus_2							= "Alarm_Bonus_2";

    // Blue Highlights
    public const string kPrefabName_HighlightBlue_1x1   = "Highlight_Blue1x1";
    public const string kPrefabName_HighlightBlue_1x2   = "Highlight_Blue1x2";
    public const string kPrefabName_HighlightBlue_2x1   = "Highlight_Blue2x1";
    public const string kPrefabName_HighlightBlue_2x2   = "Highlight_Blue2x2";
    public const string kPrefabName_HighlightBlue_3x2   = "Highlight_Blue3x2";
    public const string kPrefabName_HighlightBlue_3x3   = "Highlight_Blue3x3";


    /// <summary>
    /// The circle names contain a space after Highlight, and lookups match that text exactly.
    /// </summary>
    public const string kPrefabName_HighlightBlueCircle_1x1 = "Highlight Circle_Blue1x1";

    // Brown Highlights
    public const string kPrefabName_HighlightBrown_1x1  = "Highlight_Brown1x1";
    public const string kPrefabName_HighlightBrown_1x2  = "Highlight_Brown1x2";
    public const string kPrefabName_HighlightBrown_2x1  = "Highlight_Brown2x1";
    public const string kPrefabName_HighlightBrown_2x2  = "Highlight_Brown2x2";
    public const string kPrefabName_HighlightBrown_3x2  = "Highlight_Brown3x2";
    public const string kPrefabName_HighlightBrown_3x3  = "Highlight_Brown3x3";


    public const string kPrefabName_HighlightBrownCircle_1x1 = "Highlight Circle_Brown1x1";

    // Yellow Highlights
    public const string kPrefabName_HighlightYellow_1x1 = "Highlight_Yellow1x1";
    public const string kPrefabName_HighlightYellow_1x2 = "Highlight_Yellow1x2";
    public const string kPrefabName_HighlightYellow_2x1 = "Highlight_Yellow2x1";
    public const string kPrefabName_HighlightYellow_2x2 = "Highlight_Yellow2x2";
    public const string kPrefabName_HighlightYellow_3x2 = "Highlight_Yellow3x2";
    public const string kPrefabName_HighlightYellow_3x3 = "Highlight_Yellow3x3";
    
    public const string kPrefabName_HighlightYellowCircle_1x1 = "Highlight Circle_Yellow1x1";

	// NGUI windows.
	public const string kPrefabName_InWorld_Confirmation 				= "NGUI_InWorld_Confirmation";

	// During Summoning placement, cast shadows appear for the items being rearranged.
	public const string kPrefabName_DropTargetInfo						= "DropTarget_Root";
	
	// Cloud Dungeon 
	public const string kPrefabName_CloudDungeon_Key					= "Key_Cloud_Dungeon";
	public const string kPrefabName_CloudDungeon_LockAndClouds			= "MysticCloud_LockAndCloudsImage";
	public const string kPrefabName_CloudDungeon_HowToUnlock			= "MysticCloud_HowToUnlock";

	// Labyrinth..
	public const string kPrefabName_FogPurple							= "Fog_Purple";
	public const string kPrefabName_FogGold							= "Fog_Gold";
	public const string kPrefabName_Fog_CloudDungeon					= "Fog_Cloud_Dungeon";
	
	// Arrows
	public const string kPrefabName_BlueUseArrow							= "BlueUseArrow_Root";
	public const string kPrefabName_GreenArrowDown						= "GreenDownArrow_Root";
	
	// Loot Orb
	public const string kPrefabName_LootOrb1							= "Loot_Orb_1_Root";
	
	// Skewed Grid
	public const string kPrefabName_GroundGrid							= "SkewedGrid";
	
	// Root
	public const string kPrefabName_Root								= "Root";
	
	// Life Tile
	public const string kPrefabName_LifeEssence							= "Life_Essence_Root";
	
	// Cell Side
	public const string kPrefabName_CellSide_BrownRock					= "CellSide_BrownRock";
	
	// NGUI Popup
	public const string kPrefabName_Modal_1Button						= "ModalDialogGeneric1Button";
	public const string kPrefabName_Modal_1ButtonFocalObject			= "ModalDialogGeneric1ButtonFocalObj";
	public const string kPrefabName_Modal_2Button						= "ModalDialogGeneric2Button";
	public const string kPrefabName_Modal_ConfirmPurchase				= "ModalDialogConfirmPurchase";
	public const string kPrefabName_Modal_ConfirmStarterPackPurchase	= "ModalDialogConfirmStarterPackPurchase";
	
	// Trophy Room Locks
	public const string kPrefabName_Lock								= "Lock";
	

	// Aquire Bonus Currency
	public const string kPrefabName_CategoryMysteryEggs					= "Category_MysteryEggs_Root";


	// NGUI Menu Scroll Items
	public const string kPrefabName_NGUI_BuildMenu_Scroll_Item	= "NGUI_BuildMenu_Scroll_Item";
	public const string kPrefabName_NGUI_ShopMenu_Scroll_Item	= "NGUI_ShopMenu_Scroll_Item";
	public const string kPrefabName_NGUI_TimedShopMenu_Scroll_Item	= "NGUI_TimedShopMenu_Scroll_Item";
	public const string kPrefabName_NGUI_TimedShopMenu_Mystery_Item	= "NGUI_TimedShopMenu_Mystery_Item";
	public const string kPrefabName_NGUI_BringHomeMenuItem		= "NGUI_BringHomeMenu_Scroll_Item";
	public const string kPrefabName_NGUI_PremiumMenu			= "NGUI_PremiumCurrency_Menu";
	public const string kPrefabName_NGUI_PremiumMenuScrollItem  = "NGUI_PremiumMenu_Scroll_Item";
	public const string kPrefabName_NGUI_PremiumCauldron		= "PremiumPack_Large";
	public const string kPrefabName_NGUI_PremiumDrawnIconGem		= "Premium_1_Root";
	public const string kPrefabName_NGUI_PremiumLandDrawnIcon	= "PremLand1_DialogImg_Root";
	public const string kPrefabName_NGUI_Bundle_StarterPackDrawnIcon	= "Bundle_StarterPack_UI_Icon";
	public const string kPrefabName_NGUI_DiscoveryScrollItem	= "NGUI_ItemDiscovered_Scroll_Item";
	public const string kPrefabName_NGUI_DragonBookScrollItem	= "NGUI_DragonBook_ScrollItem";
	public const string kPrefabName_RewardChest_Free			= "Reward_Chest_Free";
	public const string kPrefabName_RewardChest_Elite			= "Reward_Chest_Elite";
	public const string kPrefabName_RewardChest_Exalted			= "Reward_Chest_Exalted";
	public const string kPrefabName_NGUI_RewardScrollItem		= "NGUI_RewardMenu_Scroll_Item";

	// World Map.
	public const string kPrefabName_PurpleStar					= "Purple_Star_1";
	public const string kPrefabName_WorldMap_StarSet			= "MapLevel_StarSet";
	public const string kPrefabName_WorldMap_StarPair			= "MapLevel_StarPair";
	
	// Level Map Info
	public const string kPrefabName_HomeInfo_HealLand			= "HomeInfo_HealLand";

	
	// Level Description
	public const string kPrefabName_Points					= "TriPhase_6_Root";
	public const string kPrefabName_DragonPower				= "LevelInfo_DragonPowerIcon";
	public const string kPrefabName_Time					= "LevelInfo_Time";

	//text prefab
	public const string kPrefabName_FogArea					= "FloatingTextPro_Fog_Goal";
	public const string kPrefabName_FogArea_CloudDungeon	= "FloatingTextPro_CloudDungeon_Fog_Goal";
	public const string kPrefabName_PremiumLand_FogArea		= "FloatingTextPro_PremiumLand_Fog_Goal";
	public const string kPrefabName_ObjectLabel1			= "FloatingTextPro_ObjectLabel1";
	/// <summary>
	/// Unlike its neighbours, this value ends with an underscore and reads as the start of a name.
	/// GetPrefab looks up whatever full string it receives, so anything appended to it must produce
	/// an existing asset name.
	/// </summary>
	public const string kPrefabName_TextInfoNormal_Base		= "FloatingTextPro_InfoNormal_";
	public const string kPrefabName_TextDragonPowerUp		= "FloatingTextPro_DragonPower_Up";
	// In World Progress Bar
	public const string kPrefabName_ProgressBar_InWorldHarvest				= "NGUI_InWorld_ProgressMeter_Harvest";
	public const string kPrefabName_ProgressBar_InWorldBuild				= "NGUI_InWorld_ProgressMeter_Build";
	public const string kPrefabName_ProgressBar_InWorld_HP_Normal			= "NGUI_InWorld_ProgressMeter_HP_Normal";
	public const string kPrefabName_ProgressBar_InWorld_DeadeningTile		= "NGUI_InWorld_ProgressMeter_DeadeningTile";
	public const string kPrefabName_ProgressBar_InWorld_HealLand			= "NGUI_InWorld_ProgressMeter_HealLand";
	public const string kPrefabName_ProgressBar_InWorldSleep				= "NGUI_InWorld_ProgressMeter_Sleep";
	public const string kPrefabName_ProgressBar_InWorldEmit					= "NGUI_InWorld_ProgressMeter_Emit";
	public const string kPrefabName_ProgressBar_AlarmBonus					= "NGUI_InWorld_ProgressMeter_AlarmBonus";
	public const string kPrefabName_ProgressBar_Fog							= "NGUI_InWorld_ProgressMeter_Fog";
	
	
	// Particle References
	public const string kPrefabName_Particles_HitByLifeParticle			= "ParticleRoot_LifeParticleHit";
	public const string kPrefabName_Particles_TileRestored				= "ParticleRoot_TileRestored";
	public const string kPrefabName_Particles_MatchLow					= "ParticleRoot_MatchLow";
	public const string kPrefabName_Particles_GoalCompleteUI			= "ParticleRoot_GoalCompleteUI";
	public const string kPrefabName_Particles_GoalProgressUI			= "ParticleRoot_GoalProgressUI";
	public const string kPrefabName_Particles_HarvestActivity			= "ParticleRoot_HarvestActivity";
	public const string kPrefabName_Particles_LevelCompleteHeadline		= "ParticleRoot_LevelCompleteHeadline";
	public const string kPrefabName_ParticlesDeadLevel					= "Particles_DeadLevel";
	public const string kPrefabName_ParticlesLevelNewlyCompleted		= "ParticleRoot_MapLoc_Unlocked";
	public const string kPrefabName_ParticlesUnSummon					= "ParticleRoot_UnSummon";
	public const string kPrefabName_ParticlesObjectBeingSmashedLooping	= "ParticleRoot_ObjectBeingSmashed_Root";
	public const string kPrefabName_ParticlesSmashedWood				= "ParticleRoot_Smashed_Wood_Root";
	public const string kPrefabName_ParticlesSmashedRock				= "ParticleRoot_Smashed_RockGray_Root";
	public const string kPrefabName_ParticlesTileDeadeningInProgress	= "ParticleRoot_TileDeadeningInProgress";
	public const string kPrefabName_ParticlesTileDeadened				= "ParticleRoot_TileDeadened";
	public const string kPrefabName_ParticlesLevelDying					= "ParticleRoot_LevelIsDying";
	public const string kPrefabName_Particles_HitEnemyWithLifeParticle	= "ParticleRoot_LifeParticleHitEnemy";
	public const string kPrefabName_Particles_FogCleared 				= "ParticleRoot_FogCleared";
	public const string kPrefabName_Particles_FogCleared_CloudDungeon 	= "ParticleRoot_FogCleared_CloudDungeon";
	public const string kPrefabName_Particles_PremiumFogCleared			= "ParticleRoot_PremiumFogCleared";
	public const string kPrefabName_Particles_SpeedUp 					= "ParticleRoot_SpeedUp";
	public const string kPrefabName_Particles_SellOrTrash 				= "ParticleRoot_SellOrTrash";
	public const string kPrefabName_Particles_EarthImpact				= "ParticleRoot_EarthImpact";
	public const string kPrefabName_Particles_Zzz						= "ParticleRoot_Zzz";
	public const string kPrefabName_Particles_ChimneySmoke				= "ParticleRoot_ChimneySmoke";
	public const string kPrefabName_Particles_OpenChest1				= "ParticleRoot_OpenChest1";
	public const string kPrefabName_Particles_UserDirectedMonster		= "ParticleRoot_UserDirectedAction";
	public const string kPrefabName_Particles_ChestUnlock				= "ParticleRoot_ChestUnlock";
	public const string kPrefabName_Particles_NeighborHealBurst			= "ParticleRoot_NeighborHealPulse";
	public const string kPrefabName_Particles_WinObjectParticles		= "ParticleRoot_WinObject";
	public const string kPrefabName_Particles_LevelLootOrb				= "ParticleRoot_LevelLootOrb";
	public const string kPrefabName_Particles_UIStarSlam				= "ParticleRoot_StarSlam";
	public const string kPrefabName_Particles_BuildActivity				= "ParticleRoot_BuildActivity";
	public const string kPrefabName_Particles_SpawnLife					= "ParticleRoot_SpawnLife";
	public const string kPrefabName_Particles_ShopBuyImpact				= "ParticleRoot_ShopBuyImpact";	
	public const string kPrefabName_Particles_GemExplosion				= "ParticleRoot_GemPurchase";
	public const string kPrefabName_Particles_ChaliceExplosion			= "ParticleRoot_ChalicePurchase";
	public const string kPrefabName_Particles_AdRewardImpact			= "ParticleRoot_AdRewardImpact";
	public const string kPrefabName_Particles_KeyholeUnlock 			= "ParticleRoot_KeyholeUnlock_CloudDungeon";
	public const string kPrefabName_Particles_KeyholdPendingUnlock 		= "ParticleRoot_KeyholePendingMatch";

	// Currencies
	public const string kPrefabName_Currency_Emblems = "Magic_Coin_1_Root";
	public const string kPrefabName_Currency_Stone = "Stone_1_Root";
	/// <summary>
	/// Premium_1_Root is also the value of kPrefabName_NGUI_PremiumDrawnIconGem and the first entry
	/// of kPrefabNames_Gems. Because the cache is keyed by name, all three resolve to the same
	/// cached prefab object.
	/// </summary>
	public const string kPrefabName_Currency_Premium = "Premium_1_Root";
	public const string kPrefabName_Currency_Energy = "Energy_1";
	public const string kPrefabName_Currency_StoneOverflow = "Stone_Overflow";
	public const string kPrefabName_Currency_CoinsOverflow = "Magic_Coin_Overflow";
	public const string kPrefabName_Currency_Life = "Icon_Currency_Life";
	/// <summary>
	/// These three names contain spaces and hyphens, which must match the asset name character for
	/// character.
	/// </summary>
	public const string kPrefabName_Win_QualityStamp_Good = "NGUI Container - Quality Stamp - Good";
	public const string kPrefabName_Win_QualityStamp_Great = "NGUI Container - Quality Stamp - Great";
	public const string kPrefabName_Win_QualityStamp_Epic = "NGUI Container - Quality Stamp - Epic";
	
	public const string kPrefabName_TNS = "NGUI_TNS";
	
	
	// Loot, Particles
	public static string[]	kPrefabNames_DeathToLife					= {"Loot_DeathToLife_Flowers1_1x1", "Loot_DeathToLife_Trees1_1x1", "Loot_DeathToLife_Stones1_1x1", "Loot_DeathToLife_Misc1_1x1"};

	// Enemy bosses...
	public const string kPrefabName_EnemyNexus0						= "Enemy_Spawn_Nexus_0_Root";
	public const string kPrefabName_Enemy_Zomblin_1_Root			= "Zomblin_1_Root";
	public const string kPrefabName_Enemy_Zomblin_2_Root			= "Zomblin_2_Root";
	public const string kPrefabName_Enemy_Zomblin_3_Root			= "Zomblin_3_Root";
	public const string kPrefabName_Enemy_Zomblin_4_Root			= "Zomblin_4_Root";

	// Fallen Star
	public static string[]	kPrefabNames_FallenStars					= {	"Fallen_Star_1",
																				"Fallen_Star_2",
																				"Fallen_Star_3", 
																				"Fallen_Star_4",
																				"Fallen_Star_5",
																				"Fallen_Star_0"};
	
	// Diplomacy
	public const string kPrefabName_ChallengeTrophy_NoWins = "ChallengeTrophy_0";
	public const string kPrefabName_ChallengeTrophy_1_Win = "ChallengeTrophy_1";
	public const string kPrefabName_ChallengeTrophy_2_Wins = "ChallengeTrophy_2";
	public const string kPrefabName_ChallengeTrophy_ChallengeMastered = "ChallengeTrophy_Complete";
	
	// Bundled Progression Dupe Cases
	public const string kPrefabName_BundleTimeDownMeter = "NGUI_InWorld_TimedownMeter";
	public const string kPrefabName_BundleTimeDownMeter_Dupe = "NGUI_InWorld_TimedownMeter_Dupe";
	/// <summary>
	/// The bare case name sits beside six sized variants that use the same footprints as the
	/// highlight sets.
	/// </summary>
	public const string kPrefabName_ProgressionDupeCase = "ProgressionDupe_Case";
	public const string kPrefabName_ProgressionDupeCase_1x1 = "ProgressionDupe_Case_1x1";
	public const string kPrefabName_ProgressionDupeCase_1x2 = "ProgressionDupe_Case_1x2";
	public const string kPrefabName_ProgressionDupeCase_2x2 = "ProgressionDupe_Case_2x2";
	public const string kPrefabName_ProgressionDupeCase_2x1 = "ProgressionDupe_Case_2x1";
	public const string kPrefabName_ProgressionDupeCase_3x2 = "ProgressionDupe_Case_3x2";
	public const string kPrefabName_ProgressionDupeCase_3x3 = "ProgressionDupe_Case_3x3";

	//leaderboard
	public const string kPrefabName_Leaderboard_PlayerItem = "GGLeaderboard_PlayerItem";
	public const string kPrefabName_Leaderboard_RewardDiamondItem = "GGLeaderboard_RewardDiamondItem";
	public const string kPrefabName_Leaderboard_RewardPlatinumItem = "GGLeaderboard_RewardPlatinumItem";
	public const string kPrefabName_Leaderboard_RewardGoldItem = "GGLeaderboard_RewardGoldItem";
	public const string kPrefabName_Leaderboard_RewardSilverItem = "GGLeaderboard_RewardSilverItem";
	public const string kPrefabName_Leaderboard_RewardBronzeItem = "GGLeaderboard_RewardBronzeItem";

	public const string kPrefabName_GameObject_RedTarget = "RedTarget";

	/// <summary>
	/// Six orbs at indices 0 to 5, each name carrying the digit one higher than its index. The
	/// first entry equals kPrefabName_LootOrb1, so both share one cache entry.
	/// </summary>
	public static string[]	kPrefabNames_LootOrbs						= {	"Loot_Orb_1_Root",
																	"Loot_Orb_2_Root",
																	"Loot_Orb_3_Root",
																	"Loot_Orb_4_Root",
																	"Loot_Orb_5_Root",
																	"Loot_Orb_6_Root"};
	
	/// <summary>
	/// Five entries at indices 0 to 4. The dynamic variant is kept in its own field below, outside
	/// the array.
	/// </summary>
	public static string[]	kPrefabNames_LifeParticles = { "Life_Particle_1_Root",
															"Life_Particle_2_Root",
															"Life_Particle_3_Root",
															"Life_Particle_4_Root",
															"Life_Particle_5_Root" };
	public static string	kPrefabName_DynamicLifeParticle = "Life_Particle_Dynamic_Root";

	// Gems
	public static string[]	kPrefabNames_Gems				= {	"Premium_1_Root",
																"Premium_2_Root",
																"Premium_3_Root"};

	/// <summary>
	/// Only Emblems, Stone, Premium and Energy have an entry, so any other CurrencyID has no hit
	/// particle name here.
	/// </summary>
	public static UberDictionary<CurrencyID, string> s_currencyHitUIParticles = new UberDictionary<CurrencyID, string>("s_currencyHitUIParticles", "PrefabDB")
	{
		{ CurrencyID.Emblems, "ParticleRoot_EmblemHitUI"},
		{ CurrencyID.Stone, "ParticleRoot_StoneHitUI"},
		{ CurrencyID.Premium, "ParticleRoot_PremiumHitUI"},
		{ CurrencyID.Energy, "ParticleRoot_EnergyHitUI"}
	};

	/// <summary>
	/// GetPrefab fills this map lazily and stores only successful loads. Nothing shown evicts
	/// entries, so loaded prefabs stay referenced for the rest of the run.
	/// </summary>
	public static UberDictionary<string, GameObject> NameToPrefabMap = new UberDictionary<string, GameObject>("NameToPrefabMap", "PrefabDB.cs");

	
	/// <summary>
	/// Only logs a fixed message and has no other effect.
	/// </summary>
	public static void DOG() {
		// It's a joke. Preempt the internet.
		Globals.LogUnityMessage("WOOF");
	}
	

	/// <summary>
	/// Returns the prefab for an exact resource name, or null after reporting an error when no such
	/// resource exists. For example, the first call with Lock loads that prefab and stores it, and
	/// later calls return the stored object without touching Resources.
	/// </summary>
	public static GameObject	GetPrefab(string prefabName) {
		
		// Only entries that loaded successfully are ever added, so a present key means a prefab
		// was found earlier.
		if (NameToPrefabMap.ContainsKey(prefabName) == false)
		{
			// Resources.Load returns an Object. If the asset found under this name is not a
			// GameObject, this cast throws instead of yielding null.
			GameObject found = (GameObject)Resources.Load(prefabName);	
			if (found == null)
			{
				// Misses are not cached, so every later request for the same missing name loads
				// again and reports the error again.
				GuiManager.ErrorMessage("Could not find a prefab to load with the name [" + prefabName + "] in a 'Resources' folder.");
				return null;
			}
			// Storing the result here is what lets later calls skip the load.
			NameToPrefabMap[prefabName] = found;
			return found;
		}

		// This line is reached only when the name is already cached, so the indexer read finds the
		// key.
		return NameToPrefabMap[prefabName];
	}

	/// <summary>
	/// Checks the cache first and then tries a load. A successful load here is discarded rather
	/// than stored, so a following GetPrefab loads the same asset again.
	/// </summary>
	public static bool PrefabExists(string prefabName) 
	{
		if (NameToPrefabMap.ContainsKey(prefabName))
			return true;

		// As in GetPrefab, a non-GameObject asset under this name makes the cast throw.
		GameObject found = (GameObject)Resources.Load(prefabName);
		return found != null;
	}
	
	/// <summary>
	/// Takes a prefab object, not a name, so callers resolve the name with GetPrefab first.
	/// </summary>
	public static SpriteRenderer GetSpriteRendererFromPrefab(GameObject prefab){
		// A temporary drawn object is created so that the SpriteRenderer can be read from a live
		// instance.
		DrawnObject obj = DrawnObject.CreateIcon_ForInWorld(prefab);
		SpriteRenderer output = obj.GetComponent<SpriteRenderer>();
		// The instance is destroyed before the method returns, so no temporary object is left in
		// the scene. The returned component was taken from that instance.
		obj.DestroyDrawnObject_Immediate();
		return output;
	}
	
	
}
