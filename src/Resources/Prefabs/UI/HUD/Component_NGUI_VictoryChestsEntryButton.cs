/*
 * Runs the HUD button that opens the victory chest room. For each chest slot it shows whether the
 * slot is empty, locked, unlocking or ready, adds a New or Ready badge, and shows a timer for the
 * chest being unlocked. Status refreshes on the manager's UpdatedChests event while the button is
 * enabled, and again every frame in Update. Static fields hold the last instance that ran Awake,
 * so the static methods can reach its GameObject from anywhere, and a static flag decides whether
 * presses open the modal.
 */
using UnityEngine;
using System.Collections.Generic;
using BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory;

namespace BrataRen.MergeDragons.Components
{
    public class Component_NGUI_VictoryChestsEntryButton : MonoBehaviour
    {
        /// <summary>
        /// Added to the chest's time percentage so the slider always shows a sliver: 0 becomes
        /// 0.01.
        /// </summary>
        const float k_TimerSliderPrefillValue = 0.01f;
        /// <summary>
        /// Indexed by chest slot in UpdateStatus, as are the two lists below, so each list needs at
        /// least VictoryChestManager.chestCount entries.
        /// </summary>
        public List<UISprite> m_victoryChestsReady = new List<UISprite>();
        public List<UISprite> m_victoryChestsIdleLocked = new List<UISprite>();
        public List<UISprite> m_victoryChests_Unlocking = new List<UISprite>();
        public UISlider slider;
        public static UIWidget widget;
        public UILabel labelTimer;
        public UILabel labelNew;
        public UILabel labelReady;
        public Component_NGUI_UITransition m_transitionerForModal;
        /// <summary>
        /// Set in Awake. GetChestTransform and ShowChestHUD rely on some instance having run Awake
        /// first.
        /// </summary>
        static GameObject thisGameObject;
        /// <summary>
        /// Shared by all instances. ShowChestHUD clears it when the HUD is shown inside a level,
        /// which leaves the button visible but inert.
        /// </summary>
        static bool isButtonActive = true;
        /// <summary>
        /// Records that a timer was running on the last frame, so the timer-done sound plays once
        /// when it stops.
        /// </summary>
        bool wasJustUnlocking;

        private void Awake()
        {
            thisGameObject = this.gameObject;
            widget = this.GetComponent<UIWidget>();
        }
        
        private void OnEnable()
        {
            // With the feature off, the button hides itself. The OnDisable that follows removes a
            // handler that was never added, which C# treats as a no-op.
            if (!VictoryChestManager.FeatureIsActive())
            {
                this.gameObject.SetActive(false);
            } else {
                VictoryChestManager.UpdatedChests += this.UpdateStatus;
                UpdateStatus();    
            }
        }

        private void OnDisable()
        {
            VictoryChestManager.UpdatedChests -= this.UpdateStatus;
        }

        public static Transform GetChestTransform()
        {
            return thisGameObject.transform;
        }

        /// <summary>
        /// Hides the button when the feature is off, or in an away level unless shouldShowInLevel
        /// is set. Otherwise it shows the button, and presses stay enabled only when it is not
        /// being shown in a level.
        /// </summary>
        public static void ShowChestHUD(bool shouldShowInLevel = false)
        {
            if (!VictoryChestManager.FeatureIsActive())
            {
                thisGameObject.SetActive(false);
                return;
            } else if (!shouldShowInLevel)
            {
                if (Game.InAwayLevel)
                {
                    thisGameObject.SetActive(false);
                    return;
                }
            }
            thisGameObject.gameObject.SetActive(true);
            isButtonActive = !shouldShowInLevel;
        }

        private void UpdateStatus()
        {
            if (!VictoryChestManager.FeatureIsActive())
            {
                this.gameObject.SetActive(false);
                return;
            }

            bool isChestUnlocking = false;
            bool isChestReady = false;
            bool isAnyChestIdleLocked = false;
            // Each non-empty slot shows exactly one of its three sprites: ready when unlocking has
            // started and finished, unlocking when it has started, and idle locked otherwise.
            // Empty slots show none.
            for (int i = 0; i < VictoryChestManager.chestCount; i++)
            {
                VictoryChestVO vo = VictoryChestManager.chestsInventory[i];
                if (vo.IsNotEmpty())
                {
                    if (vo.m_hasStartedUnlocking && vo.IsReady())
                    {
                        m_victoryChestsReady[i].gameObject.SetActive(true);
                        m_victoryChestsIdleLocked[i].gameObject.SetActive(false);
                        m_victoryChests_Unlocking[i].gameObject.SetActive(false);
                        isChestReady = true;
                    } else if (vo.m_hasStartedUnlocking)
                    {
                        m_victoryChestsReady[i].gameObject.SetActive(false);
                        m_victoryChestsIdleLocked[i].gameObject.SetActive(false);
                        m_victoryChests_Unlocking[i].gameObject.SetActive(true);
                        isChestUnlocking = true;
                    } else
                    {
                        m_victoryChestsReady[i].gameObject.SetActive(false);
                        m_victoryChestsIdleLocked[i].gameObject.SetActive(true);
                        m_victoryChests_Unlocking[i].gameObject.SetActive(false);
                        isAnyChestIdleLocked = true;
                    }
                } else
                {
                    m_victoryChestsReady[i].gameObject.SetActive(false);
                    m_victoryChestsIdleLocked[i].gameObject.SetActive(false);
                    m_victoryChests_Unlocking[i].gameObject.SetActive(false);
                }
                
            }

            // Badge priority: a running unlock hides both badges; otherwise any ready chest shows
            // Ready; otherwise any idle locked chest shows New. One ready chest plus one unlocking
            // chest therefore shows no badge.
            if (isChestUnlocking)
            {
                labelNew.gameObject.SetActive(false);
                labelReady.gameObject.SetActive(false);
            } else if (isChestReady)
            {
                labelNew.gameObject.SetActive(false);
                labelReady.gameObject.SetActive(true);
            } else if (isAnyChestIdleLocked)
            {
                labelNew.gameObject.SetActive(true);
                labelReady.gameObject.SetActive(false);
            } else
            {
                labelNew.gameObject.SetActive(false);
                labelReady.gameObject.SetActive(false);
            }
        }

        public void Event_Pressed()
        {
            if (isButtonActive)
            {
                m_transitionerForModal.Show();
            }

        }

        private void Update()
        {
            // Refreshes the slot sprites every frame as well as on the manager's event, so changes
            // caused only by the timer passing are picked up.
            UpdateStatus();

            if (VictoryChestManager.IsUnlockingInProgress())
            {
                this.slider.gameObject.SetActive(true);
                VictoryChestVO currentUnlockingVO = VictoryChestManager.GetChestCurrentlyUnlocking();
                labelTimer.text = currentUnlockingVO.GetFormattedTimeRemaining();
                this.slider.value = k_TimerSliderPrefillValue + (float)currentUnlockingVO.GetRemainingTimePercentage();
                wasJustUnlocking = true;
            } else
            {
                this.slider.gameObject.SetActive(false);
                labelTimer.text = string.Empty;
                this.slider.value = 0;

                // Fires on the first frame after an unlock stops being in progress, whatever ended
                // it.
                if (wasJustUnlocking)
                {
                    wasJustUnlocking = false;
                    Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_VictoryChest_TimerHitsZero);
                }
            }
        }

    }
}
