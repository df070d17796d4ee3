/*
 * Shows a purchase or collect panel for the single chest at chestIndex in the manager's inventory.
 * SetChest maps the chest state (locked, unlocking or ready) to one of three widget visibility
 * sets, fills the labels and draws the chest icon. Update keeps the countdown and slider current
 * and switches to the ready layout when the timer ends. ButtonPressed either buys an immediate
 * unlock with premium currency or collects a ready chest. Collecting places the chest object in
 * the world or saves it, then returns through the chest room.
 */
using BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory;
using UnityEngine;

namespace BrataRen.MergeDragons.Components
{
    public class Component_NGUI_ModalVictoryChest_PurchaseConfirmationItem : MonoBehaviour
    {
        public UILabel labelName;
        public UILabel labelReadyIn;
        public UILabel labelProgress;
        public UILabel labelOpenNow;
        public UILabel labelGemCost;
        public UILabel labelOtherUnlockInProgress;
        public UISprite gem;
        public UIButton buttonBuy;
        public UIButton buttonCollect;
        public UISprite progressBarBGDark;
        public UISprite progressBarBGLight;
        public UISprite progressBarUnlocking;
        public UISprite progressBarReady;
        public Component_NGUI_DrawnObjectIcon drawnObjectIcon;
        /// <summary>
        /// Index into VictoryChestManager.chestsInventory. It must be set before the panel is
        /// enabled, because OnEnable and Update read it.
        /// </summary>
        public int chestIndex;

        public Component_NGUI_UITransition transitioner;
        public Component_NGUI_UITransition transitionerForChestRoom;
        public UISlider slider;

        public void OnEnable()
        {
            SetChest();
            buttonCollect.GetComponentInChildren<UILabel>().text = I2.Loc.ScriptLocalization.Script.Chest_Room_Collect;
        }

        /// <summary>
        /// Locked layout: dark empty bar, gem price and buy button, no countdown.
        /// </summary>
        private void SetLockedState()
        {
            gem.gameObject.SetActive(true);
            labelName.gameObject.SetActive(true);
            labelOpenNow.gameObject.SetActive(true);
            labelProgress.gameObject.SetActive(true);
            progressBarBGDark.gameObject.SetActive(true);
            progressBarBGLight.gameObject.SetActive(false);
            progressBarUnlocking.gameObject.SetActive(false);
            progressBarReady.gameObject.SetActive(false);
            labelReadyIn.gameObject.SetActive(false);
            labelOtherUnlockInProgress.gameObject.SetActive(true);
            buttonBuy.gameObject.SetActive(true);
            buttonCollect.gameObject.SetActive(false);
            drawnObjectIcon.gameObject.SetActive(true);
        }

        /// <summary>
        /// Unlocking layout: light bar with unlocking fill, countdown and gem price to finish now.
        /// </summary>
        private void SetUnlockingState()
        {
            gem.gameObject.SetActive(true);
            labelName.gameObject.SetActive(true);
            labelOpenNow.gameObject.SetActive(true);
            labelProgress.gameObject.SetActive(true);
            progressBarBGDark.gameObject.SetActive(false);
            progressBarBGLight.gameObject.SetActive(true);
            progressBarUnlocking.gameObject.SetActive(true);
            progressBarReady.gameObject.SetActive(false);
            labelReadyIn.gameObject.SetActive(true);
            labelOtherUnlockInProgress.gameObject.SetActive(false);
            buttonBuy.gameObject.SetActive(true);
            buttonCollect.gameObject.SetActive(false);
            drawnObjectIcon.gameObject.SetActive(true);
        }

        /// <summary>
        /// Ready layout: full bar, no price, collect button. Both labels show the same localized
        /// text.
        /// </summary>
        private void SetReadyState()
        {
            gem.gameObject.SetActive(false);
            labelName.gameObject.SetActive(true);
            labelOpenNow.gameObject.SetActive(false);
            labelProgress.gameObject.SetActive(true);
            progressBarBGDark.gameObject.SetActive(false);
            progressBarBGLight.gameObject.SetActive(false);
            progressBarUnlocking.gameObject.SetActive(false);
            progressBarReady.gameObject.SetActive(true);
            labelReadyIn.gameObject.SetActive(true);
            labelOtherUnlockInProgress.gameObject.SetActive(false);
            buttonBuy.gameObject.SetActive(false);
            buttonCollect.gameObject.SetActive(true);
            drawnObjectIcon.gameObject.SetActive(true);
            labelReadyIn.text = I2.Loc.ScriptLocalization.Script.Victory_Chest_Misc_5;
            labelProgress.text = I2.Loc.ScriptLocalization.Script.Victory_Chest_Misc_5;
        }

