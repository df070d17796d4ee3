/*
 * Introduces a challenge level. Init shows the target item's icon, the required amount and the
 * time limit from the level data, and StartLevel hides the intro and starts the countdown.
 */
using UnityEngine;

public class Component_NGUI_ModalChallengeIntro : MonoBehaviour
{
    public UILabel Title;
    public UILabel Make;
    public UILabel TimeLimit;
    public Component_NGUI_DrawnObjectIcon ItemTarget;
    public UILabel ItemTargetCount;
    public GameObject ModalCountdown;
    
    public void Init( LevelData levelData )
    {
        Title.text = I2.Loc.ScriptLocalization.Script.Challenge_Start_Goal;
        Make.text = I2.Loc.ScriptLocalization.Script.Challenge_Start_Make;

        DrawnObject.CreateIcon_ForNGUI( PrefabDB.GetPrefab(levelData.LevelCompletion_PrefabName), ItemTarget, false, true,
            RenderQueueModifierID.FRONT );
        ItemTargetCount.text = string.Format( "x{0}", levelData.LevelCompletion_PrefabAmount );
        TimeLimit.text = Component_NGUI_LevelTimer.FormatTimeSpan( levelData.GetChallengeV2Data().TimeLimit );
    }

    public void StartLevel()
    {
        gameObject.SetActive( false );
        // The countdown is activated here only when no level start tip is pending;
        // ShowLevelStartTipAndStartMusic returns whether it is waiting for that tip.
        bool waitingForTipToFinish = Game.Instance.CurrentLevel.ShowLevelStartTipAndStartMusic();
        if( false == waitingForTipToFinish )
        {
            ModalCountdown.SetActive( true );
        }
    }
}
