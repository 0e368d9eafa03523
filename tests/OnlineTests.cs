/*
 * Checks the online score flow against the App42 scoreboard and the Facebook sign-in provided by
 * the test setup. Answer captures what an App42 call hands to its callback. OnlineScores uses it
 * to list a user's saved values for the game name, which is read from App42Manager by reflection.
 * The first test follows a round's score into the cloud and back into the best score. The second
 * seeds linked and unlinked scores and checks the leaderboard rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.game;
using Facebook;
using UnityEngine;
using Xunit;

public class OnlineTests : Play
{
    /// <summary>
    /// Keeps whichever callback fires. The tests read only response, and a null response means
    /// nothing was found.
    /// </summary>
    class Answer : App42CallBack
    {
        public object response;
        public Exception exception;

        public void OnSuccess(object response)
        {
            this.response = response;
        }

        public void OnException(Exception e)
        {
            exception = e;
        }
    }

    static string GameName()
    {
        // gameName is a private instance field, so it is read by reflection from the App42Manager
        // singleton; queries must use the same name the game saves under.
        return (string)typeof(App42Manager).GetField("gameName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(App42Manager.Instance);
    }

    static List<double> OnlineScores(string user)
    {
        Answer answer = new Answer();
        new ServiceAPI("key", "secret").BuildScoreBoardService().GetScoresByUser(GameName(), user, answer);
        // A null response yields an empty list; otherwise each score's value is taken in the order
        // returned.
        return answer.response == null ? new List<double>() : ((Game)answer.response).GetScoreList().Select(s => s.GetValue()).ToList();
    }

    [Fact]
    public void TheOnlineScoreIsFetchedOrTheAccountLinkedAndAResultAtOrAboveItIsSaved()
    {
        // The player signs in before the round, so the account is linked and the 10000 from one
        // served favourite is saved online and cached as fbUserScore.
        SignIn("me");
        PlayStage(0, 0);
        Assert.True(App42Manager.Instance.haveAccount);
        Assert.Empty(OnlineScores("me"));
        ServeFavourite(0);
        Do("wait 60");
        Assert.Equal(new[] { 10000d }, OnlineScores("me"));
        Assert.Equal(10000, FacebookManager.Instance.fbUserScore);

        // The next run fetches it, and loading progress raises the best score to it.
        ScoreManager.bestScore = 0;
        ToMain();
        Assert.Equal(10000, FacebookManager.Instance.fbUserScore);
        Assert.Equal(10000, ScoreManager.bestScore);
        // 9999 is below the online 10000 and is not saved; 10000 equals it and is saved, so two
        // 10000 entries remain.
        ScoreManager.Instance.SubmitNewPlayerScore(9999, 1, 0);
        ScoreManager.Instance.SubmitNewPlayerScore(10000, 1, 1);
        Assert.Equal(new[] { 10000d, 10000d }, OnlineScores("me"));
    }

    [Fact]
    public void TheLeaderboardShowsTheBestFiveLinkedPlayersAndTheSignedInPlayerBelow()
    {
        SignIn("me");
        Scenes.Start(7);
        Answer answer = new Answer();
        ServiceAPI api = new ServiceAPI("key", "secret");
        // Players p1 to p6 are linked with scores 1000 to 6000. p3's lower 500 and the unlinked
        // stranger's 99999 do not change the top five.
        for (int i = 1; i <= 6; i++)
        {
            FacebookAccount account = FacebookSignIn.Add("p" + i, "token-p" + i, "Player " + i);
            api.BuildSocialService().LinkUserFacebookAccount(account.Id, account.AccessToken, account.Id, "secret", answer);
            api.BuildScoreBoardService().SaveUserScore(GameName(), account.Id, 1000 * i, answer);
        }
        api.BuildScoreBoardService().SaveUserScore(GameName(), "p3", 500, answer);
        api.BuildScoreBoardService().SaveUserScore(GameName(), "stranger", 99999, answer);
        Do("wait 2.6");

        FacebookScript board = FacebookScript.Instance;
        Assert.Equal(5, board.fbLeaderBoardCount);
        Assert.Equal(new Vector2(1550, 200), board.leaderBoardViewPointRect.sizeDelta);
        // Rows run best first: row 0 is Player 6 with 6000 and row 4 is Player 2 with 2000, each
        // with a profile sprite named by its account ID.
        for (int i = 0; i < 5; i++)
        {
            PlayerLeaderBoardRow row = board.playerList[i];
            Assert.True(row.playerLeaderShowObj.activeSelf);
            Assert.Equal((i + 1).ToString(), row.playerRank.text);
            Assert.Equal("Player " + (6 - i), row.playerName.text);
            Assert.Equal((1000 * (6 - i)).ToString(), row.playerScore.text);
            Assert.Equal("p" + (6 - i), row.playerProfile.sprite.name);
        }
        // The signed-in player has no score among the five, so they appear on the separate
        // out-of-rank row.
        Assert.True(board.userOutOfRank.playerLeaderShowObj.activeSelf);
        Assert.Equal("me", board.userOutOfRank.playerName.text);

        // Signed in: the title plays its Facebook start, and the leaderboard opens.
        Do("click StartButton", "click LeaderBoardButton");
        Assert.Equal("StartWithFacebook", Get<Animator>("MenuPanel").triggers.Single());
        Assert.Equal(Vector3.zero, Obj("LeaderBoardPanel").transform.localPosition);
    }
}
