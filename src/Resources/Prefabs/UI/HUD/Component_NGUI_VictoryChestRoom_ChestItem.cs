/*
 * Drives one slot of the victory chest room, bound by chestIndex to an entry in
 * VictoryChestManager.chestsInventory. SetChest picks one of five widget layouts from the chest's
 * state and then builds the chest icon and name. ChestPressed reacts to a tap by starting the
 * unlock, opening the purchase confirmation or collecting the chest. Update keeps the timer label
 * and slider moving while the chest unlocks, and switches to the ready layout when it finishes.
 * Each layout method sets the visibility of the widgets it lists, so the most recent call decides
 * how those widgets look.
 */
using UnityEngine;
using BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory;

namespace BrataRen.MergeDragons.Components
{
    public class Component_NGUI_VictoryChestRoom_ChestItem : MonoBehaviour
    {
        public UILabel labelName;
        public UILabel labelEmpty;
        public UILabel labelProgressBar;
        public UILabel labelOtherUnlockInProgress;
        public UILabel labelFindChestsInLevelsToUnlock;
        public UILabel labelOpenNow;
        public UILabel labelGemCost;
        public UIButton buttonBuy;
        public UIButton buttonCantUnlock;
        public UIButton buttonCollect;
        public UIButton buttonStartUnlocking;
        public UISprite progressBarFrame;
        public UISprite progressBarBGDark;
        public UISprite progressBarBGLight;
        public UISprite progressBarUnlocking;
        public UISprite progressBarReady;
        public UISprite gem;
        public Component_NGUI_DrawnObjectIcon drawnObjectIcon;
        public Component_NGUI_UITransition transitionerForPurchaseConfirmation;
        public Component_NGUI_UITransition transitionerForChestRoom;
        public Component_NGUI_ModalVictoryChest_PurchaseConfirmationItem confirmationScreen;

        /// <summary>
        /// Index into VictoryChestManager.chestsInventory, read by SetChest, ChestPressed and
        /// Update, so it must lie within the inventory. It is also handed to the confirmation
        /// screen.
        /// </summary>
        public int chestIndex;
        /// <summary>
        /// Filled by Update while the chest unlocks, using the chest's percentage plus a small
        /// prefill.
        /// </summary>
        public UISlider slider;

        public void OnEnable()
        {
            // Relabels the collect button from localization each time the slot is enabled.
            buttonCollect.GetComponentInChildren<UILabel>().text = I2.Loc.ScriptLocalization.Script.Chest_Room_Collect;
        }

        /// <summary>
        /// Layout for a locked chest that can't start unlocking right now: a dark bar, the
        /// other-unlock-in-progress label and the can't-unlock button. SetChest writes the unlock
        /// duration into the bar label after calling this.
        /// </summary>
        private void SetCantUnlockState()
        {
            progressBarFrame.gameObject.SetActive(true);
            gem.gameObject.SetActive(false);
            labelName.gameObject.SetActive(true);
            labelEmpty.gameObject.SetActive(false);
            labelOtherUnlockInProgress.gameObject.SetActive(true);
            labelOpenNow.gameObject.SetActive(false);
            labelFindChestsInLevelsToUnlock.gameObject.SetActive(false);
            progressBarBGDark.gameObject.SetActive(true);
            progressBarBGLight.gameObject.SetActive(false);
            progressBarUnlocking.gameObject.SetActive(false);
            progressBarReady.gameObject.SetActive(false);
            labelProgressBar.gameObject.SetActive(true);
            buttonBuy.gameObject.SetActive(false);
            buttonCantUnlock.gameObject.SetActive(true);
            buttonStartUnlocking.gameObject.SetActive(false);
            buttonCollect.gameObject.SetActive(false);
            drawnObjectIcon.gameObject.SetActive(true);
        }

        /// <summary>
        /// Layout while the timer runs: a light bar with the unlocking fill, the open-now label,
        /// the gem and the buy button. Callers fill in the gem cost, and Update keeps the time
        /// label current.
        /// </summary>
        private void SetUnlockingBuyToOpenNowState()
        {
            progressBarFrame.gameObject.SetActive(true);
            gem.gameObject.SetActive(true);
            labelName.gameObject.SetActive(true);
            labelEmpty.gameObject.SetActive(false);
            labelOtherUnlockInProgress.gameObject.SetActive(false);
            labelOpenNow.gameObject.SetActive(true);
            labelFindChestsInLevelsToUnlock.gameObject.SetActive(false);
            progressBarBGDark.gameObject.SetActive(false);
            progressBarBGLight.gameObject.SetActive(true);
            progressBarUnlocking.gameObject.SetActive(true);
            progressBarReady.gameObject.SetActive(false);
            labelProgressBar.gameObject.SetActive(true);
            buttonBuy.gameObject.SetActive(true);
            buttonCantUnlock.gameObject.SetActive(false);
            buttonStartUnlocking.gameObject.SetActive(false);
            buttonCollect.gameObject.SetActive(false);
            drawnObjectIcon.gameObject.SetActive(true);
        }

