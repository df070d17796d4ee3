using UnityEngine;
using System;
using System.Collections.Generic;
using BrataRen.MergeDragons;

public class FogMap 
{
	// --------------------------------------------------------------------------
	//
	//  Initialization
	//
	// --------------------------------------------------------------------------
	// Called by Level when initializing:
	public FogMap(TiledTile [][] startingFogLayer, TiledTile [][] groundLayer, Level levelOwner, bool [][] cellsThatHadSaveDataWithLastLoad)
	{
		m_levelOwner = levelOwner;
		
		// When save data exists, startingFogLayer is never read.
		if( SaveData_Level.CurrentLoadedData != null ) {
			Init_FromSavedFogMapData( SaveData_Level.CurrentLoadedData.m_boardData.m_fogMapData, cellsThatHadSaveDataWithLastLoad );
		} else {
			Init_LoadFromBaseData( startingFogLayer );
		}
	}

	public Component_FogArea GetFogAreaAt(int tileX, int tileY)
	{
		// Checks each column's own length and returns null quietly, unlike VerifyIndex, which
		// reports an error.
		if( tileX < 0 || tileY < 0 || tileX >= m_fogMap.Length || tileY >= m_fogMap[tileX].Length ) {
			return null;
		}

		FogGroupID fogGroup = m_fogMap[tileX][tileY];
		if( FogAreas.ContainsKey(fogGroup) ) {
			return FogAreas[fogGroup];
		} else {
			return null;
		}
	}
	
	// Called by the owning Level.
	public void FinishInitialization()
	{
		// Create drawn objects for each fog item:
		CreateAllFog();

		// Create objects for each fog area, their goals, etc.
		LockInAllFogAreaPositions();
	}

	// Load the fog map from the save data, then bring it in line with the current map data:
	private void Init_FromSavedFogMapData( SaveData_FogMap saveData, bool [][] cellsThatHadSaveDataWithLastLoad )
	{
		// The saved array is used directly, not copied, so later Set calls also change
		// saveData.m_fogGroupIDMap.
		m_fogMap = saveData.m_fogGroupIDMap;
		// Removal must run first: it is the only pass that counts the saved fog into m_totalFog,
		// and it clears cells whose map tile is gone, so the add pass only adjusts that count.
		VerifyLoadedFogMapData_RemoveOutdatedFog();
		VerifyLoadedFogMapData_AddNewFog( cellsThatHadSaveDataWithLastLoad );
	}

	// Count the saved fog and remove any fog that the map data no longer has:
	private void VerifyLoadedFogMapData_RemoveOutdatedFog()
	{
		for ( int i = 0; i < Board.Instance.m_widthInCells; i++ )
		{
			for ( int j = 0; j < Board.Instance.m_heightInCells; j++ )
			{
				if( m_fogMap[i][j] != FogGroupID.NONE ) {
					m_totalFog++;
				}

				TiledTile fogTile = Board.Instance.m_mapData.Fog[i][j];
				if( fogTile == null || fogTile.FogGroup == FogGroupID.NONE ) {
					if( m_fogMap[i][j] != FogGroupID.NONE ) {
						m_fogMap[i][j] = FogGroupID.NONE;
						m_totalFog--;
					}
				}
			}
		}
	}

