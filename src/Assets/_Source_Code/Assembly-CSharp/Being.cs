using System;
using UnityEngine;
using System.Collections.Generic;



/// <summary>
/// A moving drawn object driven by sub-state machines for using objects, dropping carried items,
/// interacting with cells and battle. Each per-frame Update_/BeingUpdate_ method advances one
/// sub-state by a single frame.
/// </summary>
public class Being : DrawnObject
{
	/// <summary>
	/// Extra arrival slack used by the one-argument Update_EnRoute. The being counts as arrived
	/// once one frame's travel plus this distance reaches the target.
	/// </summary>
	protected const float				k_routeTargetDistanceTolerance				= 0.4f;
	
	// The attack position that a being chooses after locking onto a target is a random offset determined by this value.
	// In other words, the y position of the offset from the target is no greater than X / THIS_VALUE
	protected const float				k_attackPositionYRangeOfX					= 0.33f;
	
	/// <summary>
	/// Probability that PickWanderDestination chooses a point near the home object rather than a
	/// random board point.
	/// </summary>
	protected const float				k_chanceOfWanderNearHome					= 0.75f;
	/// <summary>
	/// The offset is applied per axis, so the wander area is a 6x6 square around home, not a
	/// circle.
	/// </summary>
	protected const float 				k_wanderNearHomeRadius						= 3f;
	
	public Component_MonsterHome		HomeCurrentlyInside;
	public AutonomyLevelID				AutonomyLevel;
	
	protected BeingSubState_UseObjectStateID	BeingSubState_UseObjectState;
	protected BeingSubState_DropItemID			BeingSubState_DropItemState;
	protected BeingSubState_InteractWithCellID	BeingSubState_InteractingWithCellState;
	protected BeingSubstate_InBattleID			BeingSubstate_InBattleState;
	
	
	
	
	
	/// <summary>
	/// Paces every "pausing to think" wait. It is advanced with Time.deltaTime, so the range is in
	/// seconds.
	/// </summary>
	protected Timer							m_idleTimer					= new Timer( new RangeF(1.5f, 3f) );

	protected Cell							m_targetCell;
	protected DrawnObject					m_carryObject;
	protected DrawnObject					m_actionTarget;				// For this Inst, timers for Harvest Being will use this obj's Harvest Cap and Harvest Regeneration data.
	protected MetaCell						m_metaCellToTravelTo;
	protected Vector2						m_travelDestination			= Vector2.zero;

	protected Timer							m_usageTimer				= new Timer();
	/// <summary>
	/// Serves both as the arrival test for the attack position and as the rubber-band tolerance
	/// while attacking.
	/// </summary>
	protected const float					k_attackPositionTolerance	= 0.50f;

	protected DrawnObject					m_beingHomeObject;
	/// <summary>
	/// Default offset until ChooseDesiredAttackPosition runs: two units along negative x from the
	/// target.
	/// </summary>
	protected Vector2						m_attackPositionOffsetFromTarget = new Vector2(-2, 0);
	private Component_RotatesWithMovement	FlipController;
	
	
	
	
	private BeingDefinition BeingDef
	{
		get{ return Definition as BeingDefinition; }
	}
	
	public DrawnObject ActionTarget
	{
		get{ return m_actionTarget; }
	}
	
