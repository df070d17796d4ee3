using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using I2.Loc;


// MatchObjectDefinition:
// The definition of every mergeable object in the game (eggs, camps, chests, plants, beings...), one row of the object
// sheets each. Drawn objects look theirs up by prefab name in Definitions. Beings (dragons, enemies) are sub-classed and
// load their own sheets, which carry the base columns too (see LoadRowBaseData).

public class MatchObjectDefinition
{
	#region Constants
	// DATA RESOURCE FILE LOCATION
	private const string k_DataResourceFileName = "_Data_Objects";

	// TAB NAMES
	private const string k_TabName = "Objects";

	private const int k_rowsToLoadPerFrame = 20;
	#endregion Constants


	#region Public Static Interface
	public static UberDictionary<string, MatchObjectDefinition> Definitions = new UberDictionary<string, MatchObjectDefinition>("Definitions", "MatchObjectDefinition.cs");

	// Prefab names of the objects that have been tapped at least once, so their tap arrow is not shown again.
	public static List<string> TapArrow_EverTappedList = new List<string>();

	// Highest starting HP of all definitions, the full length of the HP meter.
	public static int s_maxStartingHPFound = 0;

	private static ExcelTextDatabase s_dbForLoad = null;
	private static int s_currentLoadRow = 0;

	// Rarity of the objects whose sheet row names none.
	private static Rarity s_noRarity = new Rarity(RarityID.None, string.Empty, Rarity.Color_RareGray, Rarity.Color_RareBlackBG);
	#endregion Public Static Interface


	#region Data
	public MatchObjectDefinitionTypeID Type = MatchObjectDefinitionTypeID.NONE;

	public string PrefabName;
	public GameObject Prefab;
	public GameObject WinProxyPrefab;

	// Names and texts
	public string EnglishName = string.Empty;
	public string EnglishChainName = string.Empty;
	public string InfoPanelHeadlineText = string.Empty;
	private string m_locKey_name = string.Empty;
	private string m_locKey_namePlural = string.Empty;
	private string m_locKey_chainName = string.Empty;
	private string m_locKey_description = string.Empty;
	private string m_locKey_actionText = string.Empty;
	private string m_locKey_text2 = string.Empty;

	// Levels and chains
	public int ItemLevel;
	public int VisibleLevel;
	public int ChainPosition;
	public int CollectionBookSortOrder;
	public Rarity Rarity;
	public List<CategoryID> Categories;
	public bool IsEgg;

	// Placement
	public int WidthInTiles = 1;
	public int HeightInTiles = 1;
	public bool RequiresCellPlacement;
	public bool CanDropFarOutOfBounds;
	public bool KeepAtBirthPoint;
	public bool SpawnAtSpawnersRoot;
	public float ZPush;

	// Interaction
	public bool Selectable;
	public bool Draggable;
	public bool HideInfoAndHighlight;
	public bool ConfirmOnTap;
	public bool ShowTapArrowBeforeFirstTap;
	public bool InfiniteTaps;
	public RangeI NumTaps;
	public OnTapBehaviorDefinition TapBehavior;
	public bool IsUIKindOfObject;
	public string Selected_GameTip = string.Empty;
	public string OnCreatedDialogID = string.Empty;

	// Matching
	public MatchRecipe MatchRecipe;
	public int CreationScore;
	public LootTable ChainBonusLootTable;

	// Selling and taking home
	public bool Sellable;
	public bool ConfirmSell;
	public int SellValue;
	public CategoryID PreventSellIfLastInThisCategory = CategoryID.NoCategoryID;
	public bool Saves;
	public bool CanTakeHome;
	public bool ForceIntoTakeHomeList;
	public int TakeHomeCost;
	public bool TrackCreationInHomeLevels;

	// Strength (coins, stone, storage capacity...)
	private float m_strength;
	public bool UsesDynamicStrength;
	public CurrencyID CurrencyTypeStored = CurrencyID.NONE;

	// Harvesting
	public LootTable HarvestLoot;
	public float HarvestSeconds;
	public int HarvestCharges;
	public float HarvestTimeoutSeconds;
	public bool HarvestRequiresDeadLand;
	public int MaxConcurrentHarvesters = 1;
	public bool PreventHomeAutonomyHarvest;
	public bool ShrinkWithHarvest;