	// Add fog from the map data to cells that had no save data with the last load:
	private void VerifyLoadedFogMapData_AddNewFog( bool [][] cellsThatHadSaveDataWithLastLoad )
	{
		// Cells with ground take their fog straight from the map data:
		for ( int i = 0; i < Board.Instance.m_widthInCells; i++ )
		{
			for ( int j = 0; j < Board.Instance.m_heightInCells; j++ )
			{
				if( cellsThatHadSaveDataWithLastLoad[i][j] ) {
					continue;
				}
				if( Board.Instance.m_mapData.Ground[i][j] == null ) {
					continue;
				}

				TiledTile fogTile = Board.Instance.m_mapData.Fog[i][j];
				if( fogTile == null ) {
					// No count change is needed: the removal pass already cleared every cell whose
					// map tile is null.
					m_fogMap[i][j] = FogGroupID.NONE;
				} else if( m_fogMap[i][j] != fogTile.FogGroup ) {
					m_fogMap[i][j] = fogTile.FogGroup;
					m_totalFog++;
				}
			}
		}

		// Gather the fog groups that are still present:
		HashSet<FogGroupID> activeFogGroups = new HashSet<FogGroupID>();
		// Collected after the ground pass, so a groundless cell only joins a group that still has
		// a fogged cell in this map.
		for ( int i = 0; i < Board.Instance.m_widthInCells; i++ )
		{
			for ( int j = 0; j < Board.Instance.m_heightInCells; j++ )
			{
				if( m_fogMap[i][j] != FogGroupID.NONE ) {
					activeFogGroups.Add( m_fogMap[i][j] );
				}
			}
		}

		// Cells without ground only get fog of a group that is still present:
		for ( int i = 0; i < Board.Instance.m_widthInCells; i++ )
		{
			for ( int j = 0; j < Board.Instance.m_heightInCells; j++ )
			{
				if( cellsThatHadSaveDataWithLastLoad[i][j] ) {
					continue;
				}
				if( Board.Instance.m_mapData.Ground[i][j] != null ) {
					continue;
				}

				TiledTile fogTile = Board.Instance.m_mapData.Fog[i][j];
				if( fogTile == null || fogTile.FogGroup == FogGroupID.NONE ) {
					continue;
				}
				if( m_fogMap[i][j] == fogTile.FogGroup ) {
					continue;
				}
				if( !activeFogGroups.Contains(fogTile.FogGroup) ) {
					continue;
				}

				// Only a clear-to-fogged change adds to the count; switching one group to another
				// leaves it as is.
				if( m_fogMap[i][j] == FogGroupID.NONE ) {
					m_totalFog++;
				}
				m_fogMap[i][j] = fogTile.FogGroup;
			}
		}
	}
	
	// Create the initial fog layer:
	private void Init_LoadFromBaseData( TiledTile [][]startingFogLayer)
	{	
		// Create the fog (or revealed) map:
		m_fogMap = new FogGroupID[Board.Instance.m_widthInCells][];
		for ( int i = 0; i < Board.Instance.m_widthInCells; i++ )
		{
			m_fogMap[i] = new FogGroupID[Board.Instance.m_heightInCells];
			for ( int j = 0; j < Board.Instance.m_heightInCells; j++ )
			{				
				// Whether it is a valid fog group ID, or "NONE", the values they hold are the same so this cast is OK
				m_fogMap[i][j] = (startingFogLayer[i][j] == null) ? FogGroupID.NONE : (FogGroupID)(startingFogLayer[i][j].FogGroup);
				m_totalFog++;
			}			
		}
	}

	// Create DrawnObject's for each fog item:
	private void CreateAllFog()
	{
		// Also keeps the chance below from dividing by zero.
		if( m_totalFog <= 0 ) {
			return;
		}

		// Determine how many fog items we want to "animate" creating.
		float chanceToAnimateFog = ((float)k_maxFogToAnimate/(float)m_totalFog);
		bool animate = false;
		int animatedFogCount = 0;
		
		for ( int i = 0; i < Board.Instance.m_widthInCells; i++ )
		{
			for ( int j = 0; j < Board.Instance.m_heightInCells; j++ )
			{
				if (m_fogMap[i][j] != FogGroupID.NONE)
				{					
					// If we still haven't animated enough tiles, roll the dice:
					animate = (animatedFogCount < k_maxFogToAnimate ) ? Globals.Chance(chanceToAnimateFog) : false;
				
					CreateFogObjectAtIndex(i, j, animate);
					if(animate) {
						animatedFogCount++;
					}
				}
			}
		}		
	}
	
