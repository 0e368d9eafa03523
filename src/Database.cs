/*
 * Holds the game's inspector-filled data tables (customers, foods, food effects, images, game
 * modes with their stages, and text grouped by type) in one persistent singleton and answers name
 * lookups over them. Each lookup builds its name dictionary from the matching list on first use
 * and reuses it afterwards. On Start it merges saved PlayerPrefs progress and a logged-in Facebook
 * score into the stage records, then copies favourite and disliked food names and icons into each
 * customer. The save methods write stage high scores and unlock flags back to PlayerPrefs under
 * keys built from stage names.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lists are filled in the inspector, and each dictionary beside a list is a name index over
/// it. The matching Add method builds that index on first use, and it is never rebuilt once it
/// holds an entry.
/// </summary>
public class Database : MonoBehaviour
{
    // Singleton instance.
    private static Database instance = null;

    [Header("CustomerResource")]
    public List<CustomerResource> customerResourceList = new List<CustomerResource>();
    private Dictionary<string, CustomerResource> dictNameTocustomerResourceList = new Dictionary<string, CustomerResource>();

    [Header("FoodResource")]
    public List<FoodResource> foodResourceList = new List<FoodResource>();
    private Dictionary<string, FoodResource> dictNameTofoodResourceList = new Dictionary<string, FoodResource>();

    [Header("FoodEffectResource")]
    public List<FoodEffectResource> foodEffectResourceList = new List<FoodEffectResource>();
    private Dictionary<string, FoodEffectResource> dictNameTofoodEffectResourceList = new Dictionary<string, FoodEffectResource>();

    [Header("ImageResource")]
    public List<ImageResource> imageResourceList = new List<ImageResource>();
    private Dictionary<string, ImageResource> dictNameToimageResourceList = new Dictionary<string, ImageResource>();

    [Header("GameModeResources")]
    public List<GameModeResources> gameModeResourcesList = new List<GameModeResources>();
    /// <summary>
    /// Public, so other scripts can read it directly, but it stays empty until
    /// GetGameModeResourcesByName has run once.
    /// </summary>
    public Dictionary<string, GameModeResources> dictNameTogameModeResourcesList = new Dictionary<string, GameModeResources>();

    [Header("TextResource")]
    public List<TextTypeResource> textTypeResourcesList = new List<TextTypeResource>();
    public Dictionary<string, TextTypeResource> dictNameTotextTypeResourcesList = new Dictionary<string, TextTypeResource>();

    public static Database Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        // The first instance to wake keeps the static reference and persists across scene loads.
        // Any later copy, for example one placed again in a reloaded scene, removes its whole
        // GameObject.
        if (Instance == null)
        {
            instance = this;
            // Don't destroy all stuff when change scene.
            DontDestroyOnLoad(this);
        }
        else
        {
            // If a Game Manaer exists and this isn't it, destroy it.
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    private void Start()
    {
        // Progress is loaded here only when the SceneManage singleton already exists. The customer
        // food copy below runs either way.
        if (SceneManage.Instance)
        {
            // Update player progress.
            LoadPlayerProgress();
        }

        UpdateCustomerResource();
    }

    public void Update()
    {
        // Both keys must report key-up in the same frame for the reset to fire.
        if (Input.GetKeyUp(KeyCode.F) && Input.GetKeyUp(KeyCode.V))
        {
            ResetPlayerPref();
        }

    }

    // Reset player progress.
    public void ResetPlayerPref()
    {
        // Wipes every PlayerPrefs key, not only this class's. The reload that follows then writes
        // the default unlock keys again and resets every stage high score to 0.
        PlayerPrefs.DeleteAll();
        // Update player progress again.
        LoadPlayerProgress();
    }

    // Update data that's connect with ID.
    public void UpdateCustomerResource()
    {
        // Treats each customer's food IDs as positions in foodResourceList, not as foodID values.
        // For example, customerStartFavFoodID 2 copies the name and icon of foodResourceList[2].
        // An ID outside the list range throws ArgumentOutOfRangeException.
        for (int i = 0; i <= customerResourceList.Count - 1; i++)
        {
            customerResourceList[i].customerStartFavFoodName = foodResourceList[customerResourceList[i].customerStartFavFoodID].foodName;
            customerResourceList[i].customerStartFavFoodIcon = foodResourceList[customerResourceList[i].customerStartFavFoodID].foodIcon;

            customerResourceList[i].customerStartDisFavFoodName = foodResourceList[customerResourceList[i].customerStartDisFavFoodID].foodName;
            customerResourceList[i].customerStartDisFavFoodIcon = foodResourceList[customerResourceList[i].customerStartDisFavFoodID].foodIcon;
        }
    }

    #region Category GetDataResource
    /// <summary>
    /// Returns the customer whose customerName equals name, or logs and returns null when none
    /// matches. A null name makes the dictionary throw ArgumentNullException.
    /// </summary>
    public CustomerResource GetCustomerResourceByName(string name)
    {
        AddDicCustomerResourceList();

        if (!dictNameTocustomerResourceList.ContainsKey(name))
        {
            Debug.Log("null prefab name:" + name);
            return null;
        }
        return dictNameTocustomerResourceList[name];
    }

    private void AddDicCustomerResourceList()
    {
        // The index is built only while it is empty, so customers added to the list after the
        // first lookup are never found. Two customers with the same name make Add throw
        // ArgumentException. An empty list leaves the dictionary empty, so the loop runs again on
        // every call.
        if (dictNameTocustomerResourceList.Count == 0)
        {
            foreach (CustomerResource res in customerResourceList)
            {
                dictNameTocustomerResourceList.Add(res.customerName, res);
            }
        }
    }

    /// <summary>
    /// Uses the same lazy index and null-on-miss rule as the customer lookup, keyed by foodName.
    /// </summary>
    public FoodResource GetFoodResourceByName(string name)
    {
        AddDicFoodResourceList();

        if (!dictNameTofoodResourceList.ContainsKey(name))
        {
            Debug.Log("null prefab name:" + name);
            return null;
        }
        return dictNameTofoodResourceList[name];
    }

    private void AddDicFoodResourceList()
    {
        if (dictNameTofoodResourceList.Count == 0)
        {
            foreach (FoodResource res in foodResourceList)
            {
                dictNameTofoodResourceList.Add(res.foodName, res);
            }
        }
    }

    /// <summary>
    /// Uses the same lazy index and null-on-miss rule, keyed by foodEffectName.
    /// </summary>
    public FoodEffectResource GetFoodEffectResourceByName(string name)
    {
        AddFoodEffectResourceList();

        if (!dictNameTofoodEffectResourceList.ContainsKey(name))
        {
            Debug.Log("null prefab name:" + name);
            return null;
        }
        return dictNameTofoodEffectResourceList[name];
    }

    private void AddFoodEffectResourceList()
    {
        if (dictNameTofoodEffectResourceList.Count == 0)
        {
            foreach (FoodEffectResource res in foodEffectResourceList)
            {
                dictNameTofoodEffectResourceList.Add(res.foodEffectName, res);
            }
        }
    }

    /// <summary>
    /// Uses the same lazy index and null-on-miss rule, keyed by imageListName.
    /// </summary>
    public ImageResource GetImageResourceByName(string name)
    {
        AddImageResourceList();

        if (!dictNameToimageResourceList.ContainsKey(name))
        {
            Debug.Log("null prefab name:" + name);
            return null;
        }
        return dictNameToimageResourceList[name];
    }

    private void AddImageResourceList()
    {
        if (dictNameToimageResourceList.Count == 0)
        {
            foreach (ImageResource res in imageResourceList)
            {
                dictNameToimageResourceList.Add(res.imageListName, res);
            }
        }
    }

    /// <summary>
    /// Uses the same lazy index and null-on-miss rule, keyed by gameModeName.
    /// </summary>
    public GameModeResources GetGameModeResourcesByName(string name)
    {
        AddGameModeResourcesList();

        if (!dictNameTogameModeResourcesList.ContainsKey(name))
        {
            Debug.Log("null prefab name:" + name);
            return null;
        }
        return dictNameTogameModeResourcesList[name];
    }

    private void AddGameModeResourcesList()
    {
        if (dictNameTogameModeResourcesList.Count == 0)
        {
            foreach (GameModeResources res in gameModeResourcesList)
            {
                dictNameTogameModeResourcesList.Add(res.gameModeName, res);
            }
        }
    }

    #endregion

    #region Player Progress
    // Set universal high score player can achieve and 
    // check if game stage unlocked based on save data
    public void LoadPlayerProgress()
    {
        // A logged-in Facebook score can only raise the static best score. It is cast to int, and
        // a lower or equal value leaves bestScore unchanged.
        if (FacebookManager.Instance)
        {
            if (FacebookManager.Instance.IsLoggedIn)
            {
                if (FacebookManager.Instance.fbUserScore > ScoreManager.bestScore)
                {
                    // Set highest score player can achieve so far
                    ScoreManager.bestScore = (int)FacebookManager.Instance.fbUserScore;
                }
            }
        }

        // Stage records are overwritten from PlayerPrefs on every call, so saved values win over
        // inspector values. Each key is the stage name plus a suffix, so stage names must be
        // unique across all modes, or their scores and unlock flags share one key.
        foreach (GameModeResources mRes in gameModeResourcesList)
        {
            foreach (GameStageResources sRes in mRes.gameStageResourcesList)
            {
                // Set the high score of each stage to the stage itself
                if (PlayerPrefs.HasKey(sRes.gameStageName + "HighScore"))
                {
                    sRes.gameStageHighScore = PlayerPrefs.GetInt(sRes.gameStageName + "HighScore");
                }
                else
                {
                    // With no saved key, the high score resets to 0 rather than keeping the
                    // inspector value.
                    sRes.gameStageHighScore = 0;
                }

                if (PlayerPrefs.HasKey(sRes.gameStageName + "IsUnlock"))
                {
                    // If key is found, unlock stage that are unlocked
                    int unlockNum = PlayerPrefs.GetInt(sRes.gameStageName + "IsUnlock");
                    // Any stored value other than 1, including 0, leaves the stage locked.
                    if (unlockNum == 1)
                    {
                        sRes.gameStageIsUnlock = true;
                    }
                    else
                    {
                        sRes.gameStageIsUnlock = false;
                    }
                }
                else
                {
                    // If key is not found, auto unlock stage 1 of every game mode
                    // and also create key for stage that are uncleared.
                    if (mRes.gameModeID == 0)
                    {
                        // Inside the mode with gameModeID 0, only the stage whose gameStageID is 0
                        // starts unlocked, and every other stage starts locked. The keys written
                        // here make later loads take the saved-key branch above.
                        if (sRes.gameStageID == 0)
                        {
                            PlayerPrefs.SetInt(sRes.gameStageName + "IsUnlock", 1);
                            sRes.gameStageIsUnlock = true;
                        }
                        else
                        {
                            PlayerPrefs.SetInt(sRes.gameStageName + "IsUnlock", 0);
                            sRes.gameStageIsUnlock = false;
                        }
                    }
                    else
                    {
                        // If key is not found, unlock stage for other mode that
                        // are uncleared.
                        PlayerPrefs.SetInt(sRes.gameStageName + "IsUnlock", 1);
                        // So every stage of any mode other than gameModeID 0 is playable from the
                        // start.
                        sRes.gameStageIsUnlock = true;
                    }
                }
            }
        }
    }

    // Save highest score player can achieve in current game stage.
    public void SaveStageHighScore(int newHighScore, int gameModeID, int gameStageID)
    {
        // Both IDs are used as list positions, so they must match the order of
        // gameModeResourcesList and its stage lists. The score is written without comparison;
        // ScoreManager.SubmitNewPlayerScore checks that it beats the stored one before calling.
        PlayerPrefs.SetInt(gameModeResourcesList[gameModeID].
            gameStageResourcesList[gameStageID].gameStageName + "HighScore", newHighScore);

        // Keeps the in-memory record in step with the saved value, so screens read the new score
        // without a reload.
        gameModeResourcesList[gameModeID].
            gameStageResourcesList[gameStageID].gameStageHighScore = newHighScore;
    }

    // Unlock next game stage for player.
    public void UnlockNextStage(int gameModeID, int gameStageID)
    {
        // Check if there's next stage of current game stage.
        if (gameStageID + 1 < gameModeResourcesList[gameModeID].gameStageResourcesList.Count)
        {
            // With three stages and gameStageID 2, the check 3 < 3 fails and nothing is unlocked.
            // With gameStageID 0, the stage at position 1 is unlocked and saved.
            GameStageResources sRes =
                gameModeResourcesList[gameModeID].gameStageResourcesList[gameStageID + 1];

            // If there's next game stage, set is unlock flag of next game stage to unlock.
            PlayerPrefs.SetInt(sRes.gameStageName + "IsUnlock", 1);
            sRes.gameStageIsUnlock = true;
        }
    }

    // Save game play.
    public void SavePlayerFirstLogin()
    {
        PlayerPrefs.SetInt("isFirstFBLogin", 0);
    }
    #endregion

    #region TextResources
    /// <summary>
    /// textTypeID is a position in textTypeResourcesList and picks which type's dictionary to
    /// search. An out-of-range ID throws before any lookup, and a missing name logs and returns
    /// null.
    /// </summary>
    public TextResource GetTextResourceByName(string name, int textTypeID)
    {
        AddTextResourceList(textTypeID);

        if (!textTypeResourcesList[textTypeID].dictNameToTextResource.ContainsKey(name))
        {
            Debug.Log("null prefab name:" + name);
            return null;
        }
        return textTypeResourcesList[textTypeID].dictNameToTextResource[name];
    }

    private void AddTextResourceList(int textTypeID)
    {
        // Each text type is indexed separately on its first lookup, with the same rules as the
        // other indexes: duplicate textName values throw, and later additions are not picked up.
        if (textTypeResourcesList[textTypeID].dictNameToTextResource.Count == 0)
        {
            foreach (TextResource res in textTypeResourcesList[textTypeID].textResources)
            {
                textTypeResourcesList[textTypeID].dictNameToTextResource.Add(res.textName, res);
            }
        }
    }
    #endregion
}

/*** CustomerResourcs ***/
[System.Serializable]
public class CustomerResource
{
    public int customerID;
    public string customerName = string.Empty;
    public Sprite customerIcon;
    public Sprite customerAngryIcon;
    public Sprite customerHappyIcon;
    /// <summary>
    /// A position in Database.foodResourceList, not a foodID value.
    /// </summary>
    public int customerStartFavFoodID;
    /// <summary>
    /// Filled by Database.UpdateCustomerResource from the food at the favourite ID, so any
    /// inspector value is overwritten at Start.
    /// </summary>
    public string customerStartFavFoodName;
    public Sprite customerStartFavFoodIcon;
    public int customerStartDisFavFoodID;
    /// <summary>
    /// Filled the same way from the food at the disliked ID.
    /// </summary>
    public string customerStartDisFavFoodName;
    public Sprite customerStartDisFavFoodIcon;
}

