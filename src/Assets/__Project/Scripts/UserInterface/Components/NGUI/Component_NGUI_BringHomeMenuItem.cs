/*
 * Drives one entry of the take-home menu. SetInfo fills the labels, rarity stars, and quest and
 * goal markers from a definition and an optional live object, and Event_Pressed toggles selection.
 * Selecting charges the item's take-home cost at once and deselecting credits it back, so the
 * balance tracks the current selection. Each toggle reports to Component_NGUI_BringHomeMenu so the
 * counter and every item's affordability are refreshed. Definitions with a timed unlock are
 * treated as victory chests: they are either collected on the spot with a fly-to-HUD animation
 * when there is room, or sold at their on-tap gem cost.
 */
using UnityEngine;

using System;

public class Component_NGUI_BringHomeMenuItem : MonoBehaviour
{
	/// <summary>
	/// Cancels tweens on this item and on its icon so the victory chest animation callbacks do not
	/// run after the item is destroyed.
	/// </summary>
	void OnDestroy()
	{
		LeanTween.cancel(gameObject);
		if (m_drawnMainIcon != null)
			LeanTween.cancel(m_drawnMainIcon.gameObject);
	}

	
	public void SetInfo(MatchObjectDefinition def, bool free, int count)
	{
		SetInfo(null, def, free, count);
	}
	
	
	public void SetInfo(DrawnObject obj, bool free, int count)
	{
		// Uses the live object's own definition.
		SetInfo(obj, obj.Definition, free, count);
	}
	
	
	public void SetInfo(DrawnObject obj, MatchObjectDefinition def, bool free, int count)
    {
		// The fields are stored first because SetVictoryChestInfo, UpdateAffordability and
		// selection all read them.
		m_count = count;
		m_drawnObjectInstance = obj;
        m_drawnObjectDef = def;
		m_free = free;

		m_labelName.text = m_drawnObjectDef.Name;
		m_labelName.color = m_drawnObjectDef.Rarity.TextColor;
		m_labelName.effectColor = m_drawnObjectDef.Rarity.TextShadowColor;
		
		SetRarityLabel(m_drawnObjectDef.Rarity);

		// At most one star decoration is switched on to match the rarity; Common and None show
		// none.
		if(m_drawnObjectDef.Rarity.Rareness == RarityID.Uncommon)
		{
			m_singleStarDecoration.SetActive(true);
		}
		else if(m_drawnObjectDef.Rarity.Rareness == RarityID.Rare)
		{
			m_doubleStarDecoration.SetActive(true);
		}
		else if(m_drawnObjectDef.Rarity.Rareness == RarityID.Epic)
		{
			m_tripleStarDecoration.SetActive(true);
		}
		else if(m_drawnObjectDef.Rarity.Rareness == RarityID.Legendary)
		{
			m_quadrupleStarDecoration.SetActive(true);
		}
		else if(m_drawnObjectDef.Rarity.Rareness == RarityID.Mythical)
		{
			m_fiveStarDecoration.SetActive(true);
		}

		// Level text is shown only for definitions with a visible level; otherwise the label is
		// blanked.
		m_labelLevel.text = ( m_drawnObjectDef.HasVisibleLevel ? I2.Loc.ScriptLocalization.Script.ObjectLevelLabel + " " + m_drawnObjectDef.VisibleLevel : String.Empty );
		m_labelDesc.text = m_drawnObjectDef.DescriptionShort_Base;
        m_labelCost.text = string.Format("{0:n0}", m_drawnObjectDef.TakeHomeCost);
		
        m_countLabel.text = "x " + m_count.ToString();
        m_objCount.SetActive(m_count > 1);
		
        DrawnObject main = DrawnObject.CreateIcon_ForNGUI(m_drawnObjectDef.Prefab, m_drawnMainIcon);
        DrawnObject curr = DrawnObject.CreateIcon_ForNGUI(Currencies.CurrencyIconPrefabs[m_currencyType], m_drawnCurrencyIcon, false);
		
		// Rays appear for Rare and every rarity above it in enum order.
		m_rays.SetActive(def.Rarity.Rareness >= RarityID.Rare);

		#region Kala Details item check
		// The quest marker takes priority over the goal marker. The goal marker is checked only
		// for items below Rare, and it needs an active home-level star goal for the same prefab
		// that is not a Create goal.
		m_kalaNeeds.SetActive(false);

		m_goalNeeds.SetActive(false);

		SetVictoryChestInfo();

		MatchObjectDefinition quest = null;

		if(Game.Instance.DailyQuestManager.HasQuest())
		{
			quest = Game.Instance.DailyQuestManager.GetRequestedItemDefinition();
		}

		if (quest != null && quest.Equals(m_drawnObjectDef))
		{
			m_kalaNeeds.SetActive(true);
		}
		else if (def.Rarity.Rareness < RarityID.Rare)
		{
			LevelData levelData = LevelDataManager.LevelData["Level_Home"];
			if (levelData.ActiveStarGoals != null)
			{
				foreach (Goal goal in levelData.ActiveStarGoals)
				{
					if (goal.PrefabName != null && goal.PrefabName.Equals(m_drawnObjectDef.PrefabName) && goal.GoalType != GoalTypeID.Create)
					{
						m_goalNeeds.gameObject.SetActive(true);
					}
				}
			}
		}
		#endregion
		
		if(m_free)
		{
			m_labelFree.gameObject.SetActive(true);
		}
		else
		{
			m_labelFree.gameObject.SetActive(false);
		}
		
		// The dragon name is shown only for a single live monster with a non-empty first name.
		if (obj != null && obj.IsAMonster && obj.AsMonster.FirstName != string.Empty && m_count == 1)
        {
            m_dragonNameLabel.gameObject.SetActive(true);
            m_dragonNameLabel.text = obj.AsMonster.FirstName;
        }
        else
        {
            m_dragonNameLabel.gameObject.SetActive(false);
        }
		
		UpdateAffordability();
    }

