using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the leaderboard.
/// </summary>
[System.Serializable]
public class PlayerLeaderBoardRow
{
    public GameObject playerLeaderShowObj;
    public Text playerRank;
    public Text playerName;
    public Text playerScore;
    public Image playerProfile;
}

/// <summary>
/// The leaderboard panel of the Main scene. App42Manager's callbacks fill its rows.
/// </summary>
public class FacebookScript : MonoBehaviour
{
    private static FacebookScript instance;

    public PlayerLeaderBoardRow[] playerList;
    // Shown below the top list when the signed-in player is not in it.
    public PlayerLeaderBoardRow userOutOfRank;
    public int fbLeaderBoardCount;
    public RectTransform leaderBoardViewPointRect;
    public bool isUserOnLeaderBoard;

    public static FacebookScript Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        if (Instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        if (FacebookManager.Instance && FacebookManager.Instance.IsLoggedIn)
        {
            App42Manager.Instance.GetFacebookScore();
        }
    }

    public void GetUserOutOfRank()
    {
        // The rank is unknown outside the top list.
        userOutOfRank.playerLeaderShowObj.SetActive(true);
        userOutOfRank.playerRank.text = "-";
        userOutOfRank.playerName.text = FacebookManager.Instance.fbID;
        userOutOfRank.playerScore.text = FacebookManager.Instance.fbUserScore.ToString();
    }
}
