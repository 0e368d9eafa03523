using System;
using System.IO;
using com.shephertz.app42.paas.sdk.csharp;
using Facebook;
using UnityEngine;
using UnityEngine.Monetization;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the example does, with its own prefs file, nobody signed in, an
/// empty cloud and the scores' statics at 0; the player's commands go through the example's.
/// </summary>
public abstract class Play : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "grill-test-" + Guid.NewGuid() + ".json");
    readonly string cloud = Path.Combine(Path.GetTempPath(), "grill-cloud-" + Guid.NewGuid() + ".json");

    protected Play()
    {
        PlayerPrefs.FilePath = prefs;
        ScoreManager.bestScore = 0;
        ScoreManager._score = 0;
        FacebookSignIn.Reset();
        App42Cloud.FilePath = cloud;
        Monetization.Reset();
    }

    public void Dispose()
    {
        File.Delete(prefs);
        File.Delete(cloud);
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Commands.Run(command);
        }
    }

    protected static GameObject Obj(string name)
    {
        return Commands.Find(name);
    }

    protected static T Get<T>(string name)
    {
        return Commands.Find(name).GetComponent<T>();
    }

    protected static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>The food at a place (a slot or a pot), as the example's drag finds it.</summary>
    protected static MeatController FoodAt(string place)
    {
        Transform slot = Obj(place).transform;
        return slot.childCount == 0 ? null : slot.GetChild(0).GetComponent<MeatController>();
    }

    /// <summary>Makes the food in NewMeatSlot the customer's favourite, cooked to the given doneness, and serves it.</summary>
    protected static void ServeFavourite(int customer, float doneness = 3)
    {
        MeatController food = FoodAt("NewMeatSlot");
        food.SetMeat(GameController.Instance.CustomerSlot[customer].customerStartFavFoodID);
        food.canvasGroup.blocksRaycasts = true;
        food.objFrontHP = doneness;
        food.objBackHP = doneness;
        Do("drag NewMeatSlot Customer" + customer, "wait 0.3");
    }

    protected static FacebookAccount SignIn(string id)
    {
        FacebookAccount account = FacebookSignIn.Add(id, "token-" + id, "Player " + id);
        FacebookSignIn.SignIn(account);
        return account;
    }

    /// <summary>From the start to the Main scene.</summary>
    protected static void ToMain(int seed = 7)
    {
        Scenes.Start(seed);
        Do("wait 2.6");
    }

    /// <summary>From Main into a stage of a mode (three stages a mode): the picker shows stage s on button (s + 1) % 3.</summary>
    protected static void ToStage(int mode, int stage, int seed = 7)
    {
        ToMain(seed);
        Do("click ModeButton" + mode, "click StageButton" + (stage + 1) % 3, "wait 1.1");
    }

    /// <summary>Into a stage and through its count-down: the round is running.</summary>
    protected static void PlayStage(int mode, int stage, int seed = 7)
    {
        ToStage(mode, stage, seed);
        Do("click StartStageButton", "wait 3.1");
    }
}
