using UnityEngine;
using System.Collections.Generic;
using BrataRen.MergeDragons;

/// <summary>
/// One fog group of the board: the fog tiles that clear together, and the label floating over them that shows the
/// goal which clears them. Tapping it shows the goal, or clears the fog once the goal is complete.
/// </summary>
public class Component_FogArea : MonoBehaviour
{
	private const string k_fogClearedParticles = "ParticleRoot_FogCleared";
	private const string k_fogClearedParticles_CloudDungeon = "ParticleRoot_FogCleared_CloudDungeon";
	private const string k_fogClearedParticles_PremiumLand = "ParticleRoot_PremiumFogCleared";

	public FogGroupID m_fogGroup;
	public Goal m_fogGoal; // Cloud Dungeons have none: their key clears them.

	private List<DrawnObject> m_fogTiles = new List<DrawnObject>();
	private List<Component_FogArea> m_neighborFogAreas = new List<Component_FogArea>();
	private bool m_unfogged;

	// --------------------------------------------------------------------------
	//
	//  Initialization
	//
	// --------------------------------------------------------------------------
	// Returns whether the area exists: every fog group but a Cloud Dungeon needs a fog goal in the level data.
	public bool Init( FogGroupID fogGroup, Level levelOwner )
	{
		m_fogGroup = fogGroup;

		if( CloudDungeon.IsCloudDungeonFogId(fogGroup) ) {
			return true;
		}

		if( !levelOwner.FogGoals.ContainsKey(fogGroup) ) {
			GuiManager.ErrorMessage( "Fog group " + fogGroup + " has no fog goal in level " + levelOwner.ID + ". Its fog can never be cleared." );
			AreaObject.DestroyDrawnObject_Immediate( DeathReasonID.Error );
			return false;
		}

		m_fogGoal = levelOwner.FogGoals[fogGroup];
		return true;
	}

	public void Add( DrawnObject fog )
	{
		m_fogTiles.Add( fog );
	}

	// Centers the area's label over its fog tiles.
	public void LockInFinalPosition()
	{
		if( m_fogTiles.Count == 0 ) {
			return;
		}

		Vector2 total = Vector2.zero;
		foreach( DrawnObject fog in m_fogTiles ) {
			total += fog.Position2D;
		}
		Vector2 center = total / m_fogTiles.Count;
		AreaObject.SetRootPosition( center.x, center.y );
	}

	public void FindNeighborFogAreas()
	{
		foreach( IntCoordinate2D tile in TileIndices() ) {
			foreach( IntCoordinate2D neighbor in NeighborIndices(tile) ) {
				Component_FogArea neighborArea = Board.Instance.m_fogMap.GetFogAreaAt( neighbor.x, neighbor.y );
				if( neighborArea != null && neighborArea != this && !m_neighborFogAreas.Contains(neighborArea) ) {
					m_neighborFogAreas.Add( neighborArea );
				}
			}
		}
	}

	// --------------------------------------------------------------------------
	//
	//  Visibility and Taps
	//
	// --------------------------------------------------------------------------
	// The label only shows while the fog borders cleared land, where the player can reach it.
	public void SetVisibilityBasedOnNeighbors()
	{
		if( m_unfogged ) {
			return;
		}

		bool bordersClearLand = false;
		foreach( IntCoordinate2D tile in TileIndices() ) {
			foreach( IntCoordinate2D neighbor in NeighborIndices(tile) ) {
				if( Board.Instance.InBounds(neighbor.x, neighbor.y, true) ) {
					bordersClearLand = true;
				}
			}
		}

		AreaObject.Root.SetActive( bordersClearLand );
	}

	public void Tapped()
	{
		if( m_fogGoal == null ) {
			return;
		}

		if( m_fogGoal.GoalType == GoalTypeID.PremiumLand || m_fogGoal.GoalType == GoalTypeID.PremiumLand2 ) {
			string premiumLandId = ( m_fogGoal.GoalType == GoalTypeID.PremiumLand ) ? "premium_land" : "premium_land_2";
			Singleton<InLevel_UIEventHandler>.Instance.TryShowPremiumLandFogGoalInfoPanel( m_fogGoal.Complete, premiumLandId );
		}
		else if( m_fogGoal.Complete ) {
			Unfog();
		}
		else {
			Singleton<InLevel_UIEventHandler>.Instance.TryShowFogGoalInfoPanel( this );
		}
	}