	private void AddToFogAreas(int xIndex, int yIndex, DrawnObject fog  )
	{
		FogGroupID fogId = GetFogGroupId(xIndex, yIndex);
		if( fogId == FogGroupID.NONE ) {
			return;
		}

		bool fogAreaExists = false;
		if( !FogAreas.ContainsKey(fogId) ) {
			// Create the area and get a reference to it:
			DrawnObject area = DrawnObject.Create( GetFogAreaPrefab(fogId) );			
			Component_FogArea fogArea = area.GetComponent<Component_FogArea>();
			if( fogArea == null ) {
				// Some mock test code may end up with a prefab like "FloatingTextPro_Fog_Goal" that is
				// missing Component_FogArea, so don't choke, just don't move on.
				return;
			}
			// When Init returns false the area is not registered and this tile is not added; the
			// next tile of the same group creates a new area and tries again.
			fogAreaExists = fogArea.Init( fogId, m_levelOwner );
			if( fogAreaExists ) {
				FogAreas.Add(fogId, fogArea);
			}
			
		} else {
			fogAreaExists = true;
		}

		if( fogAreaExists ) {
			FogAreas[fogId].Add( fog );
		}
	}

	private string GetFogAreaPrefab( FogGroupID fogId )
	{
		if( CloudDungeon.IsCloudDungeonFogId(fogId) ) {
			return "FloatingTextPro_CloudDungeon_Fog_Goal";
		} else {
			return "FloatingTextPro_Fog_Goal";
		}
	}
	
	// Must be called after all tiles are made:
	private void LockInAllFogAreaPositions()
	{
		// Determine a potential final position for each fog area:
		foreach( Component_FogArea areaO in FogAreas.Values )
		{
			areaO.LockInFinalPosition();
			areaO.FindNeighborFogAreas();
		}		
	}
	
	// The clear condition may hide fog areas:
	public void SetVisibilityOfFogUI()
	{
		foreach( Component_FogArea areaO in FogAreas.Values ) 
		{
			// Cloud Dungeon keyhole areas are cleared once their keyhole cell is unlocked:
				if( CloudDungeon.IsCloudDungeonFogId(areaO.m_fogGroup) ) {
					Cell keyholeCell = CloudDungeon.FindKeyholeCellForFogId(areaO.m_fogGroup);
					// A missing keyhole cell leaves the area fogged.
					if( keyholeCell != null && keyholeCell.IsUnlocked ) {
						areaO.Unfog();
					}
				}
			// This runs for every area after any Cloud Dungeon unfog, so neighbors see the updated
			// state of earlier areas.
			areaO.SetVisibilityBasedOnNeighbors();
		}			
	}
	
	private void CreateFogObjectAtIndex( int xIndex, int yIndex, bool animate )
	{
		// Create the object at the specified indeces:
		FogGroupID fogGroup = GetFogGroupId(xIndex, yIndex);
		GoalTypeID fogGoal  = GetFogGoalId(fogGroup);
		string fogPrefabName  = GetFogPrefabName(fogGoal);
		GameObject fogPrefab = PrefabDB.GetPrefab(fogPrefabName);
		// Don't create a new z number, use a fixed z coord:
		DrawnObject fog = DrawnObject.Create(fogPrefab, null, -0.5f);
		fog.Definition.IsFog = true;
		// The x and y coords here are added with 0.5 to offset them by half a unit, ensuring they're centered in the cell:
		fog.SetRootPosition(Board.MapGridToWorld(xIndex + 0.5f, yIndex + 0.5f));

		// Optionally animate it being created (based on whether we get the go-ahead from the CALLER):
		// NOTE1: This is specific to premium tiles and the current implementation of the reveal animation. Might need some tweaking or more
		// flexible functions in the Component_FogTile class, or elsewhere, to get it to work for more types of fog.
		// NOTE2: This and other animations have GOT TO BE DISABLED by default in the prefab under Component_FogTile, otherwise we will
		// NEVER keep them from "popping" when the level starts by disabling the script in code here like this below.
		if( animate ) {
			Component_BaseAnimTween component = fog.GetComponentInChildren<Component_BaseAnimTween>();		
			if( component != null ) {
				component.enabled = true;
			}
		}
		
		// Add to the Fog Areas:
		AddToFogAreas(xIndex, yIndex, fog);		
	}

	// --------------------------------------------------------------------------
	//
	//  Map Management
	//
	// --------------------------------------------------------------------------	
	public bool VerifyIndex( int xIndex, int yIndex )
	{
		if( xIndex < 0 || xIndex >= m_fogMap.Length) 
		{
			GuiManager.ErrorMessage( "Fog Map x index out of bounds: " + xIndex );			
			return false;
		}
		// Uses the first column's height for every column, so all columns must be the same height.
		if( yIndex < 0 || yIndex >= m_fogMap[0].Length ) 
		{
			GuiManager.ErrorMessage( "Fog Map y index out of bounds: " + yIndex );			
			return false;
		}		
		return true;
	}
	