	/// <summary>
	/// True when the target is missing or destroyed. Also true when its harvest is exhaustible and
	/// it is already matching or reserved for a match.
	/// </summary>
	protected bool BadActionTarget()
	{
		if(m_actionTarget == null || m_actionTarget.gameObject == null)
		{
			return true;
		}
		
		if(m_actionTarget.Definition.HarvestIsExhaustible)
		{
			if(m_actionTarget.State == MatchStateID.Matching || m_actionTarget.State == MatchStateID.ReservedForMatch)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public void DisableFlipController()
	{
		if(FlipController == null) return;
		FlipController.Enabled = false;
	}
	
	public void EnableFlipController()
	{
		if(FlipController == null) return;
		FlipController.Enabled = true;
	}
	
	public void SetFlipTarget(DrawnObject target)
	{
		// Null or unverified targets are ignored and the current flip target is kept.
		if(target == null || !target.Verify()) return;
		
		FlipController.FlipTarget = target;
	}
	
	public void ClearFlipTarget()
	{
		FlipController.FlipTarget = null;
	}
	
	
	// --------------------------------
	
	
	protected override void Awake ()
	{
		FlipController = GetComponent<Component_RotatesWithMovement>();
		base.Awake();
	}
	
	
	// =======================================
	// Utility
	// =======================================
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
	}
	
	public override void MainInitialization()
	{
		// Don't do anything if we've already ran through this function.
		if( m_initialized == true )
			return;
		
		base.MainInitialization();
	}
	
	
	
	// Update is called once per frame
	protected override void Update ()
	{
		base.Update();
	}
	
	
	
	// =======================================
	// Used to be virtual, now all beings are legacy monsters
	// =======================================
	public override void Select()
	{
		base.Select();
	}
	
	public override void Deselect()
	{
		base.Deselect();
	}
	
	
	
	protected override void DieFromNoHP()
	{
		base.DieFromNoHP();
	}
	
	public override string GetDescriptionForInfoBar()
	{
		return base.GetDescriptionForInfoBar();
	}
	
	
	// =======================================
	// =======================================
	// =======================================
	public override void DestroyDrawnObject(DeathReasonID deathReason)
	{
		base.DestroyDrawnObject(deathReason);
	}
	
	public override bool ShouldSave()
	{
		return base.ShouldSave();
	}
	
	
	
	// =======================================
	// =======================================
	// =======================================
	protected override bool CanBringHome()
	{
		return base.CanBringHome();
	}
	
	public override bool TryClaimForMatch(DrawnObject requesterToIgnore)
	{
		return base.TryClaimForMatch(requesterToIgnore);
	}
	
	
	
	// =======================================
	// =======================================
	// =======================================	
	public override void Tapped()
	{
		base.Tapped();
	}
	
	public override void DoubleTapped()
	{
		base.DoubleTapped();
	}
	
	
	
	
	/// <summary>
	/// Clears all four sub-states and every target, and restarts the idle wait. It does not touch
	/// m_carryObject, so drop and destroy paths null that themselves before calling this.
	/// </summary>
	protected virtual void SetToIdle()
	{
		// Being
		BeingSubState_DropItemState = BeingSubState_DropItemID.NONE;
		BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.NONE;
		BeingSubState_InteractingWithCellState = BeingSubState_InteractWithCellID.NONE;
		BeingSubstate_InBattleState = BeingSubstate_InBattleID.NONE;
		
		
		m_targetCell = null;
		m_actionTarget = null;
		m_metaCellToTravelTo = null;
		
		m_idleTimer.Reset();
		
		DetachProgressBar();
	}
	
	
	
	
	
	public bool IsOverDeadTile()
	{
		Cell c = Board.Instance.GetCell(this.X, this.Y);
		
		// Positions with no cell count as not dead.
		if(c == null)
			return false;
		
		return c.Dead;
	}
	
	
	// STATE_MAN_USE_OBJ_1: MOVING TOWARD AN TARGET OBJECT
	protected void Update_EnRoute(float moveSpeed)
	{
		Update_EnRoute(moveSpeed, k_routeTargetDistanceTolerance);
	}
	
	// STATE_MAN_USE_OBJ_1: MOVING TOWARD AN TARGET OBJECT
	protected void Update_EnRoute(float moveSpeed, float range)
	{
		// m_actionTarget must be set before this runs.
		float distToTarget = 	(m_actionTarget.Position2D - Position2D).magnitude;
		
		
		// Example: speed 2 at deltaTime 0.05 moves 0.1, so with the 0.4 tolerance the being
		// arrives once within 0.5. It does not move on the arrival frame.
		if( (moveSpeed * Time.deltaTime) + range > distToTarget )
		{
			//ENTER MOVING TOWARD SUBSTATE
			BeingSubState_UseObjectState = BeingSubState_UseObjectStateID.JustArrivedAtObject;
		}else{
			// We are far away from the target, keep moving toward it
			MoveRootTowardAtSpeed(m_actionTarget.Position2D, moveSpeed);
		}
	}
	
	
	
	protected override void DroppedOnPotentialActionObject(DrawnObject potentialTarget, bool showFeedbackTextIfAvailable)
	{
	}
	
	// =======================================
	// BeingSubState_InteractWithCellID.EnRoute
	// =======================================
	protected void Update_InteractWithCell_EnRoute(float interactionRange, float speed)
	{
		// Has the dragon (or player moving the dragon) made it to it's destination cell yet?
		
		float distToTarget = 	(m_targetCell.Center - Position2D).magnitude;
		
		// STATE_USE_OBJ_4: MOVING TOWARD A DESTINATION CELL (TO DO SOMETHING THERE)	
		if( (BeingDef.CarrySpeed * Time.deltaTime) + interactionRange > distToTarget )
		{
			// Takes the last step in the same frame as switching to JustArrived.
			MoveRootTowardAtSpeed(m_targetCell.Center, speed);
			BeingSubState_InteractingWithCellState = BeingSubState_InteractWithCellID.JustArrived;
		}else{
			// We are far away from the target, keep moving toward it
			MoveRootTowardAtSpeed(m_targetCell.Center, speed);
		}
	}
	
	
	
	
	// ==================================
	// ==================================
	// ==================================
	protected void Update_DropItem_EnterPausingToThinkState()
	{
		//THIS IS THE FUNCTION TO CALL WHEN HARVESTING DRAGON NEEDS TO FIND A NEW CELL...
		BeingSubState_DropItemState = BeingSubState_DropItemID.PausingToThink;
		m_idleTimer.Reset();
	}
	
	
	
	/// <summary>
	/// Waits out the idle timer, then picks an empty meta cell with room for the carried object's
	/// footprint.
	/// </summary>
	private void Update_TravelToCell_PickingDestination(DrawnObject objToDrop)
	{
		if(!m_idleTimer.Done)
		{
			m_idleTimer.Update(Time.deltaTime);
			return;
		}
		
		// The footprint stays one tile unless the object needs cell placement.
		int spaceW = 1;
		int spaceH = 1;
		if(objToDrop != null && objToDrop.Definition.RequiresCellPlacement)
		{
			spaceW = objToDrop.Definition.WidthInTiles;
			spaceH = objToDrop.Definition.HeightInTiles;
		}
		
		bool foundViableLocation = false;
		
		// If we're in a home area, there is a high chance the being will attempt to drop near the beings it belongs with:
		if( Game.InAHomeArea || Globals.Chance(0.5f) )
		{
			// Try to find my own kind first
			List<MetaCell> similarOwners = Board.Instance.GetMetaCellsWithOccupantOfType( objToDrop.Definition, false);
			// No friends to visit in the bed? Check for a friend type in the chain
			if(similarOwners.Count == 0)
			{
				// Falls back to any occupant from the same chain when no occupant shares the exact
				// definition.
				similarOwners = Board.Instance.GetMetaCellsWithOccupantOfSameChainAs( objToDrop.Definition.EnglishChainName, objToDrop.Definition.ChainPosition, false);
			}
			
			if(similarOwners.Count > 0)
			{
				MetaCell aCell = Globals.RandomElement(similarOwners);
				m_metaCellToTravelTo = Board.Instance.GetEmptyMetaCellNear(aCell, false, -1, spaceW, spaceH, CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.PreferAdjacent, false, true);
				foundViableLocation = (m_metaCellToTravelTo != null);
			}
		}
		
		// Falls back to searching around this being's own position, using its own size.
		if(!foundViableLocation)
		{
			// Pick one near a random cell on the board:
			m_metaCellToTravelTo = Board.Instance.GetEmptyMetaCellNear(Position2D, Definition.WidthInTiles, Definition.HeightInTiles, true, -1, spaceW, spaceH, CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.AllowAll, false, true);
		}
		
		// With no cell or a full board the being keeps pausing. The timer is reset, so the next
		// attempt comes after another idle wait.
		if(m_metaCellToTravelTo == null || Board.Instance.BoardTooFullFor(objToDrop.Definition))
		{
			// This Being can't drop at the moment, reset the timer to wait and pick a destination shortly:
			m_idleTimer.Reset();
		}else{
			// Found a valid new destination for this dragon, move toward it!
			// STATE_MAN_USE_OBJ_21: MOVING TOWARD CELL NEAR US (TASK 5: DEPOSIT AN OBJECT ON THE GROUND)	
			
			BeingSubState_DropItemState = BeingSubState_DropItemID.EnRoute;
		}
	}
	
	
	
	
	
	/// <summary>
	/// Has no arrival slack. Arrival happens only when this frame's step would overshoot, then the
	/// being snaps onto the cell.
	/// </summary>
	private void Update_DropItem_TravelToCell_EnRoute()
	{
		if(m_metaCellToTravelTo == null)
		{
			Update_DropItem_EnterPausingToThinkState();
			return;
		}
		
		float distToTarget = 	(m_metaCellToTravelTo.Center - Position2D).magnitude;

		// STATE_MAN_USE_OBJ_2: DROP-OFF: MOVING TOWARD THE TARGET CELL (TO DEPOSIT SOMETHING THERE)	
		// This will happen in a loop as long as there are objects within range for us to drop stuff near. 
		if( (BeingDef.CarrySpeed * Time.deltaTime) > distToTarget )
		{
			// Snapping puts the drop exactly on the chosen cell instead of just short of it.
			SetRootPosition(m_metaCellToTravelTo.X, m_metaCellToTravelTo.Y);
				
			BeingSubState_DropItemState = BeingSubState_DropItemID.JustArrived;
		}else{
			// We are far away from the target, keep moving toward it
			MoveRootTowardAtSpeed(m_metaCellToTravelTo.Center, BeingDef.CarrySpeed);
		}
	}

	
	private void Update_DropItem_TravelToCell_JustArrivedAtCell(DrawnObject objectToDrop)
	{
		// Safety:
		if(objectToDrop == null)
		{
			SetToIdle();
			return;
		}
		
		// It's possible something else placed an item here since we've chosen this cell as our destination. Check again before we drop:
		if(m_metaCellToTravelTo == null || m_metaCellToTravelTo.Occupied || Board.Instance.BoardTooFullFor(objectToDrop.Definition))
		{
			// Our goal has been found full, start the process of finding a new cell to drop our stuff nearby...
			// STATE_DROP_ITEM_ON_BOARD_1: FINDING A PLACE ON THE BOARD TO DEPOSIT THE OBJECT BEING CARRIED 
			Update_DropItem_EnterPausingToThinkState();
			return;
		}


		// Drops with wasForcedByPlayerInteraction false, because this is the autonomous path.
		DropCarriedItemNow(false);


	}
	
	/// <summary>
	/// Picks an x offset from AttackDistanceRange and a y offset from Globals.Random(range * 0.33),
	/// each with a random sign. For example, a range of 3 gives Globals.Random(0.99).
	/// </summary>
	protected void ChooseDesiredAttackPosition()
	{
		if(Definition.AttackDistanceRange == null)
		{
			GuiManager.ErrorMessage("Being does not have an attack range specified in data: " + Definition.PrefabName);
			return;
		}
		
		float range = Definition.AttackDistanceRange.Random();
		float yOffset = Globals.Random(range * k_attackPositionYRangeOfX);
		
		range = Globals.RandomSignFlip(range);
		yOffset = Globals.RandomSignFlip(yOffset);
		
		// Mirrors x to the other side when InBounds_WorldSpace rejects (range, yOffset). y is left
		// as drawn.
		if(!Board.Instance.InBounds_WorldSpace(range, yOffset, false))
		{
			range = -range;
		}

		m_attackPositionOffsetFromTarget = new Vector2(range, yOffset);
	}
	
	
	
	protected void BeingUpdate_Attack_GetIntoPosition(DrawnObject target, float speed)
	{
		// Aims at m_actionTarget plus the chosen offset. It does not move on the frame it arrives.
		Vector2 targetPos = m_actionTarget.Position2D + m_attackPositionOffsetFromTarget;
		
		float distToTarget = Vector2.Distance(targetPos, Position2D);

		if(distToTarget < k_attackPositionTolerance)
		{
			BeingSubstate_InBattleState = BeingSubstate_InBattleID.JustArrivedAtTarget;
		}else{
			MoveRootTowardAtSpeed(targetPos, speed);
		}
	}
	
	
	protected void BeingUpdate_Attack_JustArrivedAtTarget()
	{
		BeingSubstate_InBattleState = BeingSubstate_InBattleID.Attacking;
	}
	
	
	protected void BeingUpdate_Attack_Attacking(float maxSpeed)
	{
		MaintainAttackPosition(maxSpeed);
	}
	
	
	private void MaintainAttackPosition(float maxSpeed)
	{
		// Once attacking, the being is pulled back toward the offset point as the target moves.
		MoveRootToward_WithRubberBand(m_actionTarget.Position2D + m_attackPositionOffsetFromTarget, k_attackPositionTolerance, maxSpeed);
	}
	
	
	
	
	
	
	
	
	
	
	/// <summary>
	/// User-directed beings are switched to autonomous. carryObject must be non-null. The first
	/// destination pick waits out a full idle timer.
	/// </summary>
	public virtual void CarryAndDrop(DrawnObject carryObject)
	{
		if(AutonomyLevel == AutonomyLevelID.UserDirected){
			// For now this will be set to AUTONOMOUS because the demo shouldn't let the players controll everything
			AutonomyLevel = AutonomyLevelID.Autonomous;
		}
		
		
		m_carryObject = carryObject;
		m_carryObject.YouAreBeingCarried(this);
		
		Update_DropItem_EnterPausingToThinkState();
	}
	
	
	
	protected void BeingUpdate_DropItem()
	{
		// Sub-states other than these three do nothing here.
		if(BeingSubState_DropItemState == BeingSubState_DropItemID.PausingToThink)
		{
			Update_TravelToCell_PickingDestination(m_carryObject);
		}else if(BeingSubState_DropItemState == BeingSubState_DropItemID.EnRoute){
			
			Update_DropItem_TravelToCell_EnRoute();
			
		}else if(BeingSubState_DropItemState == BeingSubState_DropItemID.JustArrived){	
			
			Update_DropItem_TravelToCell_JustArrivedAtCell(m_carryObject);
			
		}
	}
	
	/// <summary>
	/// Order matters. The item is placed on the cell before the references are cleared. The local
	/// copy keeps it for the hook after m_carryObject is nulled.
	/// </summary>
	private void DropCarriedItemNow(bool wasForcedByPlayerInteraction)
	{
		m_carryObject.BeDroppedFromCarry(m_metaCellToTravelTo);
		DrawnObject dropped = m_carryObject;
		m_carryObject = null;
		m_metaCellToTravelTo = null;
		SetToIdle();
		
		JustDroppedCarryItem(dropped, wasForcedByPlayerInteraction);
	}
	
	
	protected virtual void JustDroppedCarryItem(DrawnObject carryItem, bool wasForcedByPlayerInteraction){
		
	}
	
	private void DestroyCarryObjectWhileCarried()
	{
		m_carryObject.DestroyDrawnObject();
		m_carryObject = null;
		m_metaCellToTravelTo = null;
		SetToIdle();
	}
	
	
	/// <summary>
	/// Returns true when nothing is carried or the item has left the being (dropped, put into an
	/// orb, or destroyed). Returns false while it is still carried.
	/// </summary>
	protected bool TryForceDropCarriedItem(bool destroyObjectIfNoRoom)
	{
		if(m_carryObject == null)
		{
			return true;
		}
		
		if(Board.Instance.BoardTooFullFor(m_carryObject.Definition))
		{
			// STATE_USE_OBJ_5: DROPPING THE OBJECT	
			// The board is rejecting us, but maybe we can still put it into a loot orb to represent the player taking it away...
			// Before we destroy/discard the object, let it know it'll be getting destroyed (in case it has drops or goes into a vault)
			m_carryObject.YouAreGoingToBeDroppedIntoLootOrbFromCarry();
			
			bool orbCreated = LootOrb.CreateFromInstance(m_carryObject) != null;
			
			if(orbCreated || destroyObjectIfNoRoom)
			{
				// The object now lives in a loot orb, or we were told to discard it:
				// remove the carried instance.
				DestroyCarryObjectWhileCarried();
				return true;
			}else{
				// We couldn't put it in a loot orb and we want to keep the object in the world.
				// We can't leave it right now...
				return false;
			}
		}
		
		int spaceW = 1;
		int spaceH = 1;
		if(m_carryObject != null && m_carryObject.RequiresCellPlacement)
		{
			spaceW = m_carryObject.Definition.WidthInTiles;
			spaceH = m_carryObject.Definition.HeightInTiles;
		}
		
		
		
		// Searches around the current position with a 1x1 searcher size, without the wait used by
		// autonomous drops.
		m_metaCellToTravelTo = Board.Instance.GetEmptyMetaCellNear(Position2D, 1, 1, true, -1, spaceW, spaceH, CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.AllowAll, false, true);
		
		if(m_metaCellToTravelTo == null)
		{
			// There was not a valid cell that the dragon was allowed to drop the carry object on
			return false;
		}
		
		
		DropCarriedItemNow(true);
		return true;
	}
	
	
	
	
	
	
	
	
	
	
	/// <summary>
	/// Wandering reuses the drop-item sub-state values: pause, en route, arrived.
	/// </summary>
	protected virtual void SetToWander()
	{
		SetToIdle();
		BeingSubState_DropItemState = BeingSubState_DropItemID.PausingToThink;
	}
	
	
	protected void BeingUpdate_Wander()
	{
		if(BeingSubState_DropItemState == BeingSubState_DropItemID.PausingToThink)
		{
			if(m_idleTimer.Done)
			{
				// Being is done pausing.
				PickWanderDestination();
				BeingSubState_DropItemState = BeingSubState_DropItemID.EnRoute;
				
			}else{
				// Being is still 'pausing to think' before moving to his wander destination.
				m_idleTimer.Update(Time.deltaTime);
			}
			
		}else if(BeingSubState_DropItemState == BeingSubState_DropItemID.EnRoute){
			
			Update_TravelToWorldPoint();
			
		}else if(BeingSubState_DropItemState == BeingSubState_DropItemID.JustArrived){
			
			// Arriving ends the wander; SetToIdle clears the sub-state until wandering is set
			// again.
			SetToIdle();
			
		}
	}
	
	private void PickWanderDestination()
	{
		if(Game.InAHomeArea && m_beingHomeObject != null && m_beingHomeObject.Verify() && Globals.Chance(k_chanceOfWanderNearHome))
		{
			// Each axis gets Globals.Random(-3, 3) added to the home position.
			float destX = m_beingHomeObject.X + Globals.Random(-k_wanderNearHomeRadius, k_wanderNearHomeRadius);
			float destY = m_beingHomeObject.Y + Globals.Random(-k_wanderNearHomeRadius, k_wanderNearHomeRadius);
			
			m_travelDestination = new Vector2(destX, destY);
		}else{
			// Being is leaving and their home. Get them a random location to go to on the board...
			m_travelDestination = Board.Instance.GetRandomPointOnInternalGridJoint();
		}
	}
	
	private void Update_TravelToWorldPoint()
	{
		 
		float distToTarget = 	(m_travelDestination - Position2D).magnitude;
		
		// Wander speed is WalkSpeed * 0.65, so a walk speed of 2 moves 1.3 units per second.
		if( (BeingDef.WalkSpeed * BeingDefinition.k_WanderSpeedFactor * Time.deltaTime) > distToTarget )
		{
			SetRootPosition(m_travelDestination);
			BeingSubState_DropItemState = BeingSubState_DropItemID.JustArrived;
		}else{
			// We are far away from the target, keep moving toward it
			MoveRootTowardAtSpeed(m_travelDestination, BeingDef.WalkSpeed * BeingDefinition.k_WanderSpeedFactor);
		}
	}
	
	
	// ==============================
	// ==============================
	// ==============================
	private void OnDestroy()
	{
		// OnDestroy() will get called when the being is being sold / cashed out at the portals.
		// We need them to be defused so they don't try to do anything else (like drop stuff)
		
		// Don't do anything if we're exiting the scene:
		if(Game.IsChangingScenes || Game.IsShuttingDown)
			return;
		
		// Passes true so that on a full board the carried item is discarded rather than kept when
		// no orb is made.
		TryForceDropCarriedItem(true);
	}
}
