using UnityEngine;

public class ScoreBackdrop : MonoBehaviour
{
    const float eventLevelAlpha = 0.6784314f;
    const float normalAlpha = 0.18039216f;
	
	void Start()
    {
    }
	
    void Update()
    {
        // Retries every frame until the current level exists, has data and has finished loading.
        if (Game.Instance.CurrentLevel == null ||
            Game.Instance.CurrentLevel.Data == null ||
            !Game.Instance.CurrentLevel.LoadComplete)
        {
            return;
        }

        UISprite uiSprite = GetComponent<UISprite>();
        if (uiSprite == null)
        {
            return;
        }

        // Applied once only, so a later change of area does not update the alpha.
        uiSprite.alpha = Game.InAnEventArea_Type2_ScorePuzzle ? eventLevelAlpha : normalAlpha;

        enabled = false; // We just need to do this once, it's safe to do it after a little bit ot time.
    }
}