	// --------------------------------------------------------------------------
	//
	//  Clearing
	//
	// --------------------------------------------------------------------------
	// Clears the fog: the land under it appears, the fog tiles and the label go, and neighbouring areas may now show.
	public void Unfog()
	{
		if( m_unfogged ) {
			return;
		}
		m_unfogged = true;

		Board board = Board.Instance;
		List<IntCoordinate2D> tiles = TileIndices();

		foreach( IntCoordinate2D tile in tiles ) {
			board.m_fogMap.Set( tile.x, tile.y, FogGroupID.NONE );
		}

		// Cells that a big object needs must be there before the object is loaded in its anchor cell.
		HashSet<IntCoordinate2D> loaded = new HashSet<IntCoordinate2D>();
		foreach( IntCoordinate2D tile in tiles ) {
			List<IntCoordinate2D> dependentCells = board.Fog_PreLoadCellEntity_GetDependentCellCoords( tile.x, tile.y );
			if( dependentCells != null ) {
				foreach( IntCoordinate2D dependentCell in dependentCells ) {
					LoadClearedCell( dependentCell, loaded );
				}
			}
			LoadClearedCell( tile, loaded );
		}

		foreach( DrawnObject fog in m_fogTiles ) {
			fog.DestroyDrawnObject();
		}
		m_fogTiles.Clear();

		string particles = k_fogClearedParticles;
		if( CloudDungeon.IsCloudDungeonFogId(m_fogGroup) ) {
			particles = k_fogClearedParticles_CloudDungeon;
		} else if( m_fogGoal != null && ( m_fogGoal.GoalType == GoalTypeID.PremiumLand || m_fogGoal.GoalType == GoalTypeID.PremiumLand2 ) ) {
			particles = k_fogClearedParticles_PremiumLand;
		}
		Globals.CreateFromPrefabAt( PrefabDB.GetPrefab(particles), transform.position );
		Singleton<AudioManager>.Instance.PlayAt( Singleton<AudioManager>.Instance.SFX_FogAreaCompleted, gameObject );

		AreaObject.DestroyDrawnObject();

		foreach( Component_FogArea neighbor in m_neighborFogAreas ) {
			neighbor.SetVisibilityBasedOnNeighbors();
		}
	}

	private void LoadClearedCell( IntCoordinate2D tile, HashSet<IntCoordinate2D> loaded )
	{
		if( !loaded.Add(tile) ) {
			return;
		}

		Board board = Board.Instance;
		if( !board.InBounds(tile.x, tile.y, false) || !board.OverNullCell(tile.x, tile.y) ) {
			return; // Off the board, or already there.
		}
		if( board.m_mapData.Ground[tile.x][tile.y] == null || !board.m_fogMap.IsClearAt(tile.x, tile.y) ) {
			return; // No land here, or still under other fog.
		}

		board.LoadCellDuringGameplay_Unfogged( tile.x, tile.y );
	}

	// --------------------------------------------------------------------------
	//
	//  Member Access
	//
	// --------------------------------------------------------------------------
	private DrawnObject AreaObject
	{
		get { return GetComponent<DrawnObject>(); }
	}

	// Fog tiles stand at the middle of their cells.
	private List<IntCoordinate2D> TileIndices()
	{
		List<IntCoordinate2D> indices = new List<IntCoordinate2D>();
		foreach( DrawnObject fog in m_fogTiles ) {
			Vector2 grid = Board.MapWorldToGrid( fog.Position2D );
			indices.Add( new IntCoordinate2D(Mathf.FloorToInt(grid.x), Mathf.FloorToInt(grid.y)) );
		}
		return indices;
	}

	private static IntCoordinate2D[] NeighborIndices( IntCoordinate2D tile )
	{
		return new IntCoordinate2D[] {
			new IntCoordinate2D(tile.x - 1, tile.y),
			new IntCoordinate2D(tile.x + 1, tile.y),
			new IntCoordinate2D(tile.x, tile.y - 1),
			new IntCoordinate2D(tile.x, tile.y + 1),
		};
	}
}
