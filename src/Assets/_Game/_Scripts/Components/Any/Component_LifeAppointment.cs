/*
 * Keeps a countdown to the next life appointment in step with the currency state. On start, on
 * resuming the app and from a cheat hook, it cashes in any due life and restarts the countdown
 * from the seconds now remaining. Update advances the countdown and a one-second gate timer, and
 * looks at the countdown only when the gate has run out, so the check happens about once a second.
 */
using UnityEngine;

namespace BrataRen.MergeDragons.Components
{
    public class Component_LifeAppointment : MonoBehaviour
    {
        private Timer m_timeToAppt;
        private Timer m_secondTimer = new Timer(1f);
        public Timer GetTimer() { return m_timeToAppt; }

        void Start()
        {
            // Creates m_timeToAppt the first time, before Update, which dereferences it.
            CashInApptAndResetIfDone();
            UpdateCountdown();
        }

        void Update()
        {
            m_timeToAppt.Update(Time.deltaTime);
            m_secondTimer.Update(Time.deltaTime);
            
            if (m_secondTimer.Going)
            {
                return;
            }

            UpdateCountdown();
            // Restarts the one-second gate, so the next check waits another second.
            m_secondTimer.Reset();
        }
        
        void UpdateCountdown()
        {
            if (m_timeToAppt.Done)
            {
                CashInApptAndResetIfDone();
            }
        }
        
        void CashInApptAndResetIfDone()
        {
            Currencies.UpdateLifeFromAppointment();
                
            int remaining = Currencies.s_nextLifeTime.Appointment_SecondsUntil();
            
            if (m_timeToAppt == null)
            {
                m_timeToAppt = new Timer(remaining);
            }
            else
            {
                m_timeToAppt.Set(remaining);
            }
        }
        
        public void Cheat_ApptChanged()
        {
            CashInApptAndResetIfDone();
        }
        
        void OnApplicationPause(bool pauseStatus)
        {
            // Runs only on resume, when pauseStatus is false, to resync the countdown after the
            // pause.
            if (! pauseStatus)
            {
                CashInApptAndResetIfDone();
            }
        }
    }
}
