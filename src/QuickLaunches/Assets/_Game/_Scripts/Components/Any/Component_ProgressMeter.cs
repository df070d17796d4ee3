using System;
using UnityEngine;

/// <summary>
/// A progress bar (an in-world NGUI prefab) that floats over an object while something of it is under way: each
/// frame it follows the object and lets its owner fill the bar (and its label) through the update delegate. The bar
/// may carry a speed-up button.
/// </summary>
public class Component_ProgressMeter : MonoBehaviour
{
    /// <summary>
    /// Fills in the bar for the progress made, and the label (if the meter was asked to search for one).
    /// </summary>
    public delegate void Delegate_UpdateProgress( UISlider uiProgressBar, UILabel optionalLabel );

    // In-world NGUI widgets are sized in pixels; this brings them to the size of world units.
    public static readonly Vector3 k_NGUItoWorldProgressMeterScale = new Vector3( 0.01f, 0.01f, 1f );

    public GameObject m_progressBar;

    private GameObject m_relativePosition;
    private float m_heightOffset;
    private Delegate_UpdateProgress m_updateProgress;
    private UISlider m_uiProgressBar;
    private UILabel m_optionalLabel;
    private Component_SpeedUpButton m_speedUpButton;
    private Action m_speedUpClicked;

    // ==================================================
    // PUBLIC METHODS

    public void Init( GameObject relativePosition, string barPrefabName, float heightOffset, Delegate_UpdateProgress updateProgress, bool searchForLabelToUpdate )
    {
        m_relativePosition = relativePosition;
        m_heightOffset = heightOffset;
        m_updateProgress = updateProgress;

        m_progressBar = NGUITools.AddChild( Board.InWorldUIRoot, PrefabDB.GetPrefab( barPrefabName ) );
        m_progressBar.transform.localScale = k_NGUItoWorldProgressMeterScale;

        m_uiProgressBar = m_progressBar.GetComponentInChildren<UISlider>( true );
        if ( searchForLabelToUpdate )
        {
            m_optionalLabel = m_progressBar.GetComponentInChildren<UILabel>( true );
        }

        UpdateMeter();
    }

    public bool TryInitSpeedUpButton( Action speedUpClicked )
    {
        m_speedUpButton = m_progressBar.GetComponentInChildren<Component_SpeedUpButton>( true );
        if ( m_speedUpButton == null )
        {
            return false;
        }

        m_speedUpClicked = speedUpClicked;
        m_speedUpButton.Init( this );
        m_speedUpButton.gameObject.SetActive( true );
        return true;
    }

    public void SpeedUpButtonClicked()
    {
        if ( m_speedUpClicked == null )
        {
            GuiManager.ErrorMessage( "Speed up button of a progress meter was clicked, but nothing was set to handle it." );
            return;
        }

        m_speedUpClicked();
    }

    /// <summary>
    /// The speed up was paid for: the button goes.
    /// </summary>
    public void ActivateSpeedUp()
    {
        if ( m_speedUpButton != null )
        {
            m_speedUpButton.gameObject.SetActive( false );
        }
        m_speedUpClicked = null;
    }

    public void DetachProgressBar()
    {
        if ( m_progressBar != null )
        {
            NGUITools.Destroy( m_progressBar );
            m_progressBar = null;
        }
        Destroy( this );
    }

    // ==================================================
    // UNITY METHODS

    void Update()
    {
        UpdateMeter();
    }

    void OnDestroy()
    {
        if ( m_progressBar != null )
        {
            NGUITools.Destroy( m_progressBar );
            m_progressBar = null;
        }
    }

    // ==================================================
    // PRIVATE METHODS

    private void UpdateMeter()
    {
        if ( m_progressBar == null || m_relativePosition == null )
        {
            return;
        }

        Vector3 anchor = m_relativePosition.transform.position;
        m_progressBar.transform.position = new Vector3( anchor.x, anchor.y + m_heightOffset, 0f );

        if ( m_updateProgress != null && m_uiProgressBar != null )
        {
            m_updateProgress( m_uiProgressBar, m_optionalLabel );
        }
    }
}
