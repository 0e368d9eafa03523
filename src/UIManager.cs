/*
 * Drives the in-game HUD from a persistent singleton. After UpdateGameInfo copies the label and
 * effect references from the current GameController, each frame shows the remaining stage time.
 * UpdateScore adds points to the stage score, flashes a coloured popup for the change and
 * refreshes the score label after a short delay. The value passed on to ScoreManager is clamped at
 * zero, and UpdateGameOverInfo shows it beside the static best score when a round ends.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Eight direction vectors. The diagonals have both components of size 1, so their length is about
/// 1.41 rather than 1.
/// </summary>
internal class CardinalDirection
{
    public static readonly Vector2 Up = new Vector2(0, 1);
    public static readonly Vector2 Down = new Vector2(0, -1);
    public static readonly Vector2 Right = new Vector2(1, 0);
    public static readonly Vector2 Left = new Vector2(-1, 0);
    public static readonly Vector2 UpRight = new Vector2(1, 1);
    public static readonly Vector2 UpLeft = new Vector2(-1, 1);
    public static readonly Vector2 DownRight = new Vector2(1, -1);
    public static readonly Vector2 DownLeft = new Vector2(-1, -1);
}

public class UIManager : MonoBehaviour
{
    // Singleton instance.
    private static UIManager instance = null;

    [Header("Time Text")]
    private TextMeshProUGUI timeText;

    [Header("Score Text")]
    private Text scoreText;

    [Header("Game Over Score Text")]
    private TextMeshProUGUI gameOverScoreText;

    [Header("Game Over Best Score Text")]
    private TextMeshProUGUI gameOverBestScoreText;

    [Header("Score Effect Text")]
    private Text scoreEffectText;
    private Animator scoreEffectAnim;

    [Header("Current Scene")]
    public Scene currentScene;

    [Header("Score Color")]
    public Color scorePlus50Color;
    public Color scorePlus25Color;
    public Color scoreZeroColor;
    public Color scoreMinus50Color;
    public Color scoreMinus25Color;

    public static UIManager Instance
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

    private void Update()
    {
        if (GameController.Instance != null)
        {
            // The cast truncates toward zero before the sign is dropped, so 12.9 shows 12 and -3.7
            // shows 3.
            int time = Mathf.Abs((int)GameController.Instance.gameStageTimeLeft);
            timeText.text = time.ToString();
        }
    }

    // Use this for initialization
    public void Start()
    {
    }

    /// <summary>
    /// These fields are set only here, so this must run after a GameController exists and before
    /// the time, score or popup labels are used. Run it again for each new GameController so the
    /// references point at its objects.
    /// </summary>
    public void UpdateGameInfo()
    {
        timeText = GameController.Instance.timeText;
        scoreText = GameController.Instance.scoreText;
        gameOverScoreText = GameController.Instance.gameOverScoreText;
        gameOverBestScoreText = GameController.Instance.gameOverBestScoreText;
        scoreEffectText = GameController.Instance.scoreEffect.GetComponent<Text>();
        scoreEffectAnim = GameController.Instance.scoreEffect.GetComponent<Animator>();
    }

    // Update game over score and best score after the game have ended.
    public void UpdateGameOverInfo()
    {
        // Shows the clamped score that UpdateScore last stored, not the raw stage score.
        gameOverScoreText.text = ScoreManager._score.ToString();
        gameOverBestScoreText.text = ScoreManager.bestScore.ToString();
    }

    public void ResetScoreText()
    {
        scoreText.text = "Score : 0";
    }

    public void SetUIText(Text targetTextUI, string targetTextDetail)
    {
        targetTextUI.text = targetTextDetail;
    }

    public void SetUIText(GameObject targetTextUI, string targetTextDetail)
    {
        targetTextUI.GetComponent<Text>().text = targetTextDetail;
    }

    public void UpdateScore(int scoreToAdd)
    {
        GameController.Instance.gameStageScore += scoreToAdd;

        // The popup colour falls into bands: -6000 or less, other negatives, zero, 1 to 3000, and
        // above 3000. For example, -2500 gets scoreMinus25Color and the text " - 2500".
        if (scoreToAdd <= -6000)
        {
            scoreEffectText.color = scoreMinus50Color;
            scoreEffectText.text = " - " + Mathf.Abs(scoreToAdd).ToString();
        }
        else if (scoreToAdd < 0)
        {
            scoreEffectText.color = scoreMinus25Color;
            scoreEffectText.text = " - " + Mathf.Abs(scoreToAdd).ToString();
        }
        else if (scoreToAdd == 0)
        {
            scoreEffectText.color = scoreZeroColor;
            scoreEffectText.text = " + " + scoreToAdd.ToString();
        }
        else if (scoreToAdd <= 3000)
        {
            scoreEffectText.color = scorePlus25Color;
            scoreEffectText.text = " + " + scoreToAdd.ToString();
        }
        else
        {
            scoreEffectText.color = scorePlus50Color;
            scoreEffectText.text = " +" + scoreToAdd.ToString();
        }

        scoreEffectAnim.SetTrigger("RunScoreEffect");

        // The shared score is clamped at 0 while the stage score may stay negative. For example, a
        // stage score of 1000 plus -1500 leaves gameStageScore at -500 and _score at 0.
        ScoreManager._score = GameController.Instance.gameStageScore;
        if (ScoreManager._score < 0)
        {
            ScoreManager._score = 0;
        }
        StartCoroutine(WaitForAddScore());
    }

    /// <summary>
    /// Reads _score when the wait ends, not when it starts, so after several quick calls each label
    /// update shows the latest total.
    /// </summary>
    private IEnumerator WaitForAddScore()
    {
        yield return new WaitForSeconds(0.75f);
        scoreText.text = "Score : " + ScoreManager._score.ToString();
    }
}
