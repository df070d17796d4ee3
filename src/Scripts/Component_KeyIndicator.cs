using UnityEngine;

/// <summary>
/// On a Cloud Dungeon key: tapping it shows a popup over it telling what the key is for.
/// </summary>
public class Component_KeyIndicator : MonoBehaviour
{
    private const string k_popupPrefabName = "NGUI_InWorld_KeyObject_Popup";

    private GameObject m_popup;

    public void ShowInfoPopup()
    {
        if (m_popup != null)
        {
            Destroy(m_popup);
        }

        DrawnObject owner = GetComponent<DrawnObject>();
        m_popup = NGUITools.AddChild(Board.InWorldUIRoot, PrefabDB.GetPrefab(k_popupPrefabName));
        m_popup.transform.localScale = Component_ProgressMeter.k_NGUItoWorldProgressMeterScale;
        m_popup.transform.position = new Vector3(owner.X, Globals.GetTotalBounds(owner.Root).max.y, 0);
        Tween.PunchScale(m_popup, "PunchKeyObjectPopup", 1.0f, 0.00025f);
    }
}