    private void SetVictoryChestInfo()
    {
        m_labelVictoryChestCollected.gameObject.SetActive(false);

        // A TimedUnlockSeconds other than -1 marks the item as a victory chest.
        if (m_drawnObjectDef.TimedUnlockSeconds != -1)
        {
            m_isVictoryChest = true;

            Globals.RemoveAllParticleSystemsFrom(m_drawnMainIcon.gameObject);
            GetComponent<UIButton>().defaultColor = Color.white;

            // With free chest space the chest is collected straight away and the button's click
            // handlers are removed, so it cannot also be selected and charged.
            if(BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory.VictoryChestManager.IsThereFreeSpace())
            {
                m_button.onClick.Clear();
                AutoCollectVictoryChest();
            }

            m_rarityLabel.gameObject.SetActive(false);
            m_victoryChestTimedUnlock.gameObject.SetActive(true);
            m_victoryChestTimedUnlock.text = BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory.VictoryChestManager.FormatHours(TimeSpan.FromSeconds(m_drawnObjectDef.TimedUnlockSeconds));

            // Timed unlocks of 43200 seconds (twelve hours) or more show the lucky marker.
            if(m_drawnObjectDef.TimedUnlockSeconds >= 43200)
            {
                m_lucky.SetActive(true);
            }

            if (!BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory.VictoryChestManager.IsThereFreeSpace())
            {
                // Without space the chest is sold instead. Its take-home cost is set to the on-tap
                // gem cost on the definition itself, so affordability, charging and tracking all
                // use that price.
                if (m_drawnObjectDef.OnTapGemCost != 0)
                {
                    m_labelCost.text = string.Format("{0:n0}", m_drawnObjectDef.OnTapGemCost);
                    m_drawnObjectDef.TakeHomeCost = m_drawnObjectDef.OnTapGemCost;
                }
            }

            else
            {
                m_labelCost.gameObject.SetActive(false);
            }
        }
    }
    	
	
    private void SetRarityLabel(Rarity rarity)
    {
        // Hides the label for RarityID.None; for Common and Uncommon it removes the label's
        // animation tween component.
        if (rarity.Rareness == RarityID.None)
        {
            m_rarityLabel.gameObject.SetActive(false);
            return;
        }
		if(rarity.Rareness == RarityID.Common || rarity.Rareness == RarityID.Uncommon)
		{
			Component_GameObjBaseAnimTween TempTweenObject = m_rarityLabel.gameObject.GetComponent<Component_GameObjBaseAnimTween>();
			if(TempTweenObject)
			{
				Destroy(TempTweenObject);
			}

		}
		
        // The number of '!' characters is the rarity's enum value minus 2.
        m_rarityLabel.text = rarity.Name + Globals.GetRepeatedCharacterString('!', (int)rarity.Rareness - 2);
        m_rarityLabel.color = rarity.TextColor;
        m_rarityLabel.effectColor = rarity.TextShadowColor;
    }
	
	
	/// <summary>
	/// Enables the button when the item is free or affordable and disables it otherwise, changing
	/// the button and cost colour only when the state actually flips. m_currencyType starts as
	/// Premium and nothing here changes it, so outside child mode this returns at once.
	/// </summary>
	public void UpdateAffordability()
	{
        if (m_currencyType == CurrencyID.Premium && !Game.ChildModeOn)
            return;
		
		if(m_free || Currencies.CanAfford(m_currencyType, m_drawnObjectDef.TakeHomeCost))
		{
			if(!m_button.isEnabled)
			{
				m_button.isEnabled = true;
				m_labelCost.color = Currencies.Color_CurrencyText;
			}
		}
		else
		{
			if(m_button.isEnabled)
			{
				m_button.isEnabled = false;
				m_labelCost.color = Currencies.Color_CurrencyTextUnaffordable;
			}
		}
	}
	
	
	public void Event_Pressed()
	{
		// Toggles selection; the counter changes only when a selection actually succeeds, and
		// every item's affordability is refreshed because the balance may have moved.
		if(m_selected)
		{
			DeselectThisItem();

			Component_NGUI_BringHomeMenu.UpdateNumSelected(-1);
		}
		else
		{
			bool successfulSelection = TrySelectThisItem();
			
			if(successfulSelection)
			{
				Component_NGUI_BringHomeMenu.UpdateNumSelected(1);
			}
		}
		
		Component_NGUI_BringHomeMenu.UpdateAffordabilityOfAllItems();
	}
	
	
	/// <summary>
	/// Free items are selected without a charge, while paid ones are charged immediately. Returns
	/// false when the item is unaffordable, showing the not-enough-premium dialog for premium
	/// currency and logging an error otherwise.
	/// </summary>
	bool TrySelectThisItem()
	{
		int cost = m_drawnObjectDef.TakeHomeCost;
		if(Currencies.CanAfford(m_currencyType, cost) || m_free)
		{
			m_selected = true;
			m_iconCheckMark.gameObject.SetActive(true);
			
			// Charge
			if(!m_free)
				Currencies.Charge(m_currencyType, cost);
			
			// Punch
			m_drawnMainIcon.Punch();

			// Play the sound
			AudioManager.Instance.Play(AudioManager.Instance.SFX_ButtonClick1, 1f);

			PlaySting();			
			
			return true;
		}
		else
		{
			if(m_currencyType == CurrencyID.Premium)
			{
				Currencies.ShowNotEnoughPremiumCurrency();
			}
            else
            {
                string obj = (m_drawnObjectInstance != null) ? m_drawnObjectInstance.ToString() : m_drawnObjectDef.EnglishName;
                GuiManager.ErrorMessage("For some reason, this non-premium object was enabled in the Bring Home list when it was not affordable: " + m_drawnObjectInstance);
            }

            return false;
		}
    }

