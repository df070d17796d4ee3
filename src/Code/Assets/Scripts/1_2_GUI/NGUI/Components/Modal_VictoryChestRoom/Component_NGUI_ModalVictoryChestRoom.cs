/*
 * Shows a chest room that binds each chest item to a manager chest index. While enabled, it
 * redraws the items whenever the manager raises UpdatedChests. It also keeps a static Instance so
 * other modals can close it through CloseWindow.
 */
using BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory;
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.MergeDragons.Components
{
    public class Component_NGUI_ModalVictoryChestRoom : MonoBehaviour
    {
        public List<Component_NGUI_VictoryChestRoom_ChestItem> chestItems;
        public UILabel title;
        public UILabel description;
        public Component_NGUI_UITransition transitioner;
        public Component_NGUI_UITransition transitionerForPurchaseConfirmation;
        private static Component_NGUI_ModalVictoryChestRoom Instance;

        private void OnEnable()
        {
            // The last enabled room wins. Instance is not cleared on disable, so CloseWindow may
            // hide a disabled room.
            Instance = this;
            Debug.Log("[BRATAREN] Setting chests in chest room");
            VictoryChestManager.UpdatedChests += RefreshChests;
            RefreshChests();
        }

        private void OnDisable()
        {
            VictoryChestManager.UpdatedChests -= RefreshChests;
        }

        /// <summary>
        /// chestItems must hold at least chestCount entries. Item i is bound to manager chest i.
        /// </summary>
        public void RefreshChests()
        {
            for (int i = 0; i < VictoryChestManager.chestCount; ++i)
            {
                Component_NGUI_VictoryChestRoom_ChestItem item = chestItems[i];
                item.chestIndex = i;
                item.SetChest();
            }
        }

        public void Hide()
        {
            transitioner.Hide();
        }

        public static void CloseWindow()
        {
            if (Instance != null)
            {
                Instance.Hide();
            }
        }
    }
}