        /// <summary>
        /// Layout for a finished unlock: the ready bar and the collect button. The bar label is set
        /// here to a fixed localized text instead of a time.
        /// </summary>
        private void SetReadyState()
        {
            progressBarFrame.gameObject.SetActive(true);
            gem.gameObject.SetActive(false);
            labelName.gameObject.SetActive(true);
            labelEmpty.gameObject.SetActive(false);
            labelOtherUnlockInProgress.gameObject.SetActive(false);
            labelOpenNow.gameObject.SetActive(false);
            labelFindChestsInLevelsToUnlock.gameObject.SetActive(false);
            progressBarBGDark.gameObject.SetActive(false);
            progressBarBGLight.gameObject.SetActive(false);
            progressBarUnlocking.gameObject.SetActive(false);
            progressBarReady.gameObject.SetActive(true);
            labelProgressBar.gameObject.SetActive(true);
            buttonBuy.gameObject.SetActive(false);
            buttonCantUnlock.gameObject.SetActive(false);
            buttonStartUnlocking.gameObject.SetActive(false);
            buttonCollect.gameObject.SetActive(true);
            drawnObjectIcon.gameObject.SetActive(true);
            labelProgressBar.text = I2.Loc.ScriptLocalization.Script.Victory_Chest_Misc_5;
        }

        /// <summary>
        /// Public so the slot can be cleared from outside. Hides the name, bar, buttons and icon,
        /// and shows only the empty label and the find-chests-in-levels label.
        /// </summary>
        public void SetEmptyState()
        {
            progressBarFrame.gameObject.SetActive(false);
            gem.gameObject.SetActive(false);
            labelName.gameObject.SetActive(false);
            labelEmpty.gameObject.SetActive(true);
            labelOtherUnlockInProgress.gameObject.SetActive(false);
            labelOpenNow.gameObject.SetActive(false);
            labelFindChestsInLevelsToUnlock.gameObject.SetActive(true);
            progressBarBGDark.gameObject.SetActive(false);
            progressBarBGLight.gameObject.SetActive(false);
            progressBarUnlocking.gameObject.SetActive(false);
            progressBarReady.gameObject.SetActive(false);
            labelProgressBar.gameObject.SetActive(false);
            buttonBuy.gameObject.SetActive(false);
            buttonCantUnlock.gameObject.SetActive(false);
            buttonCollect.gameObject.SetActive(false);
            buttonStartUnlocking.gameObject.SetActive(false);
            drawnObjectIcon.gameObject.SetActive(false);
        }

        /// <summary>
        /// Layout for a locked chest that may start unlocking: a dark bar and the start-unlocking
        /// button.
        /// </summary>
        private void SetStartUnlockState()
        {
            progressBarFrame.gameObject.SetActive(true);
            labelName.gameObject.SetActive(true);
            labelEmpty.gameObject.SetActive(false);
            labelOtherUnlockInProgress.gameObject.SetActive(false);
            labelOpenNow.gameObject.SetActive(false);
            labelFindChestsInLevelsToUnlock.gameObject.SetActive(false);
            progressBarBGDark.gameObject.SetActive(true);
            progressBarBGLight.gameObject.SetActive(false);
            progressBarUnlocking.gameObject.SetActive(false);
            progressBarReady.gameObject.SetActive(false);
            labelProgressBar.gameObject.SetActive(true);
            buttonBuy.gameObject.SetActive(false);
            buttonCantUnlock.gameObject.SetActive(false);
            buttonStartUnlocking.gameObject.SetActive(true);
            buttonCollect.gameObject.SetActive(false);
            drawnObjectIcon.gameObject.SetActive(true);
        }

        public void SetChest()
        {
            // Reads the entry again on each call instead of caching it, so the layout matches the
            // manager's current inventory.
            VictoryChestVO actualVO = VictoryChestManager.chestsInventory[chestIndex];

            switch (actualVO.GetState())
            {
                case VictoryChestState.Empty:
                {
                    // An empty slot returns before the icon and name are built below, so those
                    // widgets stay hidden.
                    SetEmptyState();
                    return;
                }
                case VictoryChestState.Locked:
                {
                    // The manager decides whether a locked chest may start unlocking. With either
                    // layout, the bar label then shows the full unlock duration taken from the
                    // definition.
                    if (VictoryChestManager.CanStartUnlocking())
                    {
                        SetStartUnlockState();
                    } else
                    {
                        SetCantUnlockState();
                    }
                    labelProgressBar.text = VictoryChestManager.FormatTimeSpanWithUnits(actualVO.TimeToUnlockFromDefinition());

                    break;
                }
                case VictoryChestState.Unlocking:
                {
                    SetUnlockingBuyToOpenNowState();
                    // Shows the chest definition's OnTapGemCost as plain digits.
                    labelGemCost.text = string.Format("{0}", MatchObjectDefinition.Definitions[actualVO.m_chestPrefabName].OnTapGemCost);
                    break;
                }
                case VictoryChestState.Ready:
                {
                    SetReadyState();
                    break;
                }
            }

            // Runs for every non-empty state. Rebuilds the chest icon at 1.5 scale in the front
            // render queue, gives it a scale punch, and sets the name from the same definition.
            MatchObjectDefinition matchObjectDefinition = MatchObjectDefinition.Definitions[actualVO.m_chestPrefabName];
            drawnObjectIcon.m_scale = 1.5f;
            DrawnObject theChest = DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(actualVO.m_chestPrefabName), drawnObjectIcon, false, true, RenderQueueModifierID.FRONT);
            Tween.PunchScale(theChest, "Punch Chest", 1.5f, 0.25f);
            labelName.text = matchObjectDefinition.Name;
        }

