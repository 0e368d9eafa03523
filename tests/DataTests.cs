/*
 * Checks the game's data through the Play base class's helpers: what the database of stages,
 * foods, customers, effects, images, modes and texts holds, how it looks entries up by name, how
 * stage progress is kept from one start to the next and reset by a key pair, how the object pool
 * hands out its copies, and what labels the Benchmark03 scene spawns. Each test starts a scene
 * with Scenes.Start, runs frames with Do("wait …") or key and click commands, and then reads the
 * singletons Database.Instance and ObjectPooler.Instance directly.
 */
using System.Linq;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using Xunit;

public class DataTests : Play
{
    /// <summary>
    /// Indexes the lists directly, so a mode or stage out of range throws instead of failing an
    /// assert.
    /// </summary>
    static GameStageResources Stage(int mode, int stage)
    {
        return Database.Instance.gameModeResourcesList[mode].gameStageResourcesList[stage];
    }

    /// <summary>
    /// The default progress: of mode 0 only stage 0 is unlocked, every stage of mode 1 is unlocked,
    /// every high score is 0, and the PlayerPrefs keys agree, e.g. "Stage 1IsUnlock" is 1 while
    /// "Stage 2IsUnlock" is 0.
    /// </summary>
    static void AssertDefaults()
    {
        Assert.True(Stage(0, 0).gameStageIsUnlock);
        Assert.False(Stage(0, 1).gameStageIsUnlock);
        Assert.False(Stage(0, 2).gameStageIsUnlock);
        Assert.All(Database.Instance.gameModeResourcesList[1].gameStageResourcesList, s => Assert.True(s.gameStageIsUnlock));
        Assert.All(Database.Instance.gameModeResourcesList.SelectMany(m => m.gameStageResourcesList), s => Assert.Equal(0, s.gameStageHighScore));
        Assert.Equal(1, PlayerPrefs.GetInt("Stage 1IsUnlock"));
        Assert.Equal(0, PlayerPrefs.GetInt("Stage 2IsUnlock"));
        Assert.Equal(1, PlayerPrefs.GetInt("Free 3IsUnlock"));
    }

    [Fact]
    public void ProgressStartsAtTheDefaultsIsKeptForTheNextRunAndFAndVTogetherResetIt()
    {
        Scenes.Start(7);
        // The short wait lets frames run before the database is read.
        Do("wait 0.1");
        AssertDefaults();
        Database.Instance.UnlockNextStage(0, 0);
        Database.Instance.SaveStageHighScore(4200, 0, 0);
        // This call is made on stage 2; after the restart stage 2 must still be locked, so it must
        // not unlock stage 2 itself.
        Database.Instance.UnlockNextStage(0, 2);

        // A second start in the same test must read back what the first run stored: the unlock of
        // stage 1 and the 4200 high score of stage 0.
        Scenes.Start(7);
        Do("wait 0.1");
        Assert.True(Stage(0, 1).gameStageIsUnlock);
        Assert.False(Stage(0, 2).gameStageIsUnlock);
        Assert.Equal(4200, Stage(0, 0).gameStageHighScore);
        // F alone must change nothing; the reset needs F and V released in the same frame, because
        // the stub's Input clears released keys at the end of each frame.
        Do("keys F");
        Assert.True(Stage(0, 1).gameStageIsUnlock);
        Do("keys F V");
        AssertDefaults();
    }

    [Fact]
    public void LookUpsByNameGiveTheEntryOrNullAndALog()
    {
        Scenes.Start(7);
        Database db = Database.Instance;
        Assert.Equal(5, db.GetFoodResourceByName("Rice").foodID);
        Assert.Equal(2, db.GetCustomerResourceByName("Chen").customerID);
        Assert.Equal("Spoiled", db.GetFoodEffectResourceByName("SpoiledEffect").foodEffectSprite.name);
        Assert.Equal(3, db.GetImageResourceByName("Backgrounds").imageListID);
        Assert.Equal(1, db.GetGameModeResourcesByName("FreePlay").gameModeID);
        // The text look-up takes a second argument; with 3 it finds "Condition3" but gives null
        // for "Tutorial0_0" below.
        Assert.Equal("Serve ", db.GetTextResourceByName("Condition3", 3).textDetail);
        // Output collects what the misses write, so each missing name can be checked against one
        // text.
        string log = Output(() =>
        {
            Assert.Null(db.GetFoodResourceByName("Steak"));
            Assert.Null(db.GetCustomerResourceByName("Nobody"));
            Assert.Null(db.GetFoodEffectResourceByName("Glow"));
            Assert.Null(db.GetImageResourceByName("Posters"));
            Assert.Null(db.GetGameModeResourcesByName("Hard"));
            Assert.Null(db.GetTextResourceByName("Tutorial0_0", 3));
        });
        foreach (string name in new[] { "Steak", "Nobody", "Glow", "Posters", "Hard", "Tutorial0_0" })
        {
            Assert.Contains("null prefab name:" + name, log);
        }
    }

    [Fact]
    public void ThePoolHoldsTaggedCopiesAndHandsOutTheFirstFreeOne()
    {
        Scenes.Start(7);
        Do("wait 0.1");
        ObjectPooler pool = ObjectPooler.Instance;
        // The pool holds 6 copies tagged Fly and 16 tagged Food that carry a MeatController.
        Assert.Equal(6, pool.pooledObjects.Count(o => o.tag == "Fly"));
        Assert.Equal(16, pool.pooledObjects.Count(o => o.tag == "Food" && o.GetComponent<MeatController>() != null));
        GameObject[] flies = pool.pooledObjects.Where(o => o.tag == "Fly").ToArray();
        // The pool gives the first inactive copy in list order: flies[0] while none is active,
        // flies[1] once flies[0] is active, and null once all six are active.
        Assert.Same(flies[0], pool.GetPooledObject("Fly"));
        flies[0].SetActive(true);
        Assert.Same(flies[1], pool.GetPooledObject("Fly"));
        foreach (GameObject fly in flies)
        {
            fly.SetActive(true);
        }
        Assert.Null(pool.GetPooledObject("Fly"));
    }

    [Fact]
    public void TheBenchmarkSpawnsTextMeshProOrTextMeshLabels()
    {
        // The Benchmark03 scene spawns 12 TextMeshPro labels and 12 TextMesh labels; the TextMesh
        // ones must share the component's font and use its material on the renderer that the
        // TextMesh brings with it.
        Scenes.Start(7, "Benchmark03");
        Do("wait 0.1");
        TextMeshPro[] pro = Engine.AllObjects().Select(o => o.GetComponent<TextMeshPro>()).Where(t => t != null).ToArray();
        Assert.Equal(12, pro.Length);
        Assert.All(pro, t =>
        {
            Assert.Equal("@", t.text);
            Assert.Equal(96, t.fontSize);
            Assert.Equal(TextAlignmentOptions.Center, t.alignment);
            Assert.Equal(new Color32(255, 255, 0, 255), (Color32)t.color);
        });
        Font font = Obj("Benchmark03 TextMesh").GetComponent<Benchmark03>().TheFont;
        TextMesh[] meshes = Engine.AllObjects().Select(o => o.GetComponent<TextMesh>()).Where(t => t != null).ToArray();
        Assert.Equal(12, meshes.Length);
        Assert.All(meshes, t =>
        {
            Assert.Same(font.material, t.GetComponent<Renderer>().sharedMaterial);
            Assert.Same(font, t.font);
            Assert.Equal("@", t.text);
        });
    }
}
