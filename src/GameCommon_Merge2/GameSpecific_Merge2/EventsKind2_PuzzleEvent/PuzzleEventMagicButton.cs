/*
 * Each frame, this shows or hides a button's active visuals and tap arrow based on two checks:
 * whether the puzzle play area is free and whether a bomb booster is selected. Awake disables the
 * component when no DrawnObject is on the same object, so Update never runs there. Start hides the
 * visuals on icon copies. While the button is active, a selected bomb always shows the arrow, a
 * shovel or swapper hides it, and otherwise it is shown only until ShowArrow has run once on this
 * instance.
 */
using UnityEngine;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;

public class PuzzleEventMagicButton : Singleton<PuzzleEventMagicButton>
{
    public GameObject ActiveStateContainer;
    public GameObject TapArrow;

    /// <summary>
    /// Set by ShowArrow and never cleared in this class; once true, the plain active state stops
    /// turning the arrow on but does not turn it off either.
    /// </summary>
    private bool ShowedTapArrowThisSession;


    ///////////////////////////////////////////////////////////////////////////////
    ///
    /// Drawn Object
    ///
    ///////////////////////////////////////////////////////////////////////////////
    public DrawnObject m_drawnObject;



    ///////////////////////////////////////////////////////////////////////////////
    ///
    /// MonoBehaviour
    ///
    ///////////////////////////////////////////////////////////////////////////////

    void Awake ()
	{
        m_drawnObject = GetComponent<DrawnObject>();

        if (m_drawnObject == null)
        {
            // Disabling stops Update, so the booster and level controllers are never polled for an
            // object without a DrawnObject.
            enabled = false;
            return;
        }
    }


	void Start ()
	{
        if (m_drawnObject != null &&
            m_drawnObject.IsIcon)
        {
            SetInactiveVisuals();
        }
	}


	void Update ()
	{
        UpdateVisuals();		
	}





    ///////////////////////////////////////////////////////////////////////////////
    ///
    /// Private Logic
    ///
    ///////////////////////////////////////////////////////////////////////////////


    void UpdateVisuals()
    {
        // Either condition alone makes the button active.
        if (GGScorePuzzleLevelController.Instance.IsPlayAreaFree() ||
            GGBoostersController.Instance.IsBombSelected())

        {
            SetActiveVisuals();
        }
        else
        {
            SetInactiveVisuals();
        }
    }

    void SetInactiveVisuals()
    {
        ActiveStateContainer.SetActive(false);
        TapArrow.SetActive(false);
    }

    void SetActiveVisuals()
    {
        ActiveStateContainer.SetActive(true);

        // The bomb check comes first, so a selected bomb shows the arrow even after it was already
        // shown once.
        if (GGBoostersController.Instance.IsBombSelected())
        {
            ShowArrow();
        }
        else if (GGBoostersController.Instance.IsShovelSelected() ||
                 GGBoostersController.Instance.IsSwapperSelected())
        {
            HideArrow();
        }
        else if (!ShowedTapArrowThisSession)
        {
            ShowArrow();
        }
    }

    void ShowArrow()
    {
        TapArrow.SetActive(true);
        ShowedTapArrowThisSession = true;
    }

    void HideArrow()
    {
        TapArrow.SetActive(false);
    }
}