	// Spawning
	public SpawnBehaviorDefinition SpawnDefinition;

	// Life and death
	public int StartingHP;
	public RangeF LifetimeRange;
	public bool InstaDeathOnDie;
	public bool ImmuneToDeathComponent;
	public bool IsDecayObject;
	public LootTable DeathLootTable;
	public LootTable BreaksInto;
	public RangeI BreakIntoCountRange;
	public LootTable OnDefeated_Loot1;
	public LootTable OnDefeated_Loot2;
	public RangeI OnDefeated_Loot2CountRange;
	public LootTable TransformOnLevelWinLootTable;
	public string DieVFXPrefabName = string.Empty;

	// Enemies and dragons interacting with the object
	public bool DragonBreakable;
	public bool EnemyBreakable;
	public bool Stealable;
	public bool Shoots;
	public RangeF AttackDistanceRange;
	public float AttackInitiationRange;

	// Level eggs
	public string LEVEL_EGG_HomeProxy = string.Empty;
	public string LEVEL_EGG_HomeProxy_Tier2 = string.Empty;
	public float LEVEL_EGG_Proxy_MinDragonPower;

	// Progression dupes, victory chests
	public float DupeChance;
	public int DupeCostGems;
	public int TimedUnlockSeconds = -1;

	// Free registers, read by the components that need them (homes: sleep minutes, home rank).
	public float FloatRegister2;
	public float FloatRegister3;

	// Custom scripts in CustomCalls
	public MethodInfo Event_CreatedFunction;
	public MethodInfo Event_DestroyedFunction;
	public MethodInfo Event_AdjacentTileRestored;

	// Audio
	public AudioClip SFX_Destroyed;
	public AudioClip[] SFX_Bundle_Destroyed;
	public AudioClip SFX_UniqueAppearByMatchingSound;
	#endregion Data


	#region Dynamic Data
	public DiscoveryItemStateID m_discoveryState = DiscoveryItemStateID.Undiscovered;
	public bool EverTapped;
	public bool IsFog;
	#endregion Dynamic Data


	#region Properties
	public string Name { get { return m_locKey_name == string.Empty ? EnglishName : ScriptLocalization.Get(m_locKey_name); } }
	public string NamePlural { get { return m_locKey_namePlural == string.Empty ? Name : ScriptLocalization.Get(m_locKey_namePlural); } }
	public string ChainName { get { return m_locKey_chainName == string.Empty ? EnglishChainName : ScriptLocalization.Get(m_locKey_chainName); } }
	public string DescriptionShort_Base { get { return m_locKey_description == string.Empty ? string.Empty : ScriptLocalization.Get(m_locKey_description); } }
	public string ActionText { get { return m_locKey_actionText == string.Empty ? string.Empty : ScriptLocalization.Get(m_locKey_actionText); } }
	public string Text2 { get { return m_locKey_text2 == string.Empty ? string.Empty : ScriptLocalization.Get(m_locKey_text2); } }

	public bool HasChain { get { return EnglishChainName != string.Empty; } }
	public bool HasVisibleLevel { get { return VisibleLevel > 0; } }
	public int AreaInTiles { get { return WidthInTiles * HeightInTiles; } }
	public bool Matchable { get { return MatchRecipe != null; } }
	public bool HarvestIsExhaustible { get { return HarvestCharges > 0; } }
	public bool SpawnsObjects { get { return SpawnDefinition != null; } }
	public bool DiesAfterTimeout { get { return LifetimeRange != null; } }
	public bool HasDupeChance { get { return DupeChance > 0; } }
	public int OnTapGemCost { get { return TapBehavior != null ? TapBehavior.OnTapGemCost : 0; } }

	public bool IsAMonsterDef { get { return Type == MatchObjectDefinitionTypeID.Monster; } }
	public MonsterDefinition AsMonsterDef { get { return this as MonsterDefinition; } }
	#endregion Properties


