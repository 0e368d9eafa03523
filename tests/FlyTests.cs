/*
 * Follows the pooled flies through whole rounds of a stage. The tests check when they arrive, how
 * many may be on screen at once, that they land on food in a pot, that a click on the pot restarts
 * the spoiling count, that the food spoils, and that the flies leave after their lifetime or when
 * the round stops. The second test checks that a fly still leaving when the round is reloaded is
 * reset and does not count in the next round. Time is read from GameController.Instance and
 * advanced with Do("wait …").
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FlyTests : Play
{
    /// <summary>
    /// Seconds played, from a 60 s round: with 46.5 s left this gives 13.5.
    /// </summary>
    static float RoundTime()
    {
        return 60 - GameController.Instance.gameStageTimeLeft;
    }

    /// <summary>
    /// Runs at most seconds × 10 steps of 0.1 s and stops early once the condition holds. It
    /// returns the condition's last value so the caller can assert it: a 15 s limit allows up to
    /// 150 steps.
    /// </summary>
    static bool WaitUntil(System.Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds * 10 && !condition(); i++)
        {
            Do("wait 0.1");
        }
        return condition();
    }

    [Fact]
    public void FliesComeByTheStageSettingsSpoilTheFoodTheyLandOnAndLeave()
    {
        PlayStage(1, 1);
        GameController game = GameController.Instance;
        FlyController[] flies = ObjectPooler.Instance.pooledObjects.Select(o => o.GetComponent<FlyController>()).Where(f => f != null).ToArray();
        // No fly has come by 4.5 s, and two have come by 5.5 s.
        Do("wait 4.5");
        Assert.Equal(0, game.flyInGameCount);
        Do("wait 1");
        Assert.Equal(2, game.flyInGameCount);
        Assert.Equal(2, flies.Count(f => f.gameObject.activeInHierarchy));
        WaitUntil(() => RoundTime() > 13.5f, 10);
        // The second wave stops at three flies on screen.
        Assert.Equal(3, game.flyInGameCount);
        Assert.Equal(3, game.flyQuantity);

        Do("drag NewMeatSlot Pot0");
        MeatController food = FoodAt("Pot0");
        Assert.True(WaitUntil(() => food.isFlyStation, 15));
        Assert.Contains(food.flyObjList, f => f.transform.position == food.transform.position);
        Do("wait 1");
        Assert.True(food.timeBeforeSpoiled > 0.9f);
        // A click chases them: the count starts again.
        Do("click Pot0");
        Assert.Equal(0, food.timeBeforeSpoiled);

        Assert.True(WaitUntil(() => food.isSpoiled, 30));
        Assert.Equal("Spoiled", food.meatSpoiledEffect.sprite.name);
        Assert.Equal(1, game.gameStageSpoiledFoodCount);

        // The first two leave when their 20 s are up, while the round goes on.
        Assert.True(WaitUntil(() => flies.Count(f => f.flyLifeTime == -999 && f.transform.parent == game.flyParent) >= 2, 20));
        Assert.True(game.isGameStart);

        // When the round stops every fly leaves.
        WaitUntil(() => !game.isGameStart, 40);
        Do("wait 6");
        Assert.All(flies, f => Assert.False(f.gameObject.activeSelf));
        Assert.All(flies, f => Assert.Equal(-999, f.flyLifeTime));
        Assert.Equal(0, game.flyInGameCount);
    }

    [Fact]
    public void AFlyStillLeavingWhenTheRoundIsLeftIsFreeForTheNextRound()
    {
        PlayStage(1, 1);
        // Just before the 60 s round ends, at least one fly must still be active and not yet
        // marked as gone.
        Do("wait 59.95");
        FlyController[] flies = ObjectPooler.Instance.pooledObjects.Select(o => o.GetComponent<FlyController>()).Where(f => f != null).ToArray();
        Assert.Contains(flies, f => f.gameObject.activeSelf && f.flyLifeTime != -999);
        Do("click ReloadButton", "wait 1.1");
        Assert.All(flies, f => Assert.Equal(-999, f.flyLifeTime));
        Do("click StartStageButton", "wait 20");
        // With the leftover fly reset, the next round's fly count must stay below 4.
        Assert.True(GameController.Instance.flyQuantity < 4);
    }
}
