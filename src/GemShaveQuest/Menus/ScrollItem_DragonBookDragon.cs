/*
 * Each instance is one entry in a scrolling dragon book. SetInfo fills the labels from a Monster
 * and chooses between a merge button and the dragon power readout. Start then builds the NGUI icon
 * from the stored definition's prefab, so SetInfo has to run first. Update scales the icon once by
 * visible level and hides it while it is off screen. The click handlers hide the dragon book, open
 * an info, rename or merge dialog, and bring the book back when that dialog closes; a confirmed
 * merge gathers 3 or 5 mergeable dragons of this definition under a lead dragon and triggers the
 * match.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;
using BrataRen.MergeDragons;

public class ScrollItem_DragonBookDragon : MonoBehaviour
{
    public Component_NGUI_DrawnObjectIcon m_drawnIcon_dragon;
    public UILabel m_dragonName;
    public UILabel m_dragonPowerNumber;
    public UILabel m_dragonLevelNumber;
    public GameObject m_dragonPowerContainer;
    public GameObject m_mergeButton;
    public UILabel m_mergeButtonLabel;
    public UILabel m_dragonStatus;

    private DrawnObject m_dragonIconObj;
    private bool m_everSetDragonScale;
    private Monster m_dragon;
    private MonsterDefinition m_def;


    private const float k_LEVEL_1_SCALE = 1.0f; // this is the default, and first level of dragons.
    private const float k_LEVEL_2_SCALE = 1.2f;
    private const float k_LEVEL_3_SCALE = 1.45f;
    private const float k_LEVEL_4_SCALE = 1.65f;


    /// <summary>
    /// True only while world x is strictly between -2.5 and 2.5; an item at exactly 2.5 counts as
    /// off screen.
    /// </summary>
    public bool OnScreen
    {
        get { return transform.position.x > -2.5f && transform.position.x < 2.5f; }
    }

    /// <summary>
    /// Absolute world x, so items at -1 and 1 both report 1.
    /// </summary>
    public float DeltaXFromCenter
    {
        get { return Mathf.Abs( transform.position.x ); }
    }


    void Start ()
    {
        Init();	
	}


    /// <summary>
    /// Must be called before Start, because Init reads m_def set here to create the icon.
    /// </summary>
    public void SetInfo(Monster dragon)
    {
        m_dragon = dragon;
        m_def = dragon.MonsterDef;
        m_dragonName.text = dragon.FirstName;

        // These dragons now have unique names so we want those to get first priority.
        if (m_dragonName.text == string.Empty)
        {
            m_dragonName.text = Modal_SetDragonName.k_NO_NAME_FLAG;
        }

        // The level label shows the visible level.
        m_dragonLevelNumber.text = dragon.Definition.VisibleLevel.ToString();

        // The result is 0, 3 or 5, so any positive value means at least three copies can merge,
        // and the merge button then replaces the power readout; for example, 4 mergeable copies
        // give the label text with {N} replaced by 3.
        int mergeNumber = GetMergeNumber0_3_5();
        if (mergeNumber > 0)
        {
            m_mergeButton.SetActive(true);
            m_dragonPowerContainer.SetActive(false);
            m_mergeButtonLabel.text = ScriptLocalization.Script.MergeN;
            m_mergeButtonLabel.text = m_mergeButtonLabel.text.Replace("{N}", mergeNumber.ToString());
        }
        else
        {
            m_mergeButton.SetActive(false);
            m_dragonPowerContainer.SetActive(true);
            m_dragonPowerNumber.text = dragon.MonsterDef.DragonPower.ToString();
        }

        // The status label is only written for summoned dragons, and shows "???" when the current
        // level ID is not in LevelDataManager.LevelData.
        if ( m_dragon.Summoned )
        {
            if ( LevelDataManager.LevelData.ContainsKey( m_dragon.m_currentLevelID ) )
            {
                m_dragonStatus.text = "In " + LevelDataManager.LevelData[ m_dragon.m_currentLevelID ].NameOnMap;
            }
            else
            {
                m_dragonStatus.text = "???";
            }
        }
    }


    void Init()
    {
        // Scaling and the shadow search both work on the object two parents above the icon, so the
        // icon is expected to sit two levels under that root.
        m_dragonIconObj = DrawnObject.CreateIcon_ForNGUI(m_def.Prefab, m_drawnIcon_dragon);



        // Don't allow any of the monster's shadow's to draw, which would be otherwise anoying in the dragon book.
        ShadowCompanion[] shadowCompanions = m_dragonIconObj.transform.parent.parent.gameObject.GetComponentsInChildren<ShadowCompanion>(true);
        // Finding no shadows only logs an error; the loop then does nothing.
        if (shadowCompanions.Length == 0)
        {
            GuiManager.ErrorMessage("Found no shadows");
        }
        for (int i = 0; i < shadowCompanions.Length; i++)
        {
            shadowCompanions[i].TurnOffShadow();
        }

    }


    void Update()
    {
        // SetDragonScaleBasedOnLevel sets the flag before anything else, so scaling is tried once
        // even when Verify fails.
        if (m_everSetDragonScale == false &&
            m_dragonIconObj != null)
        {
            SetDragonScaleBasedOnLevel();
        }

        Update_DragonVisibility();
    }


    void Update_DragonVisibility()
    {
        // We need to disable these when off screen because their particle effects will still appear on screen even when the parent is not active.
        m_drawnIcon_dragon.gameObject.SetActive(OnScreen);
    }


    void SetDragonScaleBasedOnLevel()
    {
        // Set before Verify so that a dragon failing verification is not retried every frame.
        m_everSetDragonScale = true;

        if (!m_dragon.Verify()) return;

        // The new scale multiplies the current one, so running this twice would compound; x and y
        // are scaled and z is kept.
        Vector3 origScale = m_dragonIconObj.transform.parent.parent.localScale;
        int level = m_dragon.Definition.VisibleLevel;

        // Levels 7 to 10 reuse the scales of levels 1 to 4, so level 9 gets 1.45; any other level
        // keeps its current scale.
        if (level == 1 || level == 7) // and regardless, so each family looks consistent and not micro-managed to be one level differect or another for siblings!
        {
            m_dragonIconObj.transform.parent.parent.localScale = new Vector3(origScale.x * k_LEVEL_1_SCALE, origScale.y * k_LEVEL_1_SCALE, origScale.z);
        }
        else if (level == 2 || level == 8)
        {
            m_dragonIconObj.transform.parent.parent.localScale = new Vector3(origScale.x * k_LEVEL_2_SCALE, origScale.y * k_LEVEL_2_SCALE, origScale.z);
        }
        else if (level == 3 || level == 9)
        {
            m_dragonIconObj.transform.parent.parent.localScale = new Vector3(origScale.x * k_LEVEL_3_SCALE, origScale.y * k_LEVEL_3_SCALE, origScale.z);
        }
        else if (level == 4 || level == 10)
        {
            m_dragonIconObj.transform.parent.parent.localScale = new Vector3(origScale.x * k_LEVEL_4_SCALE, origScale.y * k_LEVEL_4_SCALE, origScale.z);
        }
    }


    /// <summary>
    /// The book is hidden here, and ClosedDragonInfoModal, passed as the close callback, shows it
    /// again.
    /// </summary>
    public void Event_Clicked()
    {
        if (!m_dragon.Verify()) return;

        // Hide the dragon book so that the user can return to it from within this modal.
        InLevel_UIEventHandler.Instance.Modal_DragonBook.gameObject.SetActive(false);
        
        string body = string.Empty;

        // The hex codes in brackets and [-] are NGUI color tags; {0} is replaced after the first
        // line is appended, when the body holds only that line.
        body += "[5959b5]" + ScriptLocalization.Script.ObjectLevelLabel_WithNumber + "[-] (" + m_def.ChainName + ")\n";
        body = body.Replace("{0}", m_dragon.Definition.VisibleLevel.ToString());

        body += ScriptLocalization.Script.DragonPower + ": [008040]" + m_def.AsMonsterDef.DragonPower + "[-]\n";

        // The camp actions line is added only while new-dragon sleeping is off.
        if (!MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE)
        {
            body += ScriptLocalization.Script.CampActionsLabel + ": [b02e36]" + m_def.AsMonsterDef.WorkCapacity + "[-]";
        }

        GuiManager.ShowModal_1Button(m_dragon.FirstName,
                                     body,
                                     ScriptLocalization.Script.Button_Okay,
                                     true,
                                     m_def.PrefabName,
                                     false,
                                     ClosedDragonInfoModal);
    }


    void ClosedDragonInfoModal()
    {
        InLevel_UIEventHandler.Instance.Modal_DragonBook.gameObject.SetActive(true);
    }


    public void Event_NameClicked()
    {
        // Unlike Event_Clicked, this also returns when no dragon has been set.
        if (m_dragon == null || !m_dragon.Verify()) return;

        InLevel_UIEventHandler.Instance.Modal_DragonBook.gameObject.SetActive(false);
        InLevel_UIEventHandler.Instance.ModalSetDragonName.ShowFor(m_dragon, this);
    }


    public void Event_MergeButtonClicked()
    {
        GGAnalyticsHelper.SendUIEvent("InGame", "Merge");

        // Returns with nothing shown when no objects of this definition are listed, after
        // analytics were already sent.
        if (!DrawnObject.DrawnObjectLists.ContainsKey(m_def)) return;

        int mergeNumber = GetMergeNumber0_3_5();
        int mergeTarget = 3;

        // GetMergeNumber0_3_5 only returns 0, 3 or 5, so this branch means nothing can merge, and
        // the book is closed instead of showing a dialog; 5 or more gives a target of 5, otherwise
        // 3.
        if (mergeNumber < 3)
        {
            InLevel_UIEventHandler.Instance.Modal_DragonBook.GetComponent<Menu_DragonBook>().CloseAndClear();
            return;
        }
        else if (mergeNumber >= 5)
        {
            mergeTarget = 5;
        }

        InLevel_UIEventHandler.Instance.Modal_DragonBook.gameObject.SetActive(false);

        string title = ScriptLocalization.Script.MergeN;
        title = title.Replace("{N}", mergeTarget.ToString());

        string body = ScriptLocalization.Script.Dialog_ConfirmMerge_Body;
        body = body.Replace("{N}", mergeTarget.ToString());
        body = body.Replace("{PLURAL}", m_def.NamePlural);

        string confirmButtonString = ScriptLocalization.Script.Button_Merge;
        // Confirm runs MergeConfirmed, while cancel reuses ClosedDragonInfoModal to bring the book
        // back.
        GuiManager.ShowModal_2Button(title,
                                     body,
                                     confirmButtonString,
                                     ScriptLocalization.Script.Button_Cancel,
                                     MergeConfirmed,
                                     ClosedDragonInfoModal,
                                     null,
                                     true, 
                                     true,
                                     m_def.PrefabName,
                                     false);
    }

    /// <summary>
    /// This rounds the number of dragons of this definition that can merge from the book down to a
    /// merge size: 2 give 0, 4 give 3 and 7 give 5. A total list shorter than three returns 0
    /// before any dragon is checked.
    /// </summary>
    private int GetMergeNumber0_3_5()
    {
        if (m_def == null) return 0;

        if (!DrawnObject.DrawnObjectLists.ContainsKey(m_def)) return 0;

        int count = DrawnObject.DrawnObjectLists[m_def].Count;
        if (count < 3) return 0;

        // Count only the dragons that can currently be merged from the dragon book.
        List<DrawnObject> dragonList = DrawnObject.DrawnObjectLists[m_def];

        int numDragonsNotWalking = 0;
        // The foreach casts every entry of this definition's list to Monster.
        foreach (Monster monster in dragonList)
        {
            if (monster.IsMergeableFromDragonBookUI())
            {
                numDragonsNotWalking++;
            }
        }

        if (numDragonsNotWalking < 3) return 0;

        if (numDragonsNotWalking >= 5) return 5;

        if (numDragonsNotWalking >= 3) return 3;

        return 0;
    }


    /// <summary>
    /// The book is reactivated so that Menu_DragonBook can close and clear it.
    /// </summary>
    private void MergeConfirmed()
    {
        InLevel_UIEventHandler.Instance.Modal_DragonBook.gameObject.SetActive(true);
        InLevel_UIEventHandler.Instance.Modal_DragonBook.GetComponent<Menu_DragonBook>().CloseAndClear();

        List<DrawnObject> dragonToMergeList = new List<DrawnObject>();
        // This entry's dragon leads when it can merge; otherwise the first mergeable dragon found
        // below becomes the lead.
        Monster leadDragon = m_dragon.IsMergeableFromDragonBookUI() ? m_dragon : null;
        if (leadDragon != null)
        {
            dragonToMergeList.Add(leadDragon);
        }

        // Counted again here rather than reusing the value from when the dialog opened.
        int mergeNumber = GetMergeNumber0_3_5();

        foreach (Monster monster in DrawnObject.DrawnObjectLists[m_def])
        {
            // The lead is skipped so it is not counted twice.
            if (monster == leadDragon) continue; // Don't need to list our dragon twice in our matchus.

            if (monster.IsMergeableFromDragonBookUI())
            {
                dragonToMergeList.Add(monster);

                if (leadDragon == null)
                {
                    leadDragon = monster;
                }
                else
                {
                    // Partners are appended to any list the lead already has; the lead itself is
                    // not added to its own partners.
                    if (leadDragon.MatchPartners == null)
                    {
                        leadDragon.MatchPartners = new List<DrawnObject>();
                    }
                    leadDragon.MatchPartners.Add(monster);
                }
            }

            // Stops once the list reaches the merge size; with 6 mergeable and a size of 5, it
            // takes the lead plus four others.
            if (dragonToMergeList.Count == mergeNumber)
            {
                break;
            }
        }

        // Any size other than 3 or 5 logs an error and returns before any dragon is ejected.
        if (dragonToMergeList.Count != 3 && dragonToMergeList.Count != 5)
        {
            GuiManager.ErrorMessage("List of dragons to match is not the right size to create a match of 3 or 5: " + dragonToMergeList.Count);
            return;
        }

        for (int i = 0; i < dragonToMergeList.Count; i++)
        {
            // Every selected dragon is ejected from its home before the lead triggers the match.
            dragonToMergeList[i].AsMonster.TryEjectFromHome();
        }

        leadDragon.TryActivateMatch();
    }
}
