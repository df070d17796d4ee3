/*
 * Level object that opens the level's tome tip. Awake finds the tip in the level data and decides
 * whether the bouncing arrow shows; with no tip it reports an error and disables itself. Start
 * sets the glow and the optional input block. Tapping shows the tip, and CompletedTheTip deselects
 * the object and may destroy it.
 */
using UnityEngine;

public class Component_TomeTipObj : MonoBehaviour
{
    public GameObject m_bouncingArrow;
    public DrawnObject m_drawnObject;
    public GameObject m_blockAllInputObject;
    public TomeTip m_tomeTip;

    void Awake()
    {
        if (Game.Instance.CurrentLevel.Data.HasTomeTip)
        {
            // The tip is looked up by the level's tip ID.
            m_tomeTip = TomeTip.Tips[Game.Instance.CurrentLevel.Data.TomeTipID];
        }
        else
        {
            GuiManager.ErrorMessage("TomeTipObj is reporting that there is no TomeTip set for this level in Level Data!");
            enabled = false;
            return;
        }

        if (m_tomeTip.EverViewed)
        {
            m_bouncingArrow.SetActive(false);
        }

        // With the tutorial off the arrow stays hidden unless the tip forces itself; otherwise the
        // level data decides.
        if (! Game.TutorialOn && ! m_tomeTip.ForceEvenIfTutorialIsOff)
        {
            m_bouncingArrow.SetActive(false);
        }
        else
        {
            m_bouncingArrow.SetActive(Game.Instance.CurrentLevel.Data.ShowArrowOnTomeTip);
        }
    }
    
    void Start()
    {
        // m_tomeTip is null when Awake found no tip for this level.
        if (m_tomeTip == null)
        {
            return;
        }

        UpdateQuestionMarkAndEffectsState();
    }

    public void UpdateQuestionMarkAndEffectsState()
    {
        bool shouldBeGlowing = false;

        // Glows only for a tip never viewed that shows under the current tutorial setting; the
        // input block is only ever switched on here.
        if (! m_tomeTip.EverViewed)
        {
            if (Game.TutorialOn || m_tomeTip.ForceEvenIfTutorialIsOff)
            {
                shouldBeGlowing = true;
                
                if (m_tomeTip.LockInput)
                {
                    m_blockAllInputObject.SetActive(true);
                }
            }
        }
        
        // The object's visuals follow the glow state, so a viewed tip hides its container.
        m_drawnObject.ObjContainer.SetActive(shouldBeGlowing);
    }
    
    public void DrawnObjectTapped()
    {
        if (m_tomeTip == null)
        {
            return;
        }

        m_tomeTip.Show(this, true);
        BouncingArrow.Disable(HelpArrowTypeID.TomeTipPointer);
    }
    
    public void CompletedTheTip()
    {
        m_drawnObject.Deselect();
        // The object is removed only for tips marked DeleteOnDone; otherwise it stays after being
        // deselected.
        if (m_tomeTip.DeleteOnDone)
        {
            m_drawnObject.DestroyDrawnObject(DeathReasonID.PurposeFulfilled);
        }
    }
}