	#region Loading
	/// <summary>
	/// Loads the object sheet a few rows a frame; sets loadState to AllDataLoaded once every row is in Definitions.
	/// </summary>
	public static void LoadMatchObjectDefs(ref DataLoadStateID loadState, ref float scriptLoadPercent)
	{
		if (s_dbForLoad == null)
		{
			s_dbForLoad = new ExcelTextDatabase(k_DataResourceFileName, k_TabName);
			s_currentLoadRow = 0;
		}

		loadState = DataLoadStateID.AllDataLoaded;

		for (int i = 0; i < k_rowsToLoadPerFrame; i++)
		{
			loadState = LoadRow(s_currentLoadRow);

			if (loadState == DataLoadStateID.AllDataLoaded)
			{
				break;
			}
		}

		scriptLoadPercent = (float)s_currentLoadRow / (float)s_dbForLoad.Rows.Count;
	}

	public static void CleanUpAfterLoad()
	{
		s_dbForLoad = null;
	}

	private static DataLoadStateID LoadRow(int index)
	{
		if (index < s_dbForLoad.Rows.Count)
		{
			ExcelRow row = s_dbForLoad.Rows[index];
			s_currentLoadRow++;
			if (row["Prefab"] != string.Empty)
			{
				MatchObjectDefinition def = new MatchObjectDefinition();
				def.LoadRowBaseData(row);
				AddDefinitionToDictionary(def);
			}
			return DataLoadStateID.MoreDataToLoad;
		}
		else
		{
			return DataLoadStateID.AllDataLoaded;
		}
	}

	/// <summary>
	/// Puts a loaded definition into Definitions under its prefab name and into its discovery chain.
	/// </summary>
	public static void AddDefinitionToDictionary(MatchObjectDefinition def)
	{
		if (Definitions.ContainsKey(def.PrefabName))
		{
			GuiManager.ErrorMessage("ERROR: Found two Object Definitions with the same Prefab! --> [" + def.PrefabName + "]");
			return;
		}

		Definitions.Add(def.PrefabName, def);

		if (def.StartingHP > s_maxStartingHPFound)
		{
			s_maxStartingHPFound = def.StartingHP;
		}

		DiscoveryChain.AddToChain(def);
	}

