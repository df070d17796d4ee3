/*
 * Shows the current page of a TomeTip in an NGUI dialog and lets the player step forward or back
 * through its pages. SetData stores the tip in m_currentTomeTip and reads its CurrentStep to set
 * the speaker and focal icons, the header, the page counter, the text layout and the navigation
 * widgets. Tapped and PreviousTapped move the stored tip's page and then call SetData again, or
 * hide the dialog once the tip reports it is complete. SetData has to run before either tap
 * handler, because both handlers use the stored tip.
 */
using UnityEngine;
using I2.Loc;

public class NGUI_TomeTipDialog : MonoBehaviour
{
    public Component_NGUI_DrawnObjectIcon m_drawnSpeaker;
    public Component_NGUI_DrawnObjectIcon m_drawnFocalObject;

    public UILabel m_label_focusObject;

    public GameObject m_obj_textWide;
    public UILabel m_label_textWide;
    public GameObject m_obj_textNarrow;
    public UILabel m_label_textNarrow;

    public UILabel m_label_header;

    public GameObject m_obj_pageCount;
    public UILabel m_label_pageCount;

    public GameObject m_obj_nextArrow;
    public GameObject m_obj_doneCheckmark;
    public GameObject m_obj_prevArrow;

    public Component_NGUI_UITransition m_transitioner;
    public TomeTip m_currentTomeTip;

    public bool IsShowing
    {
        get { return m_transitioner.IsShowing; }
    }

    public void SetData(TomeTip tomeTip)
    {
        m_currentTomeTip = tomeTip;
        TomeTipStep step = tomeTip.CurrentStep;

        if (step.HasSpeaker)
        {
            DrawnObject speaker = DrawnObject.CreateIcon_ForNGUI(
                PrefabDB.GetPrefab(step.SpeakerPrefab),
                m_drawnSpeaker,
                true,
                true,
                RenderQueueModifierID.FRONT
            );
            // Only a positive x scale is negated, so a being icon is mirrored once and a negative
            // scale is left alone; calling SetData again does not flip it back.
            if (speaker.IsABeing)
            {
                if (speaker.transform.localScale.x > 0)
                {
                    speaker.transform.localScale = new Vector3(-1f * speaker.transform.localScale.x, speaker.transform.localScale.y, speaker.transform.localScale.z);
                }
            }
        }
        m_drawnSpeaker.gameObject.SetActive(
            step.HasSpeaker
        );
        if (step.HasFocalObject)
        {
            DrawnObject focalObject = DrawnObject.CreateIcon_ForNGUI(
                PrefabDB.GetPrefab(step.FocalObjectPrefab),
                m_drawnFocalObject,
                false,
                true,
                RenderQueueModifierID.FRONT
            );
            if (focalObject.IsABeing)
            {
                if (focalObject.transform.localScale.x > 0)
                {
                    focalObject.transform.localScale = new Vector3(-1f * focalObject.transform.localScale.x, focalObject.transform.localScale.y, focalObject.transform.localScale.z);
                }
            }

            // The focus label takes the name of the drawn object's definition, so it always
            // matches the icon just created.
            m_label_focusObject.text = focalObject.Definition.Name;
        }
        m_drawnFocalObject.gameObject.SetActive(
            step.HasFocalObject
        );
        m_label_focusObject.gameObject.SetActive(
            step.HasFocalObject
        );

        m_label_header.text = ScriptLocalization.Get(tomeTip.m_locKey_header);

        if (tomeTip.HasMultiplePages)
        {
            // Shows the page as "current/total"; for example, the second of three pages reads
            // "2/3".
            m_label_pageCount.text = step.PageNumber + "/" + tomeTip.NumPages;
            m_obj_pageCount.SetActive(true);
        }
        else
        {
            m_obj_pageCount.SetActive(false);
        }

        // The back arrow is hidden on page 1, so PreviousTapped cannot be reached from the first
        // page.
        m_obj_prevArrow.SetActive(
            step.PageNumber > 1
        );

        // The narrow text object is used when the focal icon and its label take space in the
        // dialog, and the wide one otherwise; exactly one of the two is active after this block.
        if (step.HasFocalObject)
        {
            m_label_textNarrow.text = step.Text;
            m_obj_textNarrow.SetActive(true);
            m_obj_textWide.SetActive(false);
        }
        else
        {
            m_label_textWide.text = step.Text;
            m_obj_textNarrow.SetActive(false);
            m_obj_textWide.SetActive(true);
        }

        // The next arrow and the done checkmark are driven by the same flag, so exactly one of
        // them shows.
        m_obj_nextArrow.SetActive(
            !tomeTip.OnLastPage
        );
        m_obj_doneCheckmark.SetActive(
            tomeTip.OnLastPage
        );

        Tween.PunchScale(gameObject, "Punch TomeTip", 1F, 0.025F);

        BouncingArrow.Enable(step.ArrowID);
    }

    public void Tapped()
    {
        // The tip advances before it is checked, so DialogComplete reflects the page just left;
        // the dialog is hidden before the tip is told it finished showing.
        m_currentTomeTip.Advance();

        if (m_currentTomeTip.DialogComplete)
        {
            m_transitioner.Hide();
            m_currentTomeTip.TomeTipFinishedShowing();
        }
        else
        {
            SetData(m_currentTomeTip);
        }
    }

    public void PreviousTapped()
    {
        m_currentTomeTip.GoBackOnePage();
        SetData(m_currentTomeTip);
    }
}
