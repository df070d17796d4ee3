/*
 * Builds a centred row of star pairs under a WorldMapLocation and shows which are earned, based on
 * the level's displayed star count. Start resolves the parent location and its active level data,
 * then removes itself if that data is missing or the level is a home area. Otherwise InitStarPairs
 * spawns the pairs and lays them out, and UpdateFillOfStarPairs sets each pair filled or unfilled.
 * UpdateFillOfStarPairs depends on the list built by InitStarPairs.
 */
using BrataRen.MergeDragons;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This component aids in the construction and fill (display of earned/unearned stars) of a star set.
/// </summary>
public class Component_MapStarSet : MonoBehaviour
{

    private WorldMapLocation m_worldMapLocation;
    private LevelData m_levelData;
    private List<Component_MapStarPair> m_starPairs;

    //============================================================
    void Start()
    {
        LockInParentMapLocation();

        // m_levelData stays null when LockInParentMapLocation returned early, so this check also
        // covers a missing or wrong parent.
        if (m_levelData == null || m_levelData.IsAHomeArea)
        {
            enabled = false;
            Destroy(this);
            return;
        }

        InitStarPairs();
        UpdateFillOfStarPairs();
    }

    //============================================================
    private void LockInParentMapLocation()
    {
        if (transform.parent == null)
        {
            GuiManager.ErrorMessage("Component_MapStarSet seems to have no parent! It should be attached to a WorldMapLocation.");
            Destroy(this);
            return;
        }

        // Only the immediate parent is checked, not further ancestors.
        m_worldMapLocation = transform.parent.GetComponent<WorldMapLocation>();

        if (m_worldMapLocation == null)
        {
            GuiManager.ErrorMessage("Component_MapStarSet needs to be an immediate child of a WorldMapLocation.");
            Destroy(this);
            return;
        }

        m_levelData = m_worldMapLocation.ActiveLevelData;
    }

    //============================================================
    public void UpdateFillOfStarPairs()
    {
        Component_MapStarPair starPair = null;
        // Challenge levels use 3 stars and other levels use one per active star goal. This is the
        // same count InitStarPairs builds, so i stays within m_starPairs.
        for (int i = 0, len = m_levelData.IsChallenge ? 3 : m_levelData.ActiveStarGoals.Count; i < len; i++)
        {
            starPair = m_starPairs[i];
            // Pair i is filled when DisplayStars exceeds i. For example, DisplayStars 2 of 3 fills
            // pairs 0 and 1 and leaves pair 2 unfilled.
            starPair.SetStarFill(m_levelData.DisplayStars > i);
        }
    }

    //============================================================
    private void InitStarPairs()
    {
        int starCount = m_levelData.IsChallenge ? 3 : m_levelData.ActiveStarGoals.Count;
        if (starCount == 0 || m_levelData.IsAHomeArea)
        {
            // not visible without star goals or for home locations
            Destroy(this);
            return;
        }

        m_starPairs = new List<Component_MapStarPair>();
        Component_MapStarPair temp = null;
        for (int i = 0; i < starCount; i++)
        {
            GameObject newPair = Globals.CreateFromPrefab("MapLevel_StarPair");
            newPair.transform.parent = transform;

            temp = newPair.GetComponent<Component_MapStarPair>();
            m_starPairs.Add(temp);
        }


        // The width is measured from the last spawned pair's unfilled sprite and then applied to
        // every pair.
        Renderer renderer = temp.Star_Unfilled.GetComponent<Renderer>();

        // get the width of a star sprite
        float starWidth = renderer.bounds.size.x;
        float halfStarWidth = starWidth / 2f;
        float totalWidth = starWidth * starCount;
        // Centres the row on the set's origin. For example, 3 stars of width 1 give a total of 3
        // and a start of -1.5, so the centres land at -1, 0 and 1.
        float runningX = -(totalWidth / 2f);

        // get the scale of the map location
        float locationScale = m_worldMapLocation.gameObject.transform.localScale.x;
        // adjust star pair x position accordingly
        for (int i = 0; i < starCount; i++)
        {
            temp = m_starPairs[i];
            // Dividing by the location's x scale counters that scale, so the spacing matches the
            // measured renderer width.
            temp.transform.localPosition = new Vector3((runningX + halfStarWidth) / locationScale, 0,
                temp.transform.localPosition.z);

            runningX += starWidth;
        }
    }
}