/*** FoodResource ***/
[System.Serializable]
public class FoodResource
{
    public int foodID;
    public string foodName = string.Empty;
    public Sprite foodIcon;
    public List<Sprite> foodState = new List<Sprite>();
}

[System.Serializable]
public class FoodEffectResource
{
    public string foodEffectName = string.Empty;
    public Sprite foodEffectSprite;
}

/*** ImageResource ***/
[System.Serializable]
public class ImageResource
{
    public int imageListID;
    public string imageListName = string.Empty;
    public List<Sprite> imageList = new List<Sprite>();
}

/*** TextResource ***/
[System.Serializable]
public class TextTypeResource
{
    public int textTypeID;
    public string textTypeName = string.Empty;
    public List<TextResource> textResources = new List<TextResource>();
    /// <summary>
    /// Unity does not serialize dictionaries, so this stays out of the inspector. Database fills it
    /// lazily from textResources.
    /// </summary>
    public Dictionary<string, TextResource> dictNameToTextResource =
        new Dictionary<string, TextResource>();
}

[System.Serializable]
public class TextResource
{
    public int textID;
    public string textName = string.Empty;
    public string textDetail;
}

/*** GameModeResources ***/
[System.Serializable]
public class GameModeResources
{
    public int gameModeID;
    public string gameModeName = string.Empty;
    /// <summary>
    /// Stage order here is what the stage IDs index in SaveStageHighScore and UnlockNextStage.
    /// </summary>
    public List<GameStageResources> gameStageResourcesList = new List<GameStageResources>();
}

