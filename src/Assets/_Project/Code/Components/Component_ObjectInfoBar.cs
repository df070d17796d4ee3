/*
 * Drives the info panel for whichever drawn object is selected. ShowFor caches the object and
 * fills in its name, rarity colours, description, action button, sell or trash controls, dragon
 * power and chain-info buttons. ObjectDeselected and ClearInfo return the panel to a "nothing
 * selected" state, and the button handlers act on the cached object. The panel's visibility
 * follows Game.Instance.ShowingObjectInfoBar through the transition component that Start looks up,
 * so Start must run before any visibility update.
 */
using UnityEngine;
using I2.Loc;

public class Component_ObjectInfoBar : MonoBehaviour
{
	public UIWidget ObjectInfoPanel;
	public UILabel ObjectName;
	public UILabel ObjectDesc;
	public UIButton Button_Action;
	public UIButton Button_Info;
	public UIButton Button_AddToInventory;
	public UIButton Button_Sell;
	public UI2DSprite SellIcon;
	public UI2DSprite TrashIcon;
	public UILabel Button_Action_Text;
	public UILabel Button_Sell_Amount;
	public UILabel Label_SellText;

	public GameObject DragonPowerContainer;
	public UILabel Label_DragonPower;

	public GameObject ShowHideButton_LeftArrow;
	public GameObject ShowHideButton_RightArrow;

	public GameObject ChainInfoButton_ForDragons;
	public GameObject ChainInfoButton_ForNonDragons;

	/// <summary>
	/// Object the panel currently describes, or null after deselection. The button handlers read
	/// it, and ShowFor compares against it to skip repeat calls.
	/// </summary>
	private DrawnObject m_activeInfoObject;
	/// <summary>
	/// Looked up on ObjectInfoPanel in Start and used by
	/// UpdateVisibilityOfInfoBarBasedOnCurrentState to animate the panel in or out.
	/// </summary>
	private Component_NGUI_UITransition m_UITransition;

	/// <summary>
	/// Semi-transparent white (alpha 0.4) used for the name label when nothing is selected.
	/// </summary>
	public static Color Color_NothingSelected = new Color(1f, 1f, 1f, 0.4f);

    void Start()
    {
		     m_UITransition = ObjectInfoPanel.GetComponent<Component_NGUI_UITransition>();
		     if (m_UITransition == null) {
			      GuiManager.ErrorMessage("Component_ObjectInfoBar expected to find a Component_NGUI_UITransition, but could not.");
        }
    }

		public void ShowHideButtonPressed() {
				// The global flag flips first, so the visibility update below reads the new state.
				Game.Instance.ShowingObjectInfoBar = !Game.Instance.ShowingObjectInfoBar;
				UpdateVisibilityOfInfoBarBasedOnCurrentState(true);
        if (Game.Instance.ShowingObjectInfoBar == false) { // On pressing hide, show a tutorial explaining how to bring it back
            TomeTip.ShowGameTip(GameTipTypeID.Tip_InfoBar);
        }
		}

		/// <summary>
		/// Shows the panel when the flag is set and hides it otherwise. The arrows swap with it:
		/// the left arrow is active while the panel is shown, the right arrow while it is hidden.
		/// </summary>
		public void UpdateVisibilityOfInfoBarBasedOnCurrentState(bool playOpenCloseSound) {
				if(Game.Instance.ShowingObjectInfoBar) {
						m_UITransition.Show(playOpenCloseSound);
				} else {
						m_UITransition.HideWithParams(playOpenCloseSound);
				}

				ShowHideButton_LeftArrow.SetActive(Game.Instance.ShowingObjectInfoBar);
				ShowHideButton_RightArrow.SetActive(!Game.Instance.ShowingObjectInfoBar);
		}

		public void TryTriggerObjectAction() {
				// Tap behaviour fires only when an object is cached, its GameObject still exists
				// and it reports a selectable state.
				if(m_activeInfoObject != null 
            && m_activeInfoObject.gameObject != null
            && m_activeInfoObject.IsInASelectableState())
        {
                m_activeInfoObject.TriggerTapBehavior();
        }
		}

    public void DragonPowerClicked() {
        if(m_activeInfoObject == null) return;

        // Only monsters carry a dragon power, so nothing is shown for other objects.
        if (!m_activeInfoObject.IsAMonster) return;

        string dragonPower = m_activeInfoObject.AsMonster.MonsterDef.DragonPower.ToString();

        // A one-button modal whose title combines the localized label with the power value, for
        // example "...: 5".
        GuiManager.ShowModal_1Button(ScriptLocalization.Script.DragonPower + ": " + dragonPower, ScriptLocalization.Script.Dialog_DragonPowerInfo_Body, ScriptLocalization.Script.Button_GotIt,
                    false, "Fog_Purple", false, null);
    }

    public void TrashSellButtonClicked() {
        if(m_activeInfoObject == null) return;
        // The sellable-state check runs before TrySell, so a press on an object that cannot be
        // sold does nothing.
        if (!m_activeInfoObject.IsInASellableState(false)) return;

        m_activeInfoObject.TrySell(false, false);
    }

    public void ObjectChainInfoButtonClicked() {
        if (m_activeInfoObject.Definition.HasChain == false) {
            GuiManager.ErrorMessage("Object Chain Info button was pressed for an active object that has no chain: " + m_activeInfoObject);
            return;
        }

        // Opens the discovery menu in chain-info mode for the definition of the selected object.
        Singleton<InLevel_UIEventHandler>.Instance.DiscoveryMenu.ShowFor(m_activeInfoObject.Definition, DiscoveryMenuTypeID.ChainInfo);
    }

