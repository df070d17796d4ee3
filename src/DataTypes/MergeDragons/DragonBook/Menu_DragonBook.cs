/*
 * Builds a scrolling grid with one entry per dragon when shown and destroys the entries on close,
 * remembering which dragon was nearest the centre. Show adds the items and sets a flag, and the
 * next Update repositions the grid and centres on the entry whose sort order is closest to the
 * remembered one. Static helpers decide whether the book's HUD button is visible and refresh its
 * count badge.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class Menu_DragonBook : MonoBehaviour
{
	public Component_NGUI_UITransition	m_transitioner;
	public UIGrid	m_grid;
	public UIScrollView		m_scrollView;
	public UIPanel			m_scrollViewClippingUIPanel;
	public UICenterOnChild	m_centerOnChild;
	private List<ScrollItem_DragonBookDragon>		GridChildren = new List<ScrollItem_DragonBookDragon>();
	public GameObject		m_headerTitle;
	public GameObject		m_headerDragonPower;
	public UILabel			m_dragonPowerNumber;
	public UILabel			m_dragonDiscoveredCount;
	private bool			m_needsLayoutRefresh;
	/// <summary>
	/// Sort order to centre on at the next opening, written by SetUpRepositionForNextOpen when the
	/// book closes.
	/// </summary>
	private int				m_repositionSortOrder = int.MinValue;

	void Awake()
	{
		m_centerOnChild.enabled = false;
	}

	public static bool ShouldDragonBookButtonBeVisible
	{
		get {
			// Total dragon power must be at least 5: power 4 hides the button and 5 shows it, and
			// only in a home area.
			return Game.InAHomeArea && ! (Monster.TotalDragonPower < 5);
		}
	}

	public static void DragonBookButtonPressed()
	{
		if( ! Singleton<InLevel_UIEventHandler>.Instance.Modal_DragonBook.gameObject.activeSelf ) {
			Singleton<InLevel_UIEventHandler>.Instance.Modal_DragonBook.Show();
		}
	}

	void OnEnable()
	{
		Game.NumAndroidBackButtonHandlersShowing++;
	}

	void OnDisable()
	{
		// The counter is never taken below zero.
		if( Game.NumAndroidBackButtonHandlersShowing > 0 ) {
			Game.NumAndroidBackButtonHandlersShowing--;
		}
	}

	public void Show()
	{
		SetInfo();

		AddAllDragons();

		m_transitioner.Show();
	}

	void Update()
	{
		// Repositioning waits for Update after the items are added, and runs before centring
		// because centring uses the grid's positions.
		if( m_needsLayoutRefresh ) {
			m_needsLayoutRefresh = false;
			m_grid.Reposition();
			TryReposition();
		}

		if( Game.AndroidBackButtonOrESCPressed() ) {
			ConsoleCommands.TEST_SimulateAndroidBackButtonPress = false;
			CloseAndClear();
		}
	}

	private void SetInfo()
	{
		m_dragonPowerNumber.text = Monster.TotalDragonPower.ToString();
		m_dragonDiscoveredCount.text = Monster.GetTotalDragonsDiscovered().ToString();
	}

	private void AddAllDragons()
	{
		m_grid.enabled = true;
		{
			GameObject				newObj = null;
			ScrollItem_DragonBookDragon				thisScrollItem;

			var allDragonDefs = new List<Monster>(Monster.Monsters);
			allDragonDefs.Sort();

			for( int i = 0; i < allDragonDefs.Count; i++ ) {
				newObj = NGUITools.AddChild( m_grid.gameObject, PrefabDB.GetPrefab("NGUI_DragonBook_ScrollItem") );
				thisScrollItem = newObj.GetComponent<ScrollItem_DragonBookDragon>();
				thisScrollItem.SetInfo( allDragonDefs[i] );

				GridChildren.Add(thisScrollItem);
			}
			m_needsLayoutRefresh = true;
		}
		m_centerOnChild.enabled = true;
	}

	public void CloseAndClear()
	{
		SetUpRepositionForNextOpen();

		ClearAllItems();
		m_transitioner.Hide();
	}

	private void SetUpRepositionForNextOpen()
	{
		m_centerOnChild.enabled = true;

		float	closestDistance = float.MaxValue;
		int		closestSortOrder = int.MaxValue;

		// The entry with the smallest DeltaXFromCenter wins; with no entries the stored order
		// stays int.MaxValue.
		foreach( var entry in GridChildren ) {
			if( entry.DeltaXFromCenter < closestDistance ) {
				closestDistance = entry.DeltaXFromCenter;
				closestSortOrder = entry.m_drawnIcon_dragon.DrawnObj.Definition.CollectionBookSortOrder;
			}
		}

		m_repositionSortOrder = closestSortOrder;
	}

	private void TryReposition()
	{
		ScrollItem_DragonBookDragon		bestCandidate = null;
		int								bestDelta = int.MaxValue;

		foreach( var entry in GridChildren ) {
			if(entry.m_drawnIcon_dragon.DrawnObj == null)
			{
				// Stops at the first entry without a drawn object, so later entries are not
				// considered.
				break;
			}

			MatchObjectDefinition thisDef = entry.m_drawnIcon_dragon.DrawnObj.Definition;
			// Example: with remembered order 12, entries ordered 10 and 13 give deltas 2 and 1, so
			// the entry ordered 13 is centred.
			int thisEntryDelta = Mathf.Abs(thisDef.CollectionBookSortOrder - m_repositionSortOrder);
			if( thisEntryDelta < bestDelta ) {
				bestDelta = thisEntryDelta;
				bestCandidate = entry;
			}
		}

		if( bestCandidate != null ) {
			m_centerOnChild.CenterOn( bestCandidate.transform );
		}
		// The centring component stays enabled only for this one step.
		m_centerOnChild.enabled = false;
	}

	private void ClearAllItems()
	{
		m_grid.enabled = true;
		foreach( var entry in GridChildren ) {
			// Each entry is detached before its icon and object are destroyed, and the list is
			// emptied so the next Show starts with no items.
			entry.gameObject.transform.parent = null;
			entry.m_drawnIcon_dragon.DrawnObj.DestroyDrawnObject_UI_Icon();
			NGUITools.Destroy( entry.gameObject );
		}
		GridChildren.Clear();
		m_needsLayoutRefresh = true;
	}

	public static void TryUpdateDragonBookPIP( DrawnObject thingCreatedOrDestroyed )
	{
		if( ! thingCreatedOrDestroyed.Definition.IsAMonsterDef ) {
			return;
		}

		// if the Dragon Book is not showing, ask if it should be?
		if(!Singleton<InLevel_UIEventHandler>.Instance.Obj_DragonBookButton.activeSelf) {
			// When the button is hidden and still should not show, the badge count is not
			// refreshed.
			if( ShouldDragonBookButtonBeVisible ) {
				Singleton<InLevel_UIEventHandler>.Instance.Obj_DragonBookButton.SetActive(true);
			} else {
				return;
			}
		}
		ForceUpdatePIPCount();
	}

	public static void ForceUpdatePIPCount()
	{
		int PIPCount = Monster.CountMergesForDragonBookPIP();
		Singleton<InLevel_UIEventHandler>.Instance.Label_DragonBook_PipCount.text = PIPCount.ToString();
		// The badge shows the merge count and is hidden when that count is zero.
		Singleton<InLevel_UIEventHandler>.Instance.DragonBook_Pip.SetActive (PIPCount > 0);
	}
}
