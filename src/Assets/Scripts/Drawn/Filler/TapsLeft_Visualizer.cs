/*
 * Shows one icon per tap left on the parent DrawnObject, each placed on a child locator object.
 * Init runs lazily from Start or TapAmountChanged, whichever comes first, and checks the setup.
 * TapAmountChanged then adds or hides icons at random slots until the shown count matches the taps
 * left. Each slot's icon is created once from the tap behaviour's default loot prefab and later
 * only toggled. CurrentIcons records which slots have an icon and DrawnIcons which are shown.
 * OnDestroy destroys every created icon.
 */
using UnityEngine;

public class TapsLeft_Visualizer : MonoBehaviour 
{
	/// <summary>
	/// Stays 0 until Init passes every check, so OnDestroy's loop never touches arrays that were
	/// not allocated.
	/// </summary>
	private int 	  SlotCount = 0;
	private GameObject[]  Locators;
	private DrawnObject[] CurrentIcons;
	private bool[]	  DrawnIcons;
	private DrawnObject   m_drawnObject;
	private GameObject    m_drawnIconPrefab;
	private bool		  m_initialized = false;

	void Start ()
	{
		// Init may already have run if TapAmountChanged was called before Start.
		if ( !m_initialized )
			Init();
	}

	private void Init()
	{	
		m_initialized = true;
		m_drawnObject = transform.parent.GetComponent<DrawnObject>();
		if ( m_drawnObject == null )
		{
			KillSelf( "TapsLeft_Visualizer was not a direct child of a DrawnObject. It needs to be. Suiciding now." );
			return;
		}
		
		// Each child becomes a slot; its BoxCollider2D width sets the size of the icon placed
		// there.
		Locators = Globals.GetChildren(gameObject);
		if ( Locators == null )
		{
			KillSelf( "TapsLeft_Visualizer has no children. It expects 1 or more child game objects to use as locators for the icons it will show.");
			return;
		}

		if ( m_drawnObject.Definition.TapBehavior == null )
		{
			KillSelf( "TapsLeft_Visualizer is part of a DrawnObject with no TapBehavior. Killing self." );
			return;
		}
		
		m_drawnIconPrefab = m_drawnObject.Definition.TapBehavior.CreateOnTap.GetDefaultLootPrefab();
		if ( m_drawnIconPrefab == null )
		{
			KillSelf( "TapsLeft_Visualizer is part of a DrawnObject with no DefaultLoot in a TapBehavior that we can use to create the DrawnIcon for the visuals.");
			return;
		}
		
		SlotCount = Locators.Length;
		CurrentIcons = new DrawnObject[SlotCount];
		DrawnIcons = new bool[SlotCount];
	}
	
	public void TapAmountChanged()
	{
		if ( !m_initialized )
			Init();
	
		// Example: 3 taps left with 1 icon shown adds two icons; 0 taps left with 2 shown hides
		// both.
		int targetIcons = m_drawnObject.m_tapsLeft;
		int currentIcons = GetNumActiveIcons();
		
		if( targetIcons > currentIcons )
		{
			AddOrShowIcons(m_drawnObject.m_tapsLeft);
		}
		
		else if( targetIcons < currentIcons )
		{
			HideIcons(m_drawnObject.m_tapsLeft);
		}
	}
	
	private void AddOrShowIcons(int targetNum)
	{

		// With more taps than slots, every slot is filled and the extra taps get no icon.
		if(targetNum > SlotCount)
			targetNum = SlotCount;
		
		
		
		int currentIcons = GetNumActiveIcons();
		// The count is recomputed after each call because the random pick may fall back to a scan,
		// and each pass shows one more icon while any slot is free.
		while( currentIcons < targetNum && currentIcons < CurrentIcons.Length)//assuming here that we should never fewer icons to create than there are slots to do it in.. even though that is a possibillity.
		{
			AddOrShowIcon();
			currentIcons = GetNumActiveIcons();
		}
	}
	
