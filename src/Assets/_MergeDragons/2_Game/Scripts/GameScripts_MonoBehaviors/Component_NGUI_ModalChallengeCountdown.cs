/*
 * Counts down 3, 2, 1 once per second after the popup becomes visible, then sets the localized Go
 * text and deactivates itself.
 */
using UnityEngine;

public class Component_NGUI_ModalChallengeCountdown : MonoBehaviour
{
    public UILabel CountdownText;
    
    private UIWidget m_widget;
    private bool m_madeVisible;
    private int m_count = 3;
    private Timer m_timer = new Timer( 1.0f );

    private void Awake()
    {
        m_widget = GetComponent<UIWidget>();
    }

    private void Start()
    {
        UpdateCountdownText();
    }

    void UpdateCountdownText()
    {
        if( m_count == 0 )
        {
            CountdownText.text = I2.Loc.ScriptLocalization.Script.Challenge_Start_Go;
        }
        else
        {
            CountdownText.text = string.Format( "{0}!", m_count );
        }
    }

    private void Update()
    {
        // While any tutorial tip is showing, the countdown neither appears nor advances.
        if( TomeTip.AnyTutorialShowing() ) return;

        if( !m_madeVisible )
        {
            // The widget is made fully visible on the first frame that gets past the tutorial
            // check.
            m_widget.alpha = 1.0f;
            m_madeVisible = true;
        }

        m_timer.Update( Time.deltaTime );
        if( m_timer.Done )
        {
            m_timer.Reset();
            --m_count;
            UpdateCountdownText();
        }

        // Deactivation happens in the same Update in which the count reaches zero.
        if( m_count == 0 )
        {
            gameObject.SetActive( false );
        }
    }
}
