/*
 * Starts Unity Ads once, at startup, through one instance that survives scene loads. It runs in
 * test mode unless testMode is turned off in the Inspector.
 */
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.UI;

public class UnityAdsScript : MonoBehaviour
{
    static UnityAdsScript instance;
    string gameId = "YOUR_UNITY_ADS_GAME_ID";

    public static UnityAdsScript Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        if (Instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public bool testMode = true;
    public bool showAdsStartGame;

    void Start()
    {
        Monetization.Initialize(gameId, testMode);
        // Cleared at start, so start-of-game ads stay off until other code sets the flag.
        showAdsStartGame = false;
    }

}
