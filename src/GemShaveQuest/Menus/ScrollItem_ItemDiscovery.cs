/*
 * Each instance is one tile in an item discovery list. SetInfo stores the definition and its
 * discovery state, and Start then builds the icon, the level label, and either a discovered view
 * or a locked view with a bauble. Tap to unlock, rays and pulsing appear only in the
 * JustDiscoveredAndUnlockable state. Tapping such a tile plays sounds, reveals the item with
 * particles, marks both the tile and the shared definition as Discovered, and removes the
 * definition from Menu_ItemsDiscovered.NewDiscoveryList, refreshing the HUD buttons.
 */
using UnityEngine;
using I2.Loc;
using BrataRen.MergeDragons;

public class ScrollItem_ItemDiscovered : MonoBehaviour
{
    public GameObject m_lockedStateContainer, m_unlockedStateContainer;
    public UIWidget m_drawnObjectOrderGuide_Shadow, m_drawnObjectOrderGuide_Main;
    public UIWidget m_particleBurstLocatorWidget; // where to expand to in order to get the particle effect to go where we want it to without editor setting ParticleSystem.
    public Component_NGUI_DrawnObjectIcon m_drawnIcon_main;
    public UILabel m_labelName, m_itemDesc, m_labelLevel, m_labelRarity;
    public UILabel m_questionMarks;
    public GameObject m_tapToUnlock, m_arrow, m_rays, m_baubelIcon;
    public Component_GameObjBaseAnimTween m_baubelPulser;

    private MatchObjectDefinition m_def;
    private bool m_isLastInChain;

    public DiscoveryItemStateID m_discoveryState;

    private int[] k_gem1PerRewardLevel = new int[] { 0, 1, 2, 3, 0, 4, 1, 3, 2, 5, 3 };
    private int[] k_gem2PerRewardLevel = new int[] { 0, 0, 0, 0, 1, 0, 1, 1, 2, 1, 2 };
    private int[] k_gem3PerRewardLevel = new int[] { 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 2 };

    void Start()
    {
        Init();
    }

    /// <summary>
    /// Must run before Start, since Init reads m_def and m_isLastInChain.
    /// </summary>
    public void SetInfo(MatchObjectDefinition def, bool isLastInChain)
    {
        // The tile keeps its own copy of the state, so TriggerUnlock updates both this field and
        // the definition.
        m_discoveryState = def.m_discoveryState;
        m_def = def;
        m_isLastInChain = isLastInChain;
    }

    void Init()
    {
        // The arrow to the next item is hidden on the last item of a chain.
        m_arrow.SetActive(!m_isLastInChain);

        DrawnObject.CreateIcon_ForNGUI(m_def.Prefab, m_drawnIcon_main);

        // Eggs show the Egg text; items without a visible level show the hero label or nothing;
        // all others show the level label plus its number.
        if (m_def.IsEgg)
        {
            m_labelLevel.enabled = true;
            m_labelLevel.text = ScriptLocalization.Script.Egg;
        }
        else if (!m_def.HasVisibleLevel)
        {
            // Chain position 5 or higher shows the hero item label, while position 4 or lower
            // hides the label.
            if (m_def.ChainPosition > 4)
            {
                m_labelLevel.enabled = true;
                m_labelLevel.text = ScriptLocalization.Script.HeroItem;
            }
            else
            {
                m_labelLevel.enabled = false;
            }
        }
        else
        {
            m_labelLevel.enabled = true;
            m_labelLevel.text = ScriptLocalization.Script.ObjectLevelLabel + " " + m_def.VisibleLevel;
        }

        // Already discovered tiles show without rays; both other states stay locked.
        if (m_discoveryState == DiscoveryItemStateID.Discovered)
        {
            ShowAsDiscovered(false);
        }
        else
        {
            // Either DiscoveryItemStateID.Undiscovered or DiscoveryItemStateID.JustDiscoveredAndUnlockable
            if (m_discoveryState == DiscoveryItemStateID.JustDiscoveredAndUnlockable)
            {
                // Only the just-discovered state changes the question mark text; undiscovered
                // tiles keep whatever text the label had.
                m_questionMarks.text = ScriptLocalization.Script.Discovery_YouDiscovered;
            }

            m_tapToUnlock.SetActive(m_discoveryState == DiscoveryItemStateID.JustDiscoveredAndUnlockable);
            m_rays.SetActive(m_discoveryState == DiscoveryItemStateID.JustDiscoveredAndUnlockable);
            m_baubelPulser.enabled = m_discoveryState == DiscoveryItemStateID.JustDiscoveredAndUnlockable;
            m_unlockedStateContainer.SetActive(false);
            m_lockedStateContainer.SetActive(true);

            m_labelRarity.gameObject.SetActive(false);
            m_drawnIcon_main.gameObject.SetActive(false);
            m_baubelIcon.gameObject.SetActive(true);
        }
    }