    private void PlaySting()
    {
        // Plays one spend sound chosen by rarity; RarityID.None plays none.
        RarityID rareness = m_drawnObjectDef.Rarity.Rareness;

        if(rareness == RarityID.Common)
        {
            AudioManager.Instance.Play(AudioManager.Instance.SFX_SpendLow, 1f);
        }

        if(rareness == RarityID.Uncommon)
        {
            AudioManager.Instance.Play(AudioManager.Instance.SFX_SpendMed, 1f); 
        }

        if(rareness == RarityID.Rare)
        {
            AudioManager.Instance.Play(AudioManager.Instance.SFX_SpendHigh, 1f);
        }

        if(rareness == RarityID.Epic || rareness == RarityID.Legendary || rareness == RarityID.Mythical)
        {
            AudioManager.Instance.Play(AudioManager.Instance.SFX_SpendEpic, 1f);
        }
    }
	
	
	void DeselectThisItem()
	{
		// Refunds the same TakeHomeCost that selection charged, unless the item is free.
		int cost = m_drawnObjectDef.TakeHomeCost;
		
		m_selected = false;
		m_iconCheckMark.gameObject.SetActive(false);
		
		if(!m_free)
			Currencies.Credit(m_currencyType, cost);
		
		// Play the sound
		AudioManager.Instance.Play(AudioManager.Instance.SFX_ButtonUnClick1, 1f);
	}