	/// <summary>
	/// Reads the columns that every object sheet (objects, dragons, enemies) has.
	/// </summary>
	protected void LoadRowBaseData(ExcelRow row)
	{
		PrefabName = row["Prefab"];
		Prefab = PrefabDB.GetPrefab(PrefabName);
		if (row["Win Proxy Prefab"].HasValue)
			WinProxyPrefab = PrefabDB.GetPrefab((string)row["Win Proxy Prefab"]);

		// Names and texts
		EnglishName = row["English Name"];
		EnglishChainName = row["Chain"];
		m_locKey_name = row["Key - Name"];
		m_locKey_namePlural = row["Key - Name Plural"];
		m_locKey_chainName = row["Key - Chain Name"];
		m_locKey_description = row["Key - Description"];
		m_locKey_actionText = row["Key - Action Text"];
		m_locKey_text2 = row["Key - Text 2"];

		// Levels and chains
		ItemLevel = row["Level"];
		VisibleLevel = row["Visible Level"];
		ChainPosition = row["Chain Position"];
		CollectionBookSortOrder = row["Collection Book Sort Order"];
		Rarity = row["Rarity"].HasValue ? Rarity.Rarities[row["Rarity"].Enum<RarityID>()] : s_noRarity;
		string[] categories = row["Categories"];
		if (categories != null)
		{
			Categories = new List<CategoryID>();
			foreach (string category in categories)
				Categories.Add(Globals.GetEnumValue<CategoryID>(category));
		}
		IsEgg = row["Is Egg"];

		// Placement
		if (row["Width in Tiles"].HasValue)
			WidthInTiles = row["Width in Tiles"];
		if (row["Height in Tiles"].HasValue)
			HeightInTiles = row["Height in Tiles"];
		RequiresCellPlacement = row["Requires Cell Placement"];
		CanDropFarOutOfBounds = row["Can Drop Far Out of Bounds"];
		KeepAtBirthPoint = row["Keep at Birth Point"];
		SpawnAtSpawnersRoot = row["Spawn at Spawners Root"];
		ZPush = row["Z Push"];

		// Interaction
		Selectable = row["Selectable"];
		Draggable = row["Draggable"];
		HideInfoAndHighlight = row["Hide Info and Highlight"];
		ConfirmOnTap = row["Confirm on Tap"];
		ShowTapArrowBeforeFirstTap = row["Show Tap Arrow"];
		InfiniteTaps = row["Infinite Taps"];
		NumTaps = row["Num Taps"].HasValue ? (RangeI)row["Num Taps"] : new RangeI(0, 0);
		TapBehavior = new OnTapBehaviorDefinition(row).NullIfNoBehaviors();
		IsUIKindOfObject = row["UI Kind of Object"];
		Selected_GameTip = row["Selected Game Tip"];
		OnCreatedDialogID = row["On Created Dialog"];

		// Matching (the recipes are loaded before the objects and cleaned up after them)
		if (Prefab != null && MatchRecipe.MatchRecipes.ContainsKey(Prefab))
			MatchRecipe = MatchRecipe.MatchRecipes[Prefab];
		CreationScore = row["Creation Score"];
		ChainBonusLootTable = Globals.TryGetLoot(row["Chain Bonus Loot"]);

		// Selling and taking home
		Sellable = row["Sellable"];
		ConfirmSell = row["Confirm Sell"];
		SellValue = row["Sell Value"];
		if (row["Prevent Sell if Last in Category"].HasValue)
			PreventSellIfLastInThisCategory = row["Prevent Sell if Last in Category"].Enum<CategoryID>();
		Saves = row["Saves"];
		CanTakeHome = row["Can Take Home"];
		ForceIntoTakeHomeList = row["Force into Take Home List"];
		TakeHomeCost = row["Take Home Cost"];
		TrackCreationInHomeLevels = row["Track Creation in Home Levels"];

		// Strength
		m_strength = row["Strength"];
		UsesDynamicStrength = row["Dynamic Strength"];
		if (row["Currency Stored"].HasValue)
			CurrencyTypeStored = row["Currency Stored"].Enum<CurrencyID>();

		// Harvesting
		HarvestLoot = Globals.TryGetLoot(row["Harvest Loot"]);
		HarvestSeconds = row["Harvest Seconds"];
		HarvestCharges = row["Harvest Charges"];
		HarvestTimeoutSeconds = row["Harvest Timeout Seconds"];
		HarvestRequiresDeadLand = row["Harvest Requires Dead Land"];
		if (row["Max Concurrent Harvesters"].HasValue)
			MaxConcurrentHarvesters = row["Max Concurrent Harvesters"];
		PreventHomeAutonomyHarvest = row["Prevent Home Autonomy Harvest"];
		ShrinkWithHarvest = row["Shrink with Harvest"];

		// Spawning
		if (row["Loot Spawn Nearby"].HasValue)
			SpawnDefinition = new SpawnBehaviorDefinition(row);

		// Life and death
		StartingHP = row["Starting HP"];
		LifetimeRange = row["Lifetime Seconds"];
		InstaDeathOnDie = row["Insta Death on Die"];
		ImmuneToDeathComponent = row["Immune to Death"];
		IsDecayObject = row["Decay Object"];
		DeathLootTable = Globals.TryGetLoot(row["Death Loot"]);
		BreaksInto = Globals.TryGetLoot(row["Breaks Into"]);
		BreakIntoCountRange = row["Breaks Into Count"];
		OnDefeated_Loot1 = Globals.TryGetLoot(row["On Defeated: Loot 1"]);
		OnDefeated_Loot2 = Globals.TryGetLoot(row["On Defeated: Loot 2"]);
		OnDefeated_Loot2CountRange = row["On Defeated: Loot 2 Count"];
		TransformOnLevelWinLootTable = Globals.TryGetLoot(row["Transform on Level Win"]);
		DieVFXPrefabName = row["Die VFX Prefab"];

		// Enemies and dragons
		DragonBreakable = row["Dragon Breakable"];
		EnemyBreakable = row["Enemy Breakable"];
		Stealable = row["Stealable"];
		Shoots = row["Shoots"];
		AttackDistanceRange = row["Attack Distance Range"];
		AttackInitiationRange = row["Attack Initiation Range"];

		// Level eggs
		LEVEL_EGG_HomeProxy = row["Level Egg: Home Proxy"];
		LEVEL_EGG_HomeProxy_Tier2 = row["Level Egg: Home Proxy Tier 2"];
		LEVEL_EGG_Proxy_MinDragonPower = row["Level Egg: Proxy Min Dragon Power"];

		// Progression dupes, victory chests
		DupeChance = row["Dupe Chance"];
		DupeCostGems = row["Dupe Cost Gems"];
		if (row["Timed Unlock Seconds"].HasValue)
			TimedUnlockSeconds = row["Timed Unlock Seconds"];

		FloatRegister2 = row["Float Register 2"];
		FloatRegister3 = row["Float Register 3"];

		// Custom scripts
		if (row["Created Function"].HasValue)
			Event_CreatedFunction = typeof(CustomCalls).GetMethod((string)row["Created Function"]);
		if (row["Destroyed Function"].HasValue)
			Event_DestroyedFunction = typeof(CustomCalls).GetMethod((string)row["Destroyed Function"]);
		if (row["Adjacent Tile Restored Function"].HasValue)
			Event_AdjacentTileRestored = typeof(CustomCalls).GetMethod((string)row["Adjacent Tile Restored Function"]);

		// Audio
		if (row["SFX - Destroyed"].HasValue)
		{
			string varName = row["SFX - Destroyed"];
			if (varName.Contains("Bundle"))
				SFX_Bundle_Destroyed = Singleton<AudioManager>.Instance.GetBundleByVariableName(varName);
			else
				SFX_Destroyed = Singleton<AudioManager>.Instance.GetClipByVariableName(varName);
		}
		if (row["SFX - Appear by Matching"].HasValue)
			SFX_UniqueAppearByMatchingSound = Singleton<AudioManager>.Instance.GetClipByVariableName((string)row["SFX - Appear by Matching"]);

		InfoPanelHeadlineText = HasVisibleLevel ? Name + " " + GetVisibleLevelTextShortParenthetical() : Name;
	}
	#endregion Loading


