/*
 * While in a score-puzzle event area, each frame works out the threshold level reached from the
 * level's points. It shows that level and the score needed for the next threshold.
 */
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;
using UnityEngine;
using I2.Loc;

public class Component_Competition_ScoreThreshold : MonoBehaviour
{
    // inspector
    public UILabel labelNextAt;
    public UILabel labelSpinnerRewards;
    public UILabel labelScoreAmount;
    private void Update()
    {
        if (Game.InAnEventArea_Type2_ScorePuzzle)
        {
            int currentListPos = GGCompetitionDefinitionUtils.GetLevelFromScore(Singleton<GGEventManager>.Instance.GetCompetitionDefinition().GetEventData().level_thresholds, Game.Instance.CurrentLevel.Points);
            // The shown level is one-based, so list position 0 displays 1.
            labelSpinnerRewards.text = ScriptLocalization.Script.Competition_Dec_2017_Level_Score_Threshold1.Replace("{0}", (currentListPos + 1).ToString());
            
            // Position 4 counts as the top level, so the next-threshold labels are hidden and
            // nothing here shows them again.
            if (currentListPos == 4)
            {
                labelScoreAmount.gameObject.SetActive(false);
                labelNextAt.gameObject.SetActive(false);
            }
            else
            {
                // The threshold at the same index as the current level is the next target;
                // example: position 0 shows level_thresholds[0].
                labelScoreAmount.text = Singleton<GGEventManager>.Instance.GetCompetitionDefinition().GetEventData().level_thresholds[currentListPos].ToString();
            }
        }        
    }
}
