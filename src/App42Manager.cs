/*
 * Connects the game to the App42 cloud service to link a Facebook account, save and fetch the
 * player's score, and build a leaderboard of Facebook friends. A single App42Manager that survives
 * scene loads creates the ServiceAPI in Awake. Each public request method builds the service it
 * needs from that API and hands the reply to one of the callback classes below. Those callbacks
 * write their results into the FacebookManager and FacebookScript singletons. The leaderboard
 * callback sizes the view, fills one player row per returned score and starts one profile picture
 * download per row through App42Manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.userprofile;
using com.shephertz.app42.paas.sdk.csharp.user;
using com.shephertz.app42.paas.sdk.csharp.storage;
using com.shephertz.app42.paas.sdk.csharp.game;
using com.shephertz.app42.paas.sdk.csharp.social;
using com.shephertz.app42.paas.sdk.csharp.upload;
using com.shephertz.app42.paas.sdk.csharp.log;
using UnityEngine;
using UnityEngine.UI;

public class App42Manager : MonoBehaviour
{
    static App42Manager instance;

    public static App42Manager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Init APIs
    /// </summary>
    public void Awake()
    {
        // The first instance is kept and survives scene loads; any later copy destroys its own
        // GameObject.
        if (Instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }

        serviceAPI = new ServiceAPI("YOUR_APP42_API_KEY", "YOUR_APP42_SECRET_KEY");
        UserService userService = serviceAPI.BuildUserService();
    }

    private ScoreBoardService scoreBoardService;
    /// <summary>
    /// Key under which every score is saved and read, so all three score requests share one
    /// scoreboard.
    /// </summary>
    private string gameName = "YakinikuPocket";
    /// <summary>
    /// Starting value only; SaveScore replaces it before anything is sent.
    /// </summary>
    private double gameScore = 51400;
    private string userName;
    public bool haveAccount;
    private ServiceAPI serviceAPI;
    private string appSecret = "YOUR_FACEBOOK_APP_SECRET";

    /// <summary>
    /// Init facebook link to the newly created Account.
    /// Needs facebook ID, Access Token and App Secret
    /// </summary>
    public void LinkAccount()
    {
        SocialService service = serviceAPI.BuildSocialService();
        // Reads the Facebook ID and access token from FacebookManager, so the Facebook login must
        // already have set them; on success the callback sets haveAccount.
        service.LinkUserFacebookAccount(FacebookManager.Instance.fbID, FacebookManager.Instance.accessToken, FacebookManager.Instance.fbID, appSecret, new LinkAccountCallBack());
    }

    /// <summary>
    /// Saves user score
    /// </summary>
    public void SaveScore(double newScore)
    {
        gameScore = newScore;
        scoreBoardService = serviceAPI.BuildScoreBoardService();
        // The player is identified by Facebook ID, so scores are stored per Facebook account, not
        // per App42 user name.
        scoreBoardService.SaveUserScore(gameName, FacebookManager.Instance.fbID, gameScore, new SaveScoreCallBack());
    }

    /// <summary>
    /// Get the score of the user
    /// </summary>
    public void GetScore()
    {
        scoreBoardService = serviceAPI.BuildScoreBoardService();
        // On success the callback writes the score to fbUserScore; on failure it calls
        // LinkAccount.
        scoreBoardService.GetScoresByUser(gameName, FacebookManager.Instance.fbID, new GetScoreCallBack());
    }


    /// <summary>
    /// Get scores from players on leaderboard on Game Objective
    /// </summary>
    public void GetFacebookScore()
    {
        scoreBoardService = serviceAPI.BuildScoreBoardService();
        // Asks for at most 5 rankers, so the callback fills at most 5 rows of
        // FacebookScript.playerList.
        scoreBoardService.GetTopNRankersFromFacebook(gameName, FacebookManager.Instance.accessToken, 5, new GetTopNRankersFromFacebookCallBack());
    }

    /// <summary>
    /// Wait until the profile picture is set
    /// </summary>
    private IEnumerator WaitForProfilePic(Sprite profilePic)
    {
        while (profilePic == null)
        {
            yield return null;
        }
    }

    public void StartWaitForProfilePic(Sprite profilePic)
    {
        StartCoroutine(Instance.WaitForProfilePic(profilePic));
    }

    /// <summary>
    /// Download a facebook profile picture
    /// </summary>
    private IEnumerator LoadingFBPicture(string sURL, int playerListNum)
    {
        WWW wwwdata = new WWW(sURL);
        // Suspends until the download finishes before the texture is read.
        yield return wwwdata;

        // Takes a 50 by 50 pixel region from the texture's bottom-left corner, with the pivot at
        // the bottom-left, and places it in row playerListNum.
        FacebookScript.Instance.playerList[playerListNum].playerProfile.sprite = Sprite.Create(wwwdata.texture, new Rect(0, 0, 50, 50), Vector2.zero);
        yield return 0;
    }

    /// <summary>
    /// Start downloading
    /// </summary>
    public void DoDownloadFBPicture(string sURL, int playerListNum)
    {
        // The coroutine runs on this persistent component, so the download continues across scene
        // loads.
        StartCoroutine(LoadingFBPicture(sURL, playerListNum));
    }
}

/// <summary>
/// Callback for retrieving user score
/// </summary>
public class GetScoreCallBack : App42CallBack
{
    public void OnSuccess(object response)
    {
        // Each pass overwrites fbUserScore, so the last score in the list wins. An empty list
        // leaves it unchanged.
        for (int i = 0; i < ((Game)response).GetScoreList().Count; i++)
        {
            FacebookManager.Instance.fbUserScore = ((Game)response).GetScoreList()[i].GetValue();
        }
    }
    public void OnException(Exception e)
    {
       // Any failure of the score request is answered by linking the Facebook account.
       App42Manager.Instance.LinkAccount();
    }
}

/// <summary>
/// Callback for retrieving leaderboard scores
/// </summary>
public class GetTopNRankersFromFacebookCallBack : App42CallBack
{
    public void OnSuccess(object response)
    {
        // Width of the scrolling view grows by 300 per entry from 2 entries up. For example, 3
        // entries give 950 and 5 give 1550.
        FacebookScript.Instance.fbLeaderBoardCount = ((Game)response).GetScoreList().Count;

        if (FacebookScript.Instance.fbLeaderBoardCount <= 2)
        {
            FacebookScript.Instance.leaderBoardViewPointRect.sizeDelta = new Vector2(650, 200);
        }
        else if (FacebookScript.Instance.fbLeaderBoardCount <= 3)
        {
            FacebookScript.Instance.leaderBoardViewPointRect.sizeDelta = new Vector2(950, 200);
        }
        else if (FacebookScript.Instance.fbLeaderBoardCount <= 4)
        {
            FacebookScript.Instance.leaderBoardViewPointRect.sizeDelta = new Vector2(1250, 200);
        }
        else
        {
            FacebookScript.Instance.leaderBoardViewPointRect.sizeDelta = new Vector2(1550, 200);
        }

        // Row i of playerList is used for entry i, so the list needs at least as many rows as
        // entries.
        for (int i = 0; i < ((Game)response).GetScoreList().Count; i++)
        {
            FacebookScript.Instance.playerList[i].playerLeaderShowObj.SetActive(true);

            string id = ((Game)response).GetScoreList()[i].GetFacebookProfile().GetId();
            string name = ((Game)response).GetScoreList()[i].GetFacebookProfile().GetName();
            double score = ((Game)response).GetScoreList()[i].GetValue();

            // If the player's ID turns up at any index, the flag is set. GetUserOutOfRank runs
            // only at the last entry and only if the flag is still false. An empty list calls
            // neither.
            if (id == FacebookManager.Instance.fbID)
            {
                FacebookScript.Instance.isUserOnLeaderBoard = true;
            }
            else if (i == ((Game)response).GetScoreList().Count - 1 && !FacebookScript.Instance.isUserOnLeaderBoard)
            {
                FacebookScript.Instance.GetUserOutOfRank();
            }

            // Rank is 1-based and follows the order the service returns the scores in.
            FacebookScript.Instance.playerList[i].playerRank.text = (i + 1).ToString();
            FacebookScript.Instance.playerList[i].playerName.text = name;
            FacebookScript.Instance.playerList[i].playerScore.text = score.ToString();

            // Starts the profile picture download for this row and does not wait for it.
            App42Manager.Instance.DoDownloadFBPicture(((Game)response).GetScoreList()[i].GetFacebookProfile().GetPicture(), i);
        }
    }

    public void OnException(Exception e)
    {
        Debug.Log("Exception : " + e);
    }
}

/// <summary>
/// Callback for linking the Facebook account
/// </summary>
public class LinkAccountCallBack : App42CallBack
{
    public void OnSuccess(object response)
    {
        // Recorded so other code can tell the Facebook link has succeeded.
        App42Manager.Instance.haveAccount = true;
        Debug.Log("Facebook account linked");
    }

    public void OnException(Exception e)
    {
        Debug.Log("Exception : " + e);
    }
}

/// <summary>
/// Callback for saving user score
/// </summary>
public class SaveScoreCallBack : App42CallBack
{
    public void OnSuccess(object response)
    {
        // The saved score becomes the online score that later results are compared against.
        FacebookManager.Instance.fbUserScore = ((Game)response).GetScoreList()[0].GetValue();
    }

    public void OnException(Exception e)
    {
        Debug.Log("Exception : " + e);
    }
}