	public void UpdateActionButtonState() {
        if (m_activeInfoObject == null) {
            return;
        }

		// An empty ActionText hides the action button. Otherwise the button shows the text with
		// two trailing spaces and is enabled only while the object has taps available.
		if (m_activeInfoObject.Definition.ActionText == string.Empty) {
				Button_Action.gameObject.SetActive(false);
        }
        else {
            Button_Action_Text.text = m_activeInfoObject.Definition.ActionText + "  ";
            Button_Action.gameObject.SetActive(true);
            Button_Action.isEnabled = m_activeInfoObject.HasTapsAvailable;
        }
	}

	public void ShowFor(DrawnObject selectedObject) {
        // Reselecting the same object returns early, so the panel is not rebuilt for it.
        if ( selectedObject == m_activeInfoObject) { // Avoids a repeat call and triggering destroy-trashcan-UI bug
            return;
        }

        // The object is cached before the helpers below run, because UpdateActionButtonState and
        // SetChainInfoButtonState both read m_activeInfoObject.
        m_activeInfoObject = selectedObject;

        ObjectName.text = selectedObject.Definition.InfoPanelHeadlineText;
		ObjectName.color = selectedObject.Definition.Rarity.TextColor;
        ObjectName.effectColor = selectedObject.Definition.Rarity.TextShadowColor;

		ObjectDesc.text = selectedObject.GetDescriptionForInfoBar();

        UpdateActionButtonState();

        // A sellable object with a positive value, such as 30, shows the sell icon, the sell label
        // and the amount. A value of 0 or less shows only the trash icon. A non-sellable object
        // hides the whole sell button.
        if (selectedObject.Definition.Sellable) {
            int sellValue = selectedObject.SellValue;
            Button_Sell_Amount.text = sellValue.ToString();
            
            if (sellValue > 0) {
                SellIcon.gameObject.SetActive(true);
                Label_SellText.gameObject.SetActive(true);
                Button_Sell_Amount.gameObject.SetActive(true);
                TrashIcon.gameObject.SetActive(false);
            }
            else {
                TrashIcon.gameObject.SetActive(true);
                SellIcon.gameObject.SetActive(false);
                Label_SellText.gameObject.SetActive(false);
                Button_Sell_Amount.gameObject.SetActive(false);
            }

            Button_Sell.gameObject.SetActive(true);
        }
        else {
            TrashIcon.gameObject.SetActive(false);
            SellIcon.gameObject.SetActive(true);
            Button_Sell.gameObject.SetActive(false);
        }

        if (selectedObject.IsAMonster) {
            Label_DragonPower.text = selectedObject.AsMonster.MonsterDef.DragonPower.ToString();
            DragonPowerContainer.SetActive(true);
        }
        else {
            DragonPowerContainer.SetActive(false);
        }

        SetChainInfoButtonState();
	}

    /// <summary>
    /// Fills the panel from a bare definition without changing m_activeInfoObject. It always hides
    /// the sell button, the dragon power and both chain-info buttons.
    /// </summary>
    public void ShowForDefinition(MatchObjectDefinition definition) {
        ObjectName.text = definition.InfoPanelHeadlineText;
        ObjectName.color = definition.Rarity.TextColor;
        ObjectName.effectColor = definition.Rarity.TextShadowColor;

        ObjectDesc.text = definition.DescriptionShort_Base;

        UpdateActionButtonState();

        TrashIcon.gameObject.SetActive(false);
        SellIcon.gameObject.SetActive(true);
        Button_Sell.gameObject.SetActive(false);

        DragonPowerContainer.SetActive(false);

        ChainInfoButton_ForDragons.SetActive(false);
        ChainInfoButton_ForNonDragons.SetActive(false);
    }

    /// <summary>
    /// At most one chain button is active. Without a chain both are hidden; with one, the dragon
    /// variant shows for monsters and the non-dragon variant for everything else.
    /// </summary>
    private void SetChainInfoButtonState() {
        if (m_activeInfoObject.Definition.HasChain == false) {
            ChainInfoButton_ForDragons.SetActive(false);
            ChainInfoButton_ForNonDragons.SetActive(false);
        }
        else {
            if(m_activeInfoObject.IsAMonster) {
                ChainInfoButton_ForDragons.SetActive(true);
                ChainInfoButton_ForNonDragons.SetActive(false);
            }
            else {
                ChainInfoButton_ForDragons.SetActive(false);
                ChainInfoButton_ForNonDragons.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Same reset as a deselection, for callers that have no object to pass.
    /// </summary>
    public void ClearInfo() {
        ObjectDeselected(null);
    }

	public void ObjectDeselected(DrawnObject deselectedObject) {
        // Clearing the cached object makes the null checks in the action, dragon-power and sell
        // handlers return early. It also lets a later ShowFor for any object pass its repeat
        // check.
        m_activeInfoObject = null;

        ObjectName.text = ScriptLocalization.Script.Selection_Nothing;
		ObjectName.color = Color_NothingSelected;
        ObjectName.effectColor = Rarity.Color_RareBlackBG;
        ObjectDesc.text = string.Empty;

        Button_Action.gameObject.SetActive(false);
        Button_Sell.gameObject.SetActive(false);

        DragonPowerContainer.SetActive(false);

        ChainInfoButton_ForDragons.SetActive(false);
        ChainInfoButton_ForNonDragons.SetActive(false);
	}
}
