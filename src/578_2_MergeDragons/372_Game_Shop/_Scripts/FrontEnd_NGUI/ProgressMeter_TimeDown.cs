/*
 * Shows a countdown as a timer label and a slider filled by the fraction of time left. When the
 * time reaches zero it either destroys its own GameObject or switches to an expired look with a
 * skull. It never lowers m_secondsLeft itself: the value is read from the public field each frame,
 * so some other code must count it down.
 */
using UnityEngine;
using I2.Loc;


public class ProgressMeter_TimeDown : MonoBehaviour
{
  public GameObject m_sprite_clock;
  public GameObject m_sprite_skull;
  public UILabel m_label_header;
  public UILabel m_label_timer;
  public UISlider m_meter;

  enum TimeDownEndStateID
  { Destroy = 0, ShowExpired }

  bool m_expired;
  TimeDownEndStateID m_endState = TimeDownEndStateID.ShowExpired;

  public float m_duration;
  public float m_secondsLeft;
  
  private void Update()
  {
    // Once the expired flag is set, later frames do nothing, so the zero-time handling runs only
    // once.
    if (m_expired)
      return;

    // Reached zero, expiring.
    if (m_secondsLeft <= 0f)
    {
      m_expired = true;
      m_meter.value = 0f;

      switch (m_endState)
      {
        case TimeDownEndStateID.Destroy:
          Destroy(this.gameObject);
          break;

        case TimeDownEndStateID.ShowExpired:
          SetExpiredState();
          break;
      }

      return;
    }
    
    m_label_timer.text = Timer.GetDisplayString(m_secondsLeft);
    // The slider gets the fraction of time left, e.g. 30 of 120 seconds gives 0.25, so m_duration
    // is expected to be above zero.
    m_meter.value = m_secondsLeft / m_duration;

  }

  private void SetExpiredState()
  { 
    m_label_header.text = ScriptLocalization.Script.Expired;
    m_label_timer.text = ScriptLocalization.Script.ContentsPerished;
    m_sprite_clock.SetActive(false);
    m_sprite_skull.SetActive(true);
  }
}
