/*
 * Drives the grill, the serving and the score through dragging and clicking, with PlayStage(0, 0)
 * starting each test. Foods are taken from the slots and pots with FoodAt, moved with Do("drag …")
 * and flipped with clicks. The tests then check the two sides' cooking values, the sprite band
 * each value maps to, and the score and mood that a serve gives. They also cover the score
 * effect's text and colour, the recycle bin, and the particle effects that follow their food and
 * pass clicks and drops on to it. The local steps table and Band are the expected values that the
 * game's numbers are checked against.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class GrillTests : Play
{
    // The down side's and the up side's step each second, by kind.
    static readonly Dictionary<string, (float down, float up)> steps = new Dictionary<string, (float, float)>
    {
        ["Carrot"] = (0.4f, 0.2f), ["Pumpkin"] = (0.4f, 0.2f), ["CircleMeat"] = (0.5f, 0.25f),
        ["TriangleMeat"] = (0.5f, 0.25f), ["SquareMeat"] = (0.5f, 0.25f), ["Rice"] = (0.55f, 0.3f)
    };

    /// <summary>
    /// Maps a side's value to the sprite name, foodName plus a band from 0 to 5. Values below -4 or
    /// from 6 up give band 5; otherwise the band is (hp + 4) / 2 cut down. So -2.01 gives 0, -2
    /// gives 1, 0 gives 2, 5.99 gives 4 and 6 gives 5.
    /// </summary>
    static string Band(MeatController food, float hp)
    {
        int state = hp < -4 || hp >= 6 ? 5 : (int)((hp + 4) / 2);
        return food.foodName + state;
    }

    [Fact]
    public void FoodDroppedOnAPotCooksByItsKindFlipsOnClickAndStopsAtEight()
    {
        PlayStage(0, 0);
        MeatController food = FoodAt("NewMeatSlot");
        MeatController next = FoodAt("NextMeatSlot");
        // One drop moves the food to the pot, moves the next food up to NewMeatSlot and makes it
        // draggable, fills NextMeatSlot again, starts the grill sound and spawns smoke.
        Do("drag NewMeatSlot Pot0");
        Assert.Same(food, FoodAt("Pot0"));
        Assert.Same(next, FoodAt("NewMeatSlot"));
        Assert.True(next.canvasGroup.blocksRaycasts);
        Assert.NotNull(FoodAt("NextMeatSlot"));
        Assert.True(Get<AudioSource>("GrillSound").isPlaying);
        Assert.True(Obj("SmokeEffect(Clone)").activeInHierarchy);

        (float down, float up) step = steps[food.foodName];
        // The extra 0.05 s leaves a margin past the one-second tick, so exactly one step is
        // expected on each side.
        Do("wait 1.05");
        Assert.Equal(-4 + step.down, food.objBackHP, 3);
        Assert.Equal(-4 + step.up, food.objFrontHP, 3);
        // After the flip the front has taken one up step and then one down step: -4 + up + down.
        Do("click Pot0", "wait 1");
        Assert.True(food.isBack);
        Assert.Equal("IsRotateBack", food.meatAnim.triggers[^1]);
        Assert.Equal(-4 + step.up + step.down, food.objFrontHP, 3);
        Assert.Equal(Band(food, food.objFrontHP), food.meatFontSprite.sprite.name);
        Assert.Equal(Band(food, food.objBackHP), food.meatBackSprite.sprite.name);

        // Forty seconds is enough for one side to reach 8, which takes the food off the grill; the
        // next three seconds must leave its values unchanged.
        Do("wait 40");
        Assert.True(food.objFrontHP >= 8 || food.objBackHP >= 8);
        Assert.False(food.onGrill);
        float stopped = food.objFrontHP;
        Do("wait 3");
        Assert.Equal(stopped, food.objFrontHP);

        // A drop on a full pot snaps back to the slot.
        Do("drag NewMeatSlot Pot0");
        Assert.Same(next, FoodAt("NewMeatSlot"));
        Assert.Same(food, FoodAt("Pot0"));

        // A cooking food dragged onto a full pot snaps back to its own and cooks on.
        Do("drag NewMeatSlot Pot1", "wait 1.05", "drag Pot1 Pot0");
        Assert.Same(next, FoodAt("Pot1"));
        float hp = next.objBackHP;
        Do("wait 1.05");
        // The next step depends on which side is down, so the expected value is picked by isBack.
        Assert.Equal(hp + (next.isBack ? steps[next.foodName].up : steps[next.foodName].down), next.objBackHP, 3);
    }

    [Fact]
    public void SpriteBandsAndCookingStepsFollowEachKind()
    {
        PlayStage(0, 0);
        MeatController food = FoodAt("NewMeatSlot");
        // The values sit on both sides of each band edge, including the out-of-range ends -5 and
        // 6.
        foreach (float hp in new[] { -5f, -4f, -2.01f, -2f, 0f, 2f, 4f, 5.99f, 6f })
        {
            food.objFrontHP = hp;
            food.objBackHP = hp;
            food.CheckMeatSpriteImage();
            Assert.Equal(Band(food, hp), food.meatFontSprite.sprite.name);
            Assert.Equal(Band(food, hp), food.meatBackSprite.sprite.name);
        }

        Do("drag NewMeatSlot Pot0", "wait 1.05");
        // Each of the six kinds is set on the food already on Pot0, unflipped, and put back on the
        // pot with IsOnPot. One second later both sides must be at -4 plus one step, so the values
        // restart at -4 for each kind.
        for (int id = 0; id < 6; id++)
        {
            food.SetMeat(id);
            food.isBack = false;
            food.IsOnPot();
            Do("wait 1.05");
            (float down, float up) step = steps[food.foodName];
            Assert.Equal(-4 + step.down, food.objBackHP, 3);
            Assert.Equal(-4 + step.up, food.objFrontHP, 3);
            // A food handed out again stops cooking at once (it was on the grill).
            Assert.True(food.onGrill);
        }
        // SetMeat alone, with no IsOnPot after it, leaves the side at -4 through two seconds.
        food.SetMeat(0);
        Do("wait 2");
        Assert.Equal(-4f, food.objBackHP);
    }

    [Fact]
    public void ServingScoresByTheRulesShowsTheEffectAtOnceAndTheScoreLater()
    {
        PlayStage(0, 0);
        CustomerController customer = GameController.Instance.CustomerSlot[0];
        int fav = customer.customerStartFavFoodID;
        ServeFavourite(0, 3);
        // Favourite +5000, both sides in the best band +2500 each; the mood goes 5 to 6: no bonus.
        Assert.Equal(10000, GameController.Instance.gameStageScore);
        Assert.Equal(6f, customer.customerFaverPoint);
        // The effect text and its plus-50 colour show at once, while the score text still reads 0
        // until the wait.
        Assert.Equal(" +10000", Get<Text>("ScoreEffect").text);
        Assert.Equal((Color32)UIManager.Instance.scorePlus50Color, (Color32)Get<Text>("ScoreEffect").color);
        Assert.Equal("Score : 0", Get<Text>("ScoreText").text);
        Do("wait 0.5");
        Assert.Equal("Score : 10000", Get<Text>("ScoreText").text);
        Assert.Equal(1, GameController.Instance.generateFoodList[fav].foodserveCount);
        // Cooked food is not counted as raw or burnt.
        Assert.Equal(0, GameController.Instance.gameStageRawBurntFoodCount);
        Assert.Equal(6f, customer.customerFavorSlider.value);

        // A raw disliked food; the score text follows 0.75 s after the effect.
        MeatController food = FoodAt("NewMeatSlot");
        food.SetMeat(customer.customerStartDisFavFoodID);
        food.canvasGroup.blocksRaycasts = true;
        // A raw disliked food costs 5000 in all and counts once as disliked and once as raw or
        // burnt.
        Do("drag NewMeatSlot Customer0");
        Assert.Equal(" - 5000", Get<Text>("ScoreEffect").text);
        Assert.Equal("Score : 10000", Get<Text>("ScoreText").text);
        Do("wait 0.75");
        Assert.Equal("Score : 5000", Get<Text>("ScoreText").text);
        Assert.Equal(1, GameController.Instance.gameStageDisFavFoodCount);
        Assert.Equal(1, GameController.Instance.gameStageRawBurntFoodCount);

        // Five favourites bring a new favourite.
        for (int i = 0; i < 4; i++)
        {
            ServeFavourite(0, 3);
        }
        Assert.NotEqual(fav, customer.customerStartFavFoodID);
        Assert.Equal(customer.customerStartFavFoodID, Database.Instance.customerResourceList[customer.customerID].customerStartFavFoodID);
        Assert.Equal(Database.Instance.foodResourceList[customer.customerStartFavFoodID].foodName, customer.customerStartFavFoodName.text);

        // A customer who left ignores what is served; the food snaps back.
        customer.customerFaverPoint = 0;
        customer.CustomerFavPointCheck();
        int score = GameController.Instance.gameStageScore;
        food = FoodAt("NewMeatSlot");
        Do("drag NewMeatSlot Customer0");
        Assert.Equal(score, GameController.Instance.gameStageScore);
        Assert.Same(food, FoodAt("NewMeatSlot"));
    }

    [Fact]
    public void ScoringAndMoodRules()
    {
        PlayStage(0, 0);
        CustomerController customer = GameController.Instance.CustomerSlot[1];
        int fav = customer.customerStartFavFoodID;
        int dis = customer.customerStartDisFavFoodID;
        int other = 0;
        // Picks the lowest food id that is neither the favourite nor the disliked one.
        while (other == fav || other == dis)
        {
            other++;
        }
        // (food, front, back, spoiled, mood before) -> (score, mood after)
        var cases = new (int food, float front, float back, bool spoiled, float mood, int score, float moodAfter)[]
        {
            (fav, 3, 3, false, 5, 10000, 6),
            (fav, 3, 3, false, 9.5f, 15000, 10),
            (fav, 3, 3, true, 5, 5000, 1),
            (dis, 1, 5, false, 5, -2500 - 2500 + 1250 + 1250, 4),
            (other, -1, 0, false, 5, -1250 + 1250, 4.5f),
            (other, -3, -3, false, 5, -2500 - 2500, 4.5f),
            (fav, 7, -5, false, 3, -2500 - 2500 - 3500, 2.5f),
            (other, 3, 3, false, 2, 5000 - 3500, 2.5f),
            (other, 3, 3, false, 0.9f, 5000 - 5000, 1.4f),
            (other, 3, 3, false, 7.5f, 5000 + 2500, 8),
            (other, 3, 3, false, 10, 5000 + 5000, 10),
        };
        // Each row starts from a reset customer, with the mood, sides and spoilage forced by hand.
        // The score is read as a difference, so earlier rows don't affect it. The rows for the
        // same food with sides 3 and 3 at moods 2, 0.9, 7.5 and 10 give -3500, -5000, +2500 and
        // +5000 on the same 5000.
        foreach (var c in cases)
        {
            customer.ResetCustomer();
            customer.customerFaverPoint = c.mood;
            MeatController food = FoodAt("NewMeatSlot");
            food.SetMeat(c.food);
            food.objFrontHP = c.front;
            food.objBackHP = c.back;
            food.isSpoiled = c.spoiled;
            food.canvasGroup.blocksRaycasts = true;
            int before = GameController.Instance.gameStageScore;
            Do("drag NewMeatSlot Customer1", "wait 0.3");
            Assert.Equal(c.score, GameController.Instance.gameStageScore - before);
            Assert.Equal(c.moodAfter, customer.customerFaverPoint, 3);
        }

        // The mood bands: icon and colour.
        CustomerResource resource = Database.Instance.customerResourceList[customer.customerID];
        // The mood picks the icon and its tint: moods up to 3.5 show the angry icon, darker and
        // fainter the lower they go; mood 7 shows the plain icon and mood 8 the happy one.
        var bands = new (float mood, Sprite icon, Color32 color)[]
        {
            (1, resource.customerAngryIcon, new Color32(75, 75, 75, 115)),
            (2, resource.customerAngryIcon, new Color32(135, 135, 135, 135)),
            (3.5f, resource.customerAngryIcon, new Color32(185, 185, 185, 185)),
            (7, resource.customerIcon, new Color32(255, 255, 255, 255)),
            (8, resource.customerHappyIcon, new Color32(255, 255, 255, 255)),
        };
        foreach (var band in bands)
        {
            customer.customerFaverPoint = band.mood;
            customer.CustomerImageCheck();
            Assert.Same(band.icon, customer.customerIcon.sprite);
            Assert.Equal(band.color, (Color32)customer.customerIcon.color);
        }
        customer.customerFaverPoint = 0;
        customer.CustomerFavPointCheck();
        Assert.True(customer.hasLeft);
        Assert.Equal(new Color32(0, 0, 0, 175), (Color32)customer.customerIcon.color);
    }

    [Fact]
    public void ScoreEffectBands()
    {
        PlayStage(0, 0);
        UIManager ui = UIManager.Instance;
        // The pairs bracket the colour edges: -1 takes the minus-25 colour and -6000 the minus-50
        // one, while 3000 still takes the plus-25 colour and 3001 the plus-50 one.
        var cases = new (int add, string text, Color color)[]
        {
            (-6000, " - 6000", ui.scoreMinus50Color), (-1, " - 1", ui.scoreMinus25Color), (0, " + 0", ui.scoreZeroColor),
            (3000, " + 3000", ui.scorePlus25Color), (3001, " +3001", ui.scorePlus50Color)
        };
        foreach (var c in cases)
        {
            ui.UpdateScore(c.add);
            Assert.Equal(c.text, Get<Text>("ScoreEffect").text);
            Assert.Equal((Color32)c.color, (Color32)Get<Text>("ScoreEffect").color);
        }
        Assert.Equal("RunScoreEffect", Get<Animator>("ScoreEffect").triggers[^1]);
        // Only the shown score stops at 0.
        ui.UpdateScore(-100);
        Assert.Equal(-100, GameController.Instance.gameStageScore);
        Assert.Equal(0, ScoreManager._score);
    }

    [Fact]
    public void TheBinTakesTwoAndAHalfThousandAndTheSlotRefillsAQuarterSecondLater()
    {
        PlayStage(0, 0);
        MeatController food = FoodAt("NewMeatSlot");
        MeatController next = FoodAt("NextMeatSlot");
        // The bin returns the food to the pool inactive and leaves NewMeatSlot empty; a quarter
        // second later the next food moves up.
        Do("drag NewMeatSlot RecycleBin");
        Assert.Equal(-2500, GameController.Instance.gameStageScore);
        Assert.False(food.gameObject.activeSelf);
        Assert.Same(ObjectPooler.Instance.transform, food.transform.parent);
        Assert.Null(FoodAt("NewMeatSlot"));
        Do("wait 0.25");
        Assert.Same(next, FoodAt("NewMeatSlot"));
        Assert.NotNull(FoodAt("NextMeatSlot"));
    }

    [Fact]
    public void EffectsFollowAndPassInputToTheirFoodAndPot()
    {
        PlayStage(0, 0);
        // The handlers are called directly with an empty PointerEventData, so the mouse position
        // comes from the stub Input.
        PointerEventData data = new PointerEventData();
        MeatController food = FoodAt("NewMeatSlot");
        food.OnBeginDrag(data);
        Input.mousePosition = new Vector3(100, 100, 0);
        food.OnDrag(data);
        GameObject trail = Obj("TrailEffect(Clone)");
        Assert.True(trail.activeInHierarchy);
        Assert.Same(food.gameObject, trail.GetComponent<EffectParticleController>().meatTargetObj);
        Do("wait 0.1");
        // After a frame the trail sits at the mouse position set above; the drop on the pot then
        // hides it.
        Assert.Equal(new Vector3(100, 100, 0), trail.transform.position);
        Obj("Pot0").GetComponent<PotController>().OnDrop(data);
        food.OnEndDrag(data);
        Assert.False(trail.activeSelf);

        // The smoke over Pot0 hands a click to the food and a drag to it too.
        EffectParticleController smoke = Obj("SmokeEffect(Clone)").GetComponent<EffectParticleController>();
        smoke.OnPointerClick(data);
        Assert.True(food.isBack);
        Do("drag Pot0 Pot1");
        Assert.Same(food, FoodAt("Pot1"));
        // Pot0 is free now: a drop on its smoke puts the next food there.
        MeatController next = FoodAt("NewMeatSlot");
        next.OnBeginDrag(data);
        smoke.OnDrop(data);
        next.OnEndDrag(data);
        Assert.Same(next, FoodAt("Pot0"));
        Do("wait 1");
        Assert.False(smoke.gameObject.activeSelf);

        // A fly effect passes a click only while it has a fly.
        EffectParticleController flyEffect = ObjectPooler.Instance.GetPooledObject("Fly").GetComponent<EffectParticleController>();
        // With only a target and no fly on it, the click must leave the food's side unchanged;
        // once flyObj is set the same click flips it.
        flyEffect.meatTargetObj = next.gameObject;
        bool side = next.isBack;
        flyEffect.OnPointerClick(data);
        Assert.Equal(side, next.isBack);
        flyEffect.flyObj = flyEffect.GetComponent<FlyController>();
        flyEffect.OnPointerClick(data);
        Assert.NotEqual(side, next.isBack);
        // With no pot under it, it takes no drop.
        flyEffect.OnDrop(data);
    }
}
