/*
 * Holds game-wide tuning values and a set of static helpers for scene objects, placement,
 * randomness, strings and noise. Init reads a two-column Variable/Value table from a resource and
 * copies each entry into static fields, both here and on Monster, Level, LevelData, Cell, Board
 * and Currencies. Those fields keep their defaults until Init has run. The OrShoveIntoOrb
 * placement helpers check whether the board has room and wrap the object in a loot orb if not.
 * They then hand off to MoveDropToFreeMetaCell, which reserves a cell for grid objects or picks an
 * empty world point for the rest, then swoops or snaps the object there. The Random, Chance,
 * CoinFlip and element-picking helpers all draw from one shared System.Random seeded from the
 * clock.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics; //using the Stopwatch
using BrataRen.MergeDragons;



/// <summary>
/// Most members are static and work without an instance. Only Specific_ThrowDragonPowerFloatingText
/// and its coroutine are instance methods, because they start a coroutine on this instance.
/// </summary>
public class Globals : Singleton<Globals> {
	// Constants
	public const string k_homeLevelID = "Level_Home"; // home
	/// <summary>
	/// Resource name of the spreadsheet that LoadGlobalVariables reads; k_GlobalVariableDataTabName
	/// below selects the tab within it.
	/// </summary>
	private const string k_DataResourceFileName = "_Data_Globals";
	public const string k_GlobalVariableDataTabName = "Globals";

	public const int k_minFreeLivingTiles = 2;
	public const int k_minFreeLivingTilesToInitiateHarvests = 3;
	public const int k_minFreeLivingTilesForBeingToCreateObjects = 5;
	
	public const float k_minDragonPowerMultiplierToDropT2ProxyChest = 2.00f;
	public const float k_chanceOfTier2HomeEggProxyChest = 0.2f;
	
	/// <summary>
	/// Half-width of the open interval around zero that IsFloatNearZero treats as zero.
	/// </summary>
	public const float k_FloatPrecision = 0.00000001f;
	public const float k_DegreesToRadians = 0.017453292f;
	public const float k_RadiansToDegrees = 57.29578f;

	//Values from Data Sheet
	public static float k_chanceToGetFreeItemOnLevelRecomplete;
	
	// Bonus Points
	public static bool DropBonusPoints_InHomeLevels;
	public static bool DropBonusPoints_InAwayLevels;
	public static int DropBonusPoints_MinStars;
	
	// Pick and choose rewards
	public static float k_rareEggChance;
	public static float k_pickAndChoose_EliteNestChance;
	public static float k_pickAndChoose_ExaltedNestChance;
	public static float k_pickAndChoose_BasicEggIsFreeChance;
	public static float k_pickAndChoose_BasicEggIsFreeChance_VictoryChest;
	public static float k_pickAndChoose_ChanceOfBasicEggIfNotFree;
	
	public Globals () {}
	
	/// Const Resources ///
	public static string k_defaultDialogTextColorRed = "[63020B]";
	/// <summary>
	/// Resource path that HSV_BLACK_Material loads lazily on first access.
	/// </summary>
	private static string k_HSV_BLACK_MaterialName = "Resource_Material_HSV_0-0-0";
	
	public static string k_LEVEL_EGG = "LEVEL_EGG";
	public static string k_DEFAULT_EGG = "Dragon_Crimson_0";

	/// Static Read-Only Generated /// 
	public static Material HSV_BLACK_Material
	{
		get
		{
			// The cache is checked on every get. A load that returns null, from a missing resource
			// or a wrong type through the as cast, is therefore retried on the next access instead
			// of being kept.
			if (s_HSV_BLACK_Material == null)
			{
				s_HSV_BLACK_Material = Resources.Load(k_HSV_BLACK_MaterialName, typeof(Material)) as Material;
			}
			
			return s_HSV_BLACK_Material;
		}
	}

	/// Static Data ///
	public static UberDictionary<CurrencyID, int> CurrencyBaseStorageAmounts = new UberDictionary<CurrencyID, int>("CurrencyBaseStorageAmounts", "Globals.cs");
	/// <summary>
	/// Sanity box of plus or minus 9999 on every axis, which WideLevelBoundsCheck applies to
	/// objects allowed to drop far outside the board.
	/// </summary>
	public static RangeF k_CRAZY_FLOAT_POSITION_CHECK_RANGE = new RangeF(-9999.0f, 9999.0f);
	
	private static Material s_HSV_BLACK_Material = null;

	/// Static Init ///
	public static void Init() {
		LoadGlobalVariables();
	}
	
	/// <summary>
	/// Runs only from Init. Each value is pulled from the two-column table by its Variable text and
	/// converted with an explicit cast on ExcelCell. The static fields on this class keep their C#
	/// defaults (0, false) until this has run.
	/// </summary>
	private static void LoadGlobalVariables() {
		ExcelTextDatabase DB = new ExcelTextDatabase(k_DataResourceFileName, k_GlobalVariableDataTabName);
		// Keys are the text of the Variable column, so renaming a row in the sheet means changing
		// the matching string here as well.
		UberDictionary<string, ExcelCell> globalData = DB.GetTwoColumnDictionary("Variable", "Value");
		
		CurrencyBaseStorageAmounts.Add(CurrencyID.Emblems, (int)globalData["Base Coin Storage"]);
		CurrencyBaseStorageAmounts.Add(CurrencyID.Stone, (int)globalData["Base Stone Storage"]);
		CurrencyBaseStorageAmounts.Add(CurrencyID.Premium, (int)globalData["Base Premium Storage"]);
		CurrencyBaseStorageAmounts.Add(CurrencyID.Energy, (int)globalData["Base Energy Storage"]);
		CurrencyBaseStorageAmounts.Add(CurrencyID.Life, (int)globalData["Base Life Storage"]);
		// The three booster storage caps are fixed at 99 in code rather than read from the sheet.
		CurrencyBaseStorageAmounts.Add(CurrencyID.Booster_Shovel, 99);
		CurrencyBaseStorageAmounts.Add(CurrencyID.Booster_Bomb, 99);
		CurrencyBaseStorageAmounts.Add(CurrencyID.Booster_Swapper, 99);
		
		k_chanceToGetFreeItemOnLevelRecomplete = (float)globalData["Chance of Free Item on Level Recomplete"];
		
		// Monster - general
	
		Monster.s_baseNumConcurrentHarvesters = (int)(globalData["Max Concurrent Monsters Harvesting"]);
	
		Level.s_speedBonusPointsMutliplierRange = (RangeF)globalData["Speed Bonus Points Multiplier Range"];
		
		LevelData.k_goodTimeMultForDefaultBestTime = (float)globalData["Multiplier of Level Good Time to get Default Best Time"];
		
		Level.s_winDeadTileRestorePointsMult = (float)globalData["Dead Tile Revival Points Multiplier On Level Win"];
		Cell.k_pointMultiplierForHealingDeadTileByPullingObjectFromIt = (float)globalData["Dead Tile Revival Points Multiplier On Pull Object Off"];
		Board.k_tilesLeftAtWhichToAddLevelDyingVFX = (int)globalData["Tiles Left At Which To Add Level Dying VFX"];
		
		// Economy - general
		Currencies.k_energyCostInPremium = (int)(globalData["Premium Cost per Energy"]);
		// Minutes from the sheet become seconds here, so 5 minutes gives 300, and
		// ChaliceTestManager then returns the duration that is stored. The life interval further
		// down uses the same minutes-to-seconds conversion but does not pass through that call.
		Currencies.k_energyEveryNSeconds = ChaliceTestManager.GetChaliceRefreshDurationInSeconds( globalData["Energy Every N Minutes"].Int32() * 60 ); // convert minutes ---> seconds
		
		DropBonusPoints_InHomeLevels = (bool)globalData["DropBonusPoints_InHomeLevels"];
		DropBonusPoints_InAwayLevels = (bool)globalData["DropBonusPoints_InAwayLevels"];
		DropBonusPoints_MinStars = (int)globalData["DropBonusPoints_MinStars"];
		
		k_rareEggChance = (float)globalData["Rare Egg Chance in Level Rewards"];

		// pick and chose rewards
		k_pickAndChoose_EliteNestChance = (float)globalData["Pick and Choose Rewards: Elite Nest Chance"];
		k_pickAndChoose_ExaltedNestChance = (float)globalData["Pick and Choose Rewards: Exalted Nest Chance"];
		k_pickAndChoose_BasicEggIsFreeChance = (float)globalData["Pick and Choose Rewards: Basic Egg Free Chance"];
		k_pickAndChoose_BasicEggIsFreeChance_VictoryChest = (float)globalData["Pick and Choose Rewards: Basic Egg Free Chance - Victory Chests"];
		k_pickAndChoose_ChanceOfBasicEggIfNotFree = (float)globalData["Pick and Choose Rewards: Chance of Basic Egg if Not Free"];
		
		LevelData.k_levelProgressReward2 = (string)globalData["Level_Progress_Reward_2"];
		LevelData.k_levelProgressReward3 = (string)globalData["Level_Progress_Reward_3"];
		LevelData.k_baseWinsToReward1 = (int)globalData["Level_WinsToReward1"];
		LevelData.k_baseWinsToReward2 = (int)globalData["Level_WinsToReward2"];
		LevelData.k_baseWinsToReward3 = (int)globalData["Level_WinsToReward3"];
		LevelData.k_winRequirementIncrement = (int)globalData["Level_WinsToReward_Inc"];
		
		// bring home
		LevelData.k_countRangePerNormalFreeItem = (RangeI)globalData["BringHome_CountRangePerNormalFreeItem"];
		LevelData.k_chanceOfFreeEggChest = (float)globalData["BringHome_ChanceOfFreeNestChest"];
		LevelData.k_chanceOfFreeEggVaultInsteadOfChest = (float)globalData["BringHome_ChanceOfFreeVaultInsteadOfChest"];
		
		Currencies.k_lifeCostPerEachInPremium = (int)(globalData["Premium Cost per Life"]);
		Currencies.k_lifeCostToRefill = (int)(globalData["Premium Cost to refill Life"]);
		Currencies.k_lifeEveryNSeconds = globalData["Life Every N Minutes"].Int32() * 60;  // convert minutes ---> seconds
		
		// Booster - drop/reward rates here
		Currencies.k_Booster_Initial_Value_Shovel = (int)globalData["Booster_Initial_Value_Shovel"];
		Currencies.k_Booster_Initial_Value_Bomb = (int)globalData["Booster_Initial_Value_Bomb"];
		Currencies.k_Booster_Initial_Value_Swapper = (int)globalData["Booster_Initial_Value_Swapper"];
		
		Currencies.k_PremiumCostShovel = (int)globalData["Premium Cost per Shovel"];
		Currencies.k_PremiumCostBomb = (int)globalData["Premium Cost per Bomb"];
		Currencies.k_PremiumCostSwapper = (int)globalData["Premium Cost per Swapper"];
		Currencies.k_PremiumCostBundleShovel = (int)globalData["Premium Cost per Many Shovel"];
		Currencies.k_PremiumCostBundleBomb = (int)globalData["Premium Cost per Many Bomb"];
		Currencies.k_PremiumCostBundleSwapper = (int)globalData["Premium Cost per Many Swapper"];
		
		Currencies.k_ShovelBundleSize = (int)globalData["Shovel Bundle Size"];
		Currencies.k_BombBundleSize = (int)globalData["Bomb Bundle Size"];
		Currencies.k_SwapperBundleSize = (int)globalData["Swapper Bundle Size"];
	}
	

	/// External Help ///
	public static Vector3 GetScreenCenter_WorldSpace() {
		// Converts the GUI's screen-space center to world space through CameraManager's camera.
		return CameraManager.Camera.ScreenToWorldPoint(GuiManager.GetScreenCenterInScreenSpace());
	}

	public static Vector3 GetScreenCenter_Screenpace() {
		return GuiManager.GetScreenCenterInScreenSpace();
	}

	/// <summary>
	/// Returns null, not an empty array, both for a null parent and for a parent with no children,
	/// so callers must null-check. Only direct children are collected, in transform order.
	/// </summary>
	public static GameObject[] GetChildren(GameObject parent) {
		if (parent == null) { return null; }
		
		int numChildren = parent.transform.childCount;
		if (numChildren == 0) { return null; }
		
		GameObject[] children = new GameObject[numChildren];
		for (int i = 0; i < numChildren; ++i) { children[i] = parent.transform.GetChild(i).gameObject; }
		
		return children;
	}

	public static void GarbageCollect() {
		Stopwatch sw = new Stopwatch();
		sw.Start();
		System.GC.Collect();
		// The stopwatch spans only GC.Collect. The timing goes through LogUnityMessage, so it
		// appears only in debug builds with log printing on.
		LogUnityMessage("Garbage Collected. Elapsed milliseconds: " + sw.ElapsedMilliseconds);
	}

	/// <summary>
	/// Distance in the XY plane only; any Z difference between the two objects is ignored.
	/// </summary>
	public static float DistanceBetween(GameObject obj1, GameObject obj2) {
		Vector2 p1 = new Vector2(obj1.transform.position.x, obj1.transform.position.y);
		Vector2 p2 = new Vector2(obj2.transform.position.x, obj2.transform.position.y);
		return Vector2.Distance(p1, p2);
	}

	/// <summary>
	/// An inactive root yields a unit box at the origin instead of real bounds. A root with no
	/// renderers logs an error and returns a zero-size box at the origin.
	/// </summary>
	public static Bounds GetTotalBounds(GameObject obj) {
		if (!obj.activeSelf) {
			return new Bounds(Vector3.zero, Vector3.one);
		}

		// Without the includeInactive argument these calls skip inactive children, so hidden parts
		// do not widen the result.
		SpriteRenderer[] spriteRenderers = obj.GetComponentsInChildren<SpriteRenderer>();
		MeshRenderer[] meshRenderers = obj.GetComponentsInChildren<MeshRenderer>();

		if (spriteRenderers.Length == 0 && meshRenderers.Length == 0) {
			GuiManager.ErrorMessage("Trying to get the bounds of something with no sprite or mesh renderers: " + obj.name);
			return new Bounds();
		}

		// set up bounds
		Bounds totalBounds = spriteRenderers.Length > 0 ? spriteRenderers[0].bounds : meshRenderers[0].bounds;
		
		// encapsulate all sprite renderers
		if (spriteRenderers.Length > 0) {
			for (int i = 1; i < spriteRenderers.Length; i++) {
				totalBounds.Encapsulate(spriteRenderers[i].bounds);
			}
		}
		
		// encapsulate all mesh renderers
		int meshStartingIndex = spriteRenderers.Length > 0 ? 0 : 1; // need to skip the first mesh renderer if we did not enter the previous loop
		// totalBounds was seeded with the first sprite renderer, or with the first mesh renderer
		// when there are no sprites. The sprite loop starts at 1, and the mesh loop starts at 1
		// only in the no-sprite case, so each renderer is encapsulated exactly once. With 0
		// sprites and 3 meshes, mesh 0 seeds the bounds and meshes 1 and 2 are added.
		if (meshRenderers.Length > 0) {
			for (int i = meshStartingIndex; i < meshRenderers.Length; i++) {
				totalBounds.Encapsulate(meshRenderers[i].bounds);
			}
		}

		return totalBounds;
	}

    /// <summary>
    /// Uses the same seeding scheme as GetTotalBounds, but over BoxCollider2D and CircleCollider2D
    /// bounds instead of renderers. Inactive roots and roots with neither collider type give the
    /// same fallback boxes.
    /// </summary>
    public static Bounds GetTotalColliderBounds(GameObject obj)
    {
        if (!obj.activeSelf)
        {
            return new Bounds(Vector3.zero, Vector3.one);
        }

        BoxCollider2D[] boxColliders = obj.GetComponentsInChildren<BoxCollider2D>();
        CircleCollider2D[] circularColliders = obj.GetComponentsInChildren<CircleCollider2D>();

        if (boxColliders.Length == 0 && circularColliders.Length == 0)
        {
            GuiManager.ErrorMessage("Trying to get the bounds of something with no sprite or mesh renderers: " + obj.name);
            return new Bounds();
        }

        // set up bounds
        var totalBounds = boxColliders.Length > 0 ? boxColliders[0].bounds : circularColliders[0].bounds;
        
        // encapsulate all box colliders
        if (boxColliders.Length > 0)
        {
            for (int i = 1; i < boxColliders.Length; i++)
            {
                totalBounds.Encapsulate(boxColliders[i].bounds);
            }
        }
        
        // encapsulate all circle colliders
        int meshStartingIndex = boxColliders.Length > 0 ? 0 : 1; // need to skip the first circle collider if we did not enter the previous loop
        // The loop starts at 1 only when there are no box colliders, because circle collider 0
        // then seeded the bounds.
        if (circularColliders.Length > 0)
        {
            for (int i = meshStartingIndex; i < circularColliders.Length; i++)
            {
                totalBounds.Encapsulate(circularColliders[i].bounds);
            }
        }

        return totalBounds;
    }

	/// <summary>
	/// Toggles only SpriteRenderers on active objects in the hierarchy and leaves other renderer
	/// types untouched. Renderers already in the wanted state are not written.
	/// </summary>
	public static void SetVisibility(GameObject obj, VisibilityID visibility) {
		bool visible = (visibility == VisibilityID.Visible);
		SpriteRenderer[] sprites = obj.GetComponentsInChildren<SpriteRenderer>();
		for (int i = 0; i < sprites.Length; ++i) {
			if (sprites[i].enabled != visible) { sprites[i].enabled = visible; }
		}
	}

	/// <summary>
	/// Passing true includes inactive descendants. The list also contains obj's own transform, so
	/// the root's layer changes too.
	/// </summary>
	public static void SetLayerOnAll(GameObject obj, int layer) {
		Transform[] children = obj.GetComponentsInChildren<Transform>(true);
		foreach (Transform child in children) {
			child.gameObject.layer = layer;
		}
	}

	public static void SetSortingLayerOnAll(GameObject root, string sortingLayerName, bool transferOrderInLayer_to_Z) {
		SpriteRenderer[] sprites = root.GetComponentsInChildren<SpriteRenderer>(true);
		
		foreach (SpriteRenderer sprite in sprites) {
			sprite.sortingLayerName = sortingLayerName;
			
			// Moves the sorting order into depth. An order of 6 becomes a shift of 3 toward
			// negative Z, and the order is reset to 0. Because the order is then 0, repeating the
			// call on the same hierarchy shifts nothing further.
			if (transferOrderInLayer_to_Z) {
				// transfer the order in layer to Z position
				float zForward = sprite.sortingOrder;
				zForward *= 0.5f;
				sprite.sortingOrder = 0;
				Vector3 pos = sprite.gameObject.transform.position;
				sprite.gameObject.transform.position = new Vector3(pos.x,pos.y,pos.z - zForward);
			}
		}
	}

	/// <summary>
	/// Returns the material that the first sprite renderer with a non-null value had before
	/// replacement, instanced or shared as materialTypeToReturn selects. Returns null when there
	/// are no sprite renderers; inactive children are included. Every sprite renderer then receives
	/// targetMaterial through the property chosen by materialTypeToSet.
	/// </summary>
	public static Material SetMaterialOnAll(GameObject replaceOn, Material targetMaterial, MaterialTypeID materialTypeToReturn, MaterialTypeID materialTypeToSet) {
		SpriteRenderer[] sprites = replaceOn.GetComponentsInChildren<SpriteRenderer>(true);
		Material lastMaterial = null;
		
		foreach (SpriteRenderer sprite in sprites) {
			if (lastMaterial == null) {
				lastMaterial = (materialTypeToReturn == MaterialTypeID.InstancedMaterial) ? sprite.material : sprite.sharedMaterial;
			}

			if (materialTypeToSet == MaterialTypeID.InstancedMaterial) {
				sprite.material = targetMaterial;
			} else /* sharedMaterial */ {
				sprite.sharedMaterial = targetMaterial;
			}
		}
		
		return lastMaterial;
	}
	
	
	/// <summary>
	/// Z is set to 0, so passing a Vector3 through Vec2 and back loses its depth.
	/// </summary>
	public static Vector3 Vec3(Vector2 vector) {
		return new Vector3(vector.x, vector.y, 0);
	}
	
	public static Vector2 Vec2(Vector3 vector) {
		return new Vector2(vector.x, vector.y);
	}

	/// <summary>
	/// Returns the object that ends up on the board, which is a new loot orb when the board is too
	/// full, so callers must use the result instead of obj.
	/// </summary>
	public static DrawnObject SwoopDropToFreeMetaCell_OrShoveIntoOrb(DrawnObject obj, bool wasObjectCreatedThisFrame) {
		return MoveDropToFreeMetaCell_OrShoveIntoOrb(obj, wasObjectCreatedThisFrame, ObjectPlacementMoveTypeID.Swoop);
	}

	public static DrawnObject JumpDropToFreeMetaCell_OrShoveIntoOrb(DrawnObject obj, bool wasObjectCreatedThisFrame, GameObject particlesPrefab, bool parentParticles = false, bool shakeCameraVerticalImpact = false) {
		// calls MoveDropToFreeMetaCell() which calls TrySwitchToSwooping() 
		DrawnObject newObject = MoveDropToFreeMetaCell_OrShoveIntoOrb(obj, wasObjectCreatedThisFrame, ObjectPlacementMoveTypeID.Jump);
		
		// Effects are positioned from newObject, which may be the orb, after the move. A jump sets
		// the position immediately, so the particles appear at the landing spot, 0.5 further
		// toward negative Z. They are parented only when asked, and then to the object's parent
		// rather than to the object itself.
		if (particlesPrefab != null) {
			
			GameObject landingParticles = Globals.CreateFromPrefabAt(particlesPrefab, new Vector3(newObject.transform.position.x, newObject.transform.position.y, newObject.transform.position.z - 0.5f));
			if (parentParticles) {
				landingParticles.transform.parent = newObject.transform.parent;
			}
		}
		
		if (shakeCameraVerticalImpact) {
			Tween.ShakeCamera_VerticalImpact();
		}
		
		return newObject;
	}

	private static DrawnObject MoveDropToFreeMetaCell_OrShoveIntoOrb(DrawnObject obj, bool wasObjectCreatedThisFrame, ObjectPlacementMoveTypeID moveType) {
		// calls TrySwitchToSwooping() LOWER DOWN
		if (Singleton<Board>.Instance.BoardTooFullFor(obj.Definition)) {
			// When the board has no room, obj is wrapped in a loot orb. An object created this
			// frame is initialized before being passed to LootOrb.CreateFromInstance and is
			// destroyed immediately afterwards. An older object goes through the normal
			// DestroyDrawnObject path.
			if (wasObjectCreatedThisFrame) {
				obj.MainInitialization();
			}
			
			DrawnObject newOrb = LootOrb.CreateFromInstance(obj);
			MoveDropToFreeMetaCell(newOrb, moveType, true); // calls TrySwitchToSwooping or sets position
			
			if (wasObjectCreatedThisFrame) {
				obj.DestroyDrawnObject_Immediate();					
			} else {
				obj.DestroyDrawnObject();	
			}
			
			return newOrb;
		} else {
			// calls TrySwitchToSwooping or sets position
			MoveDropToFreeMetaCell(obj, moveType, true);
			return obj;
		}
	}

	// Swoops an object to a free cell if it needs to be placed on the grid, or
	// swoops it off the grid to a region space outside of the board, without
	// overlapping any other objects on the board.
	public static void SwoopDropToFreeMetaCell(DrawnObject obj) {
		MoveDropToFreeMetaCell(obj, ObjectPlacementMoveTypeID.Swoop, true);
	}

	public static void JumpDropToFreeMetaCell(DrawnObject obj) {
		MoveDropToFreeMetaCell(obj, ObjectPlacementMoveTypeID.Jump, true);
	}

	// calls TrySwitchToSwooping or sets position
	public static void MoveDropToFreeMetaCell(DrawnObject obj, ObjectPlacementMoveTypeID moveType, bool allowStickyCells = true) {
		// Objects flagged KeepAtBirthPoint are never moved or given a cell.
		if (obj.Definition.KeepAtBirthPoint) {return;}
		
		MetaCell target = null;
		Vector2 birthLocation = obj.Position2D;
		
		if (obj.Definition.RequiresCellPlacement) {
			// attemps to find a cell first, and then launch into it, if that fails,
			// it launches off the grid
			target = Singleton<Board>.Instance.GetEmptyMetaCellNear(obj.Position2D, 1, 1, true, -1, obj.Definition.WidthInTiles, obj.Definition.HeightInTiles, CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.AllowAll, false, allowStickyCells);
			
			// The error text assumes BoardTooFullFor was checked first, as the OrShoveIntoOrb path
			// does. On failure the object stays where it is, with no cell, and only the error is
			// logged.
			if (target == null) {
				GuiManager.ErrorMessage("Globals::SwoopDropToFreeCell failed to find a free cell, but Board.BoardTooFull returned false and thus said there were some : (.");
				return;
			}

			// The cell is claimed before any movement starts, so it is already held while a swoop
			// is under way; a jump snaps straight to the cell center.
			obj.OccupyMetaCell(target);
			if (moveType == ObjectPlacementMoveTypeID.Swoop) {
				obj.TrySwitchToSwooping();
			} else {
				obj.SetRootPosition(target.Center);
			}
		} else {
			// launches off the grid from the start
			birthLocation = Singleton<Board>.Instance.GetEmptyWorldPointNear(obj.Position2D, -1, CellProximitySearchTypeID.PreferCloser);
			// Objects that need no cell go to an empty world point near their current position,
			// either swooping there or being placed directly.
			if (moveType == ObjectPlacementMoveTypeID.Swoop) {
				obj.SwoopOffGridTo(birthLocation.x, birthLocation.y, false, false);
			}
			else {
				obj.SetRootPosition(birthLocation.x, birthLocation.y);
			}
		}
	}

	/// <summary>
	/// Unlike MoveDropToFreeMetaCell, the caller chooses both the target and the start point, and
	/// the object is first placed at startingPosition so the swoop begins there. For objects
	/// without cell placement, the target's X and Y serve as the off-grid destination.
	/// </summary>
	public static void SwoopDropToMetaCell(DrawnObject obj, MetaCell target, Vector2 startingPosition) {
		if (obj.Definition.KeepAtBirthPoint) {return;}
		obj.SetRootPosition(startingPosition.x, startingPosition.y);
		
		if (obj.Definition.RequiresCellPlacement) {
			obj.OccupyMetaCell(target);
			obj.TrySwitchToSwooping();
		}
		else {
			obj.SwoopOffGridTo(target.X, target.Y, false, false);
		}
	}

	/// <summary>
	/// Null prefabs are rejected by VerifyPrefab, which logs an error, and the method then returns
	/// null.
	/// </summary>
	public static GameObject CreateFromPrefab(GameObject prefab) {
		if (!VerifyPrefab(prefab)) {return null;}
		
		GameObject result = (GameObject)GameObject.Instantiate(prefab);
		return result;
	}

	/// <summary>
	/// Instantiates directly at position with no rotation. The string overload further down instead
	/// instantiates first and moves the result afterwards.
	/// </summary>
	public static GameObject CreateFromPrefabAt(GameObject prefab, Vector3 position) {
		if (!VerifyPrefab(prefab)) {return null;}
		
		GameObject result = (GameObject)GameObject.Instantiate(prefab, position, Quaternion.identity);
		return result;
	}

	/// <summary>
	/// The particles take the UI widget's layer across their whole hierarchy and sit at the local
	/// origin of parentParticlesTo. They also get a render queue modifier initialized with FRONT
	/// against the widget.
	/// </summary>
	public static GameObject CreateParticlesOverUI(string particlesPrefabName, UIWidget uiToCreateParticlesOver, GameObject parentParticlesTo) {
		GameObject result = Globals.CreateFromPrefab(particlesPrefabName);
		SetLayerOnAll(result, uiToCreateParticlesOver.gameObject.layer);
		result.transform.parent = parentParticlesTo.transform;
		result.transform.localPosition = Vector3.zero;

		Component_RenderQueueModifier renderQueueModifier = result.AddComponent<Component_RenderQueueModifier>();
		renderQueueModifier.Init(uiToCreateParticlesOver, RenderQueueModifierID.FRONT);

		return result;
	}

	public static GameObject CreateNewRoot() {
		return Globals.CreateFromPrefab("Root");
	}

	// verifies a prefab and writes debug logs for creation
	public static bool VerifyPrefab(GameObject prefab) {
		// Unity's overloaded bool conversion makes a destroyed prefab count as missing here, not
		// only a null reference.
		if (prefab) {
			if (DEBUG.PrintObjectCreation) {
				LogUnityMessage("Creating Game Object from Prefab: " + prefab.name);
			}
			return true;
		} else {
			GuiManager.ErrorMessage("Trying to create from a prefab that is null! Oh Noes! (Yes, you are passing in NULL to a Globals::Create call)");
			return false;
		}
	}

	public static GameObject CreateUIParticles(string particlePrefabName, GameObject uiToAttachTo) {
		// Create particle prefab
		Vector3 position = GuiManager.GetUIParticleWorldSpacePositionOfGUI(uiToAttachTo);
		
		GameObject fxPrefab = Globals.CreateFromPrefabAt(particlePrefabName, position); // uses a child component to follow the target, so don't parent it

		// The follow component goes on the new instance and is given the UI object to track,
		// starting from the UI's particle position in world space.
		Component_FollowUITarget followComponent = fxPrefab.AddComponent<Component_FollowUITarget>();
		followComponent.Init(fxPrefab, uiToAttachTo);
		return fxPrefab;
	}

	/// <summary>
	/// Destroys the whole GameObject carrying each ParticleSystem, not just the component, and
	/// includes inactive ones. If obj itself has one, obj is destroyed too. GameObject.Destroy
	/// takes effect at the end of the frame.
	/// </summary>
	public static void RemoveAllParticleSystemsFrom(GameObject obj) {
		ParticleSystem[] particles = obj.GetComponentsInChildren<ParticleSystem>(true);
		foreach (ParticleSystem particle in particles) {
			GameObject.Destroy(particle.gameObject);
		}
	}

	/// <summary>
	/// Looks the prefab up by name in PrefabDB, then goes through the same VerifyPrefab check as
	/// the GameObject overload.
	/// </summary>
	public static GameObject CreateFromPrefab(string prefabName) {
		GameObject prefab = PrefabDB.GetPrefab(prefabName);
		return Globals.CreateFromPrefab(prefab);
	}

	public static GameObject CreateFromPrefabAt(string prefabName, Vector3 position) {
		GameObject result = Globals.CreateFromPrefab(prefabName);
		result.transform.position = position;
		return result;
	}

	/// <summary>
	/// Only the empty string short-circuits to null; any other name, null included, goes on to
	/// GetLoot_CreateIfNecessary.
	/// </summary>
	public static LootTable TryGetLoot(string lootName) {
		if (lootName == string.Empty) {
			return null;
		}
		
		return LootTable.GetLoot_CreateIfNecessary(lootName);
	}

	public static DrawnObject GetObjectUnderScreenPoint(int screenX, int screenY) {
		Vector3 screenPos = new Vector3(screenX, screenY, 0);
		Vector3 worldPos = CameraManager.Camera.ScreenToWorldPoint(screenPos);
		// A raycast with a zero direction tests only colliders that overlap the point itself.
		RaycastHit2D click = Physics2D.Raycast(worldPos, Vector2.zero);
		if (click) {
			if (DEBUG.PrintClickedObjects) GuiManager.Message("Object clicked: " + click.collider.gameObject.name);
			// A hit collider without a DrawnObject returns null at once, without trying the cell
			// fallback below.
			DrawnObject instance = click.collider.gameObject.GetComponent(typeof(DrawnObject)) as DrawnObject;
            if (instance == null)
            {
                return null;
            }
			
			// find the root instance parent as well if necessary
			if (instance.Root.transform.parent != null) {
				// A nested object is swapped for the first DrawnObject in its transform hierarchy
				// whose Root has no parent. If none qualifies, the hit object itself is returned.
				DrawnObject[] allInstances = instance.transform.root.GetComponentsInChildren<DrawnObject>();
				foreach (DrawnObject obj in allInstances) {
					if (obj.Root.transform.parent == null) {
						return obj;
					}
				}
			}

			return instance;
		}
		else {
			// With no collider hit, inside a level or home, the occupant of the board cell under
			// the point is returned, and that occupant may itself be null.
			if (Game.InLevelOrHome) {
				Cell underCell = Singleton<Board>.Instance.GetCell(worldPos.x, worldPos.y);
				if (underCell != null) {
					return underCell.Occupant;
				}
			}
		}
		return null;
	}

	public static List<DrawnObject> GetObjectsUnderWorldPoint(float worldX, float worldY) {
		Vector2 worldPos = new Vector2(worldX, worldY);
		// Every collider at the point is considered, in the order RaycastAll returns them. The
		// result is an empty list, never null, when nothing is found.
		RaycastHit2D[] clicks  = Physics2D.RaycastAll(worldPos, Vector2.zero);
		List<DrawnObject> clickedObjects = new List<DrawnObject>();
		
		foreach (RaycastHit2D click in clicks) {
			DrawnObject foundObject = click.collider.gameObject.GetComponent(typeof(DrawnObject)) as DrawnObject;
			
			if (foundObject != null) {
				clickedObjects.Add(foundObject);
			}
		}
		return clickedObjects;
	}

	public static void SetLocalScaleToXOnLargestSide(GameObject obj, float largestSideTargetSize) {
		// adjusts the scale of the object so that its largest side has a certain size
		Renderer childRenderer = obj.GetComponent<Renderer>();

		// Renderer bounds are in world space and already include the current scale, which is why
		// the multiplier scales localScale rather than replacing it. Example: bounds of 2 by 4
		// with a target of 1 give a largest side of 4 and a multiplier of 0.25. A localScale of
		// (1,1,1) then becomes (0.25,0.25,1); Z is never scaled.
		if (childRenderer.bounds.size.x == 0 || childRenderer.bounds.size.y == 0) {
			// bounds are wrong, just set to 1
			obj.transform.localScale = Vector3.one;
		}
		else {
			float largestSide = childRenderer.bounds.size.x > childRenderer.bounds.size.y ? childRenderer.bounds.size.x : childRenderer.bounds.size.y;
			float multiplier = largestSideTargetSize / largestSide;

			Vector3 sca = new Vector3(obj.transform.localScale.x * multiplier, obj.transform.localScale.y * multiplier, obj.transform.localScale.z);
			sca = InfinityAndNaNCheck(sca);
			
			obj.transform.localScale = sca;
		}
	}

	/// <summary>
	/// Each NaN or infinite component is replaced by 0 and the others are kept, so (NaN, 2, 3)
	/// becomes (0, 2, 3). The logged message shows the original vector.
	/// </summary>
	public static Vector3 InfinityAndNaNCheck(Vector3 vec) {
		float x = vec.x;
		float y = vec.y;
		float z = vec.z;

		bool anyIssues = false;

		if (float.IsNaN(x) || float.IsInfinity(x)) {
			x = 0;
			anyIssues = true;
		}
		if (float.IsNaN(y) || float.IsInfinity(y)) {
			y = 0;
			anyIssues = true;
		}
		if (float.IsNaN(z) || float.IsInfinity(z)) {
			z = 0;
			anyIssues = true;
		}

		if (anyIssues) {
			GuiManager.ErrorMessage("Found vector with NaN or Infinity:" + vec);
			vec = new Vector3(x, y, z);
		}

		return vec;
	}
	
	/// <summary>
	/// Checks positions only while in a level or home. Objects allowed to drop far out of bounds
	/// are tested against the fixed range on X, Y and Z; all others must be within the board's wide
	/// world-space bounds. A failing position is replaced by a random internal grid joint with Z
	/// set to 0, so the original Z is lost.
	/// </summary>
	public static Vector3 WideLevelBoundsCheck(MatchObjectDefinition definition, Vector3 vec) {
		if (!Game.InLevelOrHome) {
			return vec;
		}

		bool anyIssues = false;
		
		if (definition.CanDropFarOutOfBounds) {
			// check if we are out of bounds
			if (!k_CRAZY_FLOAT_POSITION_CHECK_RANGE.Contains(vec.x) || !k_CRAZY_FLOAT_POSITION_CHECK_RANGE.Contains(vec.y) || ! k_CRAZY_FLOAT_POSITION_CHECK_RANGE.Contains(vec.z)) {
				GuiManager.ErrorMessage("Fixing a position that seems crazy for " + definition.PrefabName + " with position: " + vec);
				anyIssues = true;
			}
		}
		else {
			// check if we are out of bounds
			if (!Singleton<Board>.Instance.InWideBounds_WorldSpace(vec)) {
				// waited too long and are not in view, fix the problem
				GuiManager.ErrorMessage("Fixing a position that isout of level bounds for " + definition.PrefabName + " with position: " + vec);
				anyIssues = true;
			}
		}
		
		if (anyIssues) {
			// jump to the level bounds area
			Vector2 good = Singleton<Board>.Instance.GetRandomPointOnInternalGridJoint();
			vec = new Vector3(good.x, good.y, 0);
		}
		
		return vec;
	}

	/// <summary>
	/// Vector2 counterpart of the Vector3 overload above, with the same replace-with-zero rule.
	/// </summary>
	public static Vector2 InfinityAndNaNCheck(Vector2 vec) {
		float x = vec.x;
		float y = vec.y;
		
		bool anyIssues = false;
		
		if (float.IsNaN(x) || float.IsInfinity(x)) {
			x = 0;
			anyIssues = true;
		}
		if (float.IsNaN(y) || float.IsInfinity(y)) {
			y = 0;
			anyIssues = true;
		}
		
		if (anyIssues) {
			GuiManager.ErrorMessage("Found vector with NaN or Infinity:" + vec);
			vec = new Vector2(x, y);
		}
		
		return vec;
	}

	/// <summary>
	/// When the board is too full for the remainder prefab, the remainder is dropped and only
	/// logged, so that amount of currency is lost.
	/// </summary>
	public static void HandleCurrencyRemainderCreation(Vector3 startLocation, string remainderPrefab, float remainder) {
		if (Singleton<Board>.Instance.BoardTooFullFor(remainderPrefab)) {
			LogUnityMessage("Lost currency because board was too full to drop remainder! [ " + remainderPrefab + ", " + remainder + "]");
			return;
		}
		
		DrawnObject newRemainderObj = DrawnObject.CreateAtPointAndSwoopToFreeCell(remainderPrefab, new Vector2(startLocation.x, startLocation.y));

		if (newRemainderObj == null) {
			GuiManager.ErrorMessage("Tried to create: " + remainderPrefab + " but got null back.");
			return;
		}

		// Only an object of the requested prefab receives the remainder as Strength and a label,
		// such as x2.5 for a remainder of 2.5. A loot orb or any other type is reported and
		// destroyed with DeathReasonID.Error.
		if (newRemainderObj.Definition.PrefabName == remainderPrefab) {
			newRemainderObj.Strength = remainder;
			newRemainderObj.SetLabel("x" + remainder);
		}
		else if (newRemainderObj.HasCategory(CategoryID.LootOrbs)) {
			GuiManager.ErrorMessage(remainderPrefab + " Currency collection had a remainder, but when creating a remainder object, got a loot orb when we already checked for not having enough room, and tried to skip this case from happening.");
			newRemainderObj.DestroyDrawnObject_Immediate(DeathReasonID.Error);
		}
		else {
			GuiManager.ErrorMessage(remainderPrefab + " collection had a remainder, but when creating a remainder object, got an unexpected type: " + newRemainderObj.Definition.PrefabName);
			newRemainderObj.DestroyDrawnObject_Immediate(DeathReasonID.Error);
		}
	}

	/// <summary>
	/// Opens a mailto link through Application.OpenURL, with subject and body escaped by
	/// BetterEscapeURL; the caller supplies only the subject.
	/// </summary>
	public static void SendFeedbackEmail_General(string emailSubject) {
		var email = "feedback@support.example";
		var subject = BetterEscapeURL(emailSubject);
		var body = BetterEscapeURL("Hi! I have some feedback about Merge Dragons:     ");
		
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}

	/// <summary>
	/// Same as the general variant, but with a fixed subject and body text.
	/// </summary>
	public static void SendFeedbackEmail_Negative() {
		var email = "feedback@support.example";
		var subject = BetterEscapeURL("Feedback for Merge Dragons");
		var body = BetterEscapeURL("Merge Dragons could be better. I wish that...    ");
		
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}

	public static string BetterEscapeURL(string url) {
		return WWW.EscapeURL(url).Replace("+", "%20");
	}

	/// <summary>
	/// The n0 format adds the current culture's group separator and no decimals, so 1234567 becomes
	/// 1,234,567 under an English culture.
	/// </summary>
	public static string FormatWithCommas(int number) {
		return string.Format("{0:n0}", number);
	}

	/// <summary>
	/// Works on forward slashes only. For example, a/b/c.png gives c.png. A string with no slash is
	/// returned as is, and one ending in a slash is returned unchanged with an error logged.
	/// </summary>
	public static string StripPathToFilename(string filepath) {
		// return the part of the path after the last '/'
		if (filepath.IndexOf('/') == -1) {
			return filepath;
		}
		if (filepath.LastIndexOf('/') == filepath.Length-1) {
			GuiManager.ErrorMessage("Trying to use StripPathToFilename() on a string where the last character is a '/', which is awkward. I choose not to make this string a part of my reality: " + filepath);
			return filepath;
		}
		
		return filepath.Substring(filepath.LastIndexOf('/')+1);
	}

	/// <summary>
	/// Cuts at the last dot, so c.tar.gz gives c.tar; a name without a dot is returned unchanged.
	/// </summary>
	public static string StripExtensionFromFilename(string filename) {
		if (filename.IndexOf('.') == -1) {
			return filename;
		}
		
		return filename.Substring(0,filename.LastIndexOf('.'));
	}

	/// <summary>
	/// The path is stripped first, so a dot in a folder name, as in a.b/file, cannot be taken for
	/// an extension.
	/// </summary>
	public static string StripPathAndFileExtension(string filepath) {
		string strippedPath = StripPathToFilename(filepath);
		return StripExtensionFromFilename(strippedPath);
	}

	/// <summary>
	/// Works on the text, not the number, so nothing is rounded. Examples: 3.14159 with 2 gives
	/// 3.14, and 5 with 2 becomes 5.0 and then 5.00. Also, 1.5 with 1 is returned as is, and 3.7
	/// with 0 gives 3. with the dot kept.
	/// </summary>
	public static string TruncateFloatString(string f, int truncateToNumDecimals) {
		// check for decimal point
		int decPoint = f.LastIndexOf('.');
		if (decPoint < 0) {
			// make sure there is a decimal
			f = f + ".0";
			decPoint = f.LastIndexOf('.');
		}
		// check decimal places
		int decPlaces = f.Length - decPoint - 1;
		if (decPlaces == truncateToNumDecimals) {
			return f;
		}
		if (truncateToNumDecimals > decPlaces) {
			// add extra zeros
			int zerosToAdd = truncateToNumDecimals - decPlaces;
			for (int i = 0 ; i < zerosToAdd ; ++i) { f += "0"; }
			return f;
		}
		return f.Substring(0, decPoint + truncateToNumDecimals + 1);
	}
	
	/// <summary>
	/// Messages print only when the build is a debug build and DEBUG.PrintDebugLogMessages is on;
	/// release builds drop them whatever the flag says.
	/// </summary>
	public static void LogUnityMessage(string message) {
		if (!UnityEngine.Debug.isDebugBuild) {return;}

		if (!DEBUG.PrintDebugLogMessages) {return;}

		MonoBehaviour.print(message);
	}
	
	/// <summary>
	/// Keeps the trace from the last mention of GuiManager.cs onward, when present, and removes the
	/// current working directory from paths. It also replaces the Assets\Scripts\ folder with an
	/// arrow and adds a separator line in front.
	/// </summary>
	public static string GetStackTrace () {
		string stackTrace = Environment.StackTrace;
		int guiManagerIndex = stackTrace.LastIndexOf("GuiManager.cs");
		if (guiManagerIndex >= 0) { stackTrace = stackTrace.Substring(guiManagerIndex); }
		stackTrace = stackTrace.Replace(System.IO.Directory.GetCurrentDirectory(), "");
		stackTrace = stackTrace.Replace("\\Assets\\Scripts\\", "  -->  ");
		stackTrace = "\n\n------------------------------\n\n" + stackTrace;
		return stackTrace;
	}

	/// <summary>
	/// Drops digits beyond decimalPlaces by scaling, casting to int and scaling back, and the cast
	/// truncates toward zero. Example: 3.14159 with 2 becomes 314.159, then 314, then 3.14.
	/// Likewise, -1.239 with 1 gives -1.2.
	/// </summary>
	public static float Truncate(float f, int decimalPlaces) {
		int multiplier = (int)Mathf.Pow(10, decimalPlaces);
		f *= multiplier;
		int res = (int)f;
		f = (float)res/multiplier;
		return f;
	}

	/// <summary>
	/// Builds the string one character at a time; a count of 0 or less gives an empty string.
	/// </summary>
	public static string GetRepeatedCharacterString(char c, int timesToRepeat) {
		string result = string.Empty;
		
		for (int i = 0; i < timesToRepeat; i++) {
			result += c;
		}

		return result;
	}

	public static bool IsEven(int num) {return (num % 2) == 0;}
	/// <summary>
	/// Compares with != 0 because C# % keeps the sign of the dividend, so -3 % 2 is -1.
	/// </summary>
	public static bool IsOdd(int num) {return (num % 2) != 0;}

	/// <summary>
	/// Returns the fractional part of the magnitude, so -2.75 and 2.75 both give 0.75.
	/// </summary>
	public static float GetRemainder(float f) {
		f = Math.Abs(f);
		return f - Mathf.Floor(f);
	}

	public static bool IsFloatNearZero(float f) {
		if(f < k_FloatPrecision && f > -k_FloatPrecision) {return true;}
		return false;
	}
	
	/// <summary>
	/// One generator serves every Random, Chance, CoinFlip and element-picking helper here,
	/// separate from UnityEngine.Random. The clock ticks are cast to int, so only their low 32 bits
	/// become the seed.
	/// </summary>
	private static System.Random s_randomNumberGenerator = new System.Random((int)System.DateTime.Now.Ticks);
	
	/// <summary>
	/// True when a draw from [0, 1) lands above 0.5.
	/// </summary>
	public static bool CoinFlip() {
		return Random ( 0f, 1f ) > 0.5f;
	}

	public static float RandomSignFlip ( float f ) {
		if (CoinFlip()) { return f; }
		return -f;
	}

	/// <summary>
	/// Uniform in [min, max). NextDouble never reaches 1, so max itself is never returned;
	/// Random(2, 5) covers 3 units starting at 2.
	/// </summary>
	public static float Random(float min, float max) {
		float range = max - min;
		return ((float)s_randomNumberGenerator.NextDouble() * range) + min;
	}
	
	public static float Random(float max) {
		return Random(0f, max);
	}

	/// <summary>
	/// Succeeds when the draw from [0, 1) is at or below chanceOfSuccess. A chance of 0.25 passes
	/// about a quarter of the time, and 1 or more always passes.
	/// </summary>
	public static bool Chance(float chanceOfSuccess) {
		// float version
		return chanceOfSuccess >= RandomFloat();
	}

	public static float RandomFloat() {
        return (float)s_randomNumberGenerator.NextDouble();
	}

	/// <summary>
	/// Adding 0.9999 lets the truncating cast reach max. RandomInt(2, 4) draws from [2, 4.9999) and
	/// casts to 2, 3 or 4, with both ends included. The result &gt; max branch clamps and logs.
	/// </summary>
	public static int RandomInt(int min, int max) {
		int result = (int) Random(min, max + 0.9999f);
		if (result > max) {
			GuiManager.ErrorMessage("Error in RandomInt()");
			result = max;
		}
		return result;
	}

	/// <summary>
	/// Same arithmetic as Random(min, max), with each step kept and logged. It reports an error
	/// when the truncated result exceeds originalMax, but still returns the untruncated value.
	/// </summary>
	public static float RandomDEBUG(float min, float max, int originalMin, int originalMax) {
		float range = max - min;
		LogUnityMessage(string.Format("Random between: ({0},{1}). Range = {2}", min, max, range));
		double val = s_randomNumberGenerator.NextDouble();
		float result = (float) val;
		float scaledResult = result * range;
		float finalResult = scaledResult + min;
		int truncatedResult = (int) finalResult;
		if (truncatedResult > originalMax) {
			GuiManager.ErrorMessage("Big error in Random. Result is greater than max bound.");
		}
		return finalResult;
	}

	/// <summary>
	/// Relies on RandomInt's inclusive upper bound, so Count - 1 is the last valid index; null or
	/// empty lists give default(T).
	/// </summary>
	public static T RandomElement<T> (IList<T> list) {
		if ((list == null) || (list.Count == 0)) {return default(T);}
		
		return list[RandomInt(0,list.Count-1)];
	}
	
	/// <summary>
	/// Changes the list passed in: the chosen element is removed from it and returned.
	/// </summary>
	public static T RemoveRandomElement<T> ( List<T> list ) {
		if (list == null || list.Count == 0) {return default(T);}
		int index = RandomInt(0, list.Count - 1);
		T obj = list[index];
		list.RemoveAt(index);
		return obj;
	}

	/// <summary>
	/// Picks by cumulative weight in the dictionary's enumeration order. Example: {A: 1, B: 3}
	/// gives a total of 4, and a draw of 2.5 passes A at 1 and is reached at B with 4, so B is
	/// picked. The return after the loop hands back the last key if float rounding leaves the
	/// counter short of the draw.
	/// </summary>
	public static T RandomElementWeighted<T> (Dictionary<T,float> weightedList) {
		if((weightedList == null) || (weightedList.Count == 0)) {return default(T);}
		
		float totalWeight = 0f;
		
		foreach(float weight in weightedList.Values) {totalWeight += weight;}
		
		float pickWeight = Random(totalWeight);
		
		float weightCounter = 0f;
		
		T lastElement = default(T);
		
		foreach(T element in weightedList.Keys) {
			lastElement = element;
			weightCounter += weightedList[element];
			if(weightCounter >= pickWeight) {return element;}
		}
		
		GuiManager.ErrorMessage("Didn't randomly pick any items in Dictionary in Globals::RandomElementWeighted(). This should be impossible.");
		
		return lastElement;
	}
	
	/// <summary>
	/// Only entries with IsAMonster are eligible. The pick is then cast with as, so an eligible
	/// entry that is not a Monster instance yields null.
	/// </summary>
	public static Monster GetRandomMonsterFromList(List<DrawnObject> list) {
		if (list == null || list.Count == 0) {return null;}
		List<DrawnObject> clickedMonsters = new List<DrawnObject>();
		
		foreach (DrawnObject obj in list) {
			if (obj.IsAMonster) {
				clickedMonsters.Add(obj);
			}
		}
		
		if (clickedMonsters.Count == 0) {return null;}
		
		return RandomElement(clickedMonsters) as Monster;
	}

	/// <summary>
	/// The input list is copied first and left untouched. Elements are drawn one at a time, without
	/// replacement, from the copy until it is empty, giving a reordered list of the same length. A
	/// null list throws from the List constructor.
	/// </summary>
	public static List<T> RandomizedListCopy<T>(List<T> list) {
		var source = new List<T>(list);
		var shuffled = new List<T>();
		
		while (source.Count > 0) {
			var randomIndex = RandomInt(0, source.Count - 1);
			shuffled.Add(source[randomIndex]);
			source.RemoveAt(randomIndex);
		}
		
		return shuffled;
	}




	/// <summary>
	/// The dragon's position is captured now as a fallback, since the dragon may be gone after the
	/// delay. The coroutine starts only when the headline style is OverallDelta and the game is in
	/// a home area.
	/// </summary>
	public void Specific_ThrowDragonPowerFloatingText(Monster dragonToShowOver, int deltaToShow)
	{
		if (dragonToShowOver == null || dragonToShowOver.gameObject == null || !dragonToShowOver.Verify ()) return;

		var dragonLocation = dragonToShowOver.transform.position;

		// only call this if we are actually using this type of headline style
		if (Monster.DragonPowerHeadlineStyle == DragonPowerHeadlineStyleID.OverallDelta && Game.InAHomeArea) StartCoroutine(Co_Specific_ThrowDragonPowerFloatingText(dragonToShowOver, deltaToShow, dragonLocation));
	}
	
	/// <summary>
	/// After the four-second wait the dragon is checked again: its current position is used if it
	/// is still valid, otherwise the captured one. The home-area check is repeated because the game
	/// may have left it during the wait.
	/// </summary>
	public System.Collections.IEnumerator Co_Specific_ThrowDragonPowerFloatingText(Monster dragonToShowOver, int deltaToShow, Vector3 backupLocationToShow)
	{
		yield return new WaitForSeconds(4f);

		var showAt = dragonToShowOver != null && dragonToShowOver.gameObject != null && dragonToShowOver.Verify () ? dragonToShowOver.transform.position : backupLocationToShow;

		if (Game.InAHomeArea) FloatingText.CreateDragonPowerUpAtLocation(showAt, deltaToShow);
	}




	/// <summary>
	/// Compares day of year and year against today's local date, ignoring the time of day.
	/// </summary>
	public static bool IsToday(DateTime dateTime) {
		return (dateTime.DayOfYear == DateTime.Today.DayOfYear) && (dateTime.Year == DateTime.Today.Year);
	}

	/// <summary>
	/// Both dates are cut to midnight before subtracting, so whole calendar days are counted. For
	/// example, 23:59 yesterday compared at 00:01 today gives 1, not 0. A date in the future gives
	/// a negative count.
	/// </summary>
	public static int DaysAgo(DateTime dateInPast) {
		DateTime timeInThePast = new DateTime(dateInPast.Year,dateInPast.Month,dateInPast.Day);
		DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
		
		return now.Subtract(timeInThePast).Days;
	}

	/// <summary>
	/// A non-enum T is logged and throws NotSupportedException. A string that Enum.Parse rejects is
	/// logged and gives default(T), the enum's zero value.
	/// </summary>
	public static T GetEnumValue<T>(string enumValue) {
		if (!typeof(T).IsEnum) {
			GuiManager.ErrorMessage("Globals failed to find an enum value" + enumValue + " in the enum " + typeof(T).ToString());
			throw new NotSupportedException("You need to use this generic with an Enum type.");
		} else {
			try {
				return (T)Enum.Parse(typeof(T), enumValue);
			} catch (Exception ex) {
				GuiManager.ErrorMessage (ex, "Error when trying to parse enum value from string [" + enumValue + "] with enum type [" + typeof(T).ToString() + "]");
				return default(T);
			}
		}
	}

	/// <summary>
	/// Matches the exact type or any class derived from it. Implementing an interface T does not
	/// count, and a null obj throws on GetType.
	/// </summary>
	public static bool IsKindOf<T> ( object obj ) {
		Type type = obj.GetType();
		if( type.IsSubclassOf( typeof(T) ) || type == typeof(T) ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Hashes an integer to a float. The shift-and-XOR mixes high bits into low ones, and the mask
	/// clears the sign bit so int_noise lies in [0, 2^31 - 1]. Dividing by 2^30 and subtracting
	/// from 1 then maps it into (-1, 1].
	/// </summary>
	public static float IntegerNoise(int seed) {
		seed = (seed>>13) ^ seed;
		int int_noise = (seed * (seed * seed * 60493 + 19990303) + 1376312589) & 0x7FFFFFFF;
		return (1f - (float)int_noise / 1073741824.0f);
	}

	/// <summary>
	/// Smooth noise over floats: the integer noise at floor(seed) and at the next integer are
	/// blended with a quintic weight. Example: seed 2.25 blends IntegerNoise(2) and IntegerNoise(3)
	/// with weight SCurve_Quintic(0.25), about 0.1035. Whole-number seeds return IntegerNoise
	/// exactly, so the curve passes through those values.
	/// </summary>
	public static float CoherentNoise(float seed) {
		int xi = (int)(System.Math.Floor(seed));
		float n0 = IntegerNoise(xi);
		float n1 = IntegerNoise(xi+1);
		float weight = seed - (float)System.Math.Floor(seed);
		float result = Lerp(n0, n1, SCurve_Quintic(weight));
		return result;
	}

	/// <summary>
	/// Unclamped: weights outside 0 to 1 extrapolate beyond a and b.
	/// </summary>
	public static float Lerp(float a, float b, float weight) {
		return a * (1-weight) + b * weight;
	}
	
	public static double LerpDouble(double a, double b, double weight) {
		return a * (1-weight) + b * weight;
	}

	/// <summary>
	/// Computes 3x^2 - 2x^3, which maps 0 to 0, 1 to 1 and 0.5 to 0.5, with zero slope at both
	/// ends.
	/// </summary>
	public static float SCurve_Cubic(float x) {
		return -2 * (x*x*x) + 3 * (x*x);
	}

	/// <summary>
	/// Computes 6x^5 - 15x^4 + 10x^3, which also maps 0 to 0 and 1 to 1, with zero first and second
	/// derivatives at both ends; 0.25 maps to about 0.1035.
	/// </summary>
	public static float SCurve_Quintic(float x) {
		return 6 * (x*x*x*x*x) - 15 * (x*x*x*x) + 10 * (x*x*x);
	}
}