    void ShowAsDiscovered(bool withRays)
    {
        m_drawnIcon_main.gameObject.SetActive(true);
        m_tapToUnlock.SetActive(false);
        m_rays.SetActive(withRays);
        m_unlockedStateContainer.SetActive(true);
        m_lockedStateContainer.SetActive(false);

        m_labelRarity.gameObject.SetActive(true);
        m_labelName.text = m_def.Name;
        // The rarity label shows the rarity name in parentheses, formatted by the rarity.
        m_def.Rarity.FormatRarityLabel(m_labelRarity, "(" + m_def.Rarity.Name + ")");


        string powderString = m_def.DescriptionShort_Base;
        if (m_def.IsAMonsterDef)
        {
            powderString = ScriptLocalization.Script.DragonPower + ": [FFF858]" + m_def.AsMonsterDef.DragonPower + "[-]\n";

            if (!MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE)
            {
                powderString += ScriptLocalization.Script.CampActionsLabel + ": [EDAEFF]" + m_def.AsMonsterDef.WorkCapacity + "[-]";
            }
        }

        m_itemDesc.text = "[2B2B2B]" + powderString + "[-]";

        // The punch tween runs on every reveal, including the one from Init.
        Tween.PunchScale(m_drawnIcon_main.DrawnObj, "ObjectDiscover");
    }

    public void Event_Clicked()
    {
        GGAnalyticsHelper.SendUIEvent("Discover", "Item");

        // Taps in any other state only send analytics.
        if (m_discoveryState == DiscoveryItemStateID.JustDiscoveredAndUnlockable)
        {
            TriggerUnlock();
        }
    }

    void TriggerUnlock()
    {
        TryPlayAudioCueForDiscovery();

        m_drawnIcon_main.gameObject.SetActive(true);
        ShowAsDiscovered(true);

        Globals.CreateParticlesOverUI("ParticleRoot_ChestUnlock", m_particleBurstLocatorWidget, m_rays);

        m_discoveryState = DiscoveryItemStateID.Discovered;
        // Writing the shared definition makes the discovery visible beyond this tile.
        m_def.m_discoveryState = DiscoveryItemStateID.Discovered;

        // When the definition is missing from the list, only an error is logged, and the tile
        // still stays unlocked.
        if (Menu_ItemsDiscovered.NewDiscoveryList.Contains(m_def))
        {
            Menu_ItemsDiscovered.NewDiscoveryList.Remove(m_def);
            HUDButtonSpotManager.Instance.UpdateButtonVisibility();// It's worth calling this once for every discovery, since even in a chain the number of spots in a chain can match the number of discoveryies
            TryCreateDiscoveryBonus();
        }
        else
        {
            GuiManager.ErrorMessage("The New Discovery List doesn't have just-unlocked item it. NO WAY!");
        }
    }

    void TryPlayAudioCueForDiscovery()
    {
        // The unlock sound always plays, but the reveal sound depends on the shared Level timer.
        AudioManager.Instance.Play(AudioManager.Instance.SFX_Unlock);

        // The reveal plays when no timer exists yet or it reports Done, and the timer is then
        // reset; the first call creates it afterwards, so later reveals wait for Done.
        if (Level.TimeUntilCanReplayDiscoverySound == null ||
            Level.TimeUntilCanReplayDiscoverySound.Done)
        {
            if (m_drawnIcon_main.DrawnObj.IsAMonster)
            {
                AudioManager.Instance.Play(AudioManager.Instance.SFX_DiscoverNewDragonReveal);
            }
            else
            {
                AudioManager.Instance.Play(AudioManager.Instance.SFX_DiscoverNewObjectReveal);
            }

            if (Level.TimeUntilCanReplayDiscoverySound != null)
            {
                Level.TimeUntilCanReplayDiscoverySound.Reset();
            }
        }

        if (Level.TimeUntilCanReplayDiscoverySound == null)
        {
            Level.TimeUntilCanReplayDiscoverySound = new Timer(0, 5);
        }
    }

    void TryCreateDiscoveryBonus()
    {
    }
}