	private void AddOrShowIcon()
	{
		// The random slot may be empty, hidden or already shown, and each case is handled below.
		int randIndex = Globals.RandomInt(0, SlotCount -1 ) ;
		
		//if no icon has ever been in this slot, create one
		if(CurrentIcons[randIndex] == null)
		{
			CreateIconInSlot(randIndex);
		}
		
		//else, we've been in this slot before, but were hidden
		else if(DrawnIcons[randIndex] == false)
		{
			EnableIconInSlot(randIndex);		
		}
		
		//else, something is off
		else
		{
			// The picked slot is already shown, so the first slot in index order that is empty or
			// hidden gets the icon instead.
			for(int i = 0; i < SlotCount; i++)
			{
				if(CurrentIcons[i] == null)
				{
					CreateIconInSlot(i);
					break;
				}
				
				else if(DrawnIcons[i] == false)
				{
					EnableIconInSlot(i);
					break;
				}	
			}
		}
		
		
	}
	
	private void CreateIconInSlot(int slot)
	{
		DrawnObject newDrawnIcon = DrawnObject.CreateIcon_ForInWorld(m_drawnIconPrefab);
		// The icon is scaled so its largest side matches the locator collider's world width.
		float wantedWidth = Locators[slot].GetComponent<BoxCollider2D>().bounds.size.x;
		newDrawnIcon.SetLocalScaleToXOnLargestSide(wantedWidth);
		// Parenting the icon to the locator makes the next position and rotation local to that
		// slot.
		newDrawnIcon.Root.transform.parent = Locators[slot].transform;
		newDrawnIcon.SetLocalRootPosition(0,0,-.1f);
		newDrawnIcon.Root.transform.localRotation = Quaternion.identity;
		
		CurrentIcons[slot] = newDrawnIcon;
		EnableIconInSlot(slot);
		
	}
	
	private void EnableIconInSlot(int slot)
	{
		// The shown count comes from this flag, not from the GameObject's active state.
		DrawnIcons[slot] = true;
		CurrentIcons[slot].Root.gameObject.SetActive(true);
		ObjectAnim.PlayNewObjectAppear(CurrentIcons[slot], false);
		AudioManager.Instance.PlayAt(AudioManager.Instance.SFX_ObjectGrowsOrMiscAppears, m_drawnObject.gameObject);
	}
	
	private void HideIcons(int targetNum)
	{
		// Negative taps are clamped to zero, so every icon is hidden.
		if(targetNum < 0)
			targetNum = 0;
		
		int currentIcons = GetNumActiveIcons();
		while( targetNum < currentIcons)
		{
			HideIcon();
			currentIcons = GetNumActiveIcons();
		}
	}	
	
	private void HideIcon()
	{
		int randIndex = Globals.RandomInt(0, SlotCount - 1);
		
		if(randIndex >= DrawnIcons.Length)
		{
			GuiManager.ErrorMessage("Error in TapsLeft_Visualizer::HideIcon(). Random did not return an expected value!");
			Destroy(this);
			return;
		}
		
		// If the picked slot is already hidden, the first shown slot in index order is hidden
		// instead.
		if(DrawnIcons[randIndex] == true)
		{	
			HideIconInSlot(randIndex);
		}
		else
		{
			for(int i = 0; i < SlotCount; i++)
			{
				if(DrawnIcons[i] == true)
				{	
					HideIconInSlot(i);
					break;
				}
			}	
		}
		
		
	}
	
	private void HideIconInSlot(int slot)
	{
		
		// The icon stays in CurrentIcons so a later add can re-show it without creating a new one.
		CurrentIcons[slot].Root.SetActive(false);
		DrawnIcons[slot]= false;
	}
	
	private int GetNumActiveIcons()
	{
		int active = 0;
		for(int i = 0; i < DrawnIcons.Length; i++)
		{
			if(DrawnIcons[i] == true)
				active++;
		}
		
		return active;
	}
	
	private void KillSelf(string message)
	{
		GuiManager.ErrorMessage(message);
		enabled = false;
		// Only this component is destroyed, not its GameObject; its icons are removed in
		// OnDestroy.
		Destroy(this);
	}
	
	void OnDestroy()
	{
		// Created icons are destroyed whether they are shown or hidden.
		for ( int drIndex = 0; drIndex < SlotCount; drIndex ++ )
		{
			if ( CurrentIcons[drIndex] == null )
				continue;
				
			CurrentIcons[drIndex].DestroyDrawnObject_UI_Icon();
		}	
	}
}
