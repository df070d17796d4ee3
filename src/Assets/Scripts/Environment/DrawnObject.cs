/*
 * Drives every placed board item: it builds the object's transform hierarchy in Awake, finishes
 * setup in MainInitialization (GUID, definition, cell placement, registration in the shared static
 * lists), then runs a per-frame state machine keyed on MatchState (idle, swooping to a cell or
 * off-grid point, matching, flying to UI, dying). Merges flow through UpdateDragOrClickTargetCell
 * and the CheckForMatchPartners searches, which reserve at least two partners. TryActivateMatch
 * then moves them into the Matching state, the partners swoop into the leader, and the leader's
 * finale spawns outputs. On their first idle frame those outputs may chain further merges.
 * DestroyDrawnObject undoes registration and occupancy, with OnDestroy catching objects removed
 * another way. GetSaveDataObject and InitFromSaveData round-trip state, and InitFromSaveData ends
 * by calling MainInitialization.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class DrawnObject : MonoBehaviour, IComparable
{
	/// <summary>
	/// Registry of live objects grouped by definition. AddToCategoryLists appends and
	/// RemoveFromCategoryLists removes. It backs type counts, level-completion checks, off-grid
	/// match searches, the save list and the take-home list.
	/// </summary>
	public static UberDictionary<MatchObjectDefinition, List<DrawnObject>> DrawnObjectLists = new UberDictionary<MatchObjectDefinition, List<DrawnObject>>( "DrawnObjectLists", "DrawnObject.cs" );
	/// <summary>
	/// Maps each registered GUID to its object. New objects enter through AddToCategoryLists and
	/// loaded ones through InitFromSaveData, both via AddToGuidMap. Icons and draw-only objects
	/// return from MainInitialization before registration, so they are not in it.
	/// </summary>
	public static UberDictionary<ulong, DrawnObject> GuidMap = new UberDictionary<ulong, DrawnObject>("GuidMap", "DrawnObject.cs");
	/// <summary>
	/// Floor of the shrink factor in RefreshShrinkScaleFromTapOrHarvest. The factor is this value
	/// plus this value times the remaining-charge ratio, so full charges give 1.0 and none give
	/// 0.5.
	/// </summary>
	public static float k_MIN_SHRINK_SCALE_FROM_TAP_AND_HARVEST = 0.5f;

    public GameObject m_root;
    /// <summary>
    /// Fraction of the remaining distance covered per sixtieth of a second. At 60 fps each frame
    /// moves 12.5% of what is left, so the approach eases in, and the tolerance below finishes it
    /// with a snap.
    /// </summary>
    private const float k_SwoopDistanceRatioToCoverPer60thSecond = 0.125f;
    /// <summary>
    /// Snap margin for the swoop loops. UpdateHP also uses it as the HP level at or below which an
    /// object dies.
    /// </summary>
    private const float k_SwoopDistanceTolerance = 0.01f;

    /// <summary>
    /// Update_FlyingToUI multiplies this by the camera's ScreenWidthHeightFactorInWorldCoords and
    /// by deltaTime to get the step length per frame.
    /// </summary>
    private const float k_FlyToUISpeed_ScreenCoveredPerSecond = 1.5f;

    /// <summary>
    /// Faster pull used when match inputs slide into their leader (20% of the gap per sixtieth of a
    /// second). CreateMatchParticlesFor also uses it as the per-item-level growth rate of particle
    /// size.
    /// </summary>
    private const float k_MatchSwoopDistanceRatioToCoverPer60thSecond = 0.2f;
    /// <summary>
    /// Size of the largest side an object is scaled to while a carrier holds it
    /// (YouAreBeingCarried).
    /// </summary>
    public const float k_CarryObjectSize = 0.4f;
    /// <summary>
    /// Sentinel meaning "no GUID". s_guidCounter starts at 1, so handed-out GUIDs start above it.
    /// An originator GUID equal to this means the object is not part of a match chain.
    /// </summary>
    public const ulong k_NO_GUID = 0L;

    /// <summary>
    /// Objects whose definition has HarvestLoot. These lists are filled in AddToCategoryLists,
    /// emptied in RemoveFromCategoryLists and cleared wholesale by SceneChangeCleanup.
    /// </summary>
    public static List<DrawnObject> Harvestables = new List<DrawnObject>();
	public static List<DrawnObject> OffGridObjects = new List<DrawnObject>();
    public static List<DrawnObject> Buildables = new List<DrawnObject>();
	public static List<DrawnObject> Stealables = new List<DrawnObject>();
	public static List<DrawnObject> EnemyBreakables = new List<DrawnObject>();
    /// <summary>
    /// Only holds dragon-breakable objects that are not dead. TryAddDeathComponents takes an object
    /// out and TryRemoveDeathComponents puts it back.
    /// </summary>
    public static List<DrawnObject> LivingDragonBreakables = new List<DrawnObject>();
    /// <summary>
    /// Objects grouped by each CategoryID listed in their definition. One object can appear under
    /// several categories.
    /// </summary>
    public static UberDictionary<CategoryID, List<DrawnObject>> CategoryObjects = new UberDictionary<CategoryID, List<DrawnObject>>("CategoryObjects", "DrawnObject.cs");

	private const bool k_requireDoubleTapToActivate = false;

	/// <summary>
	/// Next GUID to hand out. ResetToNewGuid consumes it, and SetGuid raises it past GUIDs seen in
	/// loaded saves so new objects don't collide with them.
	/// </summary>
	public static ulong s_guidCounter = 1;
	/// <summary>
	/// Highest GUID seen among objects loaded from save this session. SetGuid uses it to decide
	/// when to push s_guidCounter forward.
	/// </summary>
	private static ulong s_highestGuidFound = 0;

	/// <summary>
	/// Restored from save. MainInitialization re-adds death components to loaded off-grid objects
	/// only when this is set.
	/// </summary>
	public bool WasDeadWhenSaved;

	private Renderer m_renderer;
    private ulong m_guid;
    private string m_guidString;
	/// <summary>
	/// Set by the DestroyDrawnObject paths. OnDestroy treats a destroy without it as an error and
	/// runs the cleanup late.
	/// </summary>
	public bool m_destroyedProperly;
    /// <summary>
    /// Set first thing in OnDestroy. DestroyDrawnObject checks it so it doesn't call Destroy on a
    /// root Unity is already tearing down.
    /// </summary>
    public bool m_onDestroyCalled;

    /// <summary>
    /// Last charge total used to compute the shrink scale. RefreshShrinkScaleFromTapOrHarvest
    /// returns early while the total is unchanged, so the scale tween only restarts on a real
    /// change.
    /// </summary>
    public int m_lastHarvestTapChargeTotalForShrink;
    /// <summary>
    /// Taps remaining. It is rolled from Definition.NumTaps for new objects, restored from save
    /// otherwise, and raised back toward m_startingTaps by the recharge timer.
    /// </summary>
    public int m_tapsLeft;
    public TapsLeft_Visualizer m_tapVisualizer;
    /// <summary>
    /// When set, SellValue returns m_dynamicSellValue instead of the definition's fixed price.
    /// </summary>
    public bool m_hasDynamicSellValue;
    public int m_dynamicSellValue;
    /// <summary>
    /// Records that the gem cost of a paid tap has been paid. It clears the lock and makes
    /// WasUnlockedWithGems true in home areas.
    /// </summary>
    public bool m_onTapCostPaid;
    public GameObject m_lock;
    public GameObject m_tapArrow;

	/// <summary>
	/// Tap count the object started with. TryReplenishTap never refills above it, and it is the
	/// denominator for tap shrinking.
	/// </summary>
	public int m_startingTaps;

    /// <summary>
    /// Current hit points. UpdateHP changes them, the health meter shows them as a fraction of
    /// Definition.StartingHP, and they are saved as-is.
    /// </summary>
    public float HP;
    /// <summary>
    /// Set once by DieFromNoHP. After that UpdateHP ignores all further changes.
    /// </summary>
    public bool Killed;

	/// <summary>
	/// True for objects built by InitFromSaveData. It makes SetGuid keep the saved GUID and makes
	/// InitLocalDataFromDefinition_Universal skip re-rolling values.
	/// </summary>
	public bool LoadedFromSave;

    /// <summary>
    /// Strength for definitions with UsesDynamicStrength. The Strength setter refuses to write it
    /// for other definitions.
    /// </summary>
    private float m_dynamicStrength;

    public Component_ObjectLabel ObjectLabel;
	/// <summary>
	/// A non-null value means the object is dead (see Dead). It is added over dead land and removed
	/// once no cell under the object is dead.
	/// </summary>
	public Component_FilledWithDeath DeathComponent;
    /// <summary>
    /// Created lazily by CustomLootBundle. HasCustomLoot reads this field directly, so merely
    /// reading the property gives an empty bundle that is not counted as custom loot.
    /// </summary>
    private LootBundle m_customLootBundle;

	// Set this if trying to destroy an object that has never been used [usually just because it was a temporary blank object
	// that was just used to retrieve some information, never to be initialized] and so its MainInitialization()
	// was never called [as often happens in the Awake() stage].
	protected bool m_destroyedImmediately;

    /// <summary>
    /// Top transform of the object. Board position lives here, while animation offsets live on the
    /// child m_localPositionAnimTarget.
    /// </summary>
    public GameObject Root { get { return m_root; } }

    /// <summary>
    /// Skips the spawn-over-dead-land death check in MainInitialization. It is used for objects
    /// such as combo bonus orbs that should appear alive.
    /// </summary>
    public bool MakeImmuneToDeathOnCreation;

	/// <summary>
	/// Middle transform between Root and this component, built in Awake. Tweens move it locally, so
	/// Root keeps the logical position and DrawnX/DrawnY add this offset to get where the object is
	/// drawn.
	/// </summary>
	private GameObject m_localPositionAnimTarget;

    /// <summary>
    /// Scale that tweens settle back to. It starts as the prefab scale and is reduced by
    /// RefreshShrinkScaleFromTapOrHarvest or ScaleRestingScale.
    /// </summary>
    public Vector3 m_restingScale;
	/// <summary>
	/// Prefab scale before any tap or harvest shrinking. Shrink factors are always applied to this
	/// value, not to the current resting scale.
	/// </summary>
	public Vector3 m_originalScale;
	public Vector3 m_originalPosition;
	public Quaternion m_originalRotation;
	/// <summary>
	/// World-space distance from Root's y to the top of the renderer bounds at Awake. It places
	/// progress meters and the drop-target probe above the object.
	/// </summary>
	public float m_originalHeightOffsetToTop;
    public int m_originalSortingLayerID;
    /// <summary>
    /// The data definition driving almost all behavior. It is set by Create through SetDefinition,
    /// or by a name lookup in MainInitialization.
    /// </summary>
    public MatchObjectDefinition Definition;

    private static Level CurrentLevel
    {
        get { return Game.Instance.CurrentLevel; }
    }

	/// <summary>
	/// Current state of the per-frame state machine. Most availability checks (selectable,
	/// killable, sellable, saveable) are written as lists of states that forbid the action.
	/// </summary>
	protected MatchStateID MatchState;
	/// <summary>
	/// Reservers currently using this object for general work. TryReserveForGeneralUse adds to it
	/// and ReleaseFromUse removes from it.
	/// </summary>
	private List<DrawnObject> m_users;
	/// <summary>
	/// Harvest uses left for exhaustible harvest definitions. When it reaches 0 the object is set
	/// to die with reason HarvestedAway.
	/// </summary>
	private int m_harvestChargesLeft;
	/// <summary>
	/// Stays -1 unless the definition's harvest is exhaustible, so the harvest part of the shrink
	/// calculation, which needs a value above 0, skips other objects.
	/// </summary>
	private int m_startingHarvestCharges = -1;
	public Timer m_harvestTimeoutTimer;
	public Timer m_autoTapTimer;
	public Timer m_tapRechargeTimer;
	public Component_Spawner m_spawnComponent;
	public Component_ProjectileLauncher m_projectileLauncher;
	public Component_MonsterHome m_homeComponent;
    /// <summary>
    /// Spawn cycles left for spawners without infinite spawns. It is seeded from the spawn
    /// definition for new objects and saved only for finite spawners.
    /// </summary>
    public int m_spawnChargesLeft;
	private DeathReasonID m_deathReason;
	/// <summary>
	/// Monsters currently reserved to harvest this object. The count is limited by
	/// Definition.MaxConcurrentHarvesters, except that user-directed requests may displace idle
	/// harvesters.
	/// </summary>
	private List<Monster> m_harvesters = new List<Monster>();
	/// <summary>
	/// Root position recorded in LateUpdate. UpdateZ compares against it so depth is recomputed
	/// only after movement.
	/// </summary>
	public Vector3 LastPosition;
	private Component_DragMomentum m_dragMomentum;
	private bool m_selected;
	private GameObject m_highlight;
	private DrawnObject m_greenDownArrow;
	/// <summary>
	/// Cell block the object actually occupies. It may differ from m_targetMetaCell while dragging
	/// or swooping, and in Idle the two are expected to match.
	/// </summary>
	public MetaCell m_metaCell;
	/// <summary>
	/// Destination cell block for a drag, click or swoop. VacateMetaCell clears it only when it
	/// equals the occupied cell, so a pending destination survives vacating.
	/// </summary>
	private MetaCell m_targetMetaCell;
    private Vector2 m_offGridSwoopTarget;
    private bool m_userDirectedOffGridSwoop;
	/// <summary>
	/// Partners reserved for a merge led by this object. It is null when there is no candidate, and
	/// any list with fewer than two is released and nulled by the partner searches.
	/// </summary>
	private List<DrawnObject> m_matchPartners;

	/// <summary>
	/// Occupants of the current target cell that are playing the "being pushed" animation. They are
	/// reconciled as the target changes and cleared when pushing no longer applies.
	/// </summary>
	private List<DrawnObject> m_pushList;

	/// <summary>
	/// Used both as the lifetime timer for DiesAfterTimeout definitions and, once dying, as the
	/// shrink-before-destroy timer set by TrySetToSetToDying.
	/// </summary>
	private Timer m_deathTimer;
	public const float k_timeToShrinkAndDie = 0.5f;
	/// <summary>
	/// Forces UpdateDying to destroy on the next frame, skipping the shrink timer.
	/// </summary>
	private bool m_instakillOverride;
	private Component_BaseAnimTween m_baseAnimComponent;
	private GameObject m_uiTarget;
	/// <summary>
	/// Invoked once when a FlyingToUI object reaches its UI target, just before it is set to die.
	/// </summary>
	private Game.Delegate_VoidNoParams m_hitUICallback;

	public Component_Constructible Constructible;
    public WorkableOn WorkableComponent;
    public bool m_justBuilt;
    public bool ForceUpdateZ;

	/// <summary>
	/// Minimum pixel width of the HP bar. Only the width above this is scaled by starting HP.
	/// </summary>
	private const int k_minDynamicMeterWidth = 100;
	private Component_ProgressMeter m_meter;
	private Timer m_meterTimeout;
	private const float k_secondsToTimeoutHPMeter = 6.0f;

	/// <summary>
	/// Time of the last tap that ran while taps were available. DoubleTapped compares against it to
	/// decide whether a dragon should be sent.
	/// </summary>
	private TimeStamp m_tapToSendDragonTimeStamp;
	/// <summary>
	/// Window in which a recent tap blocks a double tap from sending a dragon.
	/// TryShowCreationDialog also uses it as its delay.
	/// </summary>
	private const float k_secondsTimeoutAfterTapToActivateBeforeDoubleTapSendsDragon = 2.5f;
	/// <summary>
	/// Parity counter so TweenRotateByOnCompleteCallback fires the harvest VFX on every second
	/// callback.
	/// </summary>
	private int m_tweenRotateThrottle;
	public int m_tweenBuildVFXThrottle;


	public bool IsAMonster { get { return Globals.IsKindOf<Monster>( this ); } }
	public bool IsABeing { get { return Globals.IsKindOf<Being>( this ); } }
	public bool IsAnEnemy { get { return Globals.IsKindOf<Enemy>( this ); } }
    public Monster AsMonster { get { return this as Monster; } }

    public Enemy AsEnemy { get { return this as Enemy; } }

    public Being AsBeing { get { return this as Being; } }
    public MatchStateID State { get { return MatchState; } }

    public bool HasUsers { get { return m_users != null && m_users.Count > 0; } }

    public ulong GUID { get { return m_guid; } }
    public string GUID_String { get { return m_guidString; } }

    /// <summary>
    /// Returns the monster-home component, reporting an error, but still returning null, if this
    /// object has none.
    /// </summary>
    public Component_MonsterHome Home
    {
        get
        {
            if ( m_homeComponent == null )
            {
                GuiManager.ErrorMessage( "Calling the Home property on DrawnObject on an object that has it set to null. This should never be possible." );
            }
            return m_homeComponent;
        }
    }

    /// <summary>
    /// Infinite-tap definitions count as always having taps, even when m_tapsLeft is 0.
    /// </summary>
    public bool HasTapsAvailable { get { return m_tapsLeft > 0 || Definition.InfiniteTaps;  } }

    public int SellValue
    {
        // Objects are worth nothing outside home areas. Otherwise the dynamic value wins over the
        // definition's price whenever one has been set.
        get
        {
			if ( !Game.InAHomeArea )
				return 0;
			
            return ( m_hasDynamicSellValue ) ? m_dynamicSellValue : Definition.SellValue;
        }
    }

    public void SetDynamicSellValue(int coinAmount)
    {
        m_hasDynamicSellValue = true;
        m_dynamicSellValue = coinAmount;
    }

    public bool OnTapRequiresPayment
    {
        // Payment is needed only in home areas, only for positive gem costs, and only until
        // TapPaymentConfirmed marks it paid.
        get { return Definition.TapBehavior.OnTapGemCost > 0 && !m_onTapCostPaid && CurrentLevel.Data.IsAHomeArea; }
    }

    public bool WasUnlockedWithGems
    {
        // True only for home-area objects whose tap behavior carries a gem cost that has been
        // paid. Such objects are kept out of matching by CheckForMatchPartners and
        // TryClaimForMatch.
        get
        {
            if ( !CurrentLevel.Data.IsAHomeArea ) return false;

            if ( Definition.TapBehavior == null ) return false;
            if ( !Definition.TapBehavior.HasOnTapGemCost ) return false;

            return m_onTapCostPaid;
        }
    }

    public float Strength
    {
        // Dynamic-strength definitions read the per-instance value. Others always use the
        // definition's strength, and the setter only reports an error for them.
        get
        {
            if ( Definition.UsesDynamicStrength )
                return m_dynamicStrength;

            return Definition.GetStrength();
        }
        set
        {
            if ( Definition.UsesDynamicStrength )
            {
                m_dynamicStrength = value;
            }
            else
            {
                GuiManager.ErrorMessage( "Trying to set dynamic Strength value on an object that doesn't use dynamic strength: " + this );
            }
        }
    }

    public bool Dead { get { return DeathComponent != null; } }

    public LootBundle CustomLootBundle
    {
        get
        {
            if ( m_customLootBundle == null )
            {
                m_customLootBundle = new LootBundle();
            }
            return m_customLootBundle;
        }
        set { m_customLootBundle = value; }
    }

    public bool HasCustomLoot { get { return m_customLootBundle != null && m_customLootBundle.Count > 0; } }

    public float X { get { return m_root.transform.position.x; } }
    public float Y { get { return m_root.transform.position.y; } }
    public float Z { get { return m_root.transform.position.z; } }
    public Renderer Renderer
    {
        // Cached lazily, checking this object first and then its children. It stays null, and is
        // looked up again on later calls, if no renderer exists.
        get
        {
            if ( m_renderer == null )
            {
                m_renderer = GetComponent<Renderer>();
            }
            if ( m_renderer == null )
            {
                m_renderer = GetComponentInChildren<Renderer>();
            }
            return m_renderer;
        }
    }
    public Vector2 Position2D { get { return new Vector2( m_root.transform.position.x, m_root.transform.position.y ); } }
	public Vector3 DrawnObjectPosition { get { return new Vector3( DrawnX, DrawnY, Z ); } }
	public Vector2 DrawnObjectPosition2D { get { return new Vector2( DrawnX, DrawnY ); } }
    /// <summary>
    /// Drawn position adds the animation target's local offset to Root's world x. For example, Root
    /// at 2.0 with a bob offset of 0.1 gives 2.1.
    /// </summary>
    public float DrawnX { get { return X + m_localPositionAnimTarget.transform.localPosition.x; } }
    public float DrawnY { get { return Y + m_localPositionAnimTarget.transform.localPosition.y; } }
    /// <summary>
    /// Top center of the renderer bounds, measured from the drawn position. Drop-target info text
    /// is placed here.
    /// </summary>
    public Vector3 PositionTopCenter { get { return new Vector3( DrawnX, DrawnY + Renderer.bounds.size.y / 2, Z ); } }
    public Vector3 DrawnPivotOffsetFromCenter { get { return transform.position - Renderer.bounds.center; } }
    public Vector3 DrawnCenter { get { return Renderer.bounds.center; } }
    public float Width { get { return Renderer.bounds.size.x; } }
    public float Height { get { return Renderer.bounds.size.y; } }
    public float HalfWidth { get { return Renderer.bounds.extents.x; } }
    public float HalfHeight { get { return Renderer.bounds.extents.y; } }
    public bool RequiresCellPlacement { get { return Definition.RequiresCellPlacement; } }
    public bool Selected { get { return m_selected; } }
    public bool Highlighted { get { return m_highlight != null; } }
    public List<DrawnObject> MatchPartners { get { return m_matchPartners; } set { m_matchPartners = value; } }
	public GameObject LocalPositionAnimTarget { get { return m_localPositionAnimTarget; } }
	public Component_BaseAnimTween BaseAnimComponent { get { return m_baseAnimComponent; } }
	public bool HasProgressMeter { get { return m_meter != null; } }

    public bool AtOriginalLocalTransform
    {
        // True when the animation target, rotation and scale are all back at their rest values.
        // The scale is compared against m_restingScale, so a shrunk object can still count as at
        // rest.
        get { return m_localPositionAnimTarget.transform.localPosition == m_originalPosition && transform.localRotation == m_originalRotation && transform.localScale == m_restingScale; }

    }
    #region Meta Cell Match
    /// <summary>
    /// The leader is the object whose m_matchTarget points at itself. SetToMatchingState gives the
    /// leader itself and gives partners the leader.
    /// </summary>
    public bool IsMatchLeader { get { return m_matchTarget == this; } }

	private int NumItemsUsedInMatch
	{
		// Inputs actually consumed by the merge. For 7 inputs the overflow is 4 and one remainder
		// is left, so 3 + 4 - 1 = 6; for 4 inputs it is 3 + 1 - 1 = 3.
		get { return 3 + m_matchInputOverflowPast3 - m_matchObjectRemainders; }
	}



	private DrawnObject m_matchTarget;
	/// <summary>
	/// Additional output sets beyond the leader's own.
	/// TryActivateMatch_TallyMergeOutputs_NormalLevel counts every triple and then subtracts one
	/// for the leader.
	/// </summary>
	private int m_extraMatchTriples;
	/// <summary>
	/// Extra "bonus" output sets, one per five-input group in the tally.
	/// </summary>
	private int m_bonusMatchOutputsFrom5Matches;
	/// <summary>
	/// Inputs past the basic three (total inputs minus 3). It goes to GoalManager.ObjectsMatched
	/// and into NumItemsUsedInMatch.
	/// </summary>
	private int m_matchInputOverflowPast3;
	/// <summary>
	/// Inputs left over after grouping. Update_Matching_HandleExcessInputs re-creates that many
	/// input objects, flagged as leftovers.
	/// </summary>
	private int m_matchObjectRemainders;
    /// <summary>
    /// Dragon power of monster outputs created by the current merge. It is compared against the
    /// power consumed to decide whether to show a gain.
    /// </summary>
    private int m_dragonPowerCreatedInMatch;

    /// <summary>
    /// Marks the leader's primary output. This flag or IsLeftoverFromMatch is required before
    /// TryChainReactionMatch will try a chained merge.
    /// </summary>
    public bool MasterCreatedByMatch;
    public bool IsLeftoverFromMatch;
	/// <summary>
	/// Ensures the chain-reaction check runs at most once per object.
	/// </summary>
	private bool m_checkedForChainReactions;
	/// <summary>
	/// GUID of the object that started the chain. It is copied to every output, and k_NO_GUID means
	/// this object didn't come from a merge.
	/// </summary>
	public ulong MatchChainOriginatorGuid;
    public bool CreatedByMatch;
    public bool WasTheMasterMatchOutput;
    public bool CreatedDuringFreshMapLoad;
    /// <summary>
    /// Guards Update_FirstIdle so its forced depth update and chain check happen on the first Idle
    /// frame only.
    /// </summary>
    private bool m_didFirstIdleUpdate;

    /// <summary>
    /// Depth in a chain of merges. Each output gets its leader's depth plus one, and failed chain
    /// attempts reset it to 0. It scales points, bonus chances and combo essence.
    /// </summary>
    public int ChainReactionDepth;
    /// <summary>
    /// Extra parent created by CreateIcon_ForNGUI. DestroyDrawnObject_UI_Icon destroys it in place
    /// of the container's children.
    /// </summary>
    public GameObject Icon_SuperRootForAnchor;

	public bool IsIcon;
    public Component_ObjectContainer ObjContainer;
    public AudioClip OnTapAudioOverride;

	public bool HasDragonAttackers { get { return m_numDragonAttackers > 0; } }
	/// <summary>
	/// Count of dragons attacking this object. The start and finish calls below must be paired, or
	/// HasDragonAttackers stays wrong.
	/// </summary>
	private int m_numDragonAttackers = 0;
	public bool DroppedFromInstanceLoot;
	public string AssignedBundleID;

	public void Attackers_DragonStartedAttacking()
	{
		m_numDragonAttackers++;
	}

	public void Attackers_DragonFinishedAttacking()
	{
		m_numDragonAttackers--;
	}

	#endregion Meta Cell Match

	#region Init
	/// <summary>
	/// Rebuilds the hierarchy as Root &gt; "PosAnimTarget" &gt; this object and records rest-state
	/// transforms before any tween runs. Start then calls MainInitialization.
	/// </summary>
	protected virtual void Awake()
    {
		m_baseAnimComponent = GetComponent<Component_BaseAnimTween>();
        Constructible = GetComponent<Component_Constructible>();
        WorkableComponent = GetComponent<WorkableOn>();

        // The collider check runs only when slow error checking is on. Objects without any 2D
        // collider are destroyed immediately.
        if ( DEBUG.CheckErrors_ThisIsASlowOperation )
		{
			if ( GetComponent<BoxCollider2D>() == null && GetComponent<PolygonCollider2D>() == null && GetComponent<CircleCollider2D>() == null )
			{
				GuiManager.ErrorMessage( "Trying to Awake() a DrawnObject [" + this + "], but it has no BoxCollider2D or PolygonCollider2D component. It needs one of the two." );
                DestroyDrawnObject_Immediate( DeathReasonID.Error );
				return;
			}
		}

		// A missing root is replaced by a new "Root" object at this position. The error is shown
		// only when the object already had a parent.
		if ( m_root == null )
		{
			// No root should only happen in debug levels.
			if ( transform.parent != null )
			{
				GuiManager.ErrorMessage( name + ": ERROR>> Root needs to be set in the editor on the DrawnObject component. Drag the root object into the root field." );
			}
			m_root = Globals.CreateFromPrefab( "Root" );
			m_root.transform.position = transform.position;
			transform.parent = m_root.transform;
		}

		// The animation target is placed at this object's position and parented under Root before
		// this object is parented under it, so the world position doesn't move.
		m_localPositionAnimTarget = Globals.CreateFromPrefab( "Root" );
		m_localPositionAnimTarget.name = "PosAnimTarget";
		m_localPositionAnimTarget.transform.position = transform.position;
		m_localPositionAnimTarget.transform.parent = m_root.transform;
		transform.parent = m_localPositionAnimTarget.transform;
        
		// Recorded after reparenting, so the original position is the animation target's offset
		// from Root, normally zero. RestoreLocalPositionScaleRotation returns to it.
		m_originalPosition = m_localPositionAnimTarget.transform.localPosition;
		m_restingScale = transform.localScale;
		m_originalScale = m_restingScale;
		m_originalRotation = transform.localRotation;
        m_originalSortingLayerID = Renderer.sortingLayerID;
        // Uses the renderer's bounds top minus Root's y in world space, so for a sprite whose top
        // is 1.5 units above its pivot the offset is 1.5.
        m_originalHeightOffsetToTop = Renderer.bounds.max.y - m_root.transform.position.y;

	// Static table of event prefab names and their home-area replacements, rebuilt on every Awake.
	// LoadFromSave_Entity reads it, so an instance must have awoken before loading relies on it.
	halloweenEventItemsToNormalItems = new Dictionary<string, string>();
        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_Seed", "HauntedHouse_Seed");
        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_1", "HauntedHouse_1");
        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_2", "HauntedHouse_2");
        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_3", "HauntedHouse_3");
        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_4", "HauntedHouse_4");
        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_5", "HauntedHouse_5");
        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_6", "HauntedHouse_6");
        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_7", "HauntedHouse_7");
        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_8", "HauntedHouse_8");
        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_9", "HauntedHouse_9");
        halloweenEventItemsToNormalItems.Add("Event_HauntedHouse_10", "HauntedHouse_10");
        halloweenEventItemsToNormalItems.Add("Event_GreatPumpkin", "GreatPumpkin");
        halloweenEventItemsToNormalItems.Add("Event_PileOfPumpkins", "Magic_Coin_3_Root");
        halloweenEventItemsToNormalItems.Add("Event_Pumpkin_1", "Magic_Coin_3_Root");
        halloweenEventItemsToNormalItems.Add("Event_Pumpkin_2", "Magic_Coin_3_Root");
        halloweenEventItemsToNormalItems.Add("Event_Pumpkin_3", "Magic_Coin_3_Root");
        halloweenEventItemsToNormalItems.Add("Event_Halloween_Chest_1", "Magic_Coin_3_Root");
        halloweenEventItemsToNormalItems.Add("Event_Halloween_Chest_2", "Magic_Coin_3_Root");
        halloweenEventItemsToNormalItems.Add("Event_Halloween_Vault_1", "Magic_Coin_3_Root");
        halloweenEventItemsToNormalItems.Add("Event_Halloween_Vault_2", "Magic_Coin_3_Root");
        halloweenEventItemsToNormalItems.Add("Event_Halloween_Vault_3", "Magic_Coin_3_Root");
    }

	/// <summary>
	/// Marks the object as a UI icon. Called before Start, it makes MainInitialization stop after
	/// naming, so icons are not registered, placed or timed.
	/// </summary>
	public void InitAsIcon()
	{
		MatchState = MatchStateID.Icon;
		IsIcon = true;
	}

	/// <summary>
	/// Keyhole objects still initialize, but skip the tap visualizer, creation points, locks,
	/// arrows and goal updates.
	/// </summary>
	public void InitAsKeyhole()
	{
		MatchState = MatchStateID.Keyhole;
	}

	/// <summary>
	/// Draw-only objects are treated like icons for initialization, timers and saving.
	/// </summary>
	public void InitAsDrawOnly()
	{
		MatchState = MatchStateID.DrawOnly;
		IsIcon = true;
	}

	/// <summary>
	/// Loaded objects keep their saved GUID and push the counter past it. For example, loading GUID
	/// 50 while the counter is 10 sets the counter to 51. New objects take the next counter value.
	/// </summary>
	private void SetGuid()
	{
		if ( LoadedFromSave )
		{
			if ( m_guid > s_highestGuidFound )
			{
				s_highestGuidFound = m_guid;
				if ( s_highestGuidFound > s_guidCounter)
				{
					s_guidCounter = s_highestGuidFound + 1;
				}
			}
		}
		else
		{
			ResetToNewGuid();
		}
	}

    /// <summary>
    /// Takes the current counter value and then increments it. The string form is cached because it
    /// appears in names and messages.
    /// </summary>
    private void ResetToNewGuid()
    {
        m_guid = s_guidCounter;
        s_guidCounter++;
        m_guidString = m_guid.ToString();
    }

    /// <summary>
    /// Keeps drawing new GUIDs until one is free, reporting each collision, so a duplicate loaded
    /// GUID is replaced rather than overwriting another object's map entry.
    /// </summary>
    private void AddToGuidMap()
    {
        while ( GuidMap.ContainsKey( GUID ) )
        {
            GuiManager.ErrorMessage( "Trying to add dupe GUID to GUID map: " + this + " " + m_guidString + "\n---> Resetting Guid." );
            ResetToNewGuid();
            GuiManager.ErrorMessage( "New GUID: " + m_guidString );
        }
        GuidMap.Add( GUID, this );
    }

    protected virtual void Start()
	{
		MainInitialization();
	}

	protected bool m_initialized;
	/// <summary>
	/// Can be called from Start, from InitFromSaveData or directly by Create_SaveData. The
	/// m_initialized flag makes every call after the first a no-op.
	/// </summary>
	public virtual void MainInitialization()
	{
		if ( m_initialized ) return;
		m_initialized = true;
		// SetGuid runs before naming because the GUID string is part of Root's name.
		SetGuid();

        if ( MatchState == MatchStateID.Death )
        {
            GuiManager.ErrorMessage( "Object is running Start() but is dead: " + name );
            return;
        }

        // Objects placed without going through Create have no definition yet. It is looked up by
        // object name, then by name + "_Root", and objects with neither are removed.
        if ( Definition == null )
		{
			if ( MatchObjectDefinition.Definitions.ContainsKey( name ) )
			{
				Definition = MatchObjectDefinition.Definitions[name];
			}
            else if ( MatchObjectDefinition.Definitions.ContainsKey( name + "_Root" ) )
            {
                Definition = MatchObjectDefinition.Definitions[name + "_Root"];
            }
            else
			{
				GuiManager.ErrorMessage( "** NOT attaching definition to: " + name );
				UnityEngine.Object.Destroy( Root );
				return;
			}
		}


		if ( IsIcon )
		{
			Root.name = "ICON: " + Definition.EnglishName + " [" + m_guidString + "]";
		}
		else
		{
			Root.name = Definition.EnglishName + " [" + m_guidString + "]";
		}


		// Icons and draw-only objects stop here, after naming and before any registration, so
		// nothing below needs to be undone for them.
		if ( MatchState == MatchStateID.Icon || MatchState == MatchStateID.DrawOnly )
		{
			return;
		}

        InitLocalDataFromDefinition_Universal();

		// Without a current level only the universal data above is set up. This keeps
		// level-selector previews out of the board and the shared lists.
		if ( Game.Instance.CurrentLevel == null )
		{
			// This can happen by checking the level selector screen. We just want the MonsterHome data in this case,
			// not full init.
			return;
		}

        // Cell-placed objects that don't already have a cell and aren't being carried get one
        // here. Carried objects receive a cell when BeDroppedFromCarry runs.
        if ( RequiresCellPlacement && m_metaCell == null && MatchState != MatchStateID.BeingCarried )
		{
            MetaCell newCell = null;
            bool endProcessingBecauseBoardTooFull = false;

            if ( !Game.Instance.CurrentLevel.LoadComplete )
            {
                // This is an object created on a fresh load, so place it and occupy it.
                newCell = Singleton<Board>.Instance.GetMetaCell_CenteredOn( X, Y, this, true );
            }
            else
            {
                // This is a late-game object [from egg or fish] being created. Because the level is fully loaded,
                // It's probably been unoccupied, so it's target cell will be null. We just want to occupy the cell
                // we're already located in. If the player moves it, that will adjust things appropriately.
                endProcessingBecauseBoardTooFull = true;
            }

            if ( !endProcessingBecauseBoardTooFull )
            {
                // No block fits, so the object is packed into a loot orb and this instance is
                // destroyed immediately.
                if ( newCell == null )
                {
                    GuiManager.ErrorMessage( "Could not get meta cell for: " + this + ". Board is too full. Putting it into a loot orb intead." );
                    LootOrb.CreateFromInstance( this );
                    DestroyDrawnObject_Immediate( DeathReasonID.Error );
                    return;
                }
                SetRootPosition( newCell.X, newCell.Y );

                // A block already taken means the object cannot sit there, so it is packed into a
                // loot orb as above.
                if ( !newCell.Occupied )
                {
                    OccupyMetaCell( newCell );
                }
                else
                {
                    GuiManager.ErrorMessage( Root.name + " is trying to occupy a cell that's already occupied, at " + newCell + ", in DrawnObject.Start(). This may happen if this is an object loaded from save that was saved during an overlaping match that didn't finish, and so it saved in the overlapping  occupant spot. This is okay, but other cases are not expected.");
                    LootOrb.CreateFromInstance( this );
                    DestroyDrawnObject_Immediate( DeathReasonID.Error );
                    return;
                }
            }
		}
		else if ( !RequiresCellPlacement && !MakeImmuneToDeathOnCreation )
		{
			if ( !LoadedFromSave )
			{
				TryAddDeathComponents();
			}
			else if ( WasDeadWhenSaved )
			{
				this.TryAddDeathComponents();
			}
		}

        // Special functionality some objects have to track things about the map.
        AddToCategoryLists();

        // Cache local data that can only happen after core scene load.
        InitLocalDataFromDefinition_InLevelOnly();

		// Applies the shrink for the current tap and harvest charges, which matters for loaded
		// objects with partially used charges.
		RefreshShrinkScaleFromTapOrHarvest();
		Init_TrySatisfyGoals();

        // Only draggable off-grid objects get momentum, since cell-placed ones snap to their
        // cells.
        if ( Definition.Draggable && !Definition.RequiresCellPlacement )
        {
            m_dragMomentum = gameObject.AddComponent<Component_DragMomentum>();
        }

		// The creation hook is a reflected method invoked with a null target and this object as
		// its only argument, so it must be static.
		if ( Definition.Event_CreatedFunction != null )
		{
			Definition.Event_CreatedFunction.Invoke( null, new object[] { this } );
		}

        // Visual and reward extras run for every initialized state except keyhole and draw-only.
        if ( MatchState != MatchStateID.Keyhole && MatchState != MatchStateID.DrawOnly )
		{
            TryInitTapVisualizer();
            TryGiveCreationPoints();
            TryCreateChainBonusEssence();
            TryAddLock();
			TryAddTapArrow(false);
			TryAddWinObjectParticles();
            TryShowCreationDialog();
        }
	}

    /// <summary>
    /// Reports creation to goals, discovery menus and analytics. Only new objects or summoned
    /// monsters are reported, and discovery is skipped for objects created while a fresh map loads.
    /// </summary>
    private void Init_TrySatisfyGoals()
    {
        if ( State == MatchStateID.Keyhole )
            return;
            
		if ( !LoadedFromSave || ( IsAMonster && AsMonster.Summoned ) )
		{
            if ( !CreatedDuringFreshMapLoad )
            {
                // Used for new event items, and for HUD message when that happens that's sorted by group order.
                var oldState = Definition.m_discoveryState;
				GoalManager.ObjectCreated( this ); 
                Menu_ItemsDiscovered.TryItemDiscovered(this);
                Menu_DragonBook.TryUpdateDragonBookPIP(this);

                // Analytic events
                var newState = Definition.m_discoveryState;
                // A first discovery means moving from Undiscovered to JustDiscoveredAndUnlockable
                // within this call. Fog definitions are excluded.
                if ( !Definition.IsFog
                    && oldState == DiscoveryItemStateID.Undiscovered
                    && Definition.m_discoveryState == DiscoveryItemStateID.JustDiscoveredAndUnlockable )
                {
                    // Discovered a first-time item.
                    BrataRen.MergeDragons.GGAnalyticsHelper.SendDiscoverEvent
                    (
                        Game.Instance.CurrentLevel.ID,
                        Definition,
                        (long)GUID
                    );
                }
            }

            GoalManager.HaveObjects( this );

            if ( Game.InAHomeArea && Definition.TrackCreationInHomeLevels )
            {
                // AddToCategoryLists has already run, so this count includes this object.
                int prevCount = GetObjectCountOfType( Definition );
                Track.ObjectCreated( Game.Instance.CurrentLevel.Data.LevelID, this, prevCount );
			}
		}

        // Creating the level's completion prefab triggers a completion check over every live
        // object of that definition.
        if ( Definition.PrefabName == CurrentLevel.Data.LevelCompletion_PrefabName )
        {
            // This object is what the player needs to create to complete this level.
            GoalManager.CheckForLevelCompletion( DrawnObjectLists[Definition] );
        }
    }

    /// <summary>
    /// Finds the first TapsLeft_Visualizer among the children, only when the definition has a tap
    /// behavior and no visualizer is set, and refreshes its display.
    /// </summary>
    private void TryInitTapVisualizer()
	{
		if ( m_tapVisualizer == null )
		{
			if ( Definition.TapBehavior != null )
			{
				// We do this function second because the object might have a local tap behavior
                if ( transform.childCount > 0 )
                {
                    m_tapVisualizer = GetComponentInChildren<TapsLeft_Visualizer>();
                    if ( m_tapVisualizer != null )
                    {
                        m_tapVisualizer.TapAmountChanged();
                    }
                }
            }
        }
    }

	/// <summary>
	/// Attaches win particles to Root and plays the win sound when this is the level's completion
	/// prefab, unless the object's category says it already has particles.
	/// </summary>
	private void TryAddWinObjectParticles()
	{
		if ( Game.Instance.CurrentLevel.Data.LevelCompletion_PrefabName != Definition.PrefabName )
			return;

        if ( HasCategory( CategoryID.AlreadyHasWinParticles ) )
            return;

        GameObject winParticles = Globals.CreateFromPrefabAt( "ParticleRoot_WinObject", DrawnObjectPosition );
        winParticles.transform.parent = Root.transform;

		// This is the win object for this level, so play win object sound.
		Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_MakeWinMatch, 1.0f );
	}

	/// <summary>
	/// Locked while the object is in the starter-bundle category and the starter pack hasn't been
	/// bought.
	/// </summary>
	public bool IsLockedStarterBundleObject()
	{
		if ( !HasCategory( CategoryID.StarterBundle_1 ) ) return false;
		if ( ShopSaveManager.DidPurchaseStarterPack ) return false;

		return true;
	}

	/// <summary>
	/// Only prefabs named with the "TimedBundleChest_" prefix count. The purchase check uses the
	/// lower-cased prefab name.
	/// </summary>
	public bool IsLockedTimedBundleChest()
	{
		if ( !Definition.PrefabName.StartsWith( "TimedBundleChest_" ) ) return false; // Not a timed chest
		if ( ShopSaveManager.HasPurchasedTimedBundleChest( Definition.PrefabName.ToLower() ) ) return false;
		return true;
	}

    /// <summary>
    /// Adds a lock for unpaid timed chests, unpaid starter-bundle objects, or unpaid gem-cost taps
    /// in home areas. An existing lock is left as is.
    /// </summary>
    private void TryAddLock()
    {
		if ( IsLockedTimedBundleChest() || IsLockedStarterBundleObject() || ( Definition.TapBehavior != null && Definition.TapBehavior.HasOnTapGemCost && !m_onTapCostPaid && CurrentLevel.Data.IsAHomeArea ) )
        {
            if ( m_lock != null )
            {
                // Lock already exists on this object, do not add another one! This shows up as an error
                return;
            }

            m_lock = Globals.CreateFromPrefabAt( "Lock", DrawnCenter );
            if ( m_lock == null )
            {
                GuiManager.ErrorMessage( "Tried to create lock on object: " + this + " but it failed." );
                return;
            }
			if ( MatchState == MatchStateID.BeingCarried )
			{
				// Need to correct for local scale difference so that the check mark ends up the same size
				float correctionRatio = transform.localScale.x / m_restingScale.x;
				m_lock.transform.localScale = new Vector3( m_lock.transform.localScale.x * correctionRatio, m_lock.transform.localScale.y * correctionRatio, m_lock.transform.localScale.z );
			}

            // The lock is parented to the sprite transform, so it moves and scales with the drawn
            // object. Its local x is then kept and y re-centered on the sprite.
            m_lock.transform.parent = transform;
            m_lock.transform.localPosition = new Vector3( 0, m_lock.transform.localPosition.y, -2.0f ); // Bring
            // forward z.
        }
    }

    /// <summary>
    /// Removes the lock, optionally with the unlock sound and particles at the lock's position.
    /// </summary>
    public void TryRemoveLock(bool playUnlockVFXandAudio)
    {
        if ( m_lock == null )
        {
            return;
        }

        if ( playUnlockVFXandAudio )
        {
            Singleton<AudioManager>.Instance.PlayAt( Singleton<AudioManager>.Instance.SFX_Unlock, DrawnObjectPosition );
            Globals.CreateFromPrefabAt( "ParticleRoot_ChestUnlock", m_lock.transform.position );
        }

		// Unparenting first takes the lock out of the hierarchy at once, because Destroy only
		// takes effect at the end of the frame.
		m_lock.transform.parent = null;
        Destroy(m_lock);
        m_lock = null;
    }

	public void ForceAddTapArrow()
	{
		TryAddTapArrow(true);
	}

	/// <summary>
	/// Adds the bouncing tap hint above the object. Unless forced, it appears only for definitions
	/// that show it before the first tap and have never been tapped.
	/// </summary>
	private void TryAddTapArrow(bool showEvenIfItemTypeHadArrowBefore=false)
	{
		// No tap arrows in score-puzzle event areas.
		if ( Game.InAnEventArea_Type2_ScorePuzzle )
			return;

        if ( Definition.TapBehavior == null || !HasTapsAvailable )
        {
            return;
        }
		if ( Dead || State == MatchStateID.BeingCarried )
		{
			// Don't show the tap arrow when this item is being carried or if it's dead.
			// It gets added on object creation, because Start() gets called before the object is considered Dead,
			// so when the dead object starts up, it adds this graphic. This should really be prevented from happening.
			return;
		}
		if ( m_tapArrow )
		{
			// Already has one
			return;
		}

		if ( !showEvenIfItemTypeHadArrowBefore )
		{
			if ( !Definition.ShowTapArrowBeforeFirstTap || Definition.EverTapped )
				return;
		}

        m_tapArrow = Globals.CreateFromPrefabAt( "TapArrow_Root", DrawnCenter );
        if ( m_tapArrow == null )
        {
            GuiManager.ErrorMessage( "Tried to create tap arrow on object: " + this + " but it failed." );
            return;
        }

        // The arrow has no parent yet, so this local position is its world position: world x 0 at
        // the top of Root's total bounds. Reparenting keeps that world position, and the next
        // lines re-center x and pull z forward.
        Bounds topMostBox = Globals.GetTotalBounds( Root );
        m_tapArrow.transform.localPosition = new Vector3( 0, topMostBox.max.y, 0 );

        m_tapArrow.transform.parent = Root.transform;
        m_tapArrow.transform.localPosition = new Vector3( 0, m_tapArrow.transform.localPosition.y, -2.0f );
		// Bring forward z
	}

	public void TryRemoveTapArrow()
	{
		if ( m_tapArrow )
		{
			m_tapArrow.transform.parent = null;
			Destroy( m_tapArrow );
            m_tapArrow = null;
		}
	}

	/// <summary>
	/// Places a double-tap hint the same way as TryAddTapArrow and stores it in m_tapArrow. It
	/// returns false when the object is dead or carried, or when the prefab failed to load.
	/// </summary>
	public bool TryAddDoubleTapArrow()
	{
		if ( Dead || State == MatchStateID.BeingCarried )
		{
			// Don't show the tap arrow when this item is being carried or if it's dead.
			// It gets added on object creation, because Start() gets called before the object is considered Dead,
			// so when the dead object starts up, it adds this graphic. This should really be prevented from happening.
			return false;
		}

        m_tapArrow = Globals.CreateFromPrefabAt( "DoubleTapArrow_Root", DrawnCenter );
        if ( m_tapArrow == null )
        {
            GuiManager.ErrorMessage( "Tried to create tap arrow on object: " + this + " but it failed." );
            return false;
        }

		if ( MatchState == MatchStateID.BeingCarried )
		{
			// Need to correct for local scale difference so that the check mark ends up the same size
			float correctionRatio = transform.localScale.x / m_restingScale.x;
			m_tapArrow.transform.localScale = new Vector3( m_tapArrow.transform.localScale.x * correctionRatio, m_tapArrow.transform.localScale.y * correctionRatio, m_tapArrow.transform.localScale.z );
		}

		Bounds topMostBox = Globals.GetTotalBounds( Root );
        m_tapArrow.transform.localPosition = new Vector3( 0, topMostBox.max.y, 0 );

        m_tapArrow.transform.parent = Root.transform;
        m_tapArrow.transform.localPosition = new Vector3( 0, m_tapArrow.transform.localPosition.y, -2.0f );
        // Bring forward z.
        return true;
    }

    /// <summary>
    /// Awards points to objects created by a merge. For example, CreationScore 100 at chain depth 3
    /// gives a multiplier of 2, so 100 + 100 × 1.6 = 260 points. Depth 1 adds nothing.
    /// </summary>
    private void TryGiveCreationPoints()
    {
        if ( !CreatedByMatch || Definition.CreationScore <= 0 )
        {
            return;
        }

        int pointsForCreation = Definition.CreationScore;

        float chainBonusMultiplier = ChainReactionDepth - 1;
        pointsForCreation += (int) ( Definition.CreationScore * ( chainBonusMultiplier * 0.8f ) );
        FloatingText.CreateObjectMatchedPointsText( pointsForCreation, Singleton<FloatingTextManager>.Instance.PointsAmountPrefabs[0], this );
        Game.Instance.CurrentLevel.UpdatePointsCount( pointsForCreation );
        // Bonus-drop chance grows with chain depth: 0.30 at depth 1, 0.55 at depth 2, 0.80 at
        // depth 3, and certain from depth 4.
        float chanceOfBonusDrop = 0.05f + (0.25f*ChainReactionDepth);
        if (Globals.Chance(chanceOfBonusDrop))
        {
            // Bonus coins!
            DropBonusPoints();
        }
    }

    /// <summary>
    /// Rewards a chained merge with life-essence orbs, but only while dead cells remain, only for
    /// the master output and only at chain depth 2 or more. Depths 2–3 use the first essence prefab
    /// and deeper chains the second.
    /// </summary>
    private void TryCreateChainBonusEssence()
    {
        if ( Game.InAnEventArea_Type2_ScorePuzzle )
            return;

        Board board = Singleton<Board>.Instance;
        if ( board.DeadCells.Count == 0 )
            return;

        if ( !CreatedByMatch || ChainReactionDepth <= 1 || !WasTheMasterMatchOutput )            // Only spawn if this object is front/center of a chain
            return;

        GameObject generatedEssenceLootOrb = null; // IF we use Loot Orb, it will be same for all RHDs here
        int numberOfRecipeHarvestDragonsToSpawn = 0;

        // Orb counts by depth are random ranges for depths 2, 3 and above 4, and exactly one orb
        // at depth 4.
        if ( ChainReactionDepth == 2 || ChainReactionDepth == 3 )
            generatedEssenceLootOrb = PrefabDB.GetPrefab( PrefabDB.kPrefabNames_LifeParticles[0] );
        else
            generatedEssenceLootOrb = PrefabDB.GetPrefab( PrefabDB.kPrefabNames_LifeParticles[1] );

        if ( ChainReactionDepth == 2 )
            numberOfRecipeHarvestDragonsToSpawn = Globals.RandomInt( 2, 5 );

        if ( ChainReactionDepth == 3 )
            numberOfRecipeHarvestDragonsToSpawn = Globals.RandomInt( 6, 9 );

        if ( ChainReactionDepth == 4 )
            numberOfRecipeHarvestDragonsToSpawn = 1;

        if ( ChainReactionDepth > 4 )
            numberOfRecipeHarvestDragonsToSpawn = Globals.RandomInt( 2, 3 );

        // RHD handling here

        DrawnObject recipeHarvestItem = null;
        LootOrb lootOrb = null;
        // The first iteration creates one labeled, death-immune loot orb. Later iterations add
        // more essence to that same orb, so one orb swoops to a free cell however many are rolled.
        for ( int i = 0; i < numberOfRecipeHarvestDragonsToSpawn; i++ )
        {
            if ( lootOrb == null )
            {

                recipeHarvestItem = LootOrb.Create( generatedEssenceLootOrb );
                recipeHarvestItem.SetRootPosition( Root.transform.position );
                recipeHarvestItem.SetLabel( I2.Loc.ScriptLocalization.Script.ComboBonus );
                recipeHarvestItem.MakeImmuneToDeathOnCreation = true;

                lootOrb = recipeHarvestItem.GetComponent<LootOrb>();
                if ( lootOrb == null )
                {
                    GuiManager.ErrorMessage( "Null Loot Orb Component in TryCreateChainBonusEssence()" );
                    return;
                }
            }
            else
            {
                lootOrb.AddTreasure( generatedEssenceLootOrb );
            }
        }

        Globals.SwoopDropToFreeMetaCell( recipeHarvestItem );
    }

    /// <summary>
    /// Shows the definition's creation dialog after the 2.5-second delay, when a dialog ID is set.
    /// </summary>
    private void TryShowCreationDialog()
    {
        if ( Definition.OnCreatedDialogID != string.Empty )
        {
            StartCoroutine( Coroutine_ShowCreationDialog() );
        }
    }

    private IEnumerator Coroutine_ShowCreationDialog()
    {
        yield return new WaitForSeconds( k_secondsTimeoutAfterTapToActivateBeforeDoubleTapSendsDragon );
        TomeTip.ShowDialog( Definition.OnCreatedDialogID );
    }

    /// <summary>
    /// Drops a prefab rolled from the chain-bonus loot table. The drop needs enough total stars, no
    /// event area, a loot table, and the setting for the current home or away level type.
    /// </summary>
    private void DropBonusPoints()
    {
        if ( LevelDataManager.TotalStarsEarned < Globals.DropBonusPoints_MinStars )
            return;

		// Don't get bonus items in events.
		if ( Game.InAnEventArea )
			return;

        if ( Definition.ChainBonusLootTable == null )
            return;

        if ( CurrentLevel.Data.IsAHomeArea && !Globals.DropBonusPoints_InHomeLevels )
            return;

        if ( !CurrentLevel.Data.IsAHomeArea && !Globals.DropBonusPoints_InAwayLevels )
            return;

        GameObject bonusChest = Definition.ChainBonusLootTable.DropPrefab();
        CreateAtPointAndSwoopToFreeCell( bonusChest, ( Vector2 ) DrawnObjectPosition );
	}

    /// <summary>
    /// Tries to continue a merge chain, once per object, on its first Idle frame. Each failure
    /// reports to ChainMatchInfo and resets the depth to 0, so later points and bonuses treat the
    /// object as unchained.
    /// </summary>
    private void TryChainReactionMatch()
	{
		if ( m_checkedForChainReactions )
			return;
		
        m_checkedForChainReactions = true;
        // Objects not created by a merge have no originator and never chain.
        if ( MatchChainOriginatorGuid == k_NO_GUID )
            return;

		if ( !Definition.Matchable )
		{
			ChainMatchInfo.PingFromNonMatchableMatchOutput( this );
			ChainReactionDepth = 0;
			return;
		}

        if ( MatchState != MatchStateID.Idle )
        {
            ChainMatchInfo.ObjectFailedToChain(this);
            ChainReactionDepth = 0;
            return;
        }

        // Only master outputs and leftover inputs can continue a chain. Chance drops and bonus
        // outputs cannot.
        if ( !MasterCreatedByMatch && !IsLeftoverFromMatch )
        {
            ChainMatchInfo.ObjectFailedToChain(this);
            ChainReactionDepth = 0;
            return;
        }
        
        bool anySuccessfulMerges = TryFindAndTriggerAnyMerges();
        if ( !anySuccessfulMerges )
        {
            ChainMatchInfo.ObjectFailedToChain(this);
            ChainReactionDepth = 0;
            return;
        }
    }

    /// <summary>
    /// Sets up per-instance data from the definition. The spawner is always attached, and the
    /// rolled values after it are only set for new objects because InitFromSaveData already
    /// restored them.
    /// </summary>
    private void InitLocalDataFromDefinition_Universal()
    {
        // Compiled caches of Level Data
        if ( Definition.SpawnsObjects )
        {
            m_spawnComponent = gameObject.AddComponent<Component_Spawner>();
            m_spawnComponent.Init( this );
        }

        if ( LoadedFromSave )
        {
            // Don't do any of the initialization below because it was just loaded from save.
            return;
        }

        // Special charge recharge handling
        if ( m_spawnComponent != null && !m_spawnComponent.m_spawnDef.HasInfiniteSpawns )
        {
            m_spawnChargesLeft = m_spawnComponent.m_spawnDef.SpawnCycleCharges;
        }

        // Tapping
        m_tapsLeft = Definition.NumTaps.Random();
		m_startingTaps = m_tapsLeft;

        if ( Definition.TapBehavior != null && Definition.TapBehavior.RechargesTaps )
        {
            m_tapRechargeTimer = new Timer( Definition.TapBehavior.RechargeTapEveryNSeconds );
        }

        // Harvesting
        if ( Definition.HarvestIsExhaustible )
        {
            m_harvestChargesLeft = Definition.HarvestCharges;
			m_startingHarvestCharges = m_harvestChargesLeft;
        }

        // Timeout
        if ( Definition.DiesAfterTimeout )
        {
            // The lifetime is taken from the definition's range. It counts down only while
            // CanLoseLifetimeRightNow allows.
            m_deathTimer = new Timer( Definition.LifetimeRange );
        }

        HP = Definition.StartingHP;
    }

    /// <summary>
    /// Sets up data that needs a loaded level: home component, projectile launcher and auto-tap
    /// timer. It runs for new and loaded objects alike.
    /// </summary>
    private void InitLocalDataFromDefinition_InLevelOnly()
    {
        if ( HasCategory( CategoryID.MonsterHouse ) )
        {
            m_homeComponent = GetComponent<Component_MonsterHome>();
        }

        if ( Definition.Shoots )
        {
            // Inactive children are included in the search, and the first launcher found is used.
            var allLauncherComponents = GetComponentsInChildren<Component_ProjectileLauncher>( true );
            if ( allLauncherComponents == null || allLauncherComponents.Length == 0 )
            {
                // We want the component to be off hierarchy so that the hold action doesn't automatically track the rotating object.
                // We wouldn't normally need that, but we don't have rotation sync'd to an update loop, so we need
                // direct control of the rotation.
                GuiManager.ErrorMessage( "Prefab for " + Root.name + " has projectile data, but has no Component_ProjectileLauncher on it. That should be attached to a separate game object at the location of projectile origin under the DrawnObject." );
            }
            else
            {
                m_projectileLauncher = allLauncherComponents[ 0 ];
                m_projectileLauncher.Init( this );
            }
        }

        if ( Definition.TapBehavior != null && Definition.TapBehavior.Has_AutoTap )
        {
            m_autoTapTimer = new Timer( Definition.TapBehavior.AutoTap_Seconds );
        }

        if ( m_tapVisualizer != null )
        {
            m_tapVisualizer.TapAmountChanged();
        }
    }

    /// <summary>
    /// Registers the object in every shared list its definition calls for. Loaded objects are
    /// already in GuidMap from InitFromSaveData, so only new ones are added here.
    /// </summary>
    private void AddToCategoryLists()
	{
		// Add this guy anywhere he needs to be on the lists this level keeps.
		if ( !LoadedFromSave )
			AddToGuidMap();

		if ( Definition.HarvestLoot != null )
		{
            Harvestables.Add( this );
			if ( DEBUG.PrintHarvestableCount )
			{
				Globals.LogUnityMessage( "+Harvestable [" + m_guid + "] (" + name + "). >> Total: " + Harvestables.Count );
			}
		}
		if ( Definition.Stealable )
		{
			Stealables.Add( this );
		}
		if ( Definition.EnemyBreakable )
		{
			EnemyBreakables.Add( this );
		}
		// Dead breakables are kept out until TryRemoveDeathComponents revives them.
		if ( Definition.DragonBreakable && !Dead )
		{
			LivingDragonBreakables.Add( this );
		}
        if ( Constructible != null )
        {
            Buildables.Add( this );
        }
		if ( !Definition.RequiresCellPlacement )
		{
			OffGridObjects.Add( this );
		}

        // Go through category lists to add
        if ( !DrawnObjectLists.ContainsKey( Definition ) )
        {
            DrawnObjectLists.Add( Definition, new List<DrawnObject>() );
        }

		if ( Definition.Categories != null )
		{
			foreach ( CategoryID category in Definition.Categories )
			{
				if ( !CategoryObjects.ContainsKey( category ) )
				{
					CategoryObjects.Add( category, new List<DrawnObject>() );
				}
				CategoryObjects[category].Add( this );
			}
		}

        // Default category list for this definition type
        List<DrawnObject> categoryList = DrawnObjectLists[Definition];
        categoryList.Add( this );
	}

    /// <summary>
    /// Returns 0 for definitions with no list yet or a null list; otherwise the live count of that
    /// definition.
    /// </summary>
    public int GetObjectCountOfType(MatchObjectDefinition definition)
    {
        if (!DrawnObjectLists.ContainsKey(definition))
            return 0;
        
        if ( DrawnObjectLists[definition] == null )
            return 0;
        
        return DrawnObjectLists[definition].Count;
    }

    /// <summary>
    /// Empties every static registry and the drop-target highlight references between scenes. The
    /// GUID counter is left alone, so GUIDs keep increasing across scenes.
    /// </summary>
    public static void SceneChangeCleanup()
	{
		Harvestables.Clear();
		OffGridObjects.Clear();
        Buildables.Clear();
		EnemyBreakables.Clear();
		LivingDragonBreakables.Clear();
		Stealables.Clear();
		CategoryObjects.Clear();
        DrawnObjectLists.Clear();
        GuidMap.Clear();
		s_dropTargetHighlight = null;
		s_dropTargetMostRecentTarget = null;
	}

	/// <summary>
	/// Reverses AddToCategoryLists. Each list is checked before removal, and missing entries are
	/// reported only when the object wasn't destroyed immediately, since those may never have
	/// registered.
	/// </summary>
	private void RemoveFromCategoryLists()
	{
        if ( Definition == null )
        {
            // This object was destroyed really quickly, so its DrawnObject component may not have gotten to Awake,
            // where the Definition property is set.
            return;
        }

		if ( GuidMap.ContainsKey( GUID ) )
		{
			GuidMap.Remove( GUID );
		}
		else if ( !m_destroyedImmediately )
		{
			GuiManager.ErrorMessage( "Object wasn't found in the GUID Map in RemoveFromCategoryLists().\nThis is okay for objects with m_destroyedImmediately set, but it wasn't set for this object: " + name );
		}

		if ( Definition.HarvestLoot != null )
		{
			if ( Harvestables.Contains( this ) )
			{
                Harvestables.Remove( this );
				if ( DEBUG.PrintHarvestableCount )
				{
					Globals.LogUnityMessage( "---Harvestable [" + m_guid + "] (" + name + "). >> Total: " + Harvestables.Count );
				}
			}
			else if ( !m_destroyedImmediately )
			{
				GuiManager.ErrorMessage( "Object wasn't found in a harvestable list in RemoveFromCategoryLists().\nThis is okay for objects with m_destroyedImmediately set, but it wasn't set for this object: " + name );
			}
		}

        if ( Constructible != null )
        {
            if ( Buildables.Contains( this ) )
            {
                Buildables.Remove( this );
            }
            else if ( !m_destroyedImmediately )
			{
				GuiManager.ErrorMessage( "Object wasn't found in a buildables list in RemoveFromCategoryLists().\nThis is okay for objects with m_destroyedImmediately set, but it wasn't set for this object: " + name );
			}
        }

		if ( Definition.EnemyBreakable )
		{
			if ( EnemyBreakables.Contains( this ) )
			{
                EnemyBreakables.Remove( this );
			}
			else if ( !m_destroyedImmediately )
			{
				GuiManager.ErrorMessage( "Object wasn't found in a breakables list in RemoveFromCategoryLists().\nThis is okay for objects with m_destroyedImmediately set, but it wasn't set for: " + name );
			}
		}

		if ( Definition.DragonBreakable )
		{
			if ( LivingDragonBreakables.Contains( this ) )
			{
                LivingDragonBreakables.Remove( this );
			}
			else if ( !Dead && !m_destroyedImmediately )
			{
				GuiManager.ErrorMessage( "Object wasn't found in a breakables list in RemoveFromCategoryLists().\nThis is okay for objects with m_destroyedImmediately set, but it wasn't set for this object: " + name );
			}
		}

		if ( Definition.Stealable )
		{
			if ( Stealables.Contains( this ) )
			{
                Stealables.Remove( this );
			}
			else if ( !m_destroyedImmediately )
			{
				GuiManager.ErrorMessage( "Object wasn't found in a stealables list in RemoveFromCategoryLists().\nThis is okay for objects with m_destroyedImmediately set, but it wasn't set for this object: " + name );
			}
		}

		if ( !Definition.RequiresCellPlacement )
		{
			OffGridObjects.Remove( this );
		}
		else if ( !Definition.RequiresCellPlacement && !m_destroyedImmediately )
		{
			GuiManager.ErrorMessage( "Object wasn't found in a off grid objects list in RemoveFromCategoryLists().\nThis is okay for objects with m_destroyedImmediately set, but it wasn't set for this object: " + name );
		}

		// Go through defined category lists to remove
		if ( Definition.Categories != null )
		{
			foreach ( CategoryID category in Definition.Categories )
			{
				if ( CategoryObjects.ContainsKey( category ) )
				{
					if ( !CategoryObjects[category].Contains( this ) )
					{
						if ( !m_destroyedImmediately )
						{
							GuiManager.ErrorMessage( this + " is trying to remove itself from list for CategoryID " + category + ", but it's not there." );
						}
						continue;
					}

					CategoryObjects[category].Remove( this );
				}
			}
		}

        // Remove from default category list for this definition type.
        if ( DrawnObjectLists.ContainsKey( Definition ) )
        {
            if ( this == null )
            {
                // I'm pretty sure this is impossible, but there have been some pretty strange bug reports from this that 
                // seemed impossible.
                GuiManager.ErrorMessage( "Trying to remove an object from category lists when the DrawnObject component has been set to null!" );
            }
            List<DrawnObject> categoryList = DrawnObjectLists[Definition];
            categoryList.Remove( this );
        }
        else if ( !m_destroyedImmediately )
		{
			GuiManager.ErrorMessage( "Object wasn't found in a category list, or the category list wasn't found, in RemoveFromCategoryLists().\nThis is okay for objects with m_destroyedImmediately set, but it wasn't set for this object: " + name );
		}
	}

	/// <summary>
	/// Applies dead-land state. A cell-placed object takes its cell block's average death level and
	/// stays alive if the average is 0. An off-grid object copies the death level of the single
	/// cell under its position.
	/// </summary>
	public void TryAddDeathComponents()
	{
        if ( Definition.ImmuneToDeathComponent )
            return;

        if ( Dead ) // Already dead
            return;

		if ( RequiresCellPlacement )
		{
			// Meta-cells are a group of tile, and may have different death levels between the tiles. Make the object
			// receive death based on the average tile level value, which might not be 0 even if no individual tile
			// has any death level.
			if ( m_metaCell == null )
			{
				return;
			}

			int deadLevel = m_metaCell.GetAverageDeathLevel();
			if ( deadLevel == 0 || gameObject.GetComponent<Component_FilledWithDeath>() != null )
			{
				return;
			}

			DeathComponent = gameObject.AddComponent<Component_FilledWithDeath>();
            DeathComponent.InitDeadLevel( deadLevel, Root );
		}
		else
		{
			// Non cell-based objects only check at the center point of the object.
			Cell centralCell = Singleton<Board>.Instance.GetCell( X, Y );
			if ( centralCell == null || centralCell.DeathComponent == null || gameObject.GetComponent<Component_FilledWithDeath>() != null )
			{
				return;
			}

			// Spawned over death
			DeathComponent = gameObject.AddComponent<Component_FilledWithDeath>();
            DeathComponent.InitDeadLevel( centralCell.DeathComponent.DeadLevel.Level, Root );
		}

        // A newly dead breakable leaves the living-breakables list so dragons stop treating it as
        // a live target.
        if ( Definition.DragonBreakable && LivingDragonBreakables.Contains( this ) )
        {
            LivingDragonBreakables.Remove( this );
        }
	}

	/// <summary>
	/// Revives the object only when no cell under its cell block is still dead. Off-grid objects
	/// have no cell block, so a call always revives them.
	/// </summary>
	public void TryRemoveDeathComponents()
	{
		if ( Dead )
		{
			if ( OnAnyDeadCell() )
			{
				return;
			}
			DeathComponent.RemoveAllDeathComponents();
			DeathComponent = null;

            if ( Definition.DragonBreakable )
            {
                LivingDragonBreakables.Add( this );
            }

            // Re-add tap arrow that's hidden by being dead.
			TryAddTapArrow(false);

            // Gem-locked chests report a "get" event when revived from dead land.
            if ( BrataRen.MergeDragons.GGUtils.IsGemLockedChest( this ) )
            {
                BrataRen.MergeDragons.GGAnalyticsHelper.SendChestEvent
                (
                    "get",
                    Game.Instance.CurrentLevel.ID,
                    Definition,
                    (long)GUID
                );
            }
        }
	}

	/// <summary>
	/// Off-grid objects always return false because they have no cell block.
	/// </summary>
	public bool OnAnyDeadCell()
	{
		return m_metaCell != null && m_metaCell.HasAnyDeadCells();
	}

    /// <summary>
    /// Lets a definition react when an adjacent tile is restored, through a static reflected hook
    /// receiving this object.
    /// </summary>
    public void NeighborCellJustRevived( Cell neighborNowLiving )
    {
        if ( Definition.Event_AdjacentTileRestored != null )
        {
            Definition.Event_AdjacentTileRestored.Invoke( null, new object[] { this } );
        }
    }
    #endregion Init

    #region Update
    /// <summary>
    /// Runs the per-frame state machine, then advances timers for every state except icon and
    /// draw-only. Nothing runs without a level or while the simulation is paused.
    /// </summary>
    protected virtual void Update()
	{
        if ( Game.Instance.CurrentLevel == null )
            return;
        
        if ( Game.IsSimulationPaused() )
			return;

        if ( MatchState == MatchStateID.Idle )
        {
            // With slow error checks on, any Idle cell-placed object whose occupied and target
            // cells differ is logged each frame with details.
            if ( DEBUG.CheckErrors_ThisIsASlowOperation && RequiresCellPlacement && m_metaCell != m_targetMetaCell )
            {
                // Since we've already told the user about a problem potentially resulting, just give them some data to diagnose it in
                // the log.
                if ( m_metaCell == null )
                {
                    GuiManager.ErrorMessage( "ZOIKS! " + Definition.PrefabName + "'s MetaCell is NULL" );
                }
                else if ( m_targetMetaCell == null )
                {
                    GuiManager.ErrorMessage( "ZOIKS! " + Definition.PrefabName + "'s Target MetaCell is NULL" );
                }
                else
                {
                    GuiManager.ErrorMessage( "ZOIKS!\n      " + Definition.PrefabName + m_metaCell + "\n      != target cell\n      " + m_targetMetaCell );
                }
            }
            Update_FirstIdle();
        }
        else if ( MatchState == MatchStateID.SwoopingToCell )
        {
            Update_SwoopToCell();
        }
        else if ( MatchState == MatchStateID.SwoopingToOffGridLocation )
        {
            Update_SwoopToOffGridLocation();
        }
        else if ( MatchState == MatchStateID.PostSwoopStillSelected )
        {
            // object stays in same place as it did at end of swoop
        }
        else if ( MatchState == MatchStateID.Matching )
        {
            Update_Matching();
        }
		else if ( MatchState == MatchStateID.FlyingToUI )
		{
			Update_FlyingToUI();
		}
		else if ( MatchState == MatchStateID.Dying )
		{
			UpdateDying();
		}
		else if ( MatchState == MatchStateID.Icon )
		{
			// do any object updating here
		}

        if (MatchState == MatchStateID.Icon || MatchState == MatchStateID.DrawOnly)
        {
            // don't increment timers or harvest cooldowns
        }
        else
        {
            UpdateLifetimeAndTimers();
        }
    }

    /// <summary>
    /// Depth is fixed after all Update movement, then the final position is stored so the next
    /// UpdateZ can tell whether the object moved.
    /// </summary>
    private void LateUpdate()
	{
		if (MatchState == MatchStateID.Icon)
			return;

		UpdateZ(false);
		LastPosition = transform.position;
    }
    #endregion Update

	/// <summary>
	/// Instant deaths finish on the first Dying frame. Others wait for m_deathTimer, which
	/// TrySetToSetToDying set to the shrink duration.
	/// </summary>
	private void UpdateDying()
	{
        if ( Definition.InstaDeathOnDie || m_instakillOverride )
        {
            TriggerDeathLootTableAndKillMe();
        }
        else
        {
            m_deathTimer.Update( Time.deltaTime );
            if ( m_deathTimer.Done )
            {
                TriggerDeathLootTableAndKillMe();
            }
        }
    }

    public void Tween_MoveTo_Root_OnCompleteCallback()
    {
        UpdateZ( true );
    }

    /// <summary>
    /// Recomputes Root's z from its y. Unforced calls skip unmoved objects, and also skip idle,
    /// unselected non-beings even when they moved.
    /// </summary>
    public void UpdateZ( bool forceUpdate )
	{
		if (!forceUpdate && !ForceUpdateZ)
		{
			if (X == LastPosition.x && Y == LastPosition.y)
				return;
				
			if (MatchState == MatchStateID.Idle && !m_selected && !IsABeing)
				return;
		}

		float properZ = GetProperZDepth();
		SetRootPosition(X, Y, properZ);
	}

    /// <summary>
    /// Depth follows height so lower objects draw in front. For example, y = 3 with ZPush -0.1
    /// gives z = 2.9. Carried objects take the carrier hierarchy's top-level y.
    /// </summary>
    public float GetProperZDepth()
    {
		float properZ;
		if ( MatchState == MatchStateID.BeingCarried )
		{
			// BeingCarried objects are children of the monster's Root, so just use that.
			properZ = Root.transform.parent.root.position.y;
		}
		else
		{
			// This allows objects to be on different cells but still interact with each other. Subtracting the
			// zpart of the objects world position results in smaller numbers for objects further downward, which
			// results in those objects being rendered on top, since the smaller numbers are the ones rendered
			// closest to the camera.
			properZ = Root.transform.position.y + Definition.ZPush;
		}
        return properZ;
    }

	/// <summary>
	/// On the first Idle frame, depth is forced once and chained merges are tried.
	/// </summary>
	private void Update_FirstIdle()
	{
		if ( m_didFirstIdleUpdate )
		{
			return;
		}
		m_didFirstIdleUpdate = true;

		UpdateZ(true);
		TryChainReactionMatch();
	}

    /// <summary>
    /// Advances the harvest cooldown, auto-tap, tap recharge and lifetime timers.
    /// </summary>
    private void UpdateLifetimeAndTimers()
	{
		if ( m_harvestTimeoutTimer != null )
		{
			m_harvestTimeoutTimer.Update( Time.deltaTime );
		}
        if ( m_autoTapTimer != null )
        {
            m_autoTapTimer.Update( Time.deltaTime );
            if ( m_autoTapTimer.Done )
            {
				// Auto-taps only while Idle. Otherwise the timer stays Done and fires on the first
				// Idle frame.
				if ( State == MatchStateID.Idle )	// Don't auto tap if an object is attached to this object (in movers hand)
				{
					TriggerTapBehavior();
					// Whether auto-tapping continues depends only on m_tapsLeft after the tap. At
					// 0 the timer is discarded for good.
					if ( m_tapsLeft > 0 )
					{
						// Reset auto tap timer if there are still tapsLeft, don't reset if last tap
						m_autoTapTimer.Reset();
					}
					else
					{
						m_autoTapTimer = null;
					}
				}
				// If an object is attached to this object (in movers hand), don't auto tap
            }
        }

        if ( m_tapRechargeTimer != null )
        {
            m_tapRechargeTimer.Update( Time.deltaTime );
            // The recharge timer restarts on every tick, even when taps are full, because
            // TryReplenishTap itself ignores full objects.
            if ( m_tapRechargeTimer.Done )
            {
                TryReplenishTap();
                m_tapRechargeTimer.Reset();
            }
        }

        if ( Definition.DiesAfterTimeout && CanLoseLifetimeRightNow() )
        {
            m_deathTimer.Update( Time.deltaTime );
            if ( m_deathTimer.Done )
            {
                TrySetToSetToDying( DeathReasonID.LifeTimedOut );
            }
        }
    }

    /// <summary>
    /// Uses the default shrink time of 0.5 seconds.
    /// </summary>
    public bool TrySetToSetToDying( DeathReasonID deathReason, bool instakillOverride )
    {
        return TrySetToSetToDying( deathReason, instakillOverride, k_timeToShrinkAndDie );
    }

	/// <summary>
	/// Moves the object to Dying unless its state forbids it. Instant deaths skip the timer and
	/// animation; otherwise m_deathTimer is reused as the shrink countdown. Returns whether dying
	/// began.
	/// </summary>
	public bool TrySetToSetToDying( DeathReasonID deathReason, bool instakillOverride, float timeToShrinkAndDie )
	{
		if ( !CanDieFromTimeoutRightNow() )
		{
			return false;
		}

		MatchState = MatchStateID.Dying;
		m_deathReason = deathReason;

        // A dying object must not stay the highlighted drop target.
        if ( s_dropTargetMostRecentTarget == this )
        {
            HideDropTargetHighlightAndInfo();
        }

		if ( instakillOverride )
		{
			m_instakillOverride = true;
		}

        if ( Definition.InstaDeathOnDie || instakillOverride)
        {
            return true;
        }

        if ( m_deathTimer == null )
        {
            m_deathTimer = new Timer();
        }
        m_deathTimer.Set( timeToShrinkAndDie );
		ObjectAnim.PlayDieFromTimeout( this );

        return true;
    }

    public bool TrySetToSetToDying( DeathReasonID deathReason )
    {
        return TrySetToSetToDying( deathReason, false );
	}
		
	/// <summary>
	/// Only Idle or post-swoop objects can start swooping; any other state is left unchanged.
	/// </summary>
	public void TrySwitchToSwooping()
	{
        if ( MatchState == MatchStateID.Idle || MatchState == MatchStateID.PostSwoopStillSelected )
		{
			MatchState = MatchStateID.SwoopingToCell;
		}
    }

    /// <summary>
    /// Moves a fixed share of the remaining gap to the target cell each frame. From 1.0 away the
    /// gap shrinks 12.5% per 60 fps frame until 0.125·d + 0.01 ≥ d, at about 0.0114, when the
    /// object snaps and settles.
    /// </summary>
    private void Update_SwoopToCell()
    {
        if ( m_targetMetaCell == null )
        {
            GuiManager.ErrorMessage( "Object " + name + " is trying to run Update_SwoopToCell() with a null m_targetMetaCell." );
            ObjectAnim.PlayHitBoundary( this );
            return;
        }

        float totalDistanceFromTarget = Vector2.Distance( Position2D, m_targetMetaCell.Center );
        Vector2 nudge = m_targetMetaCell.Center - Position2D;
        nudge *= k_SwoopDistanceRatioToCoverPer60thSecond * ( Time.deltaTime * 60 );
        Vector2 nextHop = Position2D + nudge;

        float afterNudgeDistanceRemaining = Vector2.Distance( nextHop, m_targetMetaCell.Center );

        if ( nudge.magnitude + k_SwoopDistanceTolerance >= totalDistanceFromTarget )
        {
            nextHop = m_targetMetaCell.Center;
            // Normal occupancy is tried first. A forming merge with at least two partners may
            // instead take the overlap slot of an occupied block.
            bool targetMetaOccupied = TryOccupyTargetCell();
			if ( !targetMetaOccupied && m_matchPartners != null && m_matchPartners.Count >= 2 )
			{
				// Go ahead and take it even though it might have something on it temporarily
				targetMetaOccupied = TryOverlapOccupyTargetCell();
			}
			 
			// A still-selected object parks until Deselect decides its fate. Settled objects go
			// Idle, may unlock a cloud dungeon keyhole, and try to merge.
			if ( m_selected )
            {
                MatchState = MatchStateID.PostSwoopStillSelected;
            }
            else if ( targetMetaOccupied )
            {
                MatchState = MatchStateID.Idle;
                Cell anchorCell = m_metaCell.Anchor;
                if ( anchorCell.IsKeyhole )
                {
                    FogGroupID kCloudDungeonToUnlock = anchorCell.KeyedFogGroupId;
                    BrataRen.MergeDragons.CloudDungeon.UnlockCloudDungeon( kCloudDungeonToUnlock );
                }
                TryActivateMatch();
            }
            else
            {
                // The target could not be taken, so its occupants are pushed out or the object
                // falls back to an invalid-placement drop.
                TryOccupyTargetMetaCellByPushingOccupants_OtherwiseInvalidPlacementDrop();
            }
        }

        // Position is written after the arrival logic, so an arriving object lands exactly on the
        // cell center.
        SetRootPosition( nextHop.x, nextHop.y );
    }

    /// <summary>
    /// Starts an off-grid swoop. User-directed swoops check for merges and monster drop targets on
    /// arrival.
    /// </summary>
    public void SwoopOffGridTo(float newWorldX, float newWorldY, bool showGreenArrow, bool userDirected)
    {
        MatchState = MatchStateID.SwoopingToOffGridLocation;
        m_offGridSwoopTarget = new Vector2(newWorldX, newWorldY);
        m_userDirectedOffGridSwoop = userDirected;

        if (showGreenArrow)
        {
            AddGreenArrow( m_offGridSwoopTarget );
        }
    }

    /// <summary>
    /// Eases toward the off-grid target like Update_SwoopToCell, but without cell occupancy. On
    /// arrival it snaps, goes Idle and, if user-directed, runs merge and drop checks.
    /// </summary>
    private void Update_SwoopToOffGridLocation()
    {
        if (Definition.RequiresCellPlacement)
        {
            GuiManager.ErrorMessage("Calling Update_SwoopToOffGridLocation() on an object that requires cell placement. Is this okay?");
        }

        float totalDistanceFromTarget = Vector2.Distance(Position2D, m_offGridSwoopTarget);
        Vector2 nudge = m_offGridSwoopTarget - Position2D;
        nudge *= k_SwoopDistanceRatioToCoverPer60thSecond * (Time.deltaTime * 60);
        Vector2 nextHop = Position2D + nudge;

        SetRootPosition(nextHop.x, nextHop.y);

        if (nudge.magnitude + k_SwoopDistanceTolerance >= totalDistanceFromTarget)
        {
            SetRootPosition(m_offGridSwoopTarget.x, m_offGridSwoopTarget.y);

            MatchState = MatchStateID.Idle;

            // If we have a swoop target set and this was a user-initiated swoop, check for matches.
            if (m_userDirectedOffGridSwoop)
            {
                CheckForMatchPartners_OffGrid();
                TryActivateMatch();
            }

            // We either want to do this check on any off-grid object that finishes swooping, or just user-initiated
            // swoop events.
            if ( m_userDirectedOffGridSwoop )
            {
                CheckForDropOnMonsterActionTarget( true );
            }

            m_userDirectedOffGridSwoop = false;
        }
    }

	/// <summary>
	/// States that block dying and flying to UI. FlyingToUI is not among them, which lets a flying
	/// object be set to die when it arrives.
	/// </summary>
	private bool CanDieFromTimeoutRightNow()
	{
		if ( MatchState == MatchStateID.Icon ||
            MatchState == MatchStateID.ReservedByEnemy ||
             MatchState == MatchStateID.Dying || 
			 MatchState == MatchStateID.Death ||
			 MatchState == MatchStateID.Matching ||
			 MatchState == MatchStateID.BeingCarried ||
             MatchState == MatchStateID.ReservedForMatch ||
             MatchState == MatchStateID.Keyhole ||
             MatchState == MatchStateID.DrawOnly
             )
			return false;

		return true;
	}

    /// <summary>
    /// Lifetime pauses in these states, for dead objects, and in score-puzzle areas for non-UI
    /// definitions. Reserved states are not listed, so lifetime keeps running while reserved.
    /// </summary>
    private bool CanLoseLifetimeRightNow()
	{
		if (MatchState == MatchStateID.Icon ||
			MatchState == MatchStateID.Dying ||
			MatchState == MatchStateID.Death ||
			MatchState == MatchStateID.Matching ||
			MatchState == MatchStateID.BeingCarried || 
			MatchState == MatchStateID.FlyingToUI ||
			MatchState == MatchStateID.Keyhole ||
			MatchState == MatchStateID.DrawOnly)
        {
			return false;
		}

		if (Dead)
		{
			return false;
		}

		if ( Game.InAnEventArea_Type2_ScorePuzzle && !Definition.IsUIKindOfObject )
			return false;

		return true;
	}

	/// <summary>
	/// Spawning is blocked in every non-acting state and while dead.
	/// </summary>
	public bool CanSpawnObjectsRightNow()
	{
		if (
			MatchState == MatchStateID.Icon ||
            MatchState == MatchStateID.ReservedByEnemy ||
			MatchState == MatchStateID.Dying ||
			MatchState == MatchStateID.Death ||
			MatchState == MatchStateID.Matching ||
			MatchState == MatchStateID.BeingCarried ||
			MatchState == MatchStateID.ReservedForMatch ||
			MatchState == MatchStateID.FlyingToUI ||
			MatchState == MatchStateID.Keyhole ||
			MatchState == MatchStateID.DrawOnly)
			return false;

		if ( Dead )
		{
			return false;
		}

		return true;

	}

    public bool Idle()
    {
        return MatchState == MatchStateID.Idle;
    }

    /// <summary>
    /// Sprite flipping is allowed except while inactive, reserved, matching, carried or dying.
    /// </summary>
    public bool ShouldCheckForSpriteFlip()
	{
        if ( MatchState == MatchStateID.Icon ||
            MatchState == MatchStateID.Dying ||
            MatchState == MatchStateID.Death ||
            MatchState == MatchStateID.ReservedByEnemy ||
             MatchState == MatchStateID.Matching ||
             MatchState == MatchStateID.BeingCarried ||
             MatchState == MatchStateID.ReservedForMatch ||
            MatchState == MatchStateID.Keyhole ||
            MatchState == MatchStateID.DrawOnly)
			return false;

		return true;
	}

	/// <summary>
	/// Saves only verified, non-UI, non-carried objects whose definition saves. Dead or dying
	/// objects are saved only when they are monsters unsummoned rather than killed.
	/// </summary>
	public virtual bool ShouldSave()
	{
		if ( !Verify() )
		{
			return false;
		}
		if ( MatchState == MatchStateID.Icon || MatchState == MatchStateID.BeingCarried || MatchState == MatchStateID.DrawOnly )
			return false;

		if ( MatchState == MatchStateID.Death || MatchState == MatchStateID.Dying )
		{
			// Only save objects that died of UnSummon natural causes
			// This is used for Monsters defeated in combat, but revived in the level
			if ( IsAMonster && m_deathReason == DeathReasonID.UnSummoned )
			{
				// Save this
			}
			else
			{
				return false;
			}

		}

		return Definition.Saves;
	}

	/// <summary>
	/// Icons and draw-only objects have no board position to save.
	/// </summary>
	private bool HasSavablePosition()
	{
		if ( MatchState == MatchStateID.Icon || MatchState == MatchStateID.DrawOnly )
			return false;

		return true;
	}

    /// <summary>
    /// Dying, dead and UI objects cannot be taken home; otherwise the definition decides.
    /// </summary>
    protected virtual bool CanBringHome()
    {
		if ( MatchState == MatchStateID.Icon || MatchState == MatchStateID.Dying || MatchState == MatchStateID.Death || MatchState == MatchStateID.DrawOnly )
			return false;

        return Definition.CanTakeHome;
    }

    public bool IsDying()
	{
		return MatchState == MatchStateID.Dying || MatchState == MatchStateID.Death;
	}

    public bool IsFlyingToUI()
    {
        return (MatchState == MatchStateID.FlyingToUI);
    }

    /// <summary>
    /// Dragging needs a draggable definition, no sticky cover on the anchor cell and a selectable
    /// state.
    /// </summary>
    public bool IsInADraggableState()
    {
        if ( !Definition.Draggable )
            return false;

        if ( m_metaCell != null && m_metaCell.Anchor.IsSticky )
        {
            // Sticky cover keeps this object from moving.
            return false;
        }

        return IsInASelectableState();
    }

    /// <summary>
    /// Selectable definitions are refused in non-interactive states, while a death component is
    /// attached, and for key objects.
    /// </summary>
    public bool IsInASelectableState()
	{
		if ( !Definition.Selectable )
			return false;

		if ( MatchState == MatchStateID.Icon || MatchState == MatchStateID.ReservedByEnemy ||
		     MatchState == MatchStateID.Death || MatchState == MatchStateID.Dying ||
		     MatchState == MatchStateID.Matching || MatchState == MatchStateID.ReservedForMatch ||
		     MatchState == MatchStateID.BeingCarried || MatchState == MatchStateID.DrawOnly )
			return false;

		if ( GetComponent<Component_FilledWithDeath>() != null )
			return false;

		if ( GetComponent<Component_KeyObject>() != null )
			return false;

		return true;

	}

    /// <summary>
    /// Selling requires a sellable definition (unless ignored), a non-dying killable state, a
    /// non-score-puzzle area and an active Root.
    /// </summary>
    public bool IsInASellableState(bool ignoreSellable = false)
    {
		if ( gameObject == null )
        {
            // null objects can't be sold.
            return false;
        }

		if ( !Definition.Sellable && !ignoreSellable )
		{
			return false;
		}

        if ( IsDying() )
        {
            // Objects that are currently running their die anims can't be sold.
            return false;
        }

        if ( !IsInAKillableState() )
        {
            // Objects that are tapped, under spell locks, etc... can't be sold.
            // Note that stolen goodz are always sellable by this rule, which is how we want it, since they're
            // mostly off-screen anyway and the get sold when the thief gets back to the lair.
            return false;
        }

        if ( Game.InAnEventArea_Type2_ScorePuzzle )
            return false;
            
        // An inactive Root means the object is already being removed.
        if ( !Root.activeSelf )
        {
            // Object is being killed without it having to be marked as dying. This is common for objects
            // receiving damage from monsters, for instance.
            return false;
        }

        return true;
    }

    /// <summary>
    /// States in which the object cannot be killed or sold.
    /// </summary>
    public bool IsInAKillableState()
	{
        if ( MatchState == MatchStateID.Icon ||
             MatchState == MatchStateID.Death ||
             MatchState == MatchStateID.Matching ||
			MatchState == MatchStateID.ReservedForMatch ||
             MatchState == MatchStateID.BeingCarried ||
             MatchState == MatchStateID.DrawOnly )
			return false;

		return true;
	}

    /// <summary>
    /// Beings can be attacked only while resting, selected after a swoop, or swooping.
    /// </summary>
    public bool BeingIsAttackable()
    {
        if ( MatchState == MatchStateID.Idle || MatchState == MatchStateID.PostSwoopStillSelected || MatchState == MatchStateID.SwoopingToCell || MatchState == MatchStateID.SwoopingToOffGridLocation )
            return true;

        return false;
    }

    /// <summary>
    /// An object offers drag-drop actions if it can be broken by dragons, harvested or built while
    /// available.
    /// </summary>
    public bool HasActionsAvailable(AutonomyLevelID forAutonomyLevel)
    {
        // This is defining what counts as an object available for some sort of drag-drop interaction.
        if ( Definition.DragonBreakable && AvailableForGeneralUse() )
        {
            return true;
        }

		// If we can harvest this object, return true
		if ( Harvest_IsAvailable(forAutonomyLevel))
        {
            return true;
        }

        if ( Build_IsAvailable() )
        {
            return true;
        }
        return false;
    }

    public bool WorkOnIsAvailable()
    {
        if ( !AvailableForGeneralUse() )
            return false;

        return WorkableComponent != null;
    }

    /// <summary>
    /// Places an in-world confirmation popup above the object's total bounds and gives the button
    /// this object as its target.
    /// </summary>
    public void ShowConfirmationPopup()
    {
		GameObject confirmButtonPopup = NGUITools.AddChild( Board.InWorldUIRoot, PrefabDB.GetPrefab( "NGUI_InWorld_Confirmation" ) );
		confirmButtonPopup.transform.localScale = Component_ProgressMeter.k_NGUItoWorldProgressMeterScale;
		confirmButtonPopup.transform.position = new Vector3( X, Globals.GetTotalBounds( Root ).max.y, 0 );
		confirmButtonPopup.GetComponent<Component_ConfirmButton>().forObject = this;
		Tween.PunchScale( confirmButtonPopup, "PunchConfirmPopup", 1.0f, 0.00025f );
	}

    /// <summary>
    /// Handles a player tap. In score puzzles, sticky pieces go to the boosters controller and
    /// other taps cancel a selected booster. Confirm-on-tap definitions show a popup when the
    /// setting is on; otherwise the tap is confirmed at once.
    /// </summary>
    public virtual void Tapped()
    {
		if ( Game.InAnEventArea_Type2_ScorePuzzle && m_metaCell.Anchor.IsSticky && Definition.PrefabName != "ScorePuzzle_Generator")
        {
			if ( !Singleton<BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoostersController>.Instance.IsBombSelected() )
			{
				Singleton<BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoostersController>.Instance.ProcessTap( this );
			}
			else
			{
				Singleton<BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoostersController>.Instance.DeselectBooster();
			}

            return;
        }
		if ( Game.InAnEventArea_Type2_ScorePuzzle && !m_metaCell.Anchor.IsSticky && Definition.PrefabName != "ScorePuzzle_Generator" )
		{
			Singleton<BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoostersController>.Instance.DeselectBooster();
		}

		if ( Definition.ConfirmOnTap && Game.TapConfirmSettingOn )
		{
			ShowConfirmationPopup();
			return;
		}

        ConfirmedTap();
    }

    /// <summary>
    /// Runs the tap, may send enemy attackers after a dragon-breakable target, then removes the tap
    /// hint and records the first tap of this type.
    /// </summary>
    public void ConfirmedTap()
    {
        TriggerTapBehavior();

        if ( Definition.DragonBreakable && AvailableForGeneralUse() )
        {
            // Send enemy attackers after this target (this could be a dragon breakable that's not a pile, for example)
            Monster.TrySendAttackerToTarget( this );
        }

        TryRemoveTapArrow();
        UpdateEverTapped();
    }

	/// <summary>
	/// Marks the definition as tapped once and adds its prefab name to the shared list, without
	/// duplicates, so TryAddTapArrow stops adding first-tap hints for that type.
	/// </summary>
	private void UpdateEverTapped()
	{
		// If this object type hasn't been tapped before, we add it to the list and update the data accordingly.
		if ( !Definition.ShowTapArrowBeforeFirstTap )
			return;
		
		if ( Definition.EverTapped )
			return;

		Definition.EverTapped = true;
		if ( !MatchObjectDefinition.TapArrow_EverTappedList.Contains( Definition.PrefabName ) )
		{
			MatchObjectDefinition.TapArrow_EverTappedList.Add( Definition.PrefabName );
		}
	}

    /// <summary>
    /// Runs the tap again, then sends a dragon only when no recent stamped tap exists. A tap that
    /// had charges refreshes the stamp inside TriggerTapBehavior, so the dragon is normally sent
    /// only when no tap was available.
    /// </summary>
    public virtual void DoubleTapped()
    {
        // Don't allow action on double tap if we require confirmations & it's turned on
        if ( Definition.ConfirmOnTap && Game.TapConfirmSettingOn )
            return;

        TriggerTapBehavior();

        // Don't send monster to attack if triggering double-tap catapult via first tap within short time
		float timeSinceTapToActivate = (m_tapToSendDragonTimeStamp == null) ? Single.MaxValue : (float)((ulong)TimeStamp.Current - (ulong)m_tapToSendDragonTimeStamp);

		if (m_tapToSendDragonTimeStamp == null || timeSinceTapToActivate > k_secondsTimeoutAfterTapToActivateBeforeDoubleTapSendsDragon)
		{
			Monster.TrySendDragonToInteractWithTarget_FromDoubleTap( this );
		}
    }

    /// <summary>
    /// Availability is captured before the tap behavior runs, since running it may spend the last
    /// tap. Only taps that had something to spend update the double-tap stamp.
    /// </summary>
    public void TriggerTapBehavior()
    {
        if ( Definition.TapBehavior != null )
        {
            bool hadTaps = ( m_tapsLeft > 0 || Definition.InfiniteTaps );

            Definition.TapBehavior.ActivateTapBehavior( this );
			if ( hadTaps )
			{
				m_tapToSendDragonTimeStamp = TimeStamp.Current;
			}
        }
    }

    /// <summary>
    /// Adds one tap up to the starting count, then refreshes the counter display, the tap hint and
    /// the shrink scale.
    /// </summary>
    private void TryReplenishTap()
	{
		if ( m_tapsLeft >= m_startingTaps )
			return;
		
		m_tapsLeft++;

        if ( m_tapVisualizer != null )
        {
            m_tapVisualizer.TapAmountChanged();
        }
		TryAddTapArrow(false);
		RefreshShrinkScaleFromTapOrHarvest();
    }

    /// <summary>
    /// Charges the gem price of a paid tap. It first rechecks affordability, then records analytics
    /// and tracking, marks the cost paid and removes the lock with effects.
    /// </summary>
    public void TapPaymentConfirmed()
    {
        if ( !Currencies.CanAfford( CurrencyID.Premium, Definition.TapBehavior.OnTapGemCost ) )
        {
            GuiManager.ErrorMessage( "Somehow confirmed a tap unlock payment when it wasn't affordable. Cost: " + Definition.TapBehavior.OnTapGemCost + " " + CurrencyID.Premium );
            return;
        }

        Currencies.Charge( CurrencyID.Premium, Definition.TapBehavior.OnTapGemCost, BrataRen.MergeDragons.EnumEconSpendType.UNLOCK, Definition, (long)GUID );
        if ( HasCategory( CategoryID.EggChests ) || HasCategory( CategoryID.NestVaults ) )
        {
            BrataRen.MergeDragons.GGAnalyticsHelper.SendChestEvent
            (
                "unlock",
                Game.Instance.CurrentLevel.ID,
                Definition,
                (long)GUID
            );
        }


		Track.SpendGems(Game.Instance.CurrentLevel.Data.LevelID, Definition.TapBehavior.OnTapGemCost, "Unlock Chest");
		Track.SpendGems_UnlockChest(Definition.TapBehavior.OnTapGemCost);
        m_onTapCostPaid = true;
        TryRemoveLock(true);
    }

    public virtual string GetDescriptionForInfoBar()
    {
        return Definition.DescriptionShort_Base;
    }

    /// <summary>
    /// Scales the object by charges left over starting charges, counting harvest and tap charges
    /// that the definition says shrink it. For example, 1 of 4 taps left gives 0.5 + 0.5 × 0.25 =
    /// 0.625 of the original x and y.
    /// </summary>
    public void RefreshShrinkScaleFromTapOrHarvest()
    {
		if ( State == MatchStateID.BeingCarried || State == MatchStateID.Icon || State == MatchStateID.DrawOnly )
		{
			// No shrink while being carried or as UI element.
			return;
		}
		
        int totalChargesStart = 0;
        int totalChargesCurrent = 0;

        if ( !Definition.ShrinkWithHarvest )
        {
            if ( Definition.TapBehavior == null || !Definition.TapBehavior.ShrinkOnTap )
            {
                return;
            }
        }

        // Both starting counts at zero would make the ratio below divide by zero.
        if ( m_startingHarvestCharges == 0 && m_startingTaps == 0 )
        {
            GuiManager.ErrorMessage( "Requesting RefreshShrink due to harvest or tap, but " + this + " has no starting number of taps or harvest charges recorded." );
            return;
        }

        if ( m_startingHarvestCharges > 0 && Definition.ShrinkWithHarvest )
        {
            totalChargesStart += m_startingHarvestCharges;
            totalChargesCurrent += m_harvestChargesLeft;
        }

        if ( m_startingTaps > 0 && Definition.TapBehavior.ShrinkOnTap )
        {
            totalChargesStart += m_startingTaps;
            totalChargesCurrent += m_tapsLeft;
        }

        if ( m_lastHarvestTapChargeTotalForShrink == totalChargesCurrent )
        {
            // No adjustment based on taps.
            return;
        }

        m_lastHarvestTapChargeTotalForShrink = totalChargesCurrent;

		// 0.5 to 1.0 range from harvest remaining ratio.
        float shrinkFactor = k_MIN_SHRINK_SCALE_FROM_TAP_AND_HARVEST + ( ( k_MIN_SHRINK_SCALE_FROM_TAP_AND_HARVEST ) * ( ( float ) totalChargesCurrent / ( float ) totalChargesStart ) );
        m_restingScale = new Vector3( m_originalScale.x * shrinkFactor, m_originalScale.y * shrinkFactor, m_originalScale.z );
		Tween.EaseBackToOriginalScale( this );
    }

    /// <summary>
    /// Selecting clears the camera follow, plays the grab animation and sound, and shows the
    /// highlight, info bar and tips unless the definition hides them.
    /// </summary>
    public virtual void Select()
    {
        CameraManager.Instance.ClearFollowTarget();
        m_selected = true;
        ObjectAnim.PlayGrabbed( this );
        Singleton<AudioManager>.Instance.PlayAt( Singleton<AudioManager>.Instance.SFX_SelectObject1, transform.position );
        if ( !Definition.HideInfoAndHighlight )
        {
            HighlightGreen();
            Singleton<InLevel_UIEventHandler>.Instance.ObjectInfoBar.ShowFor( this );
            if ( !Definition.Draggable && !IsAnEnemy && CurrentLevel.Data.IsAHomeArea )
            {
                TomeTip.ShowGameTip( GameTipTypeID.Tip_ImmovableObjects );
            }
        }

        if ( Definition.Selected_GameTip != string.Empty )
        {
            TomeTip.ShowGameTip( Definition.Selected_GameTip );
        }
    }

    /// <summary>
    /// Replaces any highlight with one matching the object: a footprint-sized green one for
    /// cell-placed matchables, a circle for off-grid matchables, yellow for other draggables and
    /// brown for fixed objects.
    /// </summary>
    private void HighlightGreen()
    {
		RemoveHighlight();


        // If this is a drag-able Matchable item, show the special highlight
        if ( Definition.Draggable )
        {
            if ( Definition.Matchable )
            {
                if ( Definition.RequiresCellPlacement )
                {
                    SetGridObjectHighlight("Highlight_SelectedObject");
                }
                else
                {
                    m_highlight = Globals.CreateFromPrefab( "Highlight Circle" );
                }
            }
            else
            {
                // Draggable but not items that a move/match component can work with. (climbing vine, dig site,
                // maybe a few other things. Highlight in a different color.
                m_highlight = Globals.CreateFromPrefab(GetBlackHighlightPrefabName());
            }
        }
		else
		{
            // Not draggable. Show brown highlight instead.
            m_highlight = Globals.CreateFromPrefab(GetBrownHighlightPrefabName());
		}

        m_highlight.transform.parent = m_root.transform;
		m_highlight.transform.localPosition = Vector3.zero;
	}

    /// <summary>
    /// Appends the footprint to the prefab base, e.g. "Highlight_SelectedObject" for a 2×2 becomes
    /// "Highlight_SelectedObject2x2". A missing prefab falls back to the plain base name and
    /// returns false.
    /// </summary>
    private bool SetGridObjectHighlight(string prefabBaseWithoutDimensions)
    {
        string prefabName = prefabBaseWithoutDimensions;
        prefabName += Definition.WidthInTiles + "x" + Definition.HeightInTiles;

		m_highlight = Globals.CreateFromPrefab( prefabName );
		if ( m_highlight == null )
        {
			GuiManager.ErrorMessage( "Could not find a highlight prefab for object with these dimensions. Expected: " + prefabName  + " for object " + this );
			m_highlight = Globals.CreateFromPrefab( "Highlight_SelectedObject" );
			return false;
		}

        return true;
    }

    /// <summary>
    /// On release, dying or flying objects stop after cleanup. A blocked target is pushed into or
    /// abandoned, swooping objects defer to their arrival logic, and an object resting in its own
    /// cell goes Idle and tries to merge.
    /// </summary>
    public virtual void Deselect()
    {
        MasterObjectMover.Instance.DeselectIfActiveObject( this, true );
        m_selected = false;
        RemoveHighlight();
        Singleton<InLevel_UIEventHandler>.Instance.ObjectInfoBar.ObjectDeselected( this );

        // We don't want dying things to suddenly re-occupy anything or overlap or anything.
        if ( IsDying() || IsFlyingToUI() )
            return;

        // The object's own cell is excluded, because it can always return there.
        if ( m_targetMetaCell != null && m_targetMetaCell != m_metaCell && !m_targetMetaCell.CanBeOccupiedBy( this ) )
        {
            TryOccupyTargetMetaCellByPushingOccupants_OtherwiseInvalidPlacementDrop();
            return;
        }

        if ( MatchState == MatchStateID.SwoopingToOffGridLocation || MatchState == MatchStateID.SwoopingToCell )
        {
            // This will be deferred until this object finishes swooping to its drop point.
            return;
        }

        if ( m_targetMetaCell == m_metaCell )
        {
            // Didn't leave an overlapping cell and move to another, check for matches.
            MatchState = MatchStateID.Idle;
            if ( m_metaCell != null )
            {

                Cell anchorCell = m_metaCell.Anchor;
                if ( anchorCell.IsKeyhole )
                {
                    FogGroupID kCloudDungeonToUnlock = anchorCell.KeyedFogGroupId;
                    BrataRen.MergeDragons.CloudDungeon.UnlockCloudDungeon( kCloudDungeonToUnlock );
                }
            }
            TryActivateMatch();

        }
        else if ( m_targetMetaCell != m_metaCell )
        {
            // Left an overlapping cell

        }
    }

    private void TryOccupyTargetMetaCellByPushingOccupants_OtherwiseInvalidPlacementDrop()
    {
        if ( !TryOccupyTargetMetaCellByPushingOccupants() )
        {
            InvalidPlacementDrop();
        }
    }

    /// <summary>
    /// Handles a drop on a cell the object can't take. Dropping onto another object first looks for
    /// a nearby empty block around that object. Otherwise the object returns to its own block, or
    /// the nearest empty one if it was overlapping, with the invalid sound.
    /// </summary>
    private void InvalidPlacementDrop()
    {
        // If dropping on top of something that can be swapped via a delayed matchup, do it
        // Otherwise fallback to the standard drop behavior.
        Cell dropAnchorCell = Singleton<Board>.Instance.GetCell( X, Y, false, false );
        if ( dropAnchorCell != null && dropAnchorCell.Occupant != null )
        {
            // The search buffer is 2 normally and -1 in score puzzles. Score puzzles also accept
            // the found block without the ring-distance comparison.
            int buffer = 2;
            if ( Game.InAnEventArea_Type2_ScorePuzzle )
                buffer = -1;

            bool log = !Game.InAnEventArea_Type2_ScorePuzzle;
            MetaCell nextOpenMetaCellNear = Singleton<Board>.Instance.GetEmptyMetaCellNear(dropAnchorCell.Occupant.m_metaCell, false, buffer, Definition.WidthInTiles, Definition.HeightInTiles, CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.PreferAdjacent, false, log);
            if ( nextOpenMetaCellNear != null )
            {
                if ( nextOpenMetaCellNear.IsCloserToInCellRingCount( m_metaCell, dropAnchorCell.Occupant.m_metaCell ) || Game.InAnEventArea_Type2_ScorePuzzle)
                {
                    UpdateDragOrClickTargetCell( nextOpenMetaCellNear );
                    MatchState = MatchStateID.SwoopingToCell;
                    return;
                }
            }
        }

        if ( m_metaCell.IsOverlapObject( this ) )
        {
            MetaCell nextOpenMetaCellNear = Singleton<Board>.Instance.GetEmptyMetaCellNear( m_metaCell, true, -1, Definition.WidthInTiles, Definition.HeightInTiles, CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.PreferAdjacent, false, true );
            UpdateDragOrClickTargetCell( nextOpenMetaCellNear );
        }
        else
        {
            UpdateDragOrClickTargetCell( m_metaCell );
        }
        MatchState = MatchStateID.SwoopingToCell;
        Singleton<AudioManager>.Instance.PlayAt( Singleton<AudioManager>.Instance.SFX_InvalidPlacement, gameObject );
    }

    /// <summary>
    /// Destroys the highlight if present, and always clears the reference.
    /// </summary>
    public void RemoveHighlight()
	{

        if ( m_highlight )
		{
			Destroy( m_highlight );
		}
		m_highlight = null;
	}

	/// <summary>
	/// One arrow per object, reused across calls. It is moved to the target and its appear
	/// animation replayed.
	/// </summary>
	public void AddGreenArrow( Vector2 target )
	{
        if ( m_greenDownArrow == null )
		{
			m_greenDownArrow = Create( PrefabDB.GetPrefab("GreenDownArrow_Root") );
		}

		m_greenDownArrow.SetRootPosition(target.x, target.y);
		ObjectAnim.PlayGreenArrowAppear( m_greenDownArrow );
	}

	/// <summary>
	/// Stops the arrow's tweens and destroys it. If this object never finished MainInitialization,
	/// the immediate destroy path is used.
	/// </summary>
	private void RemoveGreenArrow()
	{
        if ( m_greenDownArrow == null )
            return;

		Tween.StopTweensOn(m_greenDownArrow);

		if ( !m_initialized )
		{
			m_greenDownArrow.DestroyDrawnObject_Immediate( DeathReasonID.PurposeFulfilled );
			// These should really be destroyed always with DestroyDrawnObject(), since a lot of stuff (SFX) may end
			// attached to this object, and just autodestroying it ends up with things there still. One issue here:
			// sfx cancel tweens when will this object is destroyed, which means the sfx that triggered while it's
			// dying end up cutting off early. So that doesn't work either. Somehow need to give the sfx tween/component
			// etc. a destruction delay period until whatever non-DrawnObject-derived objects get cleaned up, or something.
            GuiManager.ErrorMessage( "Green Arrow Destroyed Immediately. Okay, you know it happens and that this was likely the cause of the bug with this object not being in the GUID map. You can remove this message now." );
		}
		else
		{
			m_greenDownArrow.DestroyDrawnObject( DeathReasonID.PurposeFulfilled );
		}
		m_greenDownArrow = null;
	}

	#region Delayed Match
	/// <summary>
	/// Rebuilds the cell-based merge partner list from scratch. Gem-unlocked chests and
	/// non-matchable definitions are skipped. Two or more partners get visuals; fewer are released.
	/// </summary>
	private void CheckForMatchPartners()
	{
        if ( !Definition.Matchable || DEBUG.DisableMatching )
        {
            return;
        }

		// Don't join in for matching if you're a gems-only unlock chest.
		if ( WasUnlockedWithGems )
			return;

        ClearMatchPartners();

        CheckForMatchPartners_CellBased();

        if ( m_matchPartners != null )
        {
            if ( m_matchPartners.Count >= 2 )
            {
                AddVisualsToPotentialMatchPartners();
            }
            else
            {
                ClearMatchPartners();
            }
        }
    }

    /// <summary>
    /// Rebuilds the off-grid partner list while keeping current partners claimable. Previous
    /// partners enter a recheck state so the new search can reclaim them, and only those not
    /// reclaimed are released.
    /// </summary>
    private void CheckForMatchPartners_OffGrid()
    {
        if ( !Definition.Matchable || DEBUG.DisableMatching )
        {
            return;
        }

		if ( IsAMonster && AsMonster.Summoned )
		{
			// Monsters from egg incubation don't combine.
			return;
		}

		// In home areas where chain reactions are turned off, merge outputs never look for
		// partners.
		if ( !Game.CampAllowChainReactions && Game.InAHomeArea && ChainReactionDepth > 0 ) 
		{
			return;
		}


		// Clear out any potential partners from a previous repositioning.

		List<DrawnObject> priorList = m_matchPartners;
		if ( priorList != null )
		{
			foreach ( DrawnObject obj in priorList )
			{
				obj.SetStateForOffGridRematchTest();
			}
		}

		m_matchPartners = null;
        CheckForMatchPartners_OffGridSubroutine();

        // Release anyone that was taken previously and isn't being taken again.
        if ( priorList != null )
        {
            foreach ( DrawnObject obj in priorList )
            {
                if ( m_matchPartners == null || !m_matchPartners.Contains( obj ) )
                {
                    // The prior list is holding onto this object, but it's not needed in the new list
                    obj.ReleaseMatchReservation();
                }
            }
        }

        if ( m_matchPartners != null )
        {   
            if ( m_matchPartners.Count >= 2 )
            {
                foreach ( DrawnObject obj in m_matchPartners )
                {
                    // Only add potential match effects to newly added objects. We already added effects for the
                    // objects shared betwen the two lists earlier.
                    if ( priorList == null || !priorList.Contains( obj ) )
                    {
                        obj.AddVisualsAsAMatchPartner( this, null );
                    }
                }
                ObjectAnim.PlayPotentialMatch_OnOwner( this );
            }
            else
            {
                ClearMatchPartners();
            }
        }
	}

    /// <summary>
    /// Lets TryClaimForMatch reclaim this partner during an off-grid rematch search.
    /// </summary>
    private void SetStateForOffGridRematchTest()
    {
        MatchState = MatchStateID.ReservedForMatchRecheck;
    }

    /// <summary>
    /// Searches cells around the hovered target (or the current cell) for partners. In home areas
    /// that require overlap to start a merge, a non-chain drop must overlap an occupied block whose
    /// other occupants all match by definition or input category.
    /// </summary>
    private void CheckForMatchPartners_CellBased()
	{
		if ( !Game.CampAllowChainReactions && Game.InAHomeArea && ChainReactionDepth > 0 ) 
		{
			return;
		}
        // If we are hovering over another cell but not released in it, find partners in the retargeted cell.
        MetaCell cellToCheckWithRespectTo = m_targetMetaCell == null ? m_metaCell : m_targetMetaCell;

		if ( Game.CampMergeRequiresOverlapToInitiate && Game.InAHomeArea )
		{
			// Restrict merging initiation to from overlap drops instead
			// But still allow chain reactions since output items get put into empty cells, not overlap.
			if ( ChainReactionDepth <= 0 )
			{
				if ( !cellToCheckWithRespectTo.Occupied )
				{
					return;
				}
				List<DrawnObject> cellinhabitants = cellToCheckWithRespectTo.GetOccupants();
				foreach ( DrawnObject occupant in cellinhabitants )
				{
					if ( occupant == this )
                    {
                        return; // Only overlaps allowed on camp, so determine that we are overlapped.
                    }

					if ( occupant.Definition == Definition )
					{
                        continue; // Each overlaped object needs to be of same type
                    }

                    if ( IsValidInputCategoryMatch(occupant) )
                    {
                        continue; // Each overlapped object could just be in the same category.
                    }

                    return; // fail.
                }
			}
		}

        // Go through entire board and see if there are any overlapped capable cells.
        cellToCheckWithRespectTo.FindAvailableMatchesFor_Recursive( Definition, ref m_matchPartners, this );
	}

    /// <summary>
    /// Treats an occupant as a valid merge input through the recipe's input category. This only
    /// applies with a recipe that has one, when the locked-chest merge config version is above 1.
    /// </summary>
    public bool IsValidInputCategoryMatch(DrawnObject otherObject)
    {
        if (!otherObject.Verify())
            return false;

        if (BrataRen.MergeDragons.MergeDragonsAppConfig.LOCKED_CHEST_MERGE_VERSION <= 1)
            return false;

        if (Definition.MatchRecipe == null)
            return false;

        if (!Definition.MatchRecipe.HasInputCategory)
            return false;

        return otherObject.Definition.HasCategory(Definition.MatchRecipe.m_inputCategory);
    }

	/// <summary>
	/// Runs the recursive search without reserving anything, using a fresh visited set, into the
	/// caller's list.
	/// </summary>
	public void CheckForMatchPartnersInCell(MetaCell cellToCheckWithRespectTo, List<DrawnObject> matchPartners)
	{
		HashSet<Cell> checkedMetaCells = new HashSet<Cell>();
		cellToCheckWithRespectTo.FindAvailableMatchesFor_Recursive_NoReservation( Definition, ref matchPartners, this, checkedMetaCells);
	}

	/// <summary>
	/// Same reserving search as CheckForMatchPartners_CellBased, against an arbitrary block. True
	/// when at least two partners were found.
	/// </summary>
	private bool CheckForEnoughMatchPartnersWithRespectToCell(MetaCell cellToCheckWithRespectTo)
	{
		// Go through entire board and see if there are any overlapped capable cells.
		cellToCheckWithRespectTo.FindAvailableMatchesFor_Recursive( Definition, ref m_matchPartners, this );
		return m_matchPartners != null && m_matchPartners.Count >= 2;
	}

    /// <summary>
    /// Needs at least three objects of this definition. It assigns each off-grid object its nearest
    /// empty block, then searches from the cell under this object.
    /// </summary>
    private void CheckForMatchPartners_OffGridSubroutine()
    {
        List<DrawnObject> list = DrawnObjectLists[ Definition ];
        if ( list.Count < 3 )
            return;

        // Sort through objects and put them in their nearest empty meta cell. Turn off death distance requirement because
        // we're specifically trying to rematch a completed match.
        Singleton<Board>.Instance.UpdateOffGridMatchLocations( list );

        // On-grid object, swoop location
        Cell anchorCell = Singleton<Board>.Instance.GetCell( X, Y, false, false );
        if ( anchorCell == null )
        {
            return;
        }
        anchorCell.FindAvailableMatchesFor_OffGrid( this, ref m_matchPartners, this );

    }

    /// <summary>
    /// Highlights every reserved partner, animates each toward the leader's target cell, and plays
    /// the leader's own potential-match animation.
    /// </summary>
    private void AddVisualsToPotentialMatchPartners()
	{
		foreach ( DrawnObject drop in m_matchPartners )
		{
			drop.AddVisualsAsAMatchPartner( this, m_targetMetaCell );
		}
		
		ObjectAnim.PlayPotentialMatch_OnOwner( this );
	}

	private void AddVisualsAsAMatchPartner( DrawnObject master, MetaCell masterTargetMetaCell )
    {
        HighlightGreen();
		ObjectAnim.PlayPotentialMatch(master, this, masterTargetMetaCell);
    }

    /// <summary>
    /// Returns every reserved partner to Idle and stops the leader's potential-match animation.
    /// Afterwards m_matchPartners is null rather than empty.
    /// </summary>
    private void ClearMatchPartners()
	{
		if ( m_matchPartners == null )
			return;

		foreach ( DrawnObject drop in m_matchPartners )
		{
			drop.ReleaseMatchReservation();
		}
        ObjectAnim.StopPotentialMatch_OnOwner( this );
        m_matchPartners.Clear();
		m_matchPartners = null;
	}

    /// <summary>
    /// Reserves this object as a merge input. It only succeeds from Idle or the recheck state,
    /// never for the requester itself, inactive monsters or gem-unlocked chests.
    /// </summary>
    public virtual bool TryClaimForMatch( DrawnObject requesterToIgnore )
    {
        if ( this == requesterToIgnore )
        {
            return false;
        }

        if ( MatchState != MatchStateID.Idle && MatchState != MatchStateID.ReservedForMatchRecheck )
        {
            return false;
        }

        if ( IsAMonster && !AsMonster.IsActive)
        {
            return false;
        }

		if ( WasUnlockedWithGems )
			return false;

        MatchState = MatchStateID.ReservedForMatch;
        return true;
    }

    /// <summary>
    /// Returns a reserved partner to Idle and removes its highlight and animation. Other states are
    /// reported, except Death, which is expected when a partner dies while reserved.
    /// </summary>
    private void ReleaseMatchReservation()
    {
        if ( MatchState != MatchStateID.ReservedForMatch && MatchState != MatchStateID.ReservedForMatchRecheck && MatchState != MatchStateID.Death )
        {
            GuiManager.ErrorMessage( "Releasing " + name + " from a match reservation, but it wasn't in the reserved state. It was " + MatchState );
        }

        RemoveHighlight();
        ObjectAnim.StopPotentialMatch( this );
        MatchState = MatchStateID.Idle;
    }

    /// <summary>
    /// Starts a merge, relying on the partner searches having nulled any list with fewer than two
    /// partners. All inputs enter Matching with this leader, and output counts are tallied outside
    /// score puzzles. Score puzzles leave the extra counts at zero, so only the primary outputs
    /// appear.
    /// </summary>
    public bool TryActivateMatch()
    {
        if ( !Definition.Matchable || DEBUG.DisableMatching )
            return false;

        if ( m_matchPartners == null )
            return false;

        // First make everyone slave to this master object
        SetToMatchingState( this );
        foreach ( DrawnObject match in m_matchPartners )
        {
            ObjectAnim.StopPotentialMatch( match );
            match.SetToMatchingState( this );
        }

        // Add 1 for this master object
        int totalMatchInputs = m_matchPartners.Count + 1;

        // Figure out what is left over or bonus combinations to create from this match
        m_matchInputOverflowPast3 = totalMatchInputs - 3;

		m_bonusMatchOutputsFrom5Matches = 0;
		m_extraMatchTriples = 0;
		m_matchObjectRemainders= 0;

        // Merge analytics are sent only for non-common definitions, while the merge and combo
        // statistics count every merge.
        if ( Definition.Rarity.Rareness != RarityID.Common )
		{
			BrataRen.MergeDragons.GGAnalyticsHelper.SendMergeEvent
			(
				Game.Instance.CurrentLevel.ID, 
				Definition, 
				(long)GUID,
				totalMatchInputs,
				ChainReactionDepth,
				Game.InAHomeArea
			);
		}

		// Count any match event
		BrataRen.MergeDragons.LevelUtils.Stats.mergeCount++;

		// Count combo matches - chain reactions
		if ( ChainReactionDepth > 0 )
		{
			BrataRen.MergeDragons.LevelUtils.Stats.comboCount++;
		}

        if ( !Game.InAnEventArea_Type2_ScorePuzzle )
        {
            TryActivateMatch_TallyMergeOutputs_NormalLevel(totalMatchInputs);
        }
        

		return true;
    }

	/// <summary>
	/// Groups inputs into output sets. For example, 5 inputs give one triple plus one bonus set,
	/// and 6 give two triples. 7 give two triples and one leftover input; 8 give a bonus set plus
	/// two triples, 9 give three.
	/// </summary>
	private void TryActivateMatch_TallyMergeOutputs_NormalLevel(int totalMatchInputs)
	{
		while ( totalMatchInputs > 0 )
		{
			if ( totalMatchInputs == 9 )
			{
				m_extraMatchTriples += 3;
				totalMatchInputs = 0;
			}
			else if ( totalMatchInputs == 7 )
			{
				m_extraMatchTriples += 2;
				m_matchObjectRemainders = 1;
				totalMatchInputs = 0;
			}
			else if ( totalMatchInputs == 6 )
			{
				m_extraMatchTriples += 2;
				totalMatchInputs = 0;
			}
			else if ( totalMatchInputs >= 5 )
			{
				// Add bonus chest (Triple Supreme)
				m_bonusMatchOutputsFrom5Matches++;
				// Then create a triple
				m_extraMatchTriples++;
				totalMatchInputs -= 5;
			}
			else if ( totalMatchInputs >= 3 )
			{
				m_extraMatchTriples++;
				totalMatchInputs -= 3;
			}
			else
			{
				m_matchObjectRemainders = totalMatchInputs;
				totalMatchInputs = 0;
			}
		}

		// One of the match outputs comes from the master obj.
		m_extraMatchTriples--;
	}

    /// <summary>
    /// Marks this object as part of the merge led by matchLeaderTarget. The leader passes itself.
    /// </summary>
    public void SetToMatchingState( DrawnObject matchLeaderTarget )
    {
        m_matchTarget = matchLeaderTarget;
        MatchState = MatchStateID.Matching;
    }

    /// <summary>
    /// The leader waits for its inputs; each input slides toward the leader.
    /// </summary>
    private void Update_Matching()
    {
        if ( IsMatchLeader )
        {
			Update_Matching_CheckForFinaleReadiness();
        }
        else
        {
			Update_Matching_MatchSlaveUpdate();
        }
    }

    /// <summary>
    /// Pulls this input toward the leader, covering 20% of the gap per sixtieth of a second. Once
    /// close enough it removes itself from the leader's list and dies.
    /// </summary>
    private void Update_Matching_MatchSlaveUpdate()
    {
        float totalDistanceFromTarget = Vector2.Distance( Position2D, m_matchTarget.Position2D);
        Vector2 nudge = m_matchTarget.Position2D - Position2D;
        nudge *= k_MatchSwoopDistanceRatioToCoverPer60thSecond * ( Time.deltaTime * 60 );

        if ( nudge.magnitude + k_SwoopDistanceTolerance >= totalDistanceFromTarget )
        {
            Update_Matching_AnnihilateMatchSlaveObject();
            return;
        }

        Vector2 nextHop = Position2D + nudge;
        SetRootPosition( nextHop.x, nextHop.y );
    }

    /// <summary>
    /// Runs once all inputs have been absorbed and removed themselves from the list. The leader is
    /// destroyed first, which frees its cell, then outputs are spawned at its last position.
    /// </summary>
    private void Update_Matching_CheckForFinaleReadiness()
    {
        if ( m_matchPartners != null && m_matchPartners.Count > 0 )
        {
            return;
        }

		// Position, depth and the output list are read before the leader is destroyed below.
		Vector2 creationPoint = Position2D;
        int thisObjectChainDepth = ChainReactionDepth;
        List<GameObject> prefabOutputs = Definition.GetMatchOutputList();
        // Every output of a chain shares the GUID of the first merge's leader.
        ulong matchOriginatorUID = ( MatchChainOriginatorGuid == k_NO_GUID ) ? GUID : MatchChainOriginatorGuid;

        if ( prefabOutputs.Count == 0 )
        {
            GuiManager.ErrorMessage( "Match Outputs for matching [" + Definition.PrefabName + "] has zero elements! Killing this object." );
            DestroyDrawnObject( DeathReasonID.Error );
            return;
        }

		GoalManager.ObjectsMatched( this , m_matchInputOverflowPast3);
        ChainMatchInfo.MasterCreatedAMatch( this, Definition.PrefabName );
        DestroyDrawnObject( DeathReasonID.MasterMatched );

		// Track dragon power changed over the match - when still greater than 0 at the end of the match, a floating text is shown
        // to the player to show how much DP was gained or lost using this combination process.
        m_dragonPowerCreatedInMatch = 0;

		// The first prefab is the master output. It alone gets the master flags that allow
		// chaining and combo essence.
		DrawnObject output = CreateAtPointAndSwoopToFreeCell( prefabOutputs[ 0 ], creationPoint );
        if ( output.IsAMonster )
        {
            m_dragonPowerCreatedInMatch += output.Definition.AsMonsterDef.DragonPower;
        }

        output.ChainReactionDepth = thisObjectChainDepth + 1;
        prefabOutputs.RemoveAt( 0 );
        output.MatchChainOriginatorGuid = matchOriginatorUID;
        output.CreatedByMatch = true;
        output.WasTheMasterMatchOutput = true;
        ChainMatchInfo.MatchOutputCreated( output );

        ObjectAnim.PlayNewObjectAppear( output, true );
        CreateMatchParticlesFor( output );
        output.PlayMatchCreatedSound();
        output.MasterCreatedByMatch = true;

        // A merged monster inherits the leader's given name when it has one.
        if ( output.IsAMonster && this.IsAMonster && AsMonster.FirstName != string.Empty )
        {
            output.AsMonster.FirstName = this.AsMonster.FirstName;
        }

        if ( !Game.InAnEventArea_Type2_ScorePuzzle )
        {
            DrawnObject lastOutputlowestZ = Update_Matching_HandleChanceDrops( matchOriginatorUID, thisObjectChainDepth, prefabOutputs, creationPoint );
        }

        Update_Matching_HandleExcessInputs( matchOriginatorUID, thisObjectChainDepth, output, Definition );
        ChainMatchInfo.MatchLeaderRetired(this);

        HandletDragonPowerDeltaForCurrentMatch(output);

        if ( Game.InAHomeArea )
        {
            Singleton<GGProgressionDupeController>.Instance.CreateCase( output );
        }
    }

    /// <summary>
    /// Shows the dragon power gained by a merge. For example, three monster inputs of 10 each
    /// producing a 40 output give 40 - 30 = 10 shown. Non-monster inputs spend nothing, and zero or
    /// negative results show nothing.
    /// </summary>
    private void HandletDragonPowerDeltaForCurrentMatch(DrawnObject newObject)
    {
        int evolutionDelta = this.m_dragonPowerCreatedInMatch;

        // Subtract the amount of dragon power produced by the objects used in this merge.
        int amountSpent = 0;

        if ( this.Definition.IsAMonsterDef )
        {
            amountSpent = NumItemsUsedInMatch * this.Definition.AsMonsterDef.DragonPower;
        }

        evolutionDelta -= amountSpent;

        if ( evolutionDelta <= 0 )
        {
            return;
        }

        if ( newObject.IsAMonster )
        {
            Singleton<Globals>.Instance.Specific_ThrowDragonPowerFloatingText( newObject.AsMonster, evolutionDelta );
        }
    }
	
	/// <summary>
	/// Spawns each remaining output prefab at the creation point with chain data. Later ones go
	/// into the first output's loot orb when the board is too full. Returns the first object
	/// created.
	/// </summary>
	private DrawnObject Update_Matching_HandleChanceDrops( ulong matchOriginatorGuid, int originatorChainDepth, List<GameObject> prefabsToCreate, Vector2 creationPoint )
	{
		LootOrb lootOrb = null;
		DrawnObject output = null;
        DrawnObject firstCreatedOutput = null;

		foreach ( GameObject prefab in prefabsToCreate )
		{
			output = CreateAtPointAndSwoopToFreeCell( prefab, creationPoint, lootOrb, null, false );
			output.ChainReactionDepth = originatorChainDepth + 1;
			output.MatchChainOriginatorGuid = matchOriginatorGuid;
			output.CreatedByMatch = true;
            if ( firstCreatedOutput == null )
            {
                firstCreatedOutput = output;
            }
            ChainMatchInfo.MatchOutputCreated( output );

            if ( output.IsAMonster )
            {
                m_dragonPowerCreatedInMatch += output.Definition.AsMonsterDef.DragonPower;
            }

            if ( lootOrb == null )
			{
				// Save to add the rest of objects to
				lootOrb = output.GetComponent<LootOrb>();
			}
		}
        return firstCreatedOutput;
    }

    /// <summary>
    /// Spawns the extra sets: full output lists for extra triples, output lists labeled as bonus
    /// for five-input groups, and copies of the input prefab flagged as leftovers so they can chain
    /// again.
    /// </summary>
    private void Update_Matching_HandleExcessInputs(ulong matchOriginatorGuid, int originatorChainDepth, DrawnObject matchOutput, MatchObjectDefinition definitionOfMatchInputs)
    {
        Vector2 creationPoint = matchOutput.Position2D;

        for ( int i = 0; i < m_extraMatchTriples; i++ )
        {
            DrawnObject firstOutputSpawned = Update_Matching_HandleChanceDrops( matchOriginatorGuid, originatorChainDepth, definitionOfMatchInputs.GetMatchOutputList(), creationPoint );
        }

        for ( int i = 0; i < m_bonusMatchOutputsFrom5Matches; i++ )
        {
            DrawnObject output = Update_Matching_HandleChanceDrops( matchOriginatorGuid, originatorChainDepth, definitionOfMatchInputs.GetMatchOutputList(), creationPoint );
            TreatAsBonusDrop(output);

            if ( Game.InAHomeArea )
            {
                Singleton<GGProgressionDupeController>.Instance.CreateCase( output );
            }
        }

        for ( int i = 0; i < m_matchObjectRemainders; i++ )
        {
            DrawnObject chainable = CreateAtPointAndSwoopToFreeCell( definitionOfMatchInputs.Prefab, creationPoint );
            chainable.IsLeftoverFromMatch = true;
            chainable.MatchChainOriginatorGuid = matchOriginatorGuid;
            ChainMatchInfo.MatchOutputCreated( chainable );
        }
    }

    /// <summary>
    /// Looks for partners with the cell or off-grid search, matching the definition's placement,
    /// then tries to start the merge.
    /// </summary>
    public bool TryFindAndTriggerAnyMerges()
	{
		if ( Definition.RequiresCellPlacement )
		{
			CheckForMatchPartners();
		}
		else
		{
			CheckForMatchPartners_OffGrid();
		}
		bool success = TryActivateMatch();

		return success;
    }

	private void TreatAsBonusDrop(DrawnObject bonusDrop)
	{
        FloatingText.CreateInfoText(I2.Loc.ScriptLocalization.Script.Bonus, InfoTextColorID.Green, bonusDrop);
	}

	/// <summary>
	/// Plays the definition's unique sound, or else a sound chosen from the match bundle by item
	/// level.
	/// </summary>
	public void PlayMatchCreatedSound()
	{
		if ( Definition.SFX_UniqueAppearByMatchingSound == null )
        {
            Singleton<AudioManager>.Instance.PlayAt_ItemLevelBased( Singleton<AudioManager>.Instance.SFX_Bundle_Match3_Object, BundlePlayTypeID.BasedOnItemLevel, DrawnObjectPosition, Definition.ItemLevel );
        }
        else
        {
			Singleton<AudioManager>.Instance.PlayAt( Definition.SFX_UniqueAppearByMatchingSound, DrawnObjectPosition );
        }
	}

    private void TryPlayUniqueAppearSound()
    {
        if ( Definition.SFX_UniqueAppearByMatchingSound != null )
        {
            Singleton<AudioManager>.Instance.PlayAt( Definition.SFX_UniqueAppearByMatchingSound, DrawnObjectPosition );
        }
    }

    /// <summary>
    /// Match burst at the object. The particle start size grows 20% per item level above 1, and
    /// level² - 1 extra particles are emitted. Level 3 gives 1.4× size and 8 particles.
    /// </summary>
    public static void CreateMatchParticlesFor( DrawnObject obj )
    {
        GameObject particleRoot = Globals.CreateFromPrefabAt( "ParticleRoot_MatchLow", obj.transform.position );

		// Adjust particle size & count by item level
		ParticleSystem partSystem = particleRoot.GetComponent<ParticleSystem>();
		partSystem.startSize += ((obj.Definition.ItemLevel - 1) * partSystem.startSize * k_MatchSwoopDistanceRatioToCoverPer60thSecond);

		int particleCount = (obj.Definition.ItemLevel * obj.Definition.ItemLevel) - 1;
		if ( particleCount > 0 )
		{
			partSystem.Emit(particleCount);
		}

		// Monsters made in home areas also get an impact effect on the animation target.
		if ( Game.InAHomeArea && obj.IsAMonster )
		{
			GameObject shopBuyImpace = Globals.CreateFromPrefabAt( PrefabDB.GetPrefab( "ParticleRoot_ShopBuyImpact" ), obj.transform.position );
			shopBuyImpace.transform.parent = obj.LocalPositionAnimTarget.transform;
		}
	}

    /// <summary>
    /// Removing itself from the leader's list is what lets the leader's finale run once the list is
    /// empty.
    /// </summary>
    private void Update_Matching_AnnihilateMatchSlaveObject()
    {
        if (m_matchTarget.m_matchPartners.Contains(this))
        {
            m_matchTarget.m_matchPartners.Remove(this);
        }
        DestroyDrawnObject( DeathReasonID.SlaveMatched );
    }
	#endregion Delayed Match

	#region Drag
	public void StartingDrag()
	{
	}

	/// <summary>
	/// Applies drag momentum, rechecks off-grid merge partners each drag frame, and shows
	/// drop-target feedback only while no merge is forming.
	/// </summary>
	public void OnDrag(Vector2 dragDelta)
    {
        if ( m_dragMomentum != null )
        {
            m_dragMomentum.OnDrag( dragDelta );
        }

        if ( !Definition.RequiresCellPlacement )
        {
            //  When monster traveling to drop, m_matchPartners gets set to something,
            //  despite it not having a metacell.  This prevents CheckForMatches from being called when we have match partners
            //  However, this only happens if a card is being picked up by a mover
            CheckForMatchPartners_OffGrid();
        }

		if ( m_matchPartners == null || m_matchPartners.Count < 2 )
	    {
		    // Check game tips
		    DrawnObject dropTarget = GetDropTarget();
		    bool hadDropTarget = false;
		    if ( dropTarget != null )
		    {
			    hadDropTarget = UpdateDragTargetFeedback( dropTarget );
		    }

		    // No targets relevant to any drag update type, so hide any feedback
		    if ( !hadDropTarget && s_dropTargetHighlight != null && s_dropTargetHighlight.activeSelf )
		    {
			    HideDropTargetHighlightAndInfo();
		    }
	    }
    }

    /// <summary>
    /// Subclasses return true when they showed feedback for the target. The base class never does,
    /// so its highlight is hidden.
    /// </summary>
    protected virtual bool UpdateDragTargetFeedback( DrawnObject dropTarget )
    {
        // Base class doesn't implement any drop target behavior.
        return false;
    }

	#region Drop Target Feedback
	/// <summary>
	/// Shared by all objects, since only one drag happens at a time. Both references are cleared by
	/// SceneChangeCleanup.
	/// </summary>
	private static GameObject s_dropTargetHighlight = null;
	private static DrawnObject s_dropTargetMostRecentTarget = null;

	protected void ShowDeadDropAutoTapTargetFeedback()
	{
		ShowDropTargetHighlight( this, I2.Loc.ScriptLocalization.Script.Activate );
	}

	/// <summary>
	/// Reuses the shared highlight when the prefab name matches and replaces it when the target's
	/// footprint needs another prefab. The info text is then placed above the target.
	/// </summary>
	protected void ShowDropTargetHighlight( DrawnObject dropTarget, string infoText )
	{
		string highlightPrefabName = dropTarget.GetBlueHighlightPrefabName();
		if ( s_dropTargetHighlight == null )
		{
			s_dropTargetHighlight = Globals.CreateFromPrefabAt( highlightPrefabName, dropTarget.Root.transform.position );
			s_dropTargetHighlight.name = highlightPrefabName;
		}
		else if ( s_dropTargetHighlight.name != highlightPrefabName )
		{
			Destroy( s_dropTargetHighlight );
			s_dropTargetHighlight = Globals.CreateFromPrefabAt( highlightPrefabName, dropTarget.Root.transform.position );
			s_dropTargetHighlight.name = highlightPrefabName;
		}
		else
		{
			s_dropTargetHighlight.SetActive( true );
			s_dropTargetHighlight.transform.position = dropTarget.Root.transform.position;
		}

		s_dropTargetMostRecentTarget = dropTarget;
		Singleton<InLevel_UIEventHandler>.Instance.DropTargetInfo.transform.position = dropTarget.PositionTopCenter;
		Singleton<InLevel_UIEventHandler>.Instance.DropTargetText.SetText( infoText, "", "" );
		Singleton<InLevel_UIEventHandler>.Instance.DropTargetInfo.SetActive( true );
	}

    /// <summary>
    /// Hides, without destroying, the shared highlight and the info panel.
    /// </summary>
    protected void HideDropTargetHighlightAndInfo()
    {
        if ( s_dropTargetHighlight != null && s_dropTargetHighlight.activeSelf )
        {
            s_dropTargetHighlight.SetActive( false );
        }
        if ( Singleton<InLevel_UIEventHandler>.Instance.DropTargetInfo.activeSelf )
        {
            Singleton<InLevel_UIEventHandler>.Instance.DropTargetInfo.SetActive( false );
        }
    }
	#endregion Drop Target Feedback

    /// <summary>
    /// Maps supported footprints (1×1, 1×2, 2×1, 2×2, 3×2, 3×3) to blue highlight prefabs. Off-grid
    /// objects and unsupported sizes use the blue circle.
    /// </summary>
    public string GetBlueHighlightPrefabName()
    {
        if ( !RequiresCellPlacement )
        {
            return "Highlight Circle_Blue1x1";
        }

        if ( Definition.WidthInTiles == 1 )
        {
            if ( Definition.HeightInTiles == 1 )
            {
                return "Highlight_Blue1x1";
            }
            if ( Definition.HeightInTiles == 2 )
            {
                return "Highlight_Blue1x2";
            }
        }
        else if ( Definition.WidthInTiles == 2 )
        {
            if ( Definition.HeightInTiles == 1 )
            {
                return "Highlight_Blue2x1";
            }
            if ( Definition.HeightInTiles == 2 )
            {
                return "Highlight_Blue2x2";
            }
        }
        else if ( Definition.WidthInTiles == 3 )
        {
            if ( Definition.HeightInTiles == 2 )
            {
                return "Highlight_Blue3x2";
            }
            if ( Definition.HeightInTiles == 3 )
            {
                return "Highlight_Blue3x3";
            }
        }

        GuiManager.ErrorMessage( "Unhandled object dimensions for finding a blue highlight: " + this + " (" + Definition.WidthInTiles + ", " + Definition.HeightInTiles + ")" );
        // Call the 1x1 just assuming something small is playing it fastish with a debug build, and having it highlight it better than a brown one.
        return "Highlight Circle_Blue1x1";
    }

    /// <summary>
    /// Brown highlight for non-draggable objects, using the same footprint mapping as the blue one.
    /// </summary>
    public string GetBrownHighlightPrefabName()
    {
        if ( !RequiresCellPlacement )
        {
            return "Highlight Circle_Brown1x1";
        }

        if ( Definition.WidthInTiles == 1 )
        {
            if ( Definition.HeightInTiles == 1 )
            {
                return "Highlight_Brown1x1";
            }
            if ( Definition.HeightInTiles == 2 )
            {
                return "Highlight_Brown1x2";
            }
        }
        else if ( Definition.WidthInTiles == 2 )
        {
            if ( Definition.HeightInTiles == 1 )
            {
                return "Highlight_Brown2x1";
            }
            if ( Definition.HeightInTiles == 2 )
            {
                return "Highlight_Brown2x2";
            }
        }
        else if ( Definition.WidthInTiles == 3 )
        {
            if ( Definition.HeightInTiles == 2 )
            {
                return "Highlight_Brown3x2";
            }
            if ( Definition.HeightInTiles == 3 )
            {
                return "Highlight_Brown3x3";
            }
        }

        GuiManager.ErrorMessage( "Unhandled object dimensions for finding a Brown highlight: " + this + " (" + Definition.WidthInTiles + ", " + Definition.HeightInTiles + ")" );
        // Call the 1x1 just assuming something small is playing it fastish with a debug build, and having it highlight it better than a brown one.
        return "Highlight Circle_Brown1x1";
    }

    /// <summary>
    /// Yellow highlight for draggable non-matchables. In home areas it also shows a tip when more
    /// than two of this type exist and none has taps.
    /// </summary>
    public string GetBlackHighlightPrefabName()
    {
        // If there are at least 3 non-matching objects and no taps remaining
        if ( Game.InAHomeArea && DrawnObjectLists[ Definition ].Count > 2 && !HasTapsAvailable)
        {
            TomeTip.ShowGameTip( GameTipTypeID.Tip_NonMatchingObjects );
        }

        if ( !RequiresCellPlacement )
        {
            return "Highlight Circle_Yellow1x1";
        }

        if ( Definition.WidthInTiles == 1 )
        {
            if ( Definition.HeightInTiles == 1 )
            {
                return "Highlight_Yellow1x1";
            }
            if ( Definition.HeightInTiles == 2 )
            {
                return "Highlight_Yellow1x2";
            }
        }
        else if ( Definition.WidthInTiles == 2 )
        {
            if ( Definition.HeightInTiles == 1 )
            {
                return "Highlight_Yellow2x1";
            }
            if ( Definition.HeightInTiles == 2 )
            {
                return "Highlight_Yellow2x2";
            }
        }
        else if ( Definition.WidthInTiles == 3 )
        {
            if ( Definition.HeightInTiles == 2 )
            {
                return "Highlight_Yellow3x2";
            }
            if ( Definition.HeightInTiles == 3 )
            {
                return "Highlight_Yellow3x3";
            }
        }

        GuiManager.ErrorMessage( "Unhandled object dimensions for finding a Yellow highlight: " + this + " (" + Definition.WidthInTiles + ", " + Definition.HeightInTiles + ")" );
        // Call the 1x1 just assuming something small is playing it fastish with a debug build, and having it highlight it better than a brown one.
        return "Highlight Circle_Yellow1x1";
    }

	/// <summary>
	/// Counts a move, releases momentum, then brings cell-placed objects dropped outside the board
	/// back by swooping. Off-grid objects dropped outside the wide bounds go to a free cell unless
	/// their definition allows it.
	/// </summary>
	public void PlayerDroppedFromDrag()
	{
		// When the player drops an object we count it as a move.
		BrataRen.MergeDragons.LevelUtils.Stats.movesCount++;

		if ( m_dragMomentum != null )
		{
			m_dragMomentum.DragReleased();
		}

        bool dropTargetIsApplicable = CheckForDeadDropAutoTapConditions();
        if (dropTargetIsApplicable)
        {
            Tapped();
            HideDropTargetHighlightAndInfo();
        }

        if ( Definition.RequiresCellPlacement && !Singleton<Board>.Instance.InBounds_WorldSpace( Position2D, true ) )
        {
            // Still relevant to match and reposition
            // Make it swoop back to a valid spot after releasing over the edge.
            // Note that SwoopDropToFreeMetaCell(this) doesn't really work for a cell-targeted object,
            //      so we have to do this manually.
            MatchState = MatchStateID.SwoopingToCell;
        }
        else if ( !Definition.RequiresCellPlacement && !Definition.CanDropFarOutOfBounds )
        {
            if ( !Singleton<Board>.Instance.InWideBounds_WorldSpace( Root.transform.position ) )
            {
                Globals.SwoopDropToFreeMetaCell( this );
            }
        }

        CheckForDropOnMonsterActionTarget( true );

		// Has to happen the same size as the selection update at the end of this function, because the show highlight update
		// will only update once the TargetCell is moved (and so causes visual flicker)
        if ( s_dropTargetHighlight != null && s_dropTargetHighlight.activeSelf )
        {
            HideDropTargetHighlightAndInfo();
        }
    }

    private bool CheckForDeadDropAutoTapConditions()
    {
		return false;
	}

	private void HideAnyDeadDropAutoTargetFeedback()
	{
	}

    /// <summary>
    /// The overloads below default to no green arrow, a current target that should exist, and no
    /// forced occupancy.
    /// </summary>
    public void UpdateDragOrClickTargetCell( MetaCell metaCell )
    {
        UpdateDragOrClickTargetCell( metaCell, false );
    }

    public void UpdateDragOrClickTargetCell( MetaCell newTargetCell, bool createGreenArrowFeedback )
    {
        UpdateDragOrClickTargetCell( newTargetCell, createGreenArrowFeedback, false );
    }

    public void UpdateDragOrClickTargetCell( MetaCell newTargetCell, bool createGreenArrowFeedback, bool expectCurrentTargetMetaCellToBeNull )
    {
        UpdateDragOrClickTargetCell( newTargetCell, createGreenArrowFeedback, expectCurrentTargetMetaCellToBeNull, false );
    }

    /// <summary>
    /// Retargets a drag or click. Depending on the new block, the object occupies it,
    /// overlap-occupies it for a forming merge, marks its occupants to be pushed, or highlights
    /// obstructing cells red. A null block only clears the push list.
    /// </summary>
    public void UpdateDragOrClickTargetCell( MetaCell newTargetCell, bool createGreenArrowFeedback, bool expectCurrentTargetMetaCellToBeNull, bool forceOccupyNewTargetImmediately )
	{
        if ( newTargetCell == null )
		{
			ClearCurrentPushList(); // Also release partner locks for off grid matched & clear visuals
			return;
		}

		if ( CheckForDeadDropAutoTapConditions() )
		{
            ShowDeadDropAutoTapTargetFeedback();
        }
        else
        {
            HideAnyDeadDropAutoTargetFeedback();
        }

		// A null current target is reported unless the caller said to expect it. Forced occupancy
		// takes the block immediately, and an unchanged target exits early.
		if ( m_targetMetaCell == null )
		{
			if ( !expectCurrentTargetMetaCellToBeNull )
				GuiManager.ErrorMessage( "Existing target metacell is null in UpdateDragTargetCell()" );
		}
        else if ( forceOccupyNewTargetImmediately )
        {
            OccupyMetaCell( newTargetCell );
        }
		else if ( m_targetMetaCell.Equals( newTargetCell ) )
		{
			// No cell change, so don't go through the logic to check if it can be occupied.
			// Although, we might want to also not go through this to avoid re-triggering for red highlights.
			return;
		}

        bool addPushListFeedback = false;
        if ( newTargetCell.Equals( m_metaCell ) )
		{
			// I think we only want to occupy cells if we end up swooping to them.
			// Like, when we hover over occupied item a, and move to overlap item b in the same metacell,
			// then move back over to metacell a, we don't want metacell a to now appeared occupied.
			newTargetCell = m_metaCell;
		}

        MetaCell oldMetaCell = m_targetMetaCell;
        m_targetMetaCell = newTargetCell;

		RemoveGreenArrow();
        if ( oldMetaCell != null )
        {
            oldMetaCell.UnhighlightAnyRedCells();
        }

        // The old partner reservations are released before the new target is searched.
        ClearMatchPartners();
        MatchState = MatchStateID.SwoopingToCell;

		// Will get set to false for implicit match drops.
        bool doLegacyHighlighting = true;
        // A free block is occupied at once. An overlap needs at least two partners; otherwise, if
        // its occupants can be pushed out, they are marked to be pushed.
        if ( m_targetMetaCell.CanBeOccupiedBy( this ) )
		{
			TryOccupyTargetCell();
			CheckForMatchPartners();

            if ( createGreenArrowFeedback )
            {
                AddGreenArrow( m_targetMetaCell.Center );
            }
            doLegacyHighlighting = false;
		}
		else if ( m_targetMetaCell.CanBeOverlapOccupiedBy( this ) )
		{		
			CheckForMatchPartners();

			// This alone is enough to distinguish overlap intentions.
			if ( m_matchPartners != null && m_matchPartners.Count >= 2 )
			{
				OverlapOccupyMetaCell( m_targetMetaCell );
				doLegacyHighlighting = false;
			}
            else if ( m_targetMetaCell.OccupantsCanBePushedOutAndOccupiedBy( this ) )
            {
                doLegacyHighlighting = false;
                addPushListFeedback = true;
                UpdatePushListForNewTargetMetaCell();
            }
		}
        else if ( m_targetMetaCell.OccupantsCanBePushedOutAndOccupiedBy( this ) )
        {
            CheckForMatchPartners(); // Is fine even if it can't occupy the cell.
            doLegacyHighlighting = false;
            addPushListFeedback = true;
        }

        if ( doLegacyHighlighting )
		{
            m_targetMetaCell.HighlightRed_AnyObstructingCells( this );
        }
        if ( addPushListFeedback )
        {
            UpdatePushListForNewTargetMetaCell();
        }
        else
        {
            ClearCurrentPushList();
        }
	}

    /// <summary>
    /// Brings m_pushList in line with the target's occupants: it stops pushing objects no longer
    /// there and starts pushing new ones. Removal runs backwards so indices stay valid.
    /// </summary>
    private void UpdatePushListForNewTargetMetaCell()
    {
        List<DrawnObject> newList = m_targetMetaCell.GetOccupants();

        // Get rid of occupants not in new cell.
        if ( m_pushList == null && newList == null )
        {
            return;
        }

        if ( m_pushList != null && newList != null )
        {
            for ( int existingIndex = m_pushList.Count - 1; existingIndex >= 0; existingIndex-- )
            {
                if ( !newList.Contains( m_pushList[ existingIndex ] ) )
                {
                    RemoveFromPushList( existingIndex );
                }
            }
        }

        if ( newList == null && m_pushList != null )
        {
            ClearCurrentPushList(); // Used if we're going to end up calling it later.
        }

        if ( newList != null )
        {
            if ( m_pushList == null )
            {
                m_pushList = new List<DrawnObject>();
            }

            foreach ( DrawnObject incomingObj in newList )
            {
                if ( !m_pushList.Contains( incomingObj ) )
                {
                    AddToPushList( incomingObj, m_targetMetaCell );
                }
            }
        }
    }

    /// <summary>
    /// Stops the push animation on every listed object, last first, so indices stay valid.
    /// </summary>
    private void ClearCurrentPushList()
    {
        if ( m_pushList == null || m_pushList.Count == 0 )
            return;

        for ( int i = m_pushList.Count - 1; i >= 0; i-- )
        {
            RemoveFromPushList( i );
        }
    }

    private void AddToPushList(DrawnObject newPushedObj, MetaCell pushZone)
    {
        m_pushList.Add( newPushedObj );
        ObjectAnim.PlayPushed( newPushedObj, pushZone );
    }

    private void RemoveFromPushList(int atIndex)
    {
        DrawnObject toRemove = m_pushList[atIndex];
        m_pushList.RemoveAt( atIndex ); // Removes from m_pushList for sure
        ObjectAnim.StopPushed( toRemove ); // Takes it off any pushing attempts
    }

    /// <summary>
    /// Movers may pick up the object only while it is Idle.
    /// </summary>
    public bool Dragging_CanBeMovedMOM()
    {
        if ( MatchState == MatchStateID.Idle )
        {
            return true;
        }

        return false;
	}
	#endregion Drag

	#region Swapping
    /// <summary>
    /// Lets a mover drop this object on another. Same-type objects that can overlap and would form
    /// a merge keep their cells and merge; other draggable cell-placed objects swap blocks.
    /// </summary>
    public bool TrySwapObjectWith_OrMatchOverlap(DrawnObject obj)
    {
        if ( obj == null )
        {
            return false;
        }

		if ( obj == this )
		{
			GuiManager.ErrorMessage( "Trying to Swap An Object with Itself in TrySwapObjectWith_OrMatchOverlap(): " + this );
			return false;
		}

        if ( m_metaCell == null || obj.m_metaCell == null )
        {
            return false;
        }

        if ( !Definition.RequiresCellPlacement || !obj.Definition.RequiresCellPlacement )
        {
            return false;
        }

        if ( !IsInADraggableState() || !obj.IsInADraggableState())
        {
            return false;
        }

        // This let's us use touch mover to overlapped items while retaining their positions (as long as they'll match)
        if ( Definition == obj.Definition && obj.m_metaCell.CanBeOverlapOccupiedBy( this ) && CheckForEnoughMatchPartnersWithRespectToCell( obj.m_metaCell ) )
        {
            UpdateDragOrClickTargetCell( obj.m_metaCell, true, true );
            return true;
        }

        return SwapMetaCellsWith( obj );
    }

    /// <summary>
    /// Frees both blocks, then puts this object near the other's old block and the other near this
    /// one's. If the first search fails both are restored; if the second fails the other object
    /// goes into a loot orb.
    /// </summary>
    public bool SwapMetaCellsWith(DrawnObject obj)
	{
		if ( obj == this )
		{
			GuiManager.ErrorMessage( "Trying to run SwapMetaCellsWith() on the same object as itself: " + this );
			return false;
		}

        // Swapping positions
        MetaCell thisOldMetaCell = m_metaCell;
        MetaCell otherOldMetaCell = obj.m_metaCell;

        VacateMetaCell();
        obj.VacateMetaCell();

        // TheLockedNewLocation options avoid the situation where an object swaps with another, then searches for the
        // nearest open cell, and ends up back in the cell it started in (which will appear valid because it vacated when it started
        // swapping.

        MetaCell otherResultCell = Singleton<Board>.Instance.GetEmptyMetaCellNear( otherOldMetaCell, true, 0, thisOldMetaCell.m_widthInCells, thisOldMetaCell.m_heightInCells, CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.PreferAdjacent, false, true );
        if ( otherResultCell == null )
        {
            OccupyMetaCell( thisOldMetaCell );
            obj.OccupyMetaCell( otherOldMetaCell );
            return false;
        }

        UpdateDragOrClickTargetCell( otherResultCell, true, true, true );

        MetaCell thisResultCell = Singleton<Board>.Instance.GetEmptyMetaCellNear( thisOldMetaCell, true, -1, otherOldMetaCell.m_widthInCells, otherOldMetaCell.m_heightInCells, CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.PreferAdjacent, false, true );
		if ( thisResultCell == null )
		{
			LootOrb.CreateFromInstance(obj);
			obj.DestroyDrawnObject();
        }
        else
        {
            obj.UpdateDragOrClickTargetCell( thisResultCell, false, true, true );
        }

        return true;
    }
    #endregion Swapping

    #region Occupation
    /// <summary>
    /// Occupies the target block normally only if it can be occupied; returns whether it did.
    /// </summary>
    private bool TryOccupyTargetCell()
	{
		if ( m_targetMetaCell == null )
		{
			return false;
		}

		if ( !m_targetMetaCell.CanBeOccupiedBy( this ) )
		{
			return false;
		}

        OccupyMetaCell( m_targetMetaCell );
        return true;
    }

	/// <summary>
	/// Takes the overlap slot of the target block if allowed; returns whether it did.
	/// </summary>
	private bool TryOverlapOccupyTargetCell()
	{
		if ( m_targetMetaCell == null )
		{
			return false;
		}

		if ( !m_targetMetaCell.CanBeOverlapOccupiedBy( this ) )
		{
			return false;
		}

        OverlapOccupyMetaCell( m_targetMetaCell );
        return true;
    }

    public void OccupyMetaCell( MetaCell newMetaCell )
    {
        OccupyMetaCell( newMetaCell, false );
    }

    public void OverlapOccupyMetaCell( MetaCell newMetaCell )
    {
        OccupyMetaCell( newMetaCell, true );
    }

    /// <summary>
    /// Moves the object into a block, leaving its old one first. If it already fills the block,
    /// only the target is updated, which matters when returning to a cell it never left.
    /// </summary>
    public void OccupyMetaCell(MetaCell newMetaCell, bool useOverlappingSlot)
    {
        if ( !RequiresCellPlacement )
        {
            GuiManager.ErrorMessage( "Trying to make object " + name + " occupy a cell when it isn't a cell-placeable item." );
            return;
        }

        if ( newMetaCell == null )
		{
			GuiManager.ErrorMessage( "In OccupyMetaCell newMetaCell was null." );
			return;
		}

		if ( newMetaCell.IsFullyOccupiedBy( this, true ) )
		{
            m_targetMetaCell = newMetaCell; // Important for when an object moves back to a cell that it's already occupying
            return;
        }

        VacateMetaCell();

		m_metaCell = newMetaCell;
        m_targetMetaCell = newMetaCell;

		if ( useOverlappingSlot )
		{
			m_metaCell.SetOverlapOccupant( this );
		}
		else
		{
        	m_metaCell.SetOccupant( this );
        }
	}

    /// <summary>
    /// Clears the target block of every occupant, overlap slot included, takes it by force, then
    /// resettles each pushed object near it. Returns false if the block's occupants can't be
    /// pushed.
    /// </summary>
    public bool TryOccupyTargetMetaCellByPushingOccupants()
    {
        if ( !m_targetMetaCell.OccupantsCanBePushedOutAndOccupiedBy( this ) )
        {
            return false;
        }

        List<DrawnObject> existingOccupants = m_targetMetaCell.GetOccupants();

        // Vacate all occupants from target cell manually so we can force push dead locked
        // overlap spaces too
        if ( existingOccupants != null )
        {
            foreach ( DrawnObject pushedOutObject in existingOccupants )
            {
                if ( pushedOutObject == this)
                    continue;

                pushedOutObject.VacateMetaCell();
            }
        }

        // This will vacate all persons from the target cell (including overlap)
        UpdateDragOrClickTargetCell( m_targetMetaCell, false, false, true );

        if ( existingOccupants != null )
        {
            foreach ( DrawnObject pushedOutObject in existingOccupants )
            {
                if ( pushedOutObject == this )
                    continue;

                pushedOutObject.ForcePushHomelessObjectToNewLocationOrOrb( m_targetMetaCell );
            }
        }

        return true;
    }

	/// <summary>
	/// Resettles an object whose block was taken: the nearest empty block of its size near the
	/// given one, or a loot orb when none exists. A leftover block is reported and vacated first.
	/// </summary>
	public void ForcePushHomelessObjectToNewLocationOrOrb( MetaCell nearCell )
    {
		if ( m_metaCell != null )
		{
			GuiManager.ErrorMessage( "Calling ForcePushHomelessObjectToNewLocationOrOrb() on an object that still has a meta cell. That's unexpected.\nObject: " + this + " in cell " + m_metaCell );
			m_metaCell.Vacate( this );
		}

        MetaCell homelessResult = Singleton<Board>.Instance.GetEmptyMetaCellNear( nearCell, true, -1, Definition.WidthInTiles, Definition.HeightInTiles, CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.PreferAdjacent, false, true );
        if ( homelessResult == null )
        {
			// There's nowhere to send this guy
			LootOrb.CreateFromInstance( this );
			DestroyDrawnObject();
			return;
        }

		UpdateDragOrClickTargetCell( homelessResult, false, true, true ); // Don't set green arrow.
	}

	/// <summary>
	/// Leaves the occupied block. The target is cleared only when it pointed at that same block, so
	/// a move in progress keeps its destination.
	/// </summary>
	public void VacateMetaCell()
	{
		if ( m_metaCell != null )
		{
            if ( m_targetMetaCell == m_metaCell )
            {
                m_targetMetaCell = null;
            }
			m_metaCell.Vacate( this );
		}

		m_metaCell = null;
	}
	#endregion Occupation

	#region Static Access
	// static to guid map
	public static DrawnObject TryGetFromGuidMap( ulong guid )
	{
		// Returns the live object for a GUID, or null with an error when it is missing, holds a
		// null entry, or has no gameObject.
		if ( !GuidMap.ContainsKey( guid ) )
		{
			GuiManager.ErrorMessage( "Trying to look up object based on GUID: " + guid + " in " + GuidMap.m_nameForDebugging + ", but it's not there." );
			return null;
		}

		DrawnObject obj = GuidMap[guid];
		if ( obj == null )
		{
			GuiManager.ErrorMessage( "Got DrawnObject based on GUID: " + guid + " in " + GuidMap.m_nameForDebugging + ", but the value at that map location was null." );
			return null;
		}

		if ( obj.gameObject == null )
		{
			GuiManager.ErrorMessage( "Got DrawnObject based on GUID: " + guid + " in " + GuidMap.m_nameForDebugging + ", but its gameObject is null." );
			return null;
		}

		return obj;
	}
	#endregion Static Access

	#region Data Access and Editing
	/// <summary>
	/// Definitions without categories have none.
	/// </summary>
	public bool HasCategory(CategoryID category)
	{
		if ( Definition.Categories == null )
			return false;

		return Definition.Categories.Contains( category );
	}

	/// <summary>
	/// Snaps the sprite back to its rest rotation and scale and the animation target back to its
	/// original offset. The sprite itself should sit at zero local position except for draw-only
	/// objects.
	/// </summary>
	public void RestoreLocalPositionScaleRotation()
    {
        transform.localScale = m_restingScale;
        transform.localRotation = m_originalRotation;
        if ( m_localPositionAnimTarget != null )
        {
	        m_localPositionAnimTarget.transform.localPosition = m_originalPosition;
        }

		if ( MatchState != MatchStateID.DrawOnly && transform.localPosition != Vector3.zero )
		{
			GuiManager.ErrorMessage( "Drawn Object's local position is non-zero: " + name );
		}
    }

    public void RestoreLocalRotation()
    {
        transform.localRotation = m_originalRotation;
    }

    public void RestoreLocalScale()
    {
        transform.localScale = m_restingScale;
    }

    /// <summary>
    /// Multiplies the current resting scale. The next RefreshShrinkScaleFromTapOrHarvest recomputes
    /// it from the original scale and discards this change.
    /// </summary>
    public void ScaleRestingScale( float scaleAmount )
    {
        m_restingScale *= scaleAmount;
	}

    public void SetLocalRootPosition(Vector2 pos)
	{
		// The local root setters keep Root's current local z unless a z is given.
		m_root.transform.localPosition = new Vector3( pos.x, pos.y, m_root.transform.localPosition.z );
    }

    public void SetLocalRootPosition(Vector3 pos)
    {
        m_root.transform.localPosition = new Vector3(pos.x, pos.y, m_root.transform.localPosition.z);
	}

    public void SetLocalRootPosition(float x, float y)
    {
        m_root.transform.localPosition = new Vector3(x, y, m_root.transform.localPosition.z);
	}

	// v0.25 interface with xyz anim tweens.
    public void SetLocalRootPosition(float x, float y, float z)
    {
        m_root.transform.localPosition = new Vector3(x, y, z);
    }

    /// <summary>
    /// Positions Root so the drawn sprite lands at pos. For example, drawn target (5, 2) with an
    /// animation offset of (0, 0.3) puts Root at (5, 1.7), keeping Root's z.
    /// </summary>
    public void SetDrawnPosition(Vector3 pos)
    {
		Vector3 backAdjustedPos = new Vector3( pos.x - LocalPositionAnimTarget.transform.localPosition.x, pos.y - LocalPositionAnimTarget.transform.localPosition.y, Z );
		SetRootPosition( backAdjustedPos );
    }

	public void SetRootPosition( Vector2 pos )
	{
        // The 2D setters filter infinities and NaN through Globals and keep Root's z, so depth
        // stays with UpdateZ.
        pos = Globals.InfinityAndNaNCheck( pos );

		m_root.transform.position = new Vector3( pos.x, pos.y, m_root.transform.position.z );
	}

	public void SetRootPosition(Vector3 pos)
	{
        pos = Globals.InfinityAndNaNCheck( pos );

        m_root.transform.position = new Vector3(pos.x, pos.y, m_root.transform.position.z);
	}

	public void SetRootPosition(float x, float y)
	{
		SetRootPosition(new Vector2(x,y));
    }

    public void SetRootPosition(float x, float y, float z)
    {
        // Only this overload writes z, so depth updates and loading go through it.
        Vector3 checkedPos = Globals.InfinityAndNaNCheck(new Vector3(x, y, z));

        m_root.transform.position = checkedPos;
    }

    /// <summary>
    /// Offsets Root directly without the NaN filter, keeping z.
    /// </summary>
    public void MoveRootPosition(Vector2 movementVector)
    {
        m_root.transform.position = new Vector3( movementVector.x + X, movementVector.y + Y, Z );
    }

    // The component version might still be useful once the rubber band code is confirmed working.
    public void MoveRootPositionAtSpeedInDirection( Vector2 movementVector, float speed )
    {
        // Moves speed × deltaTime along the normalized direction. For example, speed 2 at 60 fps
        // gives about 0.033 units per frame.
        movementVector.Normalize();
        speed *= Time.deltaTime;
        movementVector *= speed;

        MoveRootPosition( movementVector ); 
    }

    // The component version might still be useful once the rubber band code is confirmed working.
    public void MoveRootToward_WithRubberBand( Vector2 destination, float ratioOfDistanceToCoverPerFrame, float maxSpeed )
    {
		// Takes a share of the gap each frame but caps it at maxSpeed. For example, a 0.5 share of
		// a 1.0 gap in a 0.02-second frame is 25 units/s; with maxSpeed 10 the nudge is scaled by
		// 10/25 to 0.2.
		float totalDistanceFromTarget = Vector2.Distance( Position2D, destination );
		Vector2 nudge = destination - Position2D;
        nudge *= ratioOfDistanceToCoverPerFrame;
        Vector2 nextHop = Position2D + nudge;

		float afterNudgeDistanceRemaining = Vector2.Distance( nextHop, destination );
        float approximateSpeed = Mathf.Abs(totalDistanceFromTarget - afterNudgeDistanceRemaining) / Time.deltaTime;

        if ( approximateSpeed > maxSpeed )
        {
            nudge *= maxSpeed / approximateSpeed;
            nextHop = Position2D + nudge;
        }

        MoveRootPosition( nudge );
    }

    /// <summary>
    /// Heads straight at the destination at a constant speed, with no stop at arrival.
    /// </summary>
    public void MoveRootTowardAtSpeed( Vector2 destination, float speed )
    {
        Vector2 movementVector = destination - Position2D;
        MoveRootPositionAtSpeedInDirection( movementVector, speed );
    }

    /// <summary>
    /// Off-grid objects outside the board bounds are moved to a random point inside them.
    /// </summary>
    public void MoveOffGridObjInBoundsIfNeeded()
    {
        if ( RequiresCellPlacement )
            return;

        if ( !Singleton<Board>.Instance.m_bounds.Contains( Root.transform.position ) )
        {
            SetRootPosition( Globals.Random( Singleton<Board>.Instance.m_bounds.min.x, Singleton<Board>.Instance.m_bounds.max.x ), Globals.Random( Singleton<Board>.Instance.m_bounds.min.y, Singleton<Board>.Instance.m_bounds.max.y ) );
        }
    }

    /// <summary>
    /// Moves the animation target. Without a z, it uses Root's world z as the local z.
    /// </summary>
    public void SetLocalPosition(float x, float y)
    {
		m_localPositionAnimTarget.transform.localPosition = new Vector3( x, y, m_root.transform.position.z );
    }

    public void SetLocalPosition(float x, float y, float z)
    {
		m_localPositionAnimTarget.transform.localPosition = new Vector3( x, y, z );
    }

    public void SetLocalScaleToXOnLargestSide( float largestSideTargetSize )
    {
        Globals.SetLocalScaleToXOnLargestSide( gameObject, largestSideTargetSize );
    }
	#endregion Data Access

    public bool Intersects(DrawnObject target)
    {
        return Renderer.bounds.Intersects( target.Renderer.bounds );
	}

    /// <summary>
    /// Collects every registered object that can be taken home. When there is more than one, they
    /// are sorted with the take-home comparer.
    /// </summary>
    public static List<DrawnObject> GetCanBringHomeList()
    {
        List<DrawnObject> objectsThatCanBeBroughtHomeList = new List<DrawnObject>();

        foreach ( List<DrawnObject> list in DrawnObjectLists.Values )
        {
            foreach ( DrawnObject obj in list )
            {
                if ( obj.CanBringHome() )
                {
                    objectsThatCanBeBroughtHomeList.Add( obj );
                }
            }
        }

        if ( objectsThatCanBeBroughtHomeList.Count > 1 )
        {
            // Sort by department first
            objectsThatCanBeBroughtHomeList.Sort( new Comparer_SortForTakeHomeFromLevel() );
        }

        return objectsThatCanBeBroughtHomeList;
	}

    /// <summary>
    /// Returns the nearest object by squared distance; the first wins ties. An empty list gives
    /// null.
    /// </summary>
    public DrawnObject GetClosest( List<DrawnObject> objs )
    {
        DrawnObject closest = null;
        float closestDistance = float.MaxValue;

        foreach ( DrawnObject obj in objs )
        {
            Vector2 vec = obj.Position2D - Position2D;
            float dist = vec.SqrMagnitude();
            if ( dist < closestDistance )
            {
                closestDistance = dist;
                closest = obj;
            }
        }

        return closest;
    }

    /// <summary>
    /// Reserves a constructible, available object for a builder. A general reservation failing at
    /// that point is reported as an error.
    /// </summary>
    public bool TryReserveForBuild( DrawnObject reserver)
    {
        if ( !Build_IsAvailable() )
        {
            return false;
        }

        if ( !TryReserveForGeneralUse( reserver ) )
        {
            // Errored on TryReserve, which shouldn't be possible
            GuiManager.ErrorMessage( "Error: Failed to reserve an object for general use after reserving it for build succeeded. Object: " + name + ". Reserver: " + reserver.name );
            return false;
        }

        return true;
    }

    public bool Build_IsAvailable()
    {
        if ( Constructible == null )
        {
            return false;
        }

        return AvailableForGeneralUse();
    }

    /// <summary>
    /// General use needs Idle and not dead. A missing gameObject is reported but does not block.
    /// </summary>
    public bool AvailableForGeneralUse()
    {
        if ( MatchState != MatchStateID.Idle )
            return false;

        if ( gameObject == null )
        {
            GuiManager.ErrorMessage( "GameObject is null when it should not be: " + name + " [" + m_guid + "]" );
        }

        if ( Dead )
            return false;

        return true;
    }

    /// <summary>
    /// Only idle monsters look for a target under the pointer or above themselves to act on.
    /// </summary>
    public void CheckForDropOnMonsterActionTarget( bool showFeedbackTextIfAvailable )
    {
        // Monsters don't find their own drop target
        if ( IsAMonster && MatchState == MatchStateID.Idle )
        {
            DrawnObject potentialDropTarget = GetDropTarget();
            if ( potentialDropTarget != null )
            {
                DroppedOnPotentialActionObject( potentialDropTarget, showFeedbackTextIfAvailable );
            }
        }
    }

    // Monsters don't do anything when an off-grid object is moved over them
    protected virtual void DroppedOnPotentialActionObject( DrawnObject potentialTarget, bool showFeedbackTextIfAvailable )
    {
    }

    /// <summary>
    /// Tries the object under the finger first, but keeps it only if it has user-directed actions.
    /// Otherwise it probes just above this object's top and returns whatever is there.
    /// </summary>
    private DrawnObject GetDropTarget()
    {
        // Relevant to click interact and drag and drop.
        DrawnObject dropTarget = null;

        // See if the object under the mouse is a viable drop target
        Vector2 mouseFinger = ( Vector2 ) InputManager.MouseFingerPositionWorldSpace;
        dropTarget = GetDropTargetUnder( mouseFinger );
        if ( dropTarget != null && dropTarget.HasActionsAvailable( AutonomyLevelID.UserDirected ) )
        {
			// We count interesting animals and other elements being in the way of the mouse's position.
            return dropTarget;
        }
        
        // See if the object at the canvas target location is a viable drop target
        // What we want to check here is the position of the button on the rotated object.
        // Ignore X because it shouldn't substantially change. Y varies massively because we base the animation on
        // the center pivot of the object, not the edge where the button attaches.
        Vector2 mouseObjectRelative = new Vector2( X + ( m_originalPosition.x * m_restingScale.x ), Y + ( m_originalPosition.y * m_restingScale.y ) + m_originalHeightOffsetToTop );
        dropTarget = GetDropTargetUnder( mouseObjectRelative );
        return dropTarget;
    }

    /// <summary>
    /// Picks the object under the point nearest the camera (lowest z), ignoring itself and
    /// monsters. Otherwise it uses the occupant of the board cell there.
    /// </summary>
    private DrawnObject GetDropTargetUnder( Vector2 underThisPoint )
    {
        var objsUnderMouse = Globals.GetObjectsUnderWorldPoint( underThisPoint.x, underThisPoint.y );
        DrawnObject objWithLowestZ = null;
        foreach ( var obj in objsUnderMouse )
        {
            if ( obj == this )
                continue;

            if ( obj.IsAMonster )
                continue;

            if ( objWithLowestZ == null )
            {
                objWithLowestZ = obj;
            }
            else if ( obj.Z < objWithLowestZ.Z )
            {
                objWithLowestZ = obj;
            }
        }

        if ( objWithLowestZ != null )
            return objWithLowestZ;

        // If there was nothing above the dead cell, use that cell's occupant.
        Cell cellToTestDropAgainst = Singleton<Board>.Instance.GetCell( underThisPoint.x, underThisPoint.y, false, false );
        if ( cellToTestDropAgainst != null && cellToTestDropAgainst.Occupant != null )
        {
            return cellToTestDropAgainst.Occupant;
        }

        return null;
    }

    /// <summary>
    /// Finishes dying. Timed-out objects report to goals, and harvested, timed-out or tapped deaths
    /// spawn a death-loot prefab at the last position. The object is destroyed either way.
    /// </summary>
    private void TriggerDeathLootTableAndKillMe()
    {
		if ( m_deathReason == DeathReasonID.LifeTimedOut )
		{
			GoalManager.ObjectDiedFromTimeout( this );
		}

        // Spawn something where this guy died.
        if ( Definition.DeathLootTable != null )
        {
            if ( m_deathReason == DeathReasonID.HarvestedAway || m_deathReason == DeathReasonID.LifeTimedOut || m_deathReason == DeathReasonID.Tapped )
            {
                GameObject lootDrop = Definition.DeathLootTable.DropPrefab();
                Vector2 creationPoint = Position2D;
                // Destroying before spawning frees the cell so the loot can swoop into it.
                DestroyDrawnObject();

                DrawnObject newObject = CreateAtPointAndSwoopToFreeCell( lootDrop, creationPoint );
                Singleton<AudioManager>.Instance.PlayAt( Singleton<AudioManager>.Instance.SFX_ObjectGrowsOrMiscAppears, (Vector3) creationPoint );
                return;
            }
        }

        DestroyDrawnObject();
    }

	#region External Control

	#region carrying
    /// <summary>
    /// Shrinks the object to carry size, draws it on the carrier's sorting layer, and parents it to
    /// the carrier's animation target above the carrier's bounds, so it follows the carrier's
    /// animations.
    /// </summary>
    public void YouAreBeingCarried(DrawnObject carrier)
    {
        MatchState = MatchStateID.BeingCarried;
		SetLocalScaleToXOnLargestSide( k_CarryObjectSize );
		Renderer.sortingLayerID = carrier.Renderer.sortingLayerID;

		// Plop it down so it stays grounded while being carried.
		float changeForLocalScaling = LocalPositionAnimTarget.transform.localPosition.y * k_CarryObjectSize;
		SetRootPosition( carrier.X, carrier.Renderer.bounds.max.y - changeForLocalScaling );
		Root.transform.parent = carrier.LocalPositionAnimTarget.transform;
        ObjectAnim.PlayNewObjectAppear( this, false );
    }

    /// <summary>
    /// Unparents the object and sets it down. Cell-placed objects occupy the given block; off-grid
    /// ones swoop to its position. Idle state, sorting layer and tap hint are then restored.
    /// </summary>
    public void BeDroppedFromCarry( MetaCell targetMetaCell )
    {
		Root.transform.parent = null;
        if ( Definition.RequiresCellPlacement )
        {
            OccupyMetaCell( targetMetaCell );
            ObjectAnim.PlayDropFromCarry( this, targetMetaCell.Center );
        }
        else
        {
            ObjectAnim.PlayDropFromCarry_ScaleUpOnly( this );
            SwoopOffGridTo( targetMetaCell.X, targetMetaCell.Y, false, false );
        }
        Singleton<AudioManager>.Instance.PlayAt( Singleton<AudioManager>.Instance.SFX_Bundle_DropFromCarryHitGround, BundlePlayTypeID.Random, (Vector3) targetMetaCell.Center);
		MatchState = MatchStateID.Idle;
		Renderer.sortingLayerID = m_originalSortingLayerID;
        TryAddTapArrow(false);
        TryPlayUniqueAppearSound();
    }

    /// <summary>
    /// Releases a carried object without placing it, because the caller puts it in a loot orb.
    /// </summary>
    public void YouAreGoingToBeDroppedIntoLootOrbFromCarry()
    {
		Root.transform.parent = null;
		MatchState = MatchStateID.Idle;
    }
	#endregion

	#region Attack
    /// <summary>
    /// Adds the reserver to the user list when the object is available. Duplicate reservers are
    /// refused only when slow error checks are on.
    /// </summary>
    private bool TryReserveForGeneralUse( DrawnObject reserver )
    {
        if ( !AvailableForGeneralUse() )
        {
            return false;
        }

        if ( DEBUG.CheckErrors_ThisIsASlowOperation && m_users != null && m_users.Contains( reserver ) )
        {
            GuiManager.ErrorMessage( "Adding a user from an object that is already reserving it. Object: " + name + ". User: " + reserver.name );
            return false;
        }

        if ( m_users == null )
        {
            m_users = new List<DrawnObject>();
        }
        m_users.Add( reserver );
        return true;
    }

    /// <summary>
    /// Removes a user; a missing user is reported only with slow error checks.
    /// </summary>
    public void ReleaseFromUse( DrawnObject user )
    {
        if ( DEBUG.CheckErrors_ThisIsASlowOperation )
        {
            if ( m_users == null || !m_users.Contains( user ) )
            {
                GuiManager.ErrorMessage( "Trying to remove a user from an object that isn't using it. Object: " + name + ". User: " + user.name );
            }
        }

        m_users.Remove( user );
    }

    /// <summary>
    /// Checks whether a harvest can start for the autonomy level. Autonomous harvesters may not
    /// take the last shared charge: with 2 charges and 2 harvesters, idle monsters are refused
    /// while user-directed ones are allowed.
    /// </summary>
    public bool Harvest_IsAvailable(AutonomyLevelID autonomyLevel)
    {
        if ( !AvailableForGeneralUse() )
        {
            return false;
        }

        if ( Definition.HarvestLoot == null )
        {
            return false;
        }

        if ( autonomyLevel != AutonomyLevelID.UserDirected && Definition.HarvestRequiresDeadLand && Singleton<Board>.Instance.DeadCells.Count == 0 )
        {
            // Some objects are only harvestable when there are dead accessible tiles.
            return false;
        }

        if ( autonomyLevel == AutonomyLevelID.Idle && Definition.PreventHomeAutonomyHarvest )
        {
			// This is to prevent monsters from goig after harvest things in the home on their own, because there
			// will likely be things they should try to build first or whatever. This can be overriden by user-directed
			// harvesting.
			if ( Game.InAHomeArea || Game.InAnEventArea ) { return false; }
        }

        if ( !HarvestSlotsAvailable( autonomyLevel ) )
        {
            return false;
        }

        if ( m_harvestTimeoutTimer != null && !m_harvestTimeoutTimer.Done )
        {
            return false;
        }

        if ( Definition.HarvestIsExhaustible )
        {
            // An exhausted object with no active harvesters offers nothing more.
            if ( m_harvesters.Count == 0 && m_harvestChargesLeft <= 0 )
            {
                return false;
            }

            // Autonomous actions don't allow using the last charge until nobody is using the object anymore.
            if ( autonomyLevel == AutonomyLevelID.Idle && m_harvestChargesLeft <= m_harvesters.Count )
            {
                return false;
            }
        }

        return true;
	}

    /// <summary>
    /// A free slot, or, for user-directed requests, an idle harvester that could be displaced.
    /// </summary>
    public bool HarvestSlotsAvailable(AutonomyLevelID autonomyLevel)
    {
        if ( m_harvesters.Count < Definition.MaxConcurrentHarvesters )
        {
            return true;
        }

        if ( autonomyLevel == AutonomyLevelID.UserDirected )
        {
            // Attempt to kick other monsters off to be able to fit the user-initiated action in.
            for ( int i = 0; i < m_harvesters.Count; i++ )
            {
                if ( m_harvesters[i].AutonomyLevel == AutonomyLevelID.Idle )
                {
                    return true;
                }
            }
        }

        return false;
    }

	/// <summary>
	/// Reserves a harvest slot and a general reservation. The slot is returned if the general
	/// reservation fails.
	/// </summary>
	public bool TryReserveForHarvest(Monster reserver, AutonomyLevelID autonomyLevel)
    {
        if ( !Harvest_IsAvailable( autonomyLevel ) )
        {
            return false;
        }

        AddReserverToHarvestList( reserver, autonomyLevel );

        if ( !TryReserveForGeneralUse( reserver ) )
        {
            // Errored on TryReserve, which shouldn't be possible
            GuiManager.ErrorMessage( "Error: Failed to reserve an object for general use after reserving it for harvest succeeded. Object: " + name + ". Reserver: " + reserver.name );
            m_harvesters.Remove( reserver );
            return false;
        }

        return true;
    }

    /// <summary>
    /// Adds the reserver to the harvester list. When it is full, a user-directed request displaces
    /// the first idle harvester that agrees to stop.
    /// </summary>
    private void AddReserverToHarvestList( Monster reserver, AutonomyLevelID autonomyLevel )
    {
        // If we're not at our allowed number of simultaneous harvesters, just add now.
        if ( m_harvesters.Count < Definition.MaxConcurrentHarvesters )
        {
            m_harvesters.Add( reserver );
        }
        // Otherwise, try to kick an idle monster off the list to make room for the new user request
        else if ( autonomyLevel == AutonomyLevelID.UserDirected )
        {
            foreach ( Monster currentReserver in m_harvesters )
            {
                if ( currentReserver.AutonomyLevel == AutonomyLevelID.Idle )
                {
                    // Kick it out and add the user-requested one!
                    if ( currentReserver.SetToIdleIfInterruptible( false ) )
                    {
                        m_harvesters.Add( reserver );
                        return;
                    }
                }
            }
            GuiManager.ErrorMessage( "Trying to add harvester to reservation list m_harvesters, but it's full of all user-directed monsters." );
        }
        else
        {
            GuiManager.ErrorMessage( "Trying to add harvester to reservation list m_harvesters, but it's full and this monster is autonomous so can't kick any others out : " + reserver + " for object " + this );
        }
    }

    /// <summary>
    /// Releases both the harvest slot and the general reservation.
    /// </summary>
    public void ReleaseFromHarvestReservation(Monster harvester)
    {
        m_harvesters.Remove( harvester );
        ReleaseFromUse( harvester );
    }

    /// <summary>
    /// Drops one harvest item, restarts the cooldown, and on exhaustible objects spends a charge
    /// and shrinks. The object starts dying at 0 charges.
    /// </summary>
    public DrawnObject Harvest()
    {
		GoalManager.ObjectHarvestedFrom( this );
        DrawnObject harvested = Definition.HarvestLoot.Drop();

        if ( Definition.HarvestTimeoutSeconds > 0.0f )
        {
            if ( m_harvestTimeoutTimer == null )
            {
                m_harvestTimeoutTimer = new Timer( Definition.HarvestTimeoutSeconds );
            }
            else
            {
                m_harvestTimeoutTimer.Reset();
            }
        }

        if ( Definition.HarvestIsExhaustible )
        {
            m_harvestChargesLeft--;

            RefreshShrinkScaleFromTapOrHarvest();
            if (m_harvestChargesLeft <= 0)
            {
                HarvestExhausted();
            }
        }

        return harvested;
    }

    private void HarvestExhausted()
    {
        TrySetToSetToDying( DeathReasonID.HarvestedAway );
    }

    /// <summary>
    /// The counter alternates 1, 0, 1, …, so the harvest VFX plays on the first callback and every
    /// second one after.
    /// </summary>
    public void TweenRotateByOnCompleteCallback(string animationName)
    {
        // Objects might still be in an animation delay, which has this tween call set up for when triggered later,
        // but the game object is already destroyed.
        if ( gameObject == null )
        {
            return; 
        }

        m_tweenRotateThrottle++;
        m_tweenRotateThrottle = m_tweenRotateThrottle % 2;
        if ( m_tweenRotateThrottle == 0 )
        {
            return;
        }

		if ( animationName == "Harvest_MonsterAnim" )
		{
			AsMonster.ActionTarget.ActivateHarvestVFX();
		}
    }
    
    /// <summary>
    /// Opposite parity from the harvest throttle: the first callback skips and the second plays the
    /// build VFX and hue nudge.
    /// </summary>
    public void TweenBuildOnUpdateCallback(string animationName)
    {
        // Objects might still be in an animation delay, which has this tween call set up for when triggered later,
        // but the game object is already destroyed.
        if ( gameObject == null )
        {
            return; 
        }

        // Do less frequently, essentially in an Eulers mid loop style half step.
        m_tweenBuildVFXThrottle++;
        m_tweenBuildVFXThrottle = m_tweenBuildVFXThrottle % 2;
        if ( m_tweenBuildVFXThrottle == 1 )
        {
            return;
        }

		if ( animationName == "Build_MonsterAnim" )
		{
			AsMonster.ActionTarget.ActivateBuildVFX();
			Flasher.NudgeHue( AsMonster.ActionTarget, true );
		}
    }

    /// <summary>
    /// Effects are placed half a unit nearer the camera than the object.
    /// </summary>
    public void ActivateHarvestVFX()
    {
		Vector3 fxPos = new Vector3(X, Y, Z - 0.5f);
		Globals.CreateFromPrefabAt( "ParticleRoot_HarvestActivity", fxPos );
        Singleton<AudioManager>.Instance.PlayAt( Singleton<AudioManager>.Instance.SFX_Bundle_HarvestSwoop, BundlePlayTypeID.Random, Root );
    }

    public void ActivateBuildVFX()
    {
		Vector3 fxPos = new Vector3(X, Y, Z - 0.5f);
		Globals.CreateFromPrefabAt( "ParticleRoot_BuildActivity", fxPos );
        Singleton<AudioManager>.Instance.PlayAt( Singleton<AudioManager>.Instance.SFX_Bundle_BuildSwoop, BundlePlayTypeID.Random, Root );
    }

    /// <summary>
    /// Flashes the object white and applies negative HP. Returns true if this hit killed it.
    /// </summary>
    public bool DoDamage(float delta)
    {
        // Alert to damage received
        Flasher.FlashWhite( Root );

        return UpdateHP( -delta );
    }

    /// <summary>
    /// Applies an HP change unless the object is already killed or the change is under 0.001. For
    /// example, 5 HP taking 4.995 falls to 0.005, under the 0.01 tolerance, so it is zeroed and
    /// dies.
    /// </summary>
    public bool UpdateHP(float delta)
    {
        if ( Killed )
            return false;

        if ( Mathf.Abs( delta ) < 0.001f )
            return false;

        HP += delta;

        TryShowHealthMeter();

        if ( HP <= k_SwoopDistanceTolerance )
        {
            HP = 0;
            DieFromNoHP();
            return true;
        }

        // Meter already showing, restart the timer.
        if ( m_meterTimeout != null )
        {
            m_meterTimeout.Reset();
        }

        return false;
    }

    /// <summary>
    /// Handles death from damage: debris, two defeat loot tables, the death VFX, then dying or
    /// immediate destruction if dying isn't allowed, and finally the destroy sound.
    /// </summary>
    protected virtual void DieFromNoHP()
    {
        Killed = true;
        GoalManager.DestroyedByNoHP( this );

        if ( Definition.BreaksInto != null )
        {
            int debrisToDrop = Definition.BreakIntoCountRange.Random();
            for ( int i = 0; i < debrisToDrop; i++ )
            {
                CreateAtPointAndSwoopToFreeCell( Definition.BreaksInto.DropPrefab(), Position2D );
            }
        }

        if ( Definition.OnDefeated_Loot1 != null )
        {
            Definition.OnDefeated_Loot1.TryDropWithinRadius( this );
        }

        if ( Definition.OnDefeated_Loot2 != null )
        {
			int numToDrop = Definition.OnDefeated_Loot2CountRange.Random();
			for ( int i = 0; i < numToDrop; i++ )
			{
				Definition.OnDefeated_Loot2.TryDropWithinRadius( this );
			}
        }

		if ( Definition.DieVFXPrefabName != string.Empty )
		{
            Globals.CreateFromPrefabAt( Definition.DieVFXPrefabName, DrawnObjectPosition );
		}

        if ( !TrySetToSetToDying( DeathReasonID.NoHPLeft ) )
        {
            DestroyDrawnObject( DeathReasonID.NoHPLeft );
        }

        // figure out what audio to use
        if ( Definition.SFX_Bundle_Destroyed != null )
        {
            Singleton<AudioManager>.Instance.PlayAt( Definition.SFX_Bundle_Destroyed, BundlePlayTypeID.Random, transform.position );
        }
        else if ( Definition.SFX_Destroyed != null )
        {
            Singleton<AudioManager>.Instance.PlayAt( Definition.SFX_Destroyed, transform.position );
        }
    }

    /// <summary>
    /// Shows the HP bar and sets a 6-second hide timer. The bar's width above 100 pixels scales
    /// with starting HP relative to the largest found: base 300 and half the maximum HP gives 100 +
    /// 200 × 0.5 = 200.
    /// </summary>
    private void TryShowHealthMeter()
    {
        // Already showing
        if ( m_meter != null)
            return;

        // Reinit the timeout to full timeout period
        if ( m_meterTimeout == null )
        {
            m_meterTimeout = new Timer( k_secondsToTimeoutHPMeter );
        }
        else
        {
            m_meterTimeout.Set( k_secondsToTimeoutHPMeter );
        }


        AttachProgressBar( "NGUI_InWorld_ProgressMeter_HP_Normal", Callback_UpdateHealthMeter, true );

        // Objects with more starting HP will have a longer meter to represent it.
        if ( m_meter != null )
        {
            UIWidget bar = m_meter.m_progressBar.GetComponent<UIWidget>();
            int baseWidth = bar.width;
            int adjustableWidth = baseWidth - k_minDynamicMeterWidth;
            if ( adjustableWidth < 0 )
            {
                adjustableWidth = 0;
            }

            int newBarSize = ( int )( adjustableWidth * ( ( float ) Definition.StartingHP / MatchObjectDefinition.s_maxStartingHPFound ) );
            bar.width = newBarSize + k_minDynamicMeterWidth;
        }
    }

    /// <summary>
    /// Called by the meter to refresh it and count down the hide timer. The label never shows 0
    /// while any HP above 0.001 remains.
    /// </summary>
    private void Callback_UpdateHealthMeter( UIProgressBar uiProgressBar, UILabel optionalLabel )
    {
        uiProgressBar.value = HP / Definition.StartingHP;

        if ( optionalLabel != null )
        {
            int labelInt = ( int ) HP;
            if ( labelInt <= 0 && HP > 0.001 )
                labelInt = 1;
            optionalLabel.text = I2.Loc.ScriptLocalization.Script.LifeLabel + " " + labelInt + "/" + Definition.StartingHP;
        }

        m_meterTimeout.Update( Time.deltaTime );
        if ( m_meterTimeout.Done )
        {
            DetachProgressBar();
        }
    }

    /// <summary>
    /// Range is a square box: both axis distances must be under the definition's attack range.
    /// </summary>
    protected bool InRangeToAttack(DrawnObject target)
    {
        float dX = Mathf.Abs( target.X - X );
        float dY = Mathf.Abs( target.Y - Y );

        // Object is close enough to attack
        if ( dX < Definition.AttackInitiationRange && dY < Definition.AttackInitiationRange )
        {
            return true;
        }

        return false;
    }

    public bool EnemeyCanTargetForUse()
    {
        if ( !AvailableForGeneralUse() )
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Enemies reserve available objects by moving them to ReservedByEnemy, which blocks most other
    /// interactions until UnclaimByEnemy.
    /// </summary>
    public bool TryClaimForEnemyAction()
    {
        if ( !EnemeyCanTargetForUse() )
        {
            return false;
        }

        MatchState = MatchStateID.ReservedByEnemy;
        return true;
    }

    public void UnclaimByEnemy()
    {
        MatchState = MatchStateID.Idle;
    }
    #endregion Attack


	/// <summary>
	/// Starts flying toward a UI element. Objects that can't currently die are ignored, since
	/// arrival ends in death.
	/// </summary>
	public void TryFlyToUIAtScreenLocation( GameObject uiTarget, Game.Delegate_VoidNoParams hitUICallback )
    {
		if ( !CanDieFromTimeoutRightNow() )
		{
			return;
		}

		m_hitUICallback = hitUICallback;
        m_uiTarget = uiTarget;
        MatchState = MatchStateID.FlyingToUI;
    }

	/// <summary>
	/// Moves a constant screen-relative distance per frame toward the UI element's world position.
	/// Once a step would pass the target, the callback runs and the object dies at once.
	/// </summary>
	private void Update_FlyingToUI()
    {
        Vector3 targetPos = GuiManager.GetWorldPositionOfGUI( m_uiTarget );
        Vector2 finalTarget = new Vector2( targetPos.x, targetPos.y );

        Vector2 travelVec = finalTarget - DrawnObjectPosition2D;
        float screenAdjust = CameraManager.Instance.ScreenWidthHeightFactorInWorldCoords;
        float initialDistance = travelVec.magnitude;
        travelVec.Normalize();
        travelVec = travelVec * ( k_FlyToUISpeed_ScreenCoveredPerSecond * screenAdjust ) * Time.deltaTime;
        float distVec = travelVec.magnitude;

        if ( distVec > initialDistance )
        {
            if ( m_hitUICallback != null )
            {
                m_hitUICallback();
            }
			TrySetToSetToDying( DeathReasonID.ReachedTarget, true );
		}
        else
        {
			Vector2 nextHop = Position2D + travelVec;
			float dist = Vector2.Distance( nextHop, finalTarget );
            SetRootPosition( nextHop.x, nextHop.y );
        }
    }
	#endregion External Control

    #region Attaching Things
    public bool HasLabel { get { return ObjectLabel != null; } }

    /// <summary>
    /// An empty label removes the label component. Otherwise it is created on first use or updated.
    /// </summary>
    public void SetLabel( string newLabel )
    {
        if ( newLabel == string.Empty )
        {
            if ( ObjectLabel != null )
            {
                ObjectLabel.Destroy();
                ObjectLabel = null;
            }
            return;
        }

        if ( ObjectLabel == null )
        {
            ObjectLabel = Component_ObjectLabel.Create( this, newLabel );
        }
        else
        {
            ObjectLabel.SetLabel( newLabel );
        }
    }

	public void ClearLabel()
	{
		SetLabel(string.Empty);
	}

    /// <summary>
    /// The prefabName is the only required parameter. The rest will be populated if they are null.
    /// The progressDelegate fills in the progress bar to show the amount complete, and also optionally fills in
    /// the given label text based on the progress (if one was provided).
    /// </summary>
    /// <returns></returns>
    public Component_ProgressMeter AttachProgressBar( string barPrefabName, Component_ProgressMeter.Delegate_UpdateProgress progressDelegate, bool searchForLabelToUpdate = false, float verticalOffset = 0, GameObject overrideRelativePosition = null )
    {
        // A progress meter already on the object is kept and returned, with an error.
        m_meter = GetComponent<Component_ProgressMeter>();

        if ( m_meter != null )
        {
            GuiManager.ErrorMessage( "Trying to attach a new progress meter in DrawnObject " + name + " but there already is one!" );
            return m_meter;
        }

        m_meter = gameObject.AddComponent<Component_ProgressMeter>();

        GameObject relativePosition = ( overrideRelativePosition == null ) ? m_root : overrideRelativePosition;

        // Position correctly
        m_meter.Init( relativePosition, barPrefabName, m_originalHeightOffsetToTop + verticalOffset, progressDelegate, searchForLabelToUpdate );

        return m_meter;
    }

    /// <summary>
    /// Only detaches when a meter component is present.
    /// </summary>
    public void DetachProgressBar()
    {
        Component_ProgressMeter progress = GetComponent<Component_ProgressMeter>();
        if ( progress == null )
        {
            return;
        }

        progress.DetachProgressBar();
    }
    #endregion Attaching Things

    #region Creation and Destruction
    public static DrawnObject Create(string prefabName)
    {
        return Create( PrefabDB.GetPrefab( prefabName ) );
    }

    /// <summary>
    /// Creates an object from a prefab. Level eggs are first replaced with a rolled egg definition
    /// and, in home, event or challenge areas, a proxy. Definitions barred from events are replaced
    /// by a roll from the below-minimum proxy table.
    /// </summary>
    public static DrawnObject Create(GameObject prefab,  GameObject particlesToAddPrefab = null, float particleZPush = -0.5f)
    {
        // Handling for level eggs & MonsterHome proxies goes first, because it may replace the input prefab, so it can't
        // be relying on the object name for its logic or MonstHome proxying and fbos and FB & NPC mixtures fail.
        MatchObjectDefinition definition = null;
        if ( prefab.name == Globals.k_LEVEL_EGG )
        {
            // Egg rewards have coin total in name
            if ( Singleton<Board>.Instance.LevelEggPrefabNames.Count > 0 )
            {
                string pref = Globals.RandomElement<String>( Singleton<Board>.Instance.LevelEggPrefabNames );
                definition = MatchObjectDefinition.Definitions[pref];
            }
            else
            {
                definition = CurrentLevel.Data.GetRandomEggRewardDef();
            }

            if ( definition == null )
            {
                // This can't be a level egg if these conditions aren't satisfied.
                definition = MatchObjectDefinition.Definitions[Globals.k_DEFAULT_EGG];
            }

            // Replace with proxy version when relevant
            // This happens for friends and things with emblem eggs - the actual egg is defined with the proxy home name,
            // so it can distinguish itself without an emblem pile when shown at home.
			if ( Game.InAHomeArea || Game.InAnEventArea || Game.InAChallengeArea )
            {
				if ( definition.LEVEL_EGG_HomeProxy != String.Empty )
				{
					// If the player is too lower, we should still place the egg, but not make something fancy in the field
					if ( Monster.TotalDragonPower < definition.LEVEL_EGG_Proxy_MinDragonPower || Game.InAnEventArea || Game.InAChallengeArea )
					{
						GameObject pref = LootTable.LootTables["Loot_HomeEggProxyBelowMinDP"].DropPrefab();
						definition = MatchObjectDefinition.Definitions[pref.name];
					}
					else
					{
						// The second tier needs twice the proxy's minimum dragon power. With a
						// minimum of 100, at least 200 total power is needed, and the tier still
						// has only a 20% chance.
						int tier2AbilityExpRequirement = (int) ( 2 * definition.LEVEL_EGG_Proxy_MinDragonPower );
						if ( definition.LEVEL_EGG_HomeProxy_Tier2 != String.Empty && Monster.TotalDragonPower >= tier2AbilityExpRequirement && Globals.Chance( 0.2f ) )
						{
							// 20%, pull the tier ups
							definition = MatchObjectDefinition.Definitions[definition.LEVEL_EGG_HomeProxy_Tier2];
						}
						else
						{
							definition = MatchObjectDefinition.Definitions[definition.LEVEL_EGG_HomeProxy];
						}
					}
				}
            }

            prefab = definition.Prefab;
        }
        else if ( MatchObjectDefinition.Definitions.ContainsKey( prefab.name ) )
        {
            // Else, fetch non-egg definitions by prefab name.
            definition = MatchObjectDefinition.Definitions[prefab.name];
            if ( Game.InAnEventArea && definition.HasCategory( CategoryID.NotInEvents ) )
            {
                GameObject pref = LootTable.LootTables["Loot_HomeEggProxyBelowMinDP"].DropPrefab();
                definition = MatchObjectDefinition.Definitions[pref.name];
                prefab = definition.Prefab;
            }
        }

        // The DrawnObject may sit below the prefab's top object. Its definition is set from the
        // final prefab, so replacements apply.
        DrawnObject objCreated = Globals.CreateFromPrefab( prefab ).GetComponentInChildren<DrawnObject>();
        objCreated.SetDefinition( prefab );

        if ( particlesToAddPrefab != null )
        {
            GameObject particles = Globals.CreateFromPrefabAt( particlesToAddPrefab, new Vector3( objCreated.transform.position.x, objCreated.transform.position.y, objCreated.GetProperZDepth() + particleZPush ) );
            particles.transform.parent = objCreated.Root.transform;
        }

        return objCreated;
    }

    /// <summary>
    /// Builds a temporary object, runs its initialization and reward save processing, captures its
    /// save data, then destroys it immediately.
    /// </summary>
    public static SaveData_DrawnObject Create_SaveData( MatchObjectDefinition defToCreateFrom )
    {
        DrawnObject createdObj = Create( defToCreateFrom.Prefab );

        // Save to load up for a moment just to get the save data from.
        createdObj.MainInitialization();

		// Process for case as if it were being saved in game.
		SaveLoad.ProcessRewardObjectForSave(createdObj);

        SaveData_DrawnObject data = createdObj.GetSaveDataObject();

        // Remove this object immediately so it doesn't show up anywhere or leave traces in managers over this bizarre hack for
        // getting save data.
        createdObj.DestroyDrawnObject_Immediate();
        return data;
    }

    public static DrawnObject CreateIcon_ForNGUI( GameObject prefab, Component_NGUI_DrawnObjectIcon NGUI_Container, bool anchorToBottomOfBounds = false )
    {
        return CreateIcon_ForNGUI( prefab, NGUI_Container, anchorToBottomOfBounds, false );
    }

    /// <summary>
    /// Reuses the icon already in the NGUI container when it has the same prefab; otherwise
    /// replaces it. New icons are moved to the container's layer, parented under an anchor root and
    /// attached to the container.
    /// </summary>
    public static DrawnObject CreateIcon_ForNGUI(GameObject prefab, Component_NGUI_DrawnObjectIcon NGUI_Container, bool anchorToBottomOfBounds, bool removeParticleSystems = false, RenderQueueModifierID renderQueueModifier = RenderQueueModifierID.FRONT)
    {
        // Is there already an object inside the NGUI container? If so, and it's of the same
        // prefab type that is being requested, return it. Otherwise, destroy the old one and make a new one.
        DrawnObject[] allLeftOverObjects = NGUI_Container.GetComponentsInChildren<DrawnObject>(true);
        DrawnObject childObject = null;
        if (allLeftOverObjects != null && allLeftOverObjects.Length > 0)
        {
            childObject = allLeftOverObjects[0];
            if (allLeftOverObjects.Length > 1)
            {
                GuiManager.ErrorMessage("There are multiple Drawn Objects under an NGUI_DrawnObjectIcon! Including this first one: " + childObject );
            }
        }

        if (childObject != null)
        {
            if ( childObject.Definition.Prefab == prefab)
            {
                return childObject;
            }
            childObject.DestroyDrawnObject_UI_Icon();
        }

        DrawnObject objCreated = Create( prefab );
        objCreated.InitAsIcon();

        if (removeParticleSystems)
        {
            Globals.RemoveAllParticleSystemsFrom(objCreated.Root);
        }
        Globals.SetLayerOnAll( objCreated.Root, NGUI_Container.gameObject.layer );
        Globals.SetSortingLayerOnAll( objCreated.Root, "Default", true );

        GameObject superRootForAnchorScript = Globals.CreateNewRoot();
        superRootForAnchorScript.name = "SuperRootForAnchor";

        // Store this in DrawnObject so it can be destroyed instead of all children of the NGUI thing
        objCreated.Icon_SuperRootForAnchor = superRootForAnchorScript;
        Globals.SetVisibility(objCreated.Root, VisibilityID.Invisible);
        objCreated.Root.transform.parent = superRootForAnchorScript.transform;
        superRootForAnchorScript.transform.parent = NGUI_Container.transform;
        objCreated.SetRootPosition( 0, 0, 0 );
        objCreated.Root.transform.localScale = Vector3.one;

        NGUI_Container.AttachDrawnObject( objCreated, anchorToBottomOfBounds, renderQueueModifier);
        Component_BaseAnimTween baseAnimComp = objCreated.GetComponent<Component_BaseAnimTween>();
        // Animated icons get a local position fixer, and their movement scale is read from the
        // root.
        if ( baseAnimComp != null )
        {
            objCreated.gameObject.AddComponent<Component_LocalPositionFixer>();
            baseAnimComp.m_pullOverallMovementScaleFactorFromRoot = true;
        }
        return objCreated;
    }

    public static DrawnObject CreateIcon_ForInWorld( GameObject prefab )
    {
        DrawnObject objCreated = Create( prefab );
        objCreated.InitAsIcon();
        return objCreated;
    }

    /// <summary>
    /// Creates an object carrying one extra loot prefab in its custom bundle, pops it in at the
    /// point and swoops it to a free cell.
    /// </summary>
    public static DrawnObject CreateAndSwoopAndSetCustomLootBundle( GameObject prefab, Vector2 creationPoint, GameObject loot, GameObject particlesPrefab = null, bool shakeCameraVerticalImpact = false, float particleZPush = -0.5f )
    {
        DrawnObject objCreated = Create( prefab, null );
        objCreated.CustomLootBundle.AddLoot( loot );

        objCreated.SetRootPosition( creationPoint.x, creationPoint.y );
        ObjectAnim.PlayNewObjectAppear( objCreated );
		CreateMatchParticlesFor( objCreated );
        Globals.SwoopDropToFreeMetaCell( objCreated );

        if ( particlesPrefab != null )
        {
            GameObject particles = Globals.CreateFromPrefabAt( particlesPrefab, new Vector3( objCreated.transform.position.x, objCreated.transform.position.y, objCreated.GetProperZDepth() + particleZPush ) );
            particles.transform.parent = objCreated.Root.transform;
        }

        if ( shakeCameraVerticalImpact )
        {
            Tween.ShakeCamera_VerticalImpact();
        }
        return objCreated;
    }

    /// <summary>
    /// Looks up the definition by the prefab's name; missing names are reported.
    /// </summary>
    private void SetDefinition( GameObject prefab )
    {
        if ( !MatchObjectDefinition.Definitions.ContainsKey( prefab.name ) )
        {
            GuiManager.ErrorMessage( "Trying to create a DrawnObject from a prefab name that does not link to any MatchObjectDefinition: " + prefab.name );
        }

        Definition = MatchObjectDefinition.Definitions[prefab.name];
    }

    public static DrawnObject CreateAtPointAndSwoopToFreeCell( GameObject prefab, Vector2 creationPoint )
    {
        return CreateAtPointAndSwoopToFreeCell( prefab, creationPoint, null, null );
    }

    public static DrawnObject CreateAtPointAndSwoopToFreeCell( string prefabName, Vector2 creationPoint )
    {
        return CreateAtPointAndSwoopToFreeCell( PrefabDB.GetPrefab( prefabName ), creationPoint, null, null );
    }

    /// <summary>
    /// Creates an object at a point and swoops it to a free cell. When the board is too full it
    /// goes into the given loot orb, returning the orb unmoved, or into a new orb.
    /// </summary>
    public static DrawnObject CreateAtPointAndSwoopToFreeCell( GameObject prefab, Vector2 creationPoint, LootOrb lootOrb, GameObject particlesPrefab = null, bool shakeCameraVerticalImpact = false, float particleZPush = -0.5f )
    {
        if ( prefab == null )
        {
            GuiManager.ErrorMessage( "Trying to create a null prefab, most likely from requesting a prefab for an malformed ID." );
            return null;
        }

        DrawnObject objCreated;

        if ( Singleton<Board>.Instance.BoardTooFullFor( prefab ) )
        {
            // This can happen sometimes for bridges if the player just has loot up and created them. doesn't really work.
            if ( lootOrb != null )
            {
                lootOrb.AddTreasure( prefab );
                return lootOrb.GetComponent<DrawnObject>();
            }
            else
            {
                objCreated = LootOrb.Create( prefab );
            }
        }
        else
        {
            objCreated = Create( prefab );
        }

        objCreated.SetRootPosition( creationPoint.x, creationPoint.y );
        ObjectAnim.PlayNewObjectAppear( objCreated );
        CreateMatchParticlesFor( objCreated );
        Globals.SwoopDropToFreeMetaCell( objCreated );

        if ( particlesPrefab != null )
        {
            GameObject particles = Globals.CreateFromPrefabAt( particlesPrefab, new Vector3( objCreated.transform.position.x, objCreated.transform.position.y, objCreated.GetProperZDepth() + particleZPush ) );
            particles.transform.parent = objCreated.Root.transform;
        }

        if ( shakeCameraVerticalImpact )
        {
            Tween.ShakeCamera_VerticalImpact();
        }
        return objCreated;
    }

    /// <summary>
    /// Honestly, this doesn't get used much anymore.
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="particlesPrefab"></param>
    /// <param name="shakeCameraVerticalImpact"></param>
    /// <param name="allowLootOrb"></param>
    /// <param name="specifySearchCenter"></param>
    /// <param name="searchCenterOverride"></param>
    /// <param name="particleZPush"></param>
    /// <returns></returns>
    public static DrawnObject CreateInFreeCell( GameObject prefab, GameObject particlesPrefab, bool shakeCameraVerticalImpact, bool allowLootOrb = true, bool specifySearchCenter = false, Vector3 searchCenterOverride = default(Vector3), float particleZPush = -0.5f )
    {
        // Drops a new object into the nearest empty block to the screen center or a given point.
        // Cell-placed objects become a loot orb, or null, when no room exists; off-grid ones go to
        // a random living cell.
        DrawnObject objCreated;

        MatchObjectDefinition definition = MatchObjectDefinition.Definitions[prefab.name];

        // Starting search point for the meta-cell
        Vector2 dropLocation = CameraManager.Instance.ScreenCenterWorldCoords;
        if ( specifySearchCenter )
        {
            dropLocation = new Vector2( searchCenterOverride.x, searchCenterOverride.y );
        }

        MetaCell cell = Singleton<Board>.Instance.GetMetaCell_CenteredOn( dropLocation.x, dropLocation.y, definition.WidthInTiles, definition.HeightInTiles, false );
        MetaCell gridLocation = Singleton<Board>.Instance.GetEmptyMetaCellNear( cell, true, -1, definition.WidthInTiles, definition.HeightInTiles, CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.AllowAll, false, true );
        if ( ( definition.RequiresCellPlacement && gridLocation == null ) || ( definition.RequiresCellPlacement && Singleton<Board>.Instance.BoardTooFullFor( prefab ) ) )
        {
            if ( !allowLootOrb )
            {
                return null;
            }

            objCreated = LootOrb.Create( prefab );
            objCreated.SetRootPosition(dropLocation.x, dropLocation.y);
            ObjectAnim.PlayNewObjectAppear( objCreated );
            Globals.SwoopDropToFreeMetaCell( objCreated );
            return objCreated;
        }

        objCreated = Create( prefab );

        if ( objCreated.Definition.RequiresCellPlacement )
        {
            objCreated.OccupyMetaCell( gridLocation );
            objCreated.SetRootPosition( gridLocation.Center );
        }
        else
        {
            Cell cellWithObj = Singleton<Board>.Instance.GetRandomLivingCell( true );
            objCreated.SetRootPosition(cellWithObj.X, cellWithObj.Y);
        }

        ObjectAnim.PlayNewObjectAppear( objCreated );

        if ( particlesPrefab != null )
        {
            GameObject particles = Globals.CreateFromPrefabAt( particlesPrefab, new Vector3( objCreated.transform.position.x, objCreated.transform.position.y, objCreated.GetProperZDepth() + particleZPush ) );
            particles.transform.parent = objCreated.Root.transform;
        }

        if ( shakeCameraVerticalImpact )
        {
            Tween.ShakeCamera_VerticalImpact();
        }

        if ( objCreated != null && BrataRen.MergeDragons.GGUtils.IsGemLockedChest( objCreated ) )
        {
            BrataRen.MergeDragons.GGAnalyticsHelper.SendChestEvent
            (
                "get",
                Game.Instance.CurrentLevel.ID,
                objCreated.Definition,
                (long)objCreated.GUID
            );
        }

        return objCreated;
    }

    /// <summary>
    /// Stops any shooting before removal.
    /// </summary>
    private void CleanUpProjectiles()
    {
        if ( m_projectileLauncher != null )
        {
            m_projectileLauncher.StopShooting();
        }
    }

    /// <summary>
    /// Sells or trashes the object. The last object in a protected category is refused with a
    /// dialog. Confirm-sell definitions ask first, worded as sell or trash by SellValue.
    /// </summary>
    public void TrySell( bool disableConfirm = false, bool ignoreSellable = false)
    {
        if ( !IsInASellableState(ignoreSellable) )
        {
            return;
        }

        if ( Definition.PreventSellIfLastInThisCategory != CategoryID.NoCategoryID && CategoryObjects.ContainsKey( Definition.PreventSellIfLastInThisCategory ) )
        {
            List<DrawnObject> categoryObjs = CategoryObjects[Definition.PreventSellIfLastInThisCategory];
            if ( categoryObjs != null && categoryObjs.Count == 1 )
            {
                string title = I2.Loc.ScriptLocalization.Script.DialogCannotSellLast_Title;
                title = title.Replace( "{0}", Definition.Name );
                GuiManager.ShowModal_1Button( title, I2.Loc.ScriptLocalization.Script.DialogCannotSellLast_Body );
                return;
            }
        }

        if ( Definition.ConfirmSell && !disableConfirm)
        {
            string title, body, button;
            if ( SellValue > 0 )
            {
                button = I2.Loc.ScriptLocalization.Script.Button_Sell;
                title = I2.Loc.ScriptLocalization.Script.Dialog_SellConfirm_Title;
                title = title.Replace( "{0}", Definition.Name );
                body = I2.Loc.ScriptLocalization.Script.Dialog_SellConfirm_Body;
                body = body.Replace( "{0}", Definition.Name );
                body = body.Replace( "{AMOUNT}", SellValue.ToString() );
            }
            else
            {
                button = I2.Loc.ScriptLocalization.Script.Button_Trash;
                title = I2.Loc.ScriptLocalization.Script.Dialog_TrashConfirm_Title;
                title = title.Replace( "{0}", Definition.Name );
                body = I2.Loc.ScriptLocalization.Script.Dialog_TrashConfirm_Body;
                body = body.Replace( "{0}", Definition.Name );
            }
            GuiManager.ShowModal_2Button( title, body, button, I2.Loc.ScriptLocalization.Script.Button_Cancel, Event_TrySellConfirmed, null, null, true, true, Definition.PrefabName);
        }
        else
        {
            Event_TrySellConfirmed();
        }
    }

    /// <summary>
    /// Acts only if the object could start dying. A positive SellValue credits emblems with
    /// analytics; zero counts as trashing.
    /// </summary>
    private void Event_TrySellConfirmed()
    {
        if ( TrySetToSetToDying( DeathReasonID.Sold ) )
        {
            int sellValue = SellValue;
            if ( sellValue > 0 )
            {
                Currencies.Credit( CurrencyID.Emblems, sellValue, BrataRen.MergeDragons.EnumEconEarnType.SELL, this );
                if ( HasCategory( CategoryID.EggChests ) || HasCategory( CategoryID.NestVaults ) )
                {
                    BrataRen.MergeDragons.GGAnalyticsHelper.SendChestEvent
                    (
                        "sell",
                        Game.Instance.CurrentLevel.ID,
                        Definition,
                        (long)GUID
                    );
                }
                Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_SellKaching );
            }
            else
            {
                Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_ItemTrashed );
                BrataRen.MergeDragons.GGAnalyticsHelper.SendDestroyItemEvent
                (
                    Game.Instance.CurrentLevel.ID,
                    Definition,
                    (long)GUID
                );
                if ( HasCategory( CategoryID.EggChests ) || HasCategory( CategoryID.NestVaults ) )
                {
                    BrataRen.MergeDragons.GGAnalyticsHelper.SendChestEvent
                    (
                        "destroy",
                        Game.Instance.CurrentLevel.ID,
                        Definition,
                        (long)GUID
                    );
                }
            }

            Menu_DragonBook.TryUpdateDragonBookPIP( this );
            Globals.CreateFromPrefabAt( "ParticleRoot_SellOrTrash", DrawnObjectPosition );
        }
    }

    /// <summary>
    /// Replaces this object with another of equal or smaller footprint in the same block, or its
    /// center when sizes differ. Larger footprints only destroy this object and return null.
    /// </summary>
    public DrawnObject DestroyAndReplaceWith( MatchObjectDefinition definitionOfObjectToCreate, bool wasConstructed )
    {
        // If the new object is larger in a dimension than this objects, we create a loot orb instead of a real object.
        if ( definitionOfObjectToCreate.WidthInTiles > Definition.WidthInTiles || definitionOfObjectToCreate.HeightInTiles > Definition.HeightInTiles )
        {
            GuiManager.ErrorMessage( "A drawn object (" + Definition.EnglishName + ") is trying to replace is trying to replace itself with one that has a larger grid footprint in at least one dimension (" + definitionOfObjectToCreate.EnglishName + ")" );
            DestroyDrawnObject();
            return null;
        }

        MetaCell metaCellNear = null;

        Vector2 restingPosition = Position2D;
        DrawnObject objCreated = Create( definitionOfObjectToCreate.Prefab );

        objCreated.m_justBuilt = wasConstructed;

        if ( objCreated.Definition.RequiresCellPlacement )
        {
            metaCellNear = ( m_targetMetaCell != null ) ? m_targetMetaCell : m_metaCell;

            // If we just need to be somewhere else, this is most likely from building something with a footprint
            // larger than a single cell, so we have to go find the center.
            if ( !objCreated.HasSameMetaCellSizeAs( this ) )
            {
                Vector2 searchPos = ( metaCellNear == null ) ? restingPosition : metaCellNear.Center;
                metaCellNear = Singleton<Board>.Instance.GetMetaCell_CenteredOn( searchPos.x, searchPos.y, objCreated, true );
            }
        }

        // At this point we don't care about the emptiness of the cell anymore possibly except when we fail at 
        // finding a place to put the item down.

        DestroyDrawnObject( DeathReasonID.Replaced );

        if ( metaCellNear != null )
        {
            objCreated.SetRootPosition( metaCellNear.X, metaCellNear.Y );
            objCreated.OccupyMetaCell( metaCellNear );
        }
        else
        {
            objCreated.SetRootPosition( restingPosition.x, restingPosition.y );
        }


        ObjectAnim.PlayNewObjectAppear( objCreated );

        CreateMatchParticlesFor( objCreated );
        objCreated.PlayMatchCreatedSound();

        return objCreated;
    }

    public bool HasSameMetaCellSizeAs( DrawnObject obj2 )
    {
        return Definition.WidthInTiles == obj2.Definition.WidthInTiles && Definition.HeightInTiles == obj2.Definition.HeightInTiles;
    }

    /// <summary>
    /// Tears down an icon: stops tweens, drops any map entry, and destroys the anchor root after
    /// detaching it. Setting the flag first keeps OnDestroy from treating it as an error.
    /// </summary>
    public void DestroyDrawnObject_UI_Icon()
    {
        if ( DEBUG.PrintObjectDestruction)
        {
            Globals.LogUnityMessage( "Destroying DrawnObject as Icon: " + Definition.PrefabName + " [GUID: " + GUID + "]" );
        }

		Tween.StopTweensOn( this );
        if ( GuidMap.ContainsKey( GUID ) )
        {
            GuidMap.Remove( GUID );
        }

        if ( Icon_SuperRootForAnchor != null )
        {
            Icon_SuperRootForAnchor.transform.parent = null;
        }

        m_destroyedProperly = true;

        if ( Icon_SuperRootForAnchor != null )
        {
            Object.Destroy( Icon_SuperRootForAnchor );
            // Deactivating also hides the anchor for the rest of the frame, since Destroy is
            // deferred.
            Icon_SuperRootForAnchor.SetActive( false );
        }
    }

    public void DestroyDrawnObject_Immediate()
    {
        DestroyDrawnObject_Immediate( m_deathReason );
    }

	/// <summary>
	/// Flags the object so missing list entries are not reported, for objects that may never have
	/// registered.
	/// </summary>
	public void DestroyDrawnObject_Immediate( DeathReasonID deathReason )
	{
		m_destroyedImmediately = true;
		DestroyDrawnObject();
	}

    public void DestroyDrawnObject()
    {
        DestroyDrawnObject( m_deathReason );
    }

	/// <summary>
	/// Central teardown: enters Death, runs the destroyed hook, then releases arrow, projectiles,
	/// cell, partners, highlight, meter and registrations before destroying Root. Uninitialized
	/// objects are treated as immediate so missing entries stay quiet.
	/// </summary>
	public virtual void DestroyDrawnObject( DeathReasonID deathReason )
    {
		if ( !m_initialized && !m_destroyedImmediately )
		{
			m_destroyedImmediately = true;
		}

        m_deathReason = deathReason;

        if ( DEBUG.PrintObjectDestruction )
        {
            Globals.LogUnityMessage( "Destroying: " + Definition.PrefabName + " [GUID: " + GUID + "] (Reason: " + m_deathReason + ")" );
        }

        MatchState = MatchStateID.Death;

        if ( m_deathReason == DeathReasonID.SlaveMatched )
        {
            ChainMatchInfo.PingFromDyingMatchSlaveInput(this);
        }

        if ( Definition != null && Definition.Event_DestroyedFunction != null && !IsIcon )
        {
            Definition.Event_DestroyedFunction.Invoke( null, new object[] { this, m_deathReason } );
        }

		if ( s_dropTargetMostRecentTarget == this )
		{
            HideDropTargetHighlightAndInfo();
		}

        RemoveGreenArrow(); // If this call is changed at all, check the destroy function that deals with destroying when this is null.

        CleanUpProjectiles();
		VacateMetaCell();
		ClearMatchPartners();
        RemoveHighlight();

        DetachProgressBar();
        RemoveFromCategoryLists();

		Tween.StopTweensOn( this );

        m_destroyedProperly = true;

		// Disabling some hierarchy variants will cause ::OnDestroy to run later, so check to avoid
		// double-destoys / error messages.
		if ( !m_onDestroyCalled )
			Object.Destroy( m_root );

		// Root is deactivated now because Destroy finishes only at the end of the frame.
		Root.SetActive(false);
    }

    /// <summary>
    /// Catches objects destroyed without DestroyDrawnObject, except during scene changes or
    /// shutdown. UI objects use icon teardown; others run full teardown with an error. Properly
    /// destroyed objects still in their lists are removed again.
    /// </summary>
    private void OnDestroy()
    {
		m_onDestroyCalled = true;

        if ( Game.IsChangingScenes || Game.IsShuttingDown )
        {
            return;
        }

        if ( !m_destroyedProperly )
        {
            if ( State == MatchStateID.Icon || State == MatchStateID.DrawOnly )
            {
                DestroyDrawnObject_UI_Icon();
            }
            else
            {
                GuiManager.ErrorMessage( "DrawnObject has been destroyed, but somehow DestroyDrawnObject() was never called on it: " + Definition.PrefabName + " " + m_guidString );
                DestroyDrawnObject( DeathReasonID.Error );
            }
            return;
        }

        // Once the time comes, make this test again, and case all errors out except for when a map is unloading.
        // This test can be retained here after that just as a final safety net.
        if ( DrawnObjectLists.ContainsKey( Definition ) )
        {
            List<DrawnObject> catList = DrawnObjectLists[ Definition ];
            if ( catList.Contains( this ) )
            {
                GuiManager.ErrorMessage( "PROBLEM: DrawnObject has been destroyed properly, but is still in its category lists. Did we somehow skip calling DestroyDrawnObject()? " + Definition.PrefabName + " " + m_guidString );
                RemoveFromCategoryLists();
            }
        }
    }

	/// <summary>
	/// Uses Unity's overloaded null check, so a destroyed component compares equal to null here.
	/// </summary>
	public bool Verify()
	{
		if ( this == null )
		{
            GuiManager.ErrorMessage( "Error: DrawnObject has been destroyed (gameobject is null), but something is attempting to access it with DrawnObject.Verify()." );
            return false;
        }
        return gameObject != null;
    }
    #endregion Creation and Destruction

    #region Save Data
	/// <summary>
	/// Orders objects by the definition's collection-book sort order; null and non-DrawnObject
	/// arguments sort first.
	/// </summary>
	public int CompareTo( object obj )
	{
		if ( obj == null )
		{
			return 1;
		}

		DrawnObject compared = obj as DrawnObject;
		if ( compared == null )
		{
			GuiManager.ErrorMessage( "Trying to use IComparable to compare DrawnObjects, but passed in a non-DrawnObject to compare: " + obj );
			return 1;
		}

		if ( Definition.CollectionBookSortOrder < compared.Definition.CollectionBookSortOrder )
			return -1;

		if ( Definition.CollectionBookSortOrder > compared.Definition.CollectionBookSortOrder )
			return 1;

		return 0;
	}

	/// <summary>
	/// Captures everything needed to rebuild the object; each optional part is written with an
	/// exists flag. InitFromSaveData reads the same flags.
	/// </summary>
	public SaveData_DrawnObject GetSaveDataObject()
	{
		SaveData_DrawnObject saveData = new SaveData_DrawnObject();

        saveData.Definition = Definition;
        saveData.m_guid = m_guid;
		saveData.m_prefabName = Definition.PrefabName;

		if ( HasSavablePosition() )
		{
			saveData.m_exists_position = true;
			// Cell-placed objects save their block position with Root's z, clamped to the wide
			// level bounds.
			saveData.m_position = ( Definition.RequiresCellPlacement && m_metaCell != null ) ? new Vector3( m_metaCell.X, m_metaCell.Y, Root.transform.position.z ) : Root.transform.position;
			saveData.m_position = Globals.WideLevelBoundsCheck( Definition, saveData.m_position );
		}

        if ( Definition.NumTaps.Max > 0 )
        {
            saveData.m_exists_tapsLeft = true;
            saveData.m_tapsLeft = m_tapsLeft;
			saveData.m_startingTaps = m_startingTaps;
        }

        if ( Definition.TapBehavior != null && Definition.TapBehavior.RechargesTaps )
        {
            saveData.m_exists_tapRechargeTimer = true;
            saveData.m_tapRechargeTimer = m_tapRechargeTimer.GetSaveDataObject();
        }

        saveData.m_onTapCostPaid = m_onTapCostPaid;

        if ( Definition.HarvestIsExhaustible )
        {
            saveData.m_exists_harvestCharges = true;
            saveData.m_harvestChargesLeft = m_harvestChargesLeft;
			saveData.m_startingHarvestCharges = m_startingHarvestCharges;
        }

        if ( Definition.DiesAfterTimeout  && m_deathTimer != null )
        {
            saveData.m_exists_deathTimer = true;
            saveData.m_deathTimerData = m_deathTimer.GetSaveDataObject();
        }

        if ( Constructible != null )
        {
            saveData.m_exists_constructible = true;
            saveData.m_constructibleData = Constructible.GetSaveDataObject();
        }

        if ( HasCustomLoot )
        {
            saveData.m_exists_customLootBundle = true;
            saveData.m_customLootData = CustomLootBundle.GetSaveDataObject();
        }

        if ( m_spawnComponent != null && !m_spawnComponent.m_spawnDef.HasInfiniteSpawns )
        {
            saveData.m_exists_spawnChargesLeft = true;
            saveData.m_spawnChargesLeft = m_spawnChargesLeft;
        }

        if ( ObjectLabel != null && ObjectLabel.Text != string.Empty )
        {
            saveData.m_exists_objectLabelComponent = true;
            saveData.m_objectLabelComponent = ObjectLabel.GetSaveDataObject();
        }

		if ( IsAMonster )
		{
			saveData.m_exists_monsterData = true;
			saveData.m_monsterData = AsMonster.GetMonsterSaveDataObject();
		}

        EnemySpawnNexus spawnNexus = GetComponent<EnemySpawnNexus>();
        if ( spawnNexus != null )
        {
            saveData.m_exists_enemyNexus = true;
            saveData.m_enemyNexus = spawnNexus.GetSaveDataObject();
        }

        saveData.m_hp = HP;

        saveData.m_exists_dynamicStrength = Definition.UsesDynamicStrength;
        if ( saveData.m_exists_dynamicStrength )
        {
            saveData.m_dynamicStrength = m_dynamicStrength;
        }

        if ( m_homeComponent != null )
        {
            saveData.m_exists_monsterHome = true;
            saveData.m_monsterHomeComponent = m_homeComponent.GetSaveDataObject();
        }

		if ( State == MatchStateID.BeingCarried )
		{
			saveData.m_isBeingCarried = true;
		}

        Component_AlarmBonus alarmBonus = GetComponent<Component_AlarmBonus>();
        if ( alarmBonus )
        {
            saveData.m_exists_alarmBonus = true;
            saveData.m_alarmBonusId = alarmBonus.alarmClock.id;
            saveData.m_alarmBonusStartingTime = alarmBonus.startingTime;
        }

        saveData.m_wasDeadWhenSaved = Dead;
        return saveData;
    }

    /// <summary>
    /// Forces monsters idle first, then gathers save data for every object that should be saved.
    /// </summary>
    public static List<SaveData_DrawnObject> GetSaveDataForAllDrawnObjects()
    {
		// Any monsters that are not idle should be forced back to idle before save. This prevents them from ever
		// autonomously taking actions after a level is reloaded. The user can always undo that by sending them
		Monster.Save_TryForceAllMonstersToIdle();

        List<DrawnObject> objListForSaving = GetSaveList();
        if ( DEBUG.PrintSaveLoadMessages )
        {
            Globals.LogUnityMessage( "SAVE: Getting Save List > " + objListForSaving.Count + " DrawnObjects" );
        }

        List<SaveData_DrawnObject> objsToSave = new List<SaveData_DrawnObject>();
        foreach ( DrawnObject drawnObj in objListForSaving )
        {
            objsToSave.Add( drawnObj.GetSaveDataObject() );
        }

        return objsToSave;
    }

    static Dictionary<string, string> halloweenEventItemsToNormalItems;

    /// <summary>
    /// Rebuilds one object from save data. In home areas, event prefab names are mapped to their
    /// normal replacements. Invalid entries give null.
    /// </summary>
    public static DrawnObject LoadFromSave_Entity(SaveData_DrawnObject loadData, bool droppedFromInstanceLoot = false)
    {
		if ( !loadData.IsValid() )
		{
			GuiManager.ErrorMessage( "Save file contains prefab that no longer exists: " + loadData.m_prefabName );
			return null;
		}

        string prefab = loadData.m_prefabName;

        // Because we now ship a backup seriailzed level file, we can't get rid of the special Halloween event
        // entities directly. We have a conversion dictionary for it.

        if ( Game.InAHomeArea && halloweenEventItemsToNormalItems.ContainsKey(prefab) )
        {
            prefab = halloweenEventItemsToNormalItems[prefab];
        }

        MatchObjectDefinition definition = MatchObjectDefinition.Definitions[prefab];
		DrawnObject createdObj = definition.CreateInstance();
        if ( droppedFromInstanceLoot )
        {
            createdObj.DroppedFromInstanceLoot = true;
        }
		createdObj.InitFromSaveData( loadData );


		return createdObj;
	}

	/// <summary>
	/// Restores saved state, then finishes with MainInitialization. LoadedFromSave is set first, so
	/// the saved GUID is kept and rolled values are not re-rolled.
	/// </summary>
	protected void InitFromSaveData( SaveData_DrawnObject data )
	{
		LoadedFromSave = true;

		m_guid = data.m_guid;
        m_guidString = m_guid.ToString();
        AddToGuidMap();

		if ( data.m_exists_position )
		{
			data.m_position = Globals.WideLevelBoundsCheck( Definition, data.m_position );
			SetRootPosition( data.m_position.x, data.m_position.y, data.m_position.z );
		}

		if ( data.m_exists_tapsLeft )
        {
            m_tapsLeft = data.m_tapsLeft;
			m_startingTaps = data.m_startingTaps;
        }
        else
        {
            m_tapsLeft = Definition.NumTaps.Random();
			m_startingTaps = m_tapsLeft;
        }

        m_onTapCostPaid = data.m_onTapCostPaid;

        if ( Definition.TapBehavior != null && Definition.TapBehavior.RechargesTaps )
        {
            if ( data.m_exists_tapRechargeTimer )
            {
                // The saved timer keeps its progress, while its full length comes from the current
                // definition.
                m_tapRechargeTimer = new Timer( data.m_tapRechargeTimer );
                m_tapRechargeTimer.SetOriginalTime( Definition.TapBehavior.RechargeTapEveryNSeconds );
            }
            else
            {
                m_tapRechargeTimer = new Timer( Definition.TapBehavior.RechargeTapEveryNSeconds );
            }
        }

        TryInitTapVisualizer();

        if ( Definition.HarvestIsExhaustible )
        {
            if ( data.m_exists_harvestCharges )
            {
                m_harvestChargesLeft = data.m_harvestChargesLeft;
				m_startingHarvestCharges = data.m_startingHarvestCharges;
            }
            else
            {
                m_harvestChargesLeft = Definition.HarvestCharges;
				m_startingHarvestCharges = m_harvestChargesLeft;
            }
        }

        // The lifetime timer is rebuilt from the definition, then its saved progress is applied
        // when present.
        if ( Definition.DiesAfterTimeout )
        {
            m_deathTimer = new Timer( Definition.LifetimeRange );
            if ( data.m_exists_deathTimer )
            {
                m_deathTimer.InitFromSaveData( data.m_deathTimerData );
            }
        }

        if ( Constructible != null )
        {
            if ( data.m_exists_constructible )
            {
                Constructible.InitFromSaveData( data.m_constructibleData );
            }
            else
            {
                GuiManager.ErrorMessage( "Destroying object marked as Constructible in its definition, but the save data for it had no Constructible entry: " + this );
                DestroyDrawnObject_Immediate();
                return;
            }
        }

        if ( data.m_exists_customLootBundle )
        {
            if ( m_customLootBundle == null )
            {
                m_customLootBundle = new LootBundle( data.m_customLootData );
            }
            else
            {
                GuiManager.ErrorMessage( "Loading a custom loot bundle from save file, but this object already has a loot bundle. Is that okay? --> " + name );
            }

        }

        if ( data.m_exists_spawnChargesLeft )
        {
            m_spawnChargesLeft = data.m_spawnChargesLeft;
        }

        if ( data.m_exists_objectLabelComponent )
        {
            SetLabel( data.m_objectLabelComponent.m_labelText );
        }

        if ( data.m_exists_monsterData )
        {
            AsMonster.InitMonsterFromSaveData( data.m_monsterData );
        }

        EnemySpawnNexus spawnNexus = GetComponent<EnemySpawnNexus>();
        if ( spawnNexus != null )
        {
            if ( data.m_exists_enemyNexus )
            {
                spawnNexus.InitFromSaveData( data.m_enemyNexus );
            }
            else
            {
                GuiManager.ErrorMessage( "Destroying object marked as having EnemyNexus in its definition, but the save data for it had no Nexus entry: " + this );
                DestroyDrawnObject_Immediate();
                return;
            }
        }

        HP = data.m_hp;

        if ( data.m_exists_monsterHome )
        {
            m_homeComponent = GetComponent<Component_MonsterHome>();
            if ( m_homeComponent != null )
            {
                m_homeComponent.InitFromSaveData( data.m_monsterHomeComponent );
            }
        }

        if ( data.m_exists_dynamicStrength && Definition.UsesDynamicStrength )
        {
            m_dynamicStrength = data.m_dynamicStrength;
        }

		if ( data.m_isBeingCarried )
		{
			MatchState = MatchStateID.BeingCarried;
		}

		WasDeadWhenSaved = data.m_wasDeadWhenSaved;

        if ( data.m_exists_alarmBonus )
        {
            Component_AlarmBonus alarmBonus = GetComponent<Component_AlarmBonus>();
            alarmBonus.InitFromSave( data );
        }

        MainInitialization();
	}

	/// <summary>
	/// Every registered object the save rules accept; null entries are reported and skipped.
	/// </summary>
	private static List<DrawnObject> GetSaveList()
	{
		List<DrawnObject> drawnObjects = new List<DrawnObject>();
        foreach ( List<DrawnObject> list in DrawnObjectLists.Values )
        {
            foreach ( DrawnObject obj in list )
            {
                if ( obj == null)
                {
                    GuiManager.ErrorMessage("Found an object in the DrawnObjectLists Unity has destroyed: " + obj.Definition.PrefabName + ", guid: " + obj.GUID_String);
                    continue;
                }

                if ( obj.ShouldSaveToLevelFile() )
                {
                    drawnObjects.Add( obj );
                }
            }
        }

        return drawnObjects;
	}

	/// <summary>
	/// Monsters follow the owned-monster manager's save rules; other objects use ShouldSave.
	/// </summary>
	private bool ShouldSaveToLevelFile()
    {
        if ( IsAMonster )
        {
            return OwnedMonsterManager.ShouldSaveMonsterToNormalLevelFile( AsMonster );
		}

		return ShouldSave();
	}

	/// <summary>
	/// Flattens every per-definition list into one new list.
	/// </summary>
	public static List<DrawnObject> GetAllDrawnObjects()
	{
		List<DrawnObject> retList = new List<DrawnObject>();
		foreach ( List<DrawnObject> list in DrawnObjectLists.Values )
		{
			retList.AddRange( list );
		}
		return retList;
	}
	#endregion Save Data
}