/*** GameStageResources ***/
[System.Serializable]
public class GameStageResources
{
    public int gameStageID;
    public string gameStageName = string.Empty;
    /// <summary>
    /// Overwritten from PlayerPrefs by Database.LoadPlayerProgress and set to true by
    /// UnlockNextStage.
    /// </summary>
    public bool gameStageIsUnlock;
    public int gameStageBackgroundID;
    public List<int> gameStageCustomerIDList = new List<int>();
    public float gameStageTime;
    /// <summary>
    /// Stored as a float, but saved to and loaded from PlayerPrefs as an int.
    /// </summary>
    public float gameStageHighScore;
    public int gameStageFlyQuantity;
    public int gameStageFlyLifeTime;
    public int gameStageFlyInGameMax;
    public int gameStageFlyGenerateChance;
    public int gameStageFlyGenerateQuantity;
    public float gameStageFirstGenerateFlyTime;
    public float gameStageNextGenerateFlyTime;
    public float gameStageFlySpoilFoodTime;
    public bool gameStageHaveConditions;
    public int gameStageScoreCondition;
    public int gameStageCustomerFavorFullCondition;
    public int gameStageSpoiledFoodCondition;
    public int gameStageRawBurntFoodCondition;
    public int gameStageCustomerFavorMiddleCondition;
    public int gameStageDisFavFoodCondition;
    public int gameStageFavFoodCondition;
    public int gameStageFavFoodPersonCondition;
    public List<GameStageFoodConditionResources> gameStageFoodConditionList =
        new List<GameStageFoodConditionResources>();
}

[System.Serializable]
public class GameStageFoodConditionResources
{
    public int gameStageFoodConditionID;
    public int gameStageFoodConditionQuantity;
}