	public FogGroupID[] this[int xIndex]
	{
		get
		{			
			// There is no bounds check here, unlike Set and FoggedAt.
			return m_fogMap[xIndex];
		}
	}
				
	public bool FoggedAt(int xIndex, int yIndex)
	{
		if (!VerifyIndex(xIndex, yIndex))
			return false;
			
		return (m_fogMap[xIndex][yIndex] != FogGroupID.NONE);
	}

	/// <summary>
	/// An index out of range counts as clear, matching FoggedAt, which returns false.
	/// </summary>
	public bool IsClearAt(int xIndex, int yIndex)
	{
		if (!VerifyIndex(xIndex, yIndex))
			return true;
			
		return (m_fogMap[xIndex][yIndex] == FogGroupID.NONE);
	}
	
	public void Set(int xIndex, int yIndex, FogGroupID fogGroup)
	{
		if (!VerifyIndex(xIndex, yIndex))
			return;

		m_fogMap[xIndex][yIndex] = fogGroup;
	}

	// --------------------------------------------------------------------------
	//
	//  Member Access
	//
	// --------------------------------------------------------------------------
	private FogGroupID GetFogGroupId(int x, int y)
	{		
		return m_fogMap[x][y];
	}
	
	private GoalTypeID GetFogGoalId(FogGroupID fogGroup)
	{
		if( CloudDungeon.IsCloudDungeonFogId(fogGroup) ) {
			return GoalTypeID.CloudDungeon;
		}
		else
		{
			// Every group that is not a Cloud Dungeon group needs an entry in the owner's
			// FogGoals.
			return m_levelOwner.FogGoals[fogGroup].GoalType;
		}
	}

	// Translate the goal type into the correct prefab for fog:
	private static Dictionary<GoalTypeID, string> fogPrefabMap = new Dictionary<GoalTypeID, string>() 
	{
		{ GoalTypeID.PremiumLand,  "Fog_Gold" },
		{ GoalTypeID.PremiumLand2, "Fog_Gold" },
		{ GoalTypeID.DragonPower,  "Fog_Purple" },
		{ GoalTypeID.CloudDungeon, "Fog_Cloud_Dungeon" },
	};
	
	private string GetFogPrefabName(GoalTypeID fogGoal)
	{
		// The Dictionary indexer throws for any goal type not listed in fogPrefabMap.
		return fogPrefabMap[fogGoal];	
	}
	
	public Component_FogArea GetPremiumFogArea()
	{
		foreach( Component_FogArea fogArea in FogAreas.Values ) {
			// Returns the first match in dictionary order; the other premium areas are ignored.
			if( fogArea.m_fogGoal.GoalType == GoalTypeID.PremiumLand ) {
				return fogArea;
			}
		}
		
		return null;
	}

	public Component_FogArea GetPremiumFogArea2()
	{
		foreach( Component_FogArea fogArea in FogAreas.Values ) {
			if( fogArea.m_fogGoal.GoalType == GoalTypeID.PremiumLand2 ) {
				return fogArea;
			}
		}
		
		return null;
	}

	// --------------------------------------------------------------------------
	//
	//  Save Data
	//
	// --------------------------------------------------------------------------
	public UberDictionary<FogGroupID, Component_FogArea> FogAreas = new UberDictionary<FogGroupID, Component_FogArea>("FogAreas", "FogMap");

	private const int k_maxFogToAnimate = 30;
	
	private Level m_levelOwner;
	
	// The fog map tells us where ground squares need to be Fog - creating the initial layout 
	// and used to determine clear conditions:
	private FogGroupID[][] m_fogMap;
	private int m_totalFog = 0;
	
	public SaveData_FogMap GetSaveDataObject()
	{	
		// The live array is handed out, not a copy, so later changes show up in this save object.
		return new SaveData_FogMap()
		{
			m_fogGroupIDMap = m_fogMap,
		};
	}
}
