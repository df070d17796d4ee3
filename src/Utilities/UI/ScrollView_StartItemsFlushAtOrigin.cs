/*
 * Resets an NGUI scroll view's drag to its origin on the first five frames in which its child grid
 * has items, then removes itself. Awake finds both components and removes the script with an error
 * if either is missing.
 */
using UnityEngine;

public class ScrollView_StartItemsFlushAtOrigin : MonoBehaviour
{
    UIScrollView m_scrollView;
    UIGrid m_grid;
    int m_updateCount;


    void Awake()
    {
        m_scrollView = GetComponent<UIScrollView>();
        if (m_scrollView == null)
        {
            Kill("ScrollView_StartItemsFlushAtOrigin was not on an object with a UIScrollView Component.");
        }

        m_grid = GetComponentInChildren<UIGrid>();
        if (m_grid == null)
        {
            Kill("ScrollView_StartItemsFlushAtOrigin was not on an object with a UIGrid as a Child Component.");
        }
    }



    void Update()
    {
        // Frames with an empty grid are not counted.
        if (m_grid.transform.childCount == 0) return;

        // Now that the grid has repositioned all its items, we do out work here.
        m_scrollView.SetDragAmount(0.0f, 0.0f, false);

        m_updateCount++;

        if (m_updateCount >= 5) Kill();
    }


    void Kill(string errorMessage = "")
    {
        // The default empty message means no error is logged.
        if (errorMessage != string.Empty)
        {
            GuiManager.ErrorMessage(errorMessage);
        }

        enabled = false;
        Destroy(this);
    }
}