        /// <summary>
        /// Looks up the chest definition by its prefab name. The gem cost comes from its
        /// OnTapGemCost, and the ready state has no price shown. A fresh icon is drawn and given a
        /// short punch-scale on every call.
        /// </summary>
        public void SetChest()
        {
            VictoryChestVO chestVO = VictoryChestManager.chestsInventory[chestIndex];

            switch(chestVO.GetState())
            {
                case VictoryChestState.Locked:
                    SetLockedState();
                    labelProgress.text = VictoryChestManager.FormatTimeSpanWithUnits(chestVO.TimeToUnlockFromDefinition());
                    labelGemCost.text = string.Format("{0}", MatchObjectDefinition.Definitions[chestVO.m_chestPrefabName].OnTapGemCost);
                    break;
                case VictoryChestState.Unlocking:
                    SetUnlockingState();
                    labelProgress.text = chestVO.GetFormattedTimeRemaining();
                    labelGemCost.text = string.Format("{0}", MatchObjectDefinition.Definitions[chestVO.m_chestPrefabName].OnTapGemCost);
                    break;
                case VictoryChestState.Ready:
                    SetReadyState();
                    break;
            }

            MatchObjectDefinition chestDefinition = MatchObjectDefinition.Definitions[chestVO.m_chestPrefabName];

            // Create the icon
            DrawnObject icon = DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(chestVO.m_chestPrefabName),
                                                              drawnObjectIcon,
                                                              false,
                                                              true,
                                                              RenderQueueModifierID.FRONT);

            Tween.PunchScale(icon, "Punch Chest", 1.5f, 0.25f);

            labelName.text = chestDefinition.Name;
        }

        /// <summary>
        /// Both locked and unlocking chests go to the paid unlock. A ready chest is marked
        /// collected in the manager before CollectChest runs, and then this panel's transition
        /// hides.
        /// </summary>
        public void ButtonPressed()
        {
            VictoryChestVO chestVO = VictoryChestManager.chestsInventory[chestIndex];

            Debug.Log("[BRATAREN] Victory Chest Purchase Confirmation Button Pressed - State " + chestVO.GetState());

            switch(chestVO.GetState())
            {
                case VictoryChestState.Locked:
                    ConfirmPurchase();
                    break;
                case VictoryChestState.Unlocking:
                    ConfirmPurchase();
                    break;
                case VictoryChestState.Ready:
                    VictoryChestManager.CollectChest(chestIndex);
                    CollectChest();
                    transitioner.Hide();
                    break;
            }

            Debug.Log("[BRATAREN] Victory Chest Purchase Confirmation Button Pressed - State After " + chestVO.GetState());
        }

        public void CollectChest()
        {
            // Builds save data from the chest definition and marks its tap cost as paid, so the
            // created object is treated as already paid for.
            VictoryChestVO chestVO = VictoryChestManager.chestsInventory[chestIndex];
            MatchObjectDefinition reward = MatchObjectDefinition.Definitions[chestVO.m_chestPrefabName];
            SaveData_DrawnObject saveData = DrawnObject.Create_SaveData(reward);
            saveData.m_onTapCostPaid = true;

            // If we do not have a Home Area to bring the reward home, then save the reward for later.
            if (!Game.InAHomeArea)
            {
                SaveLoad.AddItemToSavedBringHomeRewards(saveData);
            }
            // Otherwise jump the thing to a free cell
            else
            {
                DrawnObject instance = DrawnObject.LoadFromSave_Entity(saveData);
                instance.SetDrawnPosition(GuiManager.GetScreenCenterInWorldSpace());

                Globals.JumpDropToFreeMetaCell_OrShoveIntoOrb(instance, 
                                                              wasObjectCreatedThisFrame: true, 
                                                              particlesPrefab: PrefabDB.GetPrefab("ParticleRoot_ShopBuyImpact"));
            }

            VictoryChestManager.CollectChest(chestIndex, true);
            // Hide shows the chest room again, and CloseWindow then hides the room if one is
            // registered.
            Hide();
            Component_NGUI_ModalVictoryChestRoom.CloseWindow();
            Component_NGUI_LevelLootWorldButton.ShowIfHidden();
        }

        private void ConfirmPurchase()
        {
            // Hides this panel before the affordability check, so a refused purchase still closes
            // it.
            VictoryChestVO chestVO = VictoryChestManager.chestsInventory[chestIndex];
            transitioner.Hide();
            int unlockNowCost = MatchObjectDefinition.Definitions[chestVO.m_chestPrefabName].OnTapGemCost;

            if (!Currencies.CanAfford(CurrencyID.Premium, unlockNowCost))
            {
                Currencies.ShowNotEnoughPremiumCurrency();
            }
            else
            {
                Currencies.Charge(CurrencyID.Premium, unlockNowCost);

                // Falls back to "World_Map" as the analytics level when no level is loaded.
                string levelID = Game.Instance.CurrentLevel != null ? Game.Instance.CurrentLevel.Data.LevelID : "World_Map";
                GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, 
                                                     EnumEconSpendType.SPEEDUP, 
                                                     levelID,
                                                     MatchObjectDefinition.Definitions[chestVO.m_chestPrefabName], 
                                                     -1, 
                                                     unlockNowCost);

                Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_VictoryChest_UnlockNow);
                CollectChest();
            }
        }

        public void Hide()
        {
            transitionerForChestRoom.Show();
            transitioner.Hide();
        }

        /// <summary>
        /// Polls the chest every frame. While it is unlocking, the countdown and slider are
        /// refreshed, and the layout flips to ready once IsReady reports true.
        /// </summary>
        private void Update()
        {
            VictoryChestVO chestVO = VictoryChestManager.chestsInventory[chestIndex];

            if (chestVO.IsUnlocking())
            {
                if (!chestVO.IsReady())
                {
                    labelProgress.text = chestVO.GetFormattedTimeRemaining();
                    slider.value = slider.value = 0.01f + (float)chestVO.GetRemainingTimePercentage();
                }
                else
                {
                    SetReadyState();
                }
            }
        }
    }
}
