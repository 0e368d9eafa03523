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

    protected Play()
    {
        PlayerPrefs.FilePath = prefs;
        ScoreManager.bestScore = 0;
        ScoreManager._score = 0;
        FacebookSignIn.Reset();
        App42Cloud.Reset();
        Monetization.Reset();
    }

    public void Dispose()
    {
        File.Delete(prefs);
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
