/*
 * Drives the game from startup on a simulated clock. It checks that Init stays active at 2.4
 * seconds and Main is active by 2.6 seconds. It then checks Main's pooled objects, the customer
 * data taken from the database, and that the start ad is shown only once.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Monetization;
using Xunit;

public class StartUpTests : Play
{
    [Fact]
    public void InitLoadsMainAfterTwoAndAHalfSecondsWithEveryManagerReady()
    {
        Scenes.Start(7);
        Assert.Equal("Init", SceneManage.Instance.currentSceneName);
        Do("wait 2.4");
        Assert.Equal("Init", Engine.ActiveScene);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(0, QualitySettings.vSyncCount);
        // The rate is raised to 60 so that reading 30 after Main loads shows the rate was set
        // again, not left over from Init.
        Application.targetFrameRate = 60;
        Do("wait 0.2");
        Assert.Equal("Main", Engine.ActiveScene);
        Assert.Equal(30, Application.targetFrameRate);

        // 16 + 6 + 12 + 1 makes 35 pooled objects, all expected inactive right after loading.
        Assert.Equal(16 + 6 + 12 + 1, ObjectPooler.Instance.pooledObjects.Count);
        Assert.All(ObjectPooler.Instance.pooledObjects, o => Assert.False(o.activeSelf));
        foreach (CustomerResource customer in Database.Instance.customerResourceList)
        {
            // The start favourite ID indexes the food list, so the customer's name must equal that
            // entry's name and the icon must be the same object.
            FoodResource fav = Database.Instance.foodResourceList[customer.customerStartFavFoodID];
            Assert.Equal(fav.foodName, customer.customerStartFavFoodName);
            Assert.Same(fav.foodIcon, customer.customerStartFavFoodIcon);
        }

        // The start ad, once: not again when Main is loaded a second time.
        Assert.Equal(new[] { "rewardedVideo" }, Monetization.ShownPlacements);
        Do("click MenuButton", "click HomeButton", "wait 1");
        Assert.Equal("Main", Engine.ActiveScene);
        Assert.Single(Monetization.ShownPlacements);
    }
}
