/*
 * Records chain items the player discovers during a level and shows every item of one chain in a
 * horizontal NGUI grid. TryItemDiscovered is static: it marks a definition as just discovered,
 * shows green floating text, plays a sound, appends the definition to NewDiscoveryList and
 * refreshes the HUD buttons. ShowFor builds one grid child per chain entry and plays the show
 * transition, and CloseAndClear destroys those children and hides the menu. Layout is deferred:
 * building and clearing only set flags, and Update repositions the grid on one frame and centres
 * on the discovered item on a later frame.
 */
using UnityEngine;
using System.Collections.Generic;
using BrataRen.MergeDragons;

public class Menu_ItemsDiscovered : MonoBehaviour
{
	/// <summary>
	/// Shared across instances; TryItemDiscovered appends to it, and nothing in this class removes
	/// entries.
	/// </summary>
	public static List<MatchObjectDefinition> NewDiscoveryList = new List<MatchObjectDefinition>();
	
	public Component_NGUI_UITransition m_transitioner;
	public UILabel m_labelChain;
	public UIGrid m_grid;
	public UIScrollView m_scrollView;
	public UIPanel m_scrollViewClippingUIPanel;
	public UICenterOnChild m_centerOnChild;
	
	public GameObject m_headerDiscovery;
	public GameObject m_headerChainInfo;
	
	private List<ScrollItem_ItemDiscovered> GridChildren = new List<ScrollItem_ItemDiscovered>();
	private bool m_needsLayoutRefresh;
	private MatchObjectDefinition m_itemToFocusOnDuringRefresh;

	private void OnEnable()
	{
		// Counts this menu as an open back-button handler while it is enabled.
		Game.NumAndroidBackButtonHandlersShowing++;
	}
	
	private void OnDisable()
	{
		// Guarded so the shared counter never drops below zero.
		if (Game.NumAndroidBackButtonHandlersShowing > 0) {	Game.NumAndroidBackButtonHandlersShowing--; }
	}

	private void Update()
	{
		// The else-if keeps Reposition and centring on separate frames, so centring runs only
		// after the new children have been laid out.
		if (m_needsLayoutRefresh)
		{
			m_needsLayoutRefresh = false;
			m_grid.Reposition();
		}
		else if (m_itemToFocusOnDuringRefresh != null)
		{
			FocusScrollViewOnItem(m_itemToFocusOnDuringRefresh);
			m_itemToFocusOnDuringRefresh = null;
		}

		if (Game.AndroidBackButtonOrESCPressed())
		{
			// Clears the simulated-press flag so one simulated press closes the menu once instead
			// of on every frame.
			ConsoleCommands.TEST_SimulateAndroidBackButtonPress = false;
			CloseAndClear();
		}
	}

	public static void TryItemDiscovered(DrawnObject obj)
	{
		if (Game.Instance.CurrentLevel == null)
			return;
		if (Game.Instance.CurrentLevel.State != LevelStateID.Playing)
			return;

		MatchObjectDefinition def = obj.Definition;
		if (!def.HasChain)
			return;

		// Only the Undiscovered and Discovered states move on; any other state returns, so a
		// repeat discovery of the same definition does not add it to the list again or replay the
		// feedback.
		if (def.m_discoveryState == DiscoveryItemStateID.Undiscovered || def.m_discoveryState == DiscoveryItemStateID.Discovered)
		{
			def.m_discoveryState = DiscoveryItemStateID.JustDiscoveredAndUnlockable;
		}
		else
		{
			return;
		}

		string infoText = I2.Loc.ScriptLocalization.Script.Info_ObjectDiscovered;
		infoText = infoText.Replace("{0}", obj.Definition.Name);
		FloatingText.CreateInfoText(infoText, InfoTextColorID.Green, obj);
		
		// The sound is played at the discovery HUD button's object.
		Singleton<AudioManager>.Instance.PlayAtGui(Singleton<AudioManager>.Instance.SFX_JustDiscoveredItem, Singleton<InLevel_UIEventHandler>.Instance.DiscoveryHudButton.gameObject);
		NewDiscoveryList.Add(def);
		Singleton<HUDButtonSpotManager>.Instance.UpdateButtonVisibility();
	}
	
	public void ShowFor(MatchObjectDefinition def, DiscoveryMenuTypeID menuType)
	{
		m_headerChainInfo.SetActive(menuType == DiscoveryMenuTypeID.ChainInfo);
		m_headerDiscovery.SetActive(menuType == DiscoveryMenuTypeID.Discovery);
		
		m_labelChain.text = def.ChainName;
		
		AddAllItems(def);
		m_transitioner.Show();
	}

	public void CloseAndClear()
	{
		ClearAllItems();
		m_transitioner.Hide();
	}

	private void ClearAllItems()
	{
		m_grid.enabled = true;
		
		foreach (ScrollItem_ItemDiscovered itemDisplay in GridChildren)
		{
			// Each child is detached from the grid before destruction, so the pending Reposition
			// lays out only the remaining children.
			itemDisplay.gameObject.transform.parent = null;
			itemDisplay.m_drawnIcon_main.DrawnObj.DestroyDrawnObject_UI_Icon();
			NGUITools.Destroy (itemDisplay.gameObject);
		}
		GridChildren.Clear ();
		
		// A clear also triggers a grid reposition on the next Update.
		m_needsLayoutRefresh = true;
	}
	
	/// <summary>
	/// Adds the chain's items to the horizontal scrollview, highlights the last one and focuses on the discovered item
	/// </summary>
	/// <param name="discoveredItem">Discovered item</param>
	private void AddAllItems(MatchObjectDefinition discoveredItem)
	{
		m_grid.enabled = true;
		ScrollItem_ItemDiscovered temp;
		GameObject tempObj;
		DiscoveryChain chain = DiscoveryChain.DiscoveryChains[discoveredItem.EnglishChainName];
		for (int i = 0; i < chain.ChainSize; i++)
		{
			// Only the final chain entry is highlighted; with ChainSize 5, only index 4 is.
			bool isHighlighted = i == chain.ChainSize - 1;
			tempObj = NGUITools.AddChild(m_grid.gameObject, PrefabDB.GetPrefab("NGUI_ItemDiscovered_Scroll_Item"));
			temp = tempObj.GetComponent<ScrollItem_ItemDiscovered>();
			temp.SetInfo(chain.Chain[i],isHighlighted);
			GridChildren.Add (temp);
		}

		// Centring is left to Update, after the grid has been repositioned.
		m_itemToFocusOnDuringRefresh = discoveredItem;
		m_needsLayoutRefresh = true;
	}

	private void FocusScrollViewOnItem(MatchObjectDefinition focusOn)
	{
		// ChainPosition is treated as 1-based: position 3 centres GridChildren[2]. This relies on
		// GridChildren holding exactly this chain in chain order, which is why ClearAllItems must
		// run before building another chain.
		m_centerOnChild.CenterOn(GridChildren[focusOn.ChainPosition - 1].transform);
		m_centerOnChild.enabled = false;
	}
}
