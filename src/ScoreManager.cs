using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    // Singleton instance.
    private static ScoreManager instance = null;

    /// <summary>
    /// Holds the displayed score, which UIManager clamps to 0 or above.
    /// </summary>
    public static int _score;
    /// <summary>
    /// Kept in memory only, and raised from the Facebook score when progress loads.
    /// </summary>
    public static int bestScore = 0;

    public static ScoreManager Instance
    {
        get { return instance; }
    }

    // Use this for initialization
    private void Awake()
    {
        if (Instance == null)
        {
            instance = this;
            // Don't destroy all stuff when change scene.
            DontDestroyOnLoad(this);
        }
        else
        {
            // If a Game Manaer exists and this isn't it, destroy it.
            Destroy(gameObject);
        }
    }
    // Use this for initialization
    private void Start()
    {
    }

    // Check score value and if submited one is higher, save as game stage high score;
    public void SubmitNewPlayerScore(int newScore, int modeID, int stageID)
    {
        // modeID and stageID are list positions. Only a strictly higher score is saved, so a tie
        // writes nothing.
        if (newScore > Database.Instance.gameModeResourcesList[modeID].
            gameStageResourcesList[stageID].gameStageHighScore)
        {
            Database.Instance.gameModeResourcesList[modeID].gameStageResourcesList[stageID].
                gameStageHighScore = newScore;

            Database.Instance.SaveStageHighScore(newScore, modeID, stageID);
        }

        if (FacebookManager.Instance)
        {
            if (FacebookManager.Instance.IsLoggedIn)
            {
                // A tie with the Facebook score is also sent to App42.
                if (newScore >= FacebookManager.Instance.fbUserScore)
                {
                    App42Manager.Instance.SaveScore(newScore);
                }
            }
        }
    }

    // Return Highest player score can achieve.
    public int GetHighestPlayerScore()
    {
        return bestScore;
    }
}