        public void ChestPressed()
        {
            VictoryChestVO actualVO = VictoryChestManager.chestsInventory[chestIndex];
            Debug.Log("[BRATAREN] Victory Chest Button Pressed - State " + actualVO.GetState());

            // Empty slots have no case here, so pressing one only writes the two log lines.
            switch (actualVO.GetState())
            {
                case VictoryChestState.Locked:
                {

                    // Starting an unlock switches the layout at once and takes the remaining time
                    // from the chest itself, not from the definition's duration, so the slot does
                    // not wait for another SetChest.
                    if (VictoryChestManager.CanStartUnlocking())
                    {
                        VictoryChestManager.StartUnlocking(chestIndex);
                        SetUnlockingBuyToOpenNowState();
                        labelProgressBar.text = actualVO.GetFormattedTimeRemaining();
                        labelGemCost.text = string.Format("{0}", MatchObjectDefinition.Definitions[actualVO.m_chestPrefabName].OnTapGemCost);
                        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_VictoryChest_TapUnlock);
                    } else
                    {
                        // Try buying unlock
                        ShowPurchaseConfirmation();
                    }
                    break;
                }
                // A chest that is already unlocking can only be opened early through the purchase
                // confirmation.
                case VictoryChestState.Unlocking:
                {
                    // Try buying unlock
                    ShowPurchaseConfirmation();
                    break;
                }
                case VictoryChestState.Ready:
                {
                    // Collect Chest
                    MatchObjectDefinition matchObjectDefinition = MatchObjectDefinition.Definitions[actualVO.m_chestPrefabName];
                    // The collected chest is created with its tap cost already marked as paid.
                    SaveData_DrawnObject savedDataObj = DrawnObject.Create_SaveData(matchObjectDefinition);
                    savedDataObj.m_onTapCostPaid = true;
                    // Away from a home area, the chest is queued in the saved bring-home rewards.
                    // At home it is spawned at the screen center and dropped onto a free cell or
                    // into an orb, and the room window is closed.
                    if (!Game.InAHomeArea)
                    {
                        SaveLoad.AddItemToSavedBringHomeRewards(savedDataObj);
                    } else
                    {
                        DrawnObject theChest = DrawnObject.LoadFromSave_Entity(savedDataObj);
                        theChest.SetDrawnPosition(GuiManager.GetScreenCenterInWorldSpace());
                        Globals.JumpDropToFreeMetaCell_OrShoveIntoOrb(theChest, true, PrefabDB.GetPrefab("ParticleRoot_ShopBuyImpact"));
                        Component_NGUI_ModalVictoryChestRoom.CloseWindow();
                    }
                
                    Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_VictoryChest_TapCollect);

                    // The inventory slot is cleared on both paths, and this item switches to the
                    // empty layout without waiting for SetChest.
                    VictoryChestManager.CollectChest(chestIndex);
                    SetEmptyState();
                    break;
                }
            }

            Debug.Log("[BRATAREN] Victory Chest Button Pressed - State After: " + actualVO.GetState());
        }

        private void Update()
        {
            // Polled every frame; nothing changes for chests that are not unlocking.
            VictoryChestVO actualVO = VictoryChestManager.chestsInventory[chestIndex];
            if (actualVO.IsUnlocking())
            {
                if (!actualVO.IsReady())
                {
                    labelProgressBar.text = actualVO.GetFormattedTimeRemaining();
                    const float k_PREFILLVALUE = 0.01f;
                    // The prefill keeps the bar from looking fully empty: a value of 0.4 from the
                    // chest gives 0.41.
                    slider.value = k_PREFILLVALUE + (float)actualVO.GetRemainingTimePercentage();
                } else
                {
                    // When the timer completes, the slot switches to the ready layout and the
                    // manager is told that the chest is ready.
                    SetReadyState();
                    VictoryChestManager.ChestIsNowReady();
                }
            }
        }

        private void ShowPurchaseConfirmation()
        {
            // Passes the slot index to the confirmation screen first, then hides the chest room
            // and shows the confirmation.
            confirmationScreen.chestIndex = chestIndex;
            transitionerForChestRoom.Hide();
            transitionerForPurchaseConfirmation.Show();
        }
    }

}
