/*
 * Shows one sprite per spawn charge left on the parent DrawnObject and removes itself once charges
 * run out. Start checks the setup and exits through KillSelf on any failure. Update compares the
 * charges left with the renderer count and hides the surplus sprites.
 */
using UnityEngine;

public class SpawnVisualizer : MonoBehaviour 
{
	private SpriteRenderer[] m_visualizers;
	private DrawnObject	     m_drawnObject;
	private int			     m_visualsEnabled;
	
	void Start () 
	{
		m_drawnObject = transform.parent.GetComponent<DrawnObject>();
		if ( m_drawnObject == null )
		{
			KillSelf( "SpawnVisualizer was not a direct child of a DrawnObject. It needs to be. Suiciding now." );
			return;
		}

		m_visualizers = GetComponentsInChildren<SpriteRenderer>();
		if ( m_visualizers == null || m_visualizers.Length == 0 )
		{
			KillSelf( "SpawnVisualizer could not find any sprite renderers childed to it." );
			return;
		}
		
		// Renderer count taken once here; Update re-aligns whenever charges left drop below it.
		m_visualsEnabled = m_visualizers.Length;
		
		// Outside a level or home the visualizer is removed without an error message.
		if ( !Game.InLevelOrHome )
		{
			KillSelf( string.Empty );
			return;
		}

		if ( m_drawnObject.m_spawnComponent == null || m_drawnObject.Definition.SpawnDefinition == null)
		{
			KillSelf( "SpawnVisualizer was on an object that had no spawn component / definition: " + m_drawnObject.Definition.Name );
			return;
		}
		
		if ( m_drawnObject.Definition.SpawnDefinition.HasInfiniteSpawns )
		{
			KillSelf( "SpawnVisualizer was on an object that has infinite spawns: " + m_drawnObject.Definition.Name );
			return;
		}
		
	}
	
	
	void Update () 
	{
		if( m_drawnObject == null || m_drawnObject.gameObject == null || m_drawnObject.m_spawnComponent == null)
		{
			KillSelf(string.Empty);	
			return;
		}
		if( m_drawnObject.m_spawnChargesLeft < m_visualsEnabled )
		{	
			// Zero charges removes the whole visualizer rather than hiding every sprite.
			if( m_drawnObject.m_spawnChargesLeft == 0 )
				KillSelf(string.Empty);
			else
				AlignToSpawnCount();
		}
	
	}
	
	private void AlignToSpawnCount()
	{
		for ( int vizIndex = 0; vizIndex < m_visualizers.Length; vizIndex ++ )
		{
			// Example: 3 renderers and 2 charges left keep indices 0 and 1 active and hide index
			// 2.
			if ( vizIndex < m_drawnObject.m_spawnChargesLeft )
				m_visualizers[vizIndex].gameObject.SetActive(true);
			else
				m_visualizers[vizIndex].gameObject.SetActive(false);
		}
	}
	
	private void KillSelf(string message = "")
	{
		// An empty message skips the error display, so a silent removal is possible.
		if(message != string.Empty)
			GuiManager.ErrorMessage(message);
		
		enabled = false;
		Destroy(gameObject);
	}
}