	#region Methods
	public float GetStrength()
	{
		return m_strength;
	}

	public bool HasCategory(CategoryID category)
	{
		return Categories != null && Categories.Contains(category);
	}

	/// <summary>
	/// The prefabs that a match of this object creates (empty if it has no recipe).
	/// </summary>
	public List<GameObject> GetMatchOutputList()
	{
		if (MatchRecipe == null)
		{
			return new List<GameObject>();
		}

		return MatchRecipe.GetPrefabsOfOutputs();
	}

	/// <summary>
	/// "Level 3"
	/// </summary>
	public string GetVisibleLevelText()
	{
		return ScriptLocalization.Script.ObjectLevelLabel_WithNumber.Replace("{0}", VisibleLevel.ToString());
	}

	/// <summary>
	/// "(Lv. 3)"
	/// </summary>
	public string GetVisibleLevelTextShortParenthetical()
	{
		return "(" + ScriptLocalization.Script.ObjectLevelLabel_WithNumber_Short + " " + VisibleLevel + ")";
	}

	public DrawnObject CreateInstance()
	{
		return DrawnObject.Create(Prefab);
	}

	/// <summary>
	/// Creates the object placed in the given meta cell (objects off the grid stand at its center).
	/// </summary>
	public DrawnObject CreateInMetaCell(MetaCell metaCell)
	{
		DrawnObject objCreated = CreateInstance();
		objCreated.CreatedDuringFreshMapLoad = Game.Instance.CurrentLevel.State == LevelStateID.NONE;

		if (RequiresCellPlacement)
		{
			objCreated.OccupyMetaCell(metaCell);
		}
		objCreated.SetRootPosition(metaCell.Center);

		return objCreated;
	}

	/// <summary>
	/// Creates the object at a point and swoops it into the given meta cell.
	/// </summary>
	public DrawnObject CreateInMetaCell_SwoopFrom(MetaCell metaCell, Vector2 from)
	{
		DrawnObject objCreated = CreateInstance();
		Globals.SwoopDropToMetaCell(objCreated, metaCell, from);

		return objCreated;
	}
	#endregion Methods
}
