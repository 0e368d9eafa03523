/*
 * Plays rounds of the Game scene through the Play helpers. It checks stage loading, the count-down
 * and timer, food chances, condition checks, game over, the buttons shown after a round and saved
 * high scores. Line reads the text of one condition slot of GameController. Several tests set
 * GameController or Database fields directly to force a case, such as customer likes, time left or
 * score, and then let the round run on with waits. High scores are checked in PlayerPrefs under
 * the stage name followed by HighScore.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.UI;
using Xunit;

public class StageTests : Play
{
    /// <summary>
    /// Returns null only when the slot has an object and that object is inactive; a slot without an
    /// object still yields its text.
    /// </summary>
    static string Line(int slot)
    {
        TextConditionsUI line = GameController.Instance.gameStageTextConditionsUIList[slot];
        return line.textConditionsUIObj == null || line.textConditionsUIObj.activeSelf ? line.textConditionsUIText.text : null;
    }

    [Fact]
    public void AStageButtonLoadsTheStageWithItsConditionsCustomersAndFoods()
    {
        ToMain();
        // Button 1 holds stage 0 of mode 0. The loading panel appears at once, and the scene is
        // still Main after 0.9 s but Game after 1.1 s.
        Do("click ModeButton0", "click StageButton1");
        Assert.Equal(Vector3.zero, Obj("LoadingPanel").transform.localPosition);
        Assert.Equal("Loading", Get<Animator>("LoadingPanel").triggers.Single());
        Do("wait 0.9");
        Assert.Equal("Main", Engine.ActiveScene);
        Do("wait 0.2");
        Assert.Equal("Game", Engine.ActiveScene);

        GameController game = GameController.Instance;
        // Slot 0 holds the stage name and slots 1 and 2 this stage's two conditions; slot 3 is
        // hidden.
        Assert.Equal("Stage 1", Line(0));
        Assert.Equal("60", Get<TextMeshProUGUI>("TimeText").text);
        Assert.Equal("Background0", game.gameStageBackgroundImg.sprite.name);
        Assert.Equal("Reach a score of 3000", Line(1));
        Assert.Equal("Disliked food under: 3", Line(2));
        Assert.Null(Line(3));
        // Three distinct customers are seated, each liking a different food than it dislikes, with
        // the liked food's name taken from Database.
        Assert.Equal(3, game.CustomerSlot.Select(c => c.customerID).Distinct().Count());
        foreach (CustomerController customer in game.CustomerSlot)
        {
            Assert.NotEqual(customer.customerStartFavFoodID, customer.customerStartDisFavFoodID);
            Assert.Equal(Database.Instance.foodResourceList[customer.customerStartFavFoodID].foodName, customer.customerStartFavFoodName.text);
        }
        Assert.True(game.generateFoodList.Sum(f => f.generateFoodPercent) > 0);
        // Only the food in NewMeatSlot takes raycasts, so only it can be dragged.
        Assert.True(FoodAt("NewMeatSlot").canvasGroup.blocksRaycasts);
        Assert.False(FoodAt("NextMeatSlot").canvasGroup.blocksRaycasts);

        // A stage without conditions shows the high score in slot 7.
        ToStage(1, 0);
        Assert.Equal("Free 1", Line(0));
        Assert.Null(Line(1));
        Assert.Equal("High score: 0", Line(7));
    }

    [Fact]
    public void TheStartButtonMovesThePanelAwayAndTheCountDownStartsTheRound()
    {
        ToStage(0, 0);
        Do("click StartStageButton");
        // Start moves the condition panel off to (2000, 2000) and shows the count-down panel; the
        // round has not started yet.
        Assert.Equal(new Vector3(2000, 2000, 0), Obj("ConditionPanel").transform.localPosition);
        Assert.True(Obj("StartPanel").activeSelf);
        Assert.False(GameController.Instance.isGameStart);
        Do("wait 3");
        Assert.True(GameController.Instance.isGameStart);
        Assert.False(Obj("StartPanel").activeSelf);
        Do("wait 10.5");
        // About 10.5 s into the round, the 60 s timer reads 49.
        Assert.Equal("49", Get<TextMeshProUGUI>("TimeText").text);
    }

    [Fact]
    public void FoodChancesFollowTheSeatedCustomersLikesAndDislikes()
    {
        ToStage(0, 0);
        GameController game = GameController.Instance;
        game.isGameStart = true;
        List<CustomerResource> customers = Database.Instance.customerResourceList;
        // Likes and dislikes over four foods: two unrelated foods share the capped 20.
        game.currentCustomerIDAry = new List<int> { 0, 1, 2, 3, 4 };
        (customers[0].customerStartFavFoodID, customers[0].customerStartDisFavFoodID) = (0, 1);
        (customers[1].customerStartFavFoodID, customers[1].customerStartDisFavFoodID) = (0, 2);
        (customers[2].customerStartFavFoodID, customers[2].customerStartDisFavFoodID) = (3, 1);
        game.ClearFoodList();
        game.GenerateFoodChance();
        // Each like adds 50/3 and each dislike 30/3. Food 0 is liked twice (33.3), food 1 disliked
        // twice (20), food 2 disliked once (10) and food 3 liked once (16.7); the remaining 20
        // splits over unrelated foods 4 and 5.
        float[] expected = { 2 * 50f / 3, 2 * 30f / 3, 30f / 3, 50f / 3, 10, 10 };
        for (int i = 0; i < 6; i++)
        {
            Assert.Equal(expected[i], game.generateFoodList[i].generateFoodPercent, 3);
        }

        // All six foods related: 53 and 32 thirds.
        (customers[2].customerStartFavFoodID, customers[2].customerStartDisFavFoodID) = (4, 5);
        (customers[1].customerStartFavFoodID, customers[1].customerStartDisFavFoodID) = (2, 3);
        // Now each of foods 0 to 5 is liked or disliked once, with food 0 liked and food 5
        // disliked.
        game.ClearFoodList();
        game.GenerateFoodChance();
        Assert.Equal(53f / 3, game.generateFoodList[0].generateFoodPercent, 3);
        Assert.Equal(32f / 3, game.generateFoodList[5].generateFoodPercent, 3);
    }

    [Fact]
    public void ConditionSymbolsLoseOnTheirSideOnly()
    {
        ToStage(0, 0);
        GameController game = GameController.Instance;
        // The first argument is 5. A case loses when the value lies on the symbol's side of it, as
        // > with 6 or <= with 5; a passing case adds exactly one animator to the list.
        var cases = new (string symbol, int value, bool lose)[]
        {
            (">", 6, true), (">", 5, false), ("=", 5, true), ("=", 4, false), ("<", 4, true), ("<", 5, false),
            ("<=", 5, true), ("<=", 6, false), (">=", 5, true), (">=", 4, false)
        };
        foreach (var c in cases)
        {
            game.isLose = false;
            List<Animator> passed = new List<Animator>();
            game.CheckGameCondition(5, c.value, 1, c.symbol, passed);
            Assert.Equal(c.lose, game.isLose);
            Assert.Equal(c.lose ? 0 : 1, passed.Count);
        }
        game.isLose = false;
        List<Animator> none = new List<Animator>();
        // A first argument of -99 neither loses nor adds an animator, even though 1000 is not
        // below 1.
        game.CheckGameCondition(-99, 1000, 1, "<", none);
        Assert.False(game.isLose);
        Assert.Empty(none);
    }

    [Fact]
    public void GameOverWinsWhenEveryConditionPassesElseFails()
    {
        PlayStage(0, 0);
        ServeFavourite(0);
        Do("wait 60");
        // One served favourite over the full round scores 10000 and passes both conditions. The
        // stage's high score is stored in Database and PlayerPrefs, and the next stage unlocks.
        Assert.Equal("WiN", Line(0));
        Assert.Equal(10000, Database.Instance.gameModeResourcesList[0].gameStageResourcesList[0].gameStageHighScore);
        Assert.Equal(10000, PlayerPrefs.GetInt("Stage 1HighScore"));
        Assert.True(Database.Instance.gameModeResourcesList[0].gameStageResourcesList[1].gameStageIsUnlock);
        Assert.True(Obj("NextStageButton").activeInHierarchy);
        Assert.Equal(Vector3.zero, Obj("ConditionPanel").transform.localPosition);
        Do("wait 1.1");
        Assert.Equal("ShowCorrect", Get<Animator>("Line1").triggers.Last());
        Assert.Equal("ShowCorrect", Get<Animator>("Line2").triggers.Last());
        Assert.Equal("10000", Get<TextMeshProUGUI>("GameOverScore").text);
        Assert.Equal("0", Get<TextMeshProUGUI>("GameOverBestScore").text);

        // No serve: the score condition fails; nothing is saved or unlocked.
        PlayStage(0, 1);
        // After 61 s the 60 s round has ended with nothing served.
        Do("wait 61");
        Assert.Equal("Fail", Line(0));
        Assert.False(Obj("NextStageButton").activeSelf);
        Assert.False(PlayerPrefs.HasKey("Stage 2HighScore"));
        Assert.False(Database.Instance.gameModeResourcesList[0].gameStageResourcesList[2].gameStageIsUnlock);

        // Without conditions: the final score in slot 8, and the score is submitted.
        PlayStage(1, 0);
        ServeFavourite(1);
        Do("wait 61");
        // A stage without conditions writes the final score to slot 8 and animates it with
        // ShowText rather than ShowCorrect.
        Assert.Equal("Final score: 10000", Line(8));
        Assert.Equal(10000, PlayerPrefs.GetInt("Free 1HighScore"));
        Assert.Equal("ShowText", Get<Animator>("Line8").triggers.Last());

        // About one game over in five shows an ad.
        int before = Monetization.ShownPlacements.Count;
        // Forty forced game overs: setting the time left to 0 ends each round just after the
        // count-down. The range 3 to 15 allows for a chance of about one in five drawn at random.
        for (int i = 0; i < 40; i++)
        {
            Do("click ReplayButton", "click StartStageButton", "wait 3");
            GameController.Instance.gameStageTimeLeft = 0;
            Do("wait 0.6");
        }
        int ads = Monetization.ShownPlacements.Count - before;
        Assert.InRange(ads, 3, 15);
    }

    [Fact]
    public void AfterARoundNextReloadMainAndReplayGoWhereTheySay()
    {
        PlayStage(0, 0);
        ServeFavourite(0);
        Do("wait 60", "click NextStageButton", "wait 1.1");
        Assert.Equal("Stage 2", GameController.Instance.gameStageName);

        // The game-over score is this round's, not the last round's.
        Do("click StartStageButton", "wait 65");
        // Nothing was served this round, so the score shows 0 although the previous round scored
        // 10000.
        Assert.Equal("0", Get<TextMeshProUGUI>("GameOverScore").text);
        Do("click ReloadButton", "wait 1.1");
        Assert.Equal("Game", Engine.ActiveScene);
        Assert.Equal("Stage 2", GameController.Instance.gameStageName);
        Assert.Equal(0, GameController.Instance.gameStageScore);

        // A failed round, then a replay in place that passes: a fresh round.
        GameController game = GameController.Instance;
        Do("click StartStageButton", "wait 64");
        Assert.Equal("Fail", Line(0));
        // Food left in a pot is cleared by Replay. Replay keeps the same GameController, refills
        // both food slots and rebuilds the customer list with one entry per Database customer and
        // none repeated.
        Do("drag NewMeatSlot Pot0", "click ReplayButton");
        Assert.Same(game, GameController.Instance);
        Assert.Null(FoodAt("Pot0"));
        Assert.Equal(1, Obj("NewMeatSlot").transform.childCount);
        Assert.Equal(1, Obj("NextMeatSlot").transform.childCount);
        Assert.Equal(Database.Instance.customerResourceList.Count, game.currentCustomerIDAry.Distinct().Count());
        Assert.Equal(Database.Instance.customerResourceList.Count, game.currentCustomerIDAry.Count);
        // Stage 2's one food condition keeps its one slot.
        Assert.Single(game.foodConditionUIIDList);
        Assert.True(Obj("StartStageButton").activeInHierarchy);
        Do("click StartStageButton", "wait 3.1");
        // Setting the score, the raw-or-burnt count and food 2's serve count makes this replay
        // pass Stage 2's conditions without real play.
        game.gameStageScore = 6000;
        game.gameStageRawBurntFoodCount = 0;
        game.generateFoodList[2].foodserveCount = 2;
        Do("wait 61");
        Assert.Equal("WiN", Line(0));

        // The last stage's next goes to Main; Main reopens the picker of the mode.
        PlayStage(1, 2);
        Do("wait 91");
        // After the last stage of mode 1 runs out, the continue object is set active before
        // NextStageButton is clicked, and that click loads Main.
        GameController.Instance.GameOverContinueButton.SetActive(true);
        Do("wait 0.1", "click NextStageButton", "wait 1.1");
        Assert.Equal("Main", Engine.ActiveScene);
        PlayStage(1, 1);
        Do("wait 61", "click MainButton", "wait 1.1", "wait 0.1");
        Assert.Equal("Main", Engine.ActiveScene);
        // MainButton returns to Main with mode 1's picker open at the origin, and button 0 reads
        // Free 3.
        Assert.Equal(1, ModeSelectControl.Instance.modeID);
        Assert.Equal(Vector3.zero, Obj("StageSelect").transform.localPosition);
        Assert.Equal("Free 3", Obj("StageButton0").transform.GetChild(0).GetComponent<Text>().text);
    }

    [Fact]
    public void OnlyAStrictlyHigherScoreIsSavedAsTheStageHighScore()
    {
        ToMain();
        // The arguments are score, mode and stage: mode 1 stage 2 is Free 3, so the key is "Free
        // 3HighScore".
        ScoreManager.Instance.SubmitNewPlayerScore(500, 1, 2);
        Assert.Equal(500, PlayerPrefs.GetInt("Free 3HighScore"));
        PlayerPrefs.SetInt("Free 3HighScore", 1);
        // Lowering the pref to 1 does not lower the bar: this 500 is not above the 500 already
        // recorded, so the pref keeps 1.
        ScoreManager.Instance.SubmitNewPlayerScore(500, 1, 2);
        Assert.Equal(1, PlayerPrefs.GetInt("Free 3HighScore"));
        ScoreManager.Instance.SubmitNewPlayerScore(501, 1, 2);
        Assert.Equal(501, PlayerPrefs.GetInt("Free 3HighScore"));
    }
}