    /// <summary>
    /// Adds the chest to the victory chest inventory, hides the price, and shows a duplicate icon
    /// left in the slot. After a one-second delay the main icon moves from the duplicate's position
    /// to the HUD chest button over half a second, while shrinking to 0.2 scale over 0.3 seconds.
    /// When the shrink ends the icon hides, the HUD chest punches, the collected label shows and a
    /// sound plays; the null checks cover the item being destroyed mid-tween.
    /// </summary>
    public void AutoCollectVictoryChest()
    {
        BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory.VictoryChestManager.AddNewChestToInventory(m_drawnObjectDef.PrefabName);

        m_drawnCurrencyIcon.gameObject.SetActive(false);
        m_labelCost.gameObject.SetActive(false);
        m_victoryChestCollected = true;
        DrawnObject drawnObjRaw = DrawnObject.CreateIcon_ForNGUI(m_drawnObjectDef.Prefab, m_drawnMainIconDuplicated);
        m_drawnMainIconDuplicated.gameObject.SetActive(true);
        Globals.RemoveAllParticleSystemsFrom(m_drawnMainIconDuplicated.gameObject);

        LeanTween.value(gameObject, 0, 1, 0.5f).setOnUpdate(
            (value) =>
            {
                if(m_drawnMainIcon != null && m_drawnMainIcon.gameObject != null)
                    m_drawnMainIcon.gameObject.transform.position = Vector3.Lerp(m_drawnMainIconDuplicated.gameObject.transform.position, BrataRen.MergeDragons.Components.Component_NGUI_VictoryChestsEntryButton.GetChestTransform().position, value);
            }).setDelay(1).setEase(LeanTweenType.easeInOutQuad);

        LeanTween.scale(m_drawnMainIcon.gameObject, 0.2f * Vector3.one, 0.3f).setDelay(1).setOnComplete(
            () =>
            {
                if (m_drawnMainIcon != null && m_drawnMainIcon.gameObject != null)
                {
                    m_drawnMainIcon.gameObject.SetActive(false);
                    Tween.PunchScale(BrataRen.MergeDragons.Components.Component_NGUI_VictoryChestsEntryButton.GetChestTransform().gameObject, "Punch Chest", 1.5f, 0.25f);

                    m_labelVictoryChestCollected.gameObject.SetActive(true);
                    AudioManager.Instance.Play(AudioManager.Instance.SFX_VictoryChestHitsHUD, 1f);
                }
            });
    }
	
	
	public UIWidget 				m_widget;
	public UIButton 				m_button;
	/// <summary>
	/// Icon shown in the slot; for a collected victory chest it is the one that flies to the HUD
	/// and hides.
	/// </summary>
	public Component_NGUI_DrawnObjectIcon m_drawnMainIcon;
    /// <summary>
    /// Copy of the icon that stays in the slot while the original flies away.
    /// </summary>
    public Component_NGUI_DrawnObjectIcon m_drawnMainIconDuplicated;
	public Component_NGUI_DrawnObjectIcon m_drawnCurrencyIcon;
	
	[SerializeField]
    public UILabel 					m_labelName;
    [SerializeField]
    public UILabel 					m_labelLevel;
    [SerializeField]
    public UILabel 					m_labelDesc;
    [SerializeField]
    public UILabel 					m_labelCost;
	[SerializeField]
	public UILabel					m_rarityLabel;

    // Victory Chest
    [SerializeField]
    public UILabel m_victoryChestTimedUnlock;
    public UILabel m_labelVictoryChestCollected;

    [SerializeField]
    public UILabel					m_countLabel;
	[SerializeField]
	public GameObject				m_objCount;

	public UILabel					m_dragonNameLabel;

	[SerializeField]
    public UILabel					m_labelFree;

	[SerializeField]
	public UI2DSprite				m_iconCheckMark;
	[SerializeField]
	public GameObject               m_singleStarDecoration;
	[SerializeField]
	public GameObject				m_doubleStarDecoration;
	[SerializeField]
	public GameObject				m_tripleStarDecoration;
	[SerializeField]
	public GameObject				m_quadrupleStarDecoration;
	[SerializeField]
	public GameObject				m_fiveStarDecoration;
	[SerializeField]
	public GameObject				m_rays;
	[SerializeField]
	public GameObject				m_kalaNeeds;
	[SerializeField]
	public GameObject				m_goalNeeds;
    [SerializeField]
    public GameObject               m_lucky;

    [HideInInspector]
    public DrawnObject				m_drawnObjectInstance;
	[HideInInspector]
	public MatchObjectDefinition	m_drawnObjectDef;


    /// <summary>
    /// Free items are never charged and stay enabled regardless of balance.
    /// </summary>
    public bool                 m_free = false;
    /// <summary>
    /// Read by the menu to gather selections, track purchases and build save data.
    /// </summary>
    public bool                 m_selected = false;
    public bool                 m_victoryChestCollected = false;
    public bool                 m_isVictoryChest = false;

	/// <summary>
	/// Currency used for pricing, charging, the affordability check and the currency icon.
	/// </summary>
	private CurrencyID m_currencyType = CurrencyID.Premium;
    /// <summary>
    /// Copies granted when this item is taken; a value above 1 shows the count badge.
    /// </summary>
    public int m_count = 1;
}
