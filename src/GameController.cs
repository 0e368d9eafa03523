/*
 * Runs one round of a cooking game as a scene singleton. Awake calls SetGame, which resets state,
 * loads the stage from Database (or, with isDev, keeps the Inspector time), seats three shuffled
 * customers, turns their favourite and disliked foods into spawn percentages and spawns the first
 * food. Update counts the stage timer down while isGameStart is true, spawns flies through
 * FlyGenerate and calls GameOver once when time runs out. GameOver compares the stage conditions
 * with the round's counters, sets the win or fail title and staggers result animations. Food,
 * flies, trail and smoke all come from ObjectPooler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The Count fields and the score are only reset in this class; GameOver reads them to judge the
/// round.
/// </summary>
public class GameController : MonoBehaviour
{
    //遊戲控制器
    private static GameController instance;
    /// <summary>
    /// Set in Awake by the first GameController; any later one destroys its own GameObject, so this
    /// keeps returning the first.
    /// </summary>
    public static GameController Instance
    {
        get { return instance; }
    }

    /*所有關卡資料 Gameonly_*/
    public int gameStageID;
    /// <summary>
    /// Indexes Database.gameModeResourcesList together with gameStageID; OnStart also checks it for
    /// the value 1.
    /// </summary>
    public int gameModeID;
    public string gameStageName;
    public Image gameStageBackgroundImg;
    public int gameStageScore;
    public int gameStageHighScore;
    public int gameStageStartHighScore;
    /// <summary>
    /// Picks which GameOver branch runs: true checks every enabled condition, false only shows and
    /// submits the score.
    /// </summary>
    public bool gameStageHaveConditions;
    public int gameStageScoreCondition;
    public int gameStageCustomerFavorFullCondition;
    public int gameStageCustomerFavorFullCount;
    public int gameStageCustomerFavorMiddleCondition;
    public int gameStageCustomerFavorMiddleCount;
    /// <summary>
    /// GetGameStageInfo starts this at 3, not 0, so with a condition of 2 an untouched count passes
    /// the "&lt;" check.
    /// </summary>
    public int gameStageSpoiledFoodCondition;
    public int gameStageSpoiledFoodCount;
    public int gameStageRawBurntFoodCondition;
    public int gameStageRawBurntFoodCount;
    public int gameStageDisFavFoodCondition;
    public int gameStageDisFavFoodCount;
    public int gameStageFavFoodCondition;
    public int gameStageFavFoodPersonCondition;
    public int gameStageFavFoodPersonCount;
    /// <summary>
    /// Each entry pairs a food ID with a quantity; GameOver reads the served count for that ID from
    /// generateFoodList.
    /// </summary>
    public List<GameStageFoodConditionResources> gameStageFoodConditionList = new List<GameStageFoodConditionResources>();
    public List<string> gameStageTextConditionsList = new List<string>();
    /// <summary>
    /// After the first fly attempt, the spacing between later attempts in seconds.
    /// </summary>
    public float nextGenerateFlyTime;
    /// <summary>
    /// Delay before the first fly attempt; FlyGenerate sets it to 99999 after that attempt, so only
    /// GetGameStageInfo restores it.
    /// </summary>
    public float firstGenerateFlyTime;
    public int flyInGameMax;
    /// <summary>
    /// Flies currently out; FlyGenerate stops spawning once this reaches flyInGameMax.
    /// </summary>
    public int flyInGameCount;
    public int flyGenerateQuantity;
    /// <summary>
    /// Total flies left for the round; each spawn takes one and FlyGenerate does nothing at 0.
    /// </summary>
    public int flyQuantity;
    public float flyLifeTime;
    /// <summary>
    /// Seconds since the last fly attempt; FlyGenerate zeroes it on every attempt, hit or miss.
    /// </summary>
    public float flyGenerateTime;
    public float flyGenerateChance;
    public float flySpoilFoodTime;

    /// <summary>
    /// Each entry is the size of gameStageTextConditionsList just after that food's text was added,
    /// which is the UI slot the text lands in when shown from slot 1.
    /// </summary>
    public List<int> foodConditionUIIDList = new List<int>();
    /// <summary>
    /// These hold the UI slot of each condition, set the same way as foodConditionUIIDList.
    /// </summary>
    private int scoreConditionUIID;
    private int customerFavorFullConditionUIID;
    private int spoiledFoodConditionUIID;
    private int rawburntFoodConditionUIID;
    private int customerFavorMiddleConditionUIID;
    private int disfavFoodConditionUIID;
    private int favFoodConditionUIID;

    /*遊戲狀態UI*/
    public GameObject loadingPanel;
    /// <summary>
    /// Slot 0 holds the stage name or the WiN/Fail title, slots 1 and up the condition texts, and
    /// slots 7 and 8 the free-play best score and final score.
    /// </summary>
    public List<TextConditionsUI> gameStageTextConditionsUIList = new List<TextConditionsUI>();

    public GameObject GameConditionButtonPanel;
    public GameObject GameOverButtonPanel;
    public GameObject GameOverContinueButton;

    /*遊戲狀態*/
    public bool isDev;
    /// <summary>
    /// Only cleared in this class; while false Update does nothing and GenerateFoodChance also
    /// rerolls each customer's favourite food.
    /// </summary>
    public bool isGameStart;
    /// <summary>
    /// Makes the time-out in Update call GameOver once per round.
    /// </summary>
    public bool isGameOver;
    /// <summary>
    /// Only CheckGameCondition sets it true and SetGame clears it, so one failed check loses the
    /// round.
    /// </summary>
    public bool isLose;

    /*遊戲狀態UI*/
    public float startTimeLeft;
    /// <summary>
    /// Counted down in Update and clamped at 0.
    /// </summary>
    public float gameStageTimeLeft;
    public int previousNum;
    public int sameCount;

    /*介面UI*/
    public TextMeshProUGUI timeText;
    public TextMeshProUGUI gameOverScoreText;
    public TextMeshProUGUI gameOverBestScoreText;
    public Text scoreText;
    public Text scoreEffect;
    public GameObject gameStartPanel;
    public GameObject gameOverPanel;
    public GameObject gameConditionShowPanel;

    /*獲得下一個準備生成的食物*/
    public int generateNum = -99;
    /// <summary>
    /// Freshly drawn food waits here; newMeatSlot is the slot it moves to when it becomes
    /// draggable.
    /// </summary>
    public Transform nextMeatSlot;
    public Transform newMeatSlot;

    PotController newMeatSlotPotController;
    PotController nextMeatSlotPotController;

    /// <summary>
    /// Shuffled customer IDs; slots 0 to 2 take the first three. GenerateFoodChance also uses these
    /// IDs as indexes into customerResourceList, so each customer's ID must equal its position.
    /// </summary>
    public List<int> currentCustomerIDAry = new List<int>();
    /// <summary>
    /// Needs at least six entries, since GenerateNewFood reads indexes 0 to 5, and at least one per
    /// food resource for GetFoodList.
    /// </summary>
    public List<GenerateFoodList> generateFoodList = new List<GenerateFoodList>();

    MeatController foodObjMeatController;

    //方天的尾焰
    private GameObject trailEffect;
    public Transform TrailEffectParent;

    //料理生成後的煙霧
    public Transform SmokeEffectParent;
    GameObject smokeParticle;

    public Transform flyParent;
    public GameObject generateFoodObj;
    public GameObject meatDragParent;
    public FlyController flyObj;

    public List<PotController> allPotSlot = new List<PotController>();

    //+1分音效
    public AudioSource grillSoundEffect;
    /// <summary>
    /// Needs at least three slots; seating and GenerateFoodChance use indexes 0 to 2.
    /// </summary>
    public CustomerController[] CustomerSlot;

    /// <summary>
    /// The pot controllers are cached before SetGame because GenerateNewFood reads both of them at
    /// the end of SetGame.
    /// </summary>
    private void Awake()
    {
        //遊戲啟動，如果沒有Controller，就初始化
        if (Instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        // Runs before SetGame, so UIManager sees whatever stage data was set before this load.
        UIManager.Instance.UpdateGameInfo();
        newMeatSlotPotController = newMeatSlot.GetComponent<PotController>();
        nextMeatSlotPotController = nextMeatSlot.GetComponent<PotController>();
        SetGame();
    }


    /// <summary>
    /// Moves the condition panel off screen instead of disabling it; GameOver brings it back to the
    /// origin.
    /// </summary>
    public void OnStart()
    {
        //準備開始遊戲
        if (gameModeID == 1)
        {
            // In mode 1 the slot-7 animation is set back to Default before the round starts.
            gameStageTextConditionsUIList[7].textConditionsUIAnim.SetTrigger("Default");
        }

        gameConditionShowPanel.transform.localPosition = new Vector2(2000, 2000);
        gameStartPanel.SetActive(true);
    }

    public void Start()
    {
    }

    /// <summary>
    /// Order matters: food counts are cleared before GenerateFoodChance adds to them, customers are
    /// shuffled before it reads the first three, and percentages exist before GenerateNewFood
    /// draws.
    /// </summary>
    public void SetGame()
    {
        // GenerateFoodChance increments the favourite and disliked counts, so without this they
        // would pile up from round to round.
        ClearFoodList();

        isGameStart = false;
        isGameOver = false;
        isLose = false;
        // Hides the loading panel by moving it off screen.
        loadingPanel.transform.localPosition = new Vector2(1000, 2000);

        GetCustomerResource();
        CustomerShuffle();

        //然後要判斷是否是開發模式

        if (isDev == true)
        {
            // In isDev mode no stage is loaded; the time comes from startTimeLeft and the
            // customers are drawn and shuffled again.
            gameStageTimeLeft = startTimeLeft;
            GetCustomerResource();
            CustomerShuffle();
        }
        else
        {
            // Loads time, fly settings and conditions, and fills the condition UI.
            GetGameStageInfo();
        }

        GenerateFoodChance();

        // Score and fly clock restart at zero, so the first fly attempt waits the full
        // firstGenerateFlyTime again.
        gameStageScore = 0;
        ScoreManager._score = 0;
        flyGenerateTime = 0;

        foreach (CustomerController obj in CustomerSlot)
        {
            obj.ResetCustomer();
        }

        UIManager.Instance.ResetScoreText();

        // The trail object is fetched from the pool once and kept across rounds.
        if (!trailEffect)
        {
            trailEffect = ObjectPooler.Instance.GetPooledObject("TrailEffect");
        }

        GenerateNewFood();

        gameOverPanel.SetActive(false);
    }

    /// <summary>
    /// Every counter is reset, and every condition is set to -99, which CheckGameCondition ignores.
    /// Each condition found in the stage data then adds one text in a fixed order, and its UI slot
    /// is recorded as the list count. For example, a stage with only a score and a spoiled-food
    /// condition puts the score in slot 1 and spoiled food in slot 2.
    /// </summary>
    public void GetGameStageInfo()
    {
        /*獲得對的gameStageInfo 初始化所有遊戲條件*/
        gameStageID = SceneManage.Instance.currentgameStageID;
        gameModeID = SceneManage.Instance.currentgameModeID;

        GameStageResources tempStageResource = Database.Instance.gameModeResourcesList[gameModeID].gameStageResourcesList[gameStageID];
        gameStageName = tempStageResource.gameStageName;
        gameStageTimeLeft = tempStageResource.gameStageTime;
        // The stored high score is truncated to an int.
        gameStageHighScore = (int)tempStageResource.gameStageHighScore;
        gameStageHaveConditions = tempStageResource.gameStageHaveConditions;
        flyQuantity = tempStageResource.gameStageFlyQuantity;
        nextGenerateFlyTime = tempStageResource.gameStageNextGenerateFlyTime;
        firstGenerateFlyTime = tempStageResource.gameStageFirstGenerateFlyTime;
        flyLifeTime = tempStageResource.gameStageFlyLifeTime;
        flyGenerateChance = tempStageResource.gameStageFlyGenerateChance;
        flyInGameMax = tempStageResource.gameStageFlyInGameMax;
        flyGenerateQuantity = tempStageResource.gameStageFlyGenerateQuantity;
        flySpoilFoodTime = tempStageResource.gameStageFlySpoilFoodTime;
        flyInGameCount = 0;

        gameStageRawBurntFoodCount = 0;
        gameStageSpoiledFoodCount = 0;
        gameStageCustomerFavorFullCount = 0;
        gameStageCustomerFavorMiddleCount = 3;
        gameStageDisFavFoodCount = 0;
        gameStageFavFoodPersonCount = 0;

        gameStageScoreCondition = -99;
        gameStageCustomerFavorFullCondition = -99;
        gameStageSpoiledFoodCondition = -99;
        gameStageRawBurntFoodCondition = -99;
        gameStageCustomerFavorMiddleCondition = -99;
        gameStageDisFavFoodCondition = -99;
        gameStageFavFoodCondition = -99;
        gameStageFavFoodPersonCondition = -99;

        gameStageTextConditionsList.Clear();
        // The last round's food conditions and their slots go too, so a replay lists only its own.
        gameStageFoodConditionList.Clear();
        foodConditionUIIDList.Clear();

        // Hides last round's condition slots before new texts are written.
        ClearGameConditions();

        gameConditionShowPanel.SetActive(true);

        // The condition button panel is shown; GameOver swaps it for the game-over buttons.
        GameConditionButtonPanel.SetActive(true);
        GameOverButtonPanel.SetActive(false);
        GameOverContinueButton.SetActive(false);


        /*該關卡是否存在條件*/
        if (gameStageHaveConditions == true)
        {
            // Background comes from image group 3, indexed by the stage's background ID.
            gameStageBackgroundImg.sprite = Database.Instance.imageResourceList[3].imageList[tempStageResource.gameStageBackgroundID];

            // A value of 0 in the stage data means the condition is absent, so it stays at -99.
            if (tempStageResource.gameStageScoreCondition != 0)
            {
                gameStageScoreCondition = tempStageResource.gameStageScoreCondition;
                AddNewCondictionText(0, gameStageScoreCondition);
                scoreConditionUIID = gameStageTextConditionsList.Count;
            }
            if (tempStageResource.gameStageCustomerFavorFullCondition != 0)
            {
                gameStageCustomerFavorFullCondition = tempStageResource.gameStageCustomerFavorFullCondition;
                AddNewCondictionText(1, gameStageCustomerFavorFullCondition);
                customerFavorFullConditionUIID = gameStageTextConditionsList.Count;
            }
            if (tempStageResource.gameStageSpoiledFoodCondition != 0)
            {
                gameStageSpoiledFoodCondition = tempStageResource.gameStageSpoiledFoodCondition;
                AddNewCondictionText(2, gameStageSpoiledFoodCondition);
                spoiledFoodConditionUIID = gameStageTextConditionsList.Count;
            }
            if (tempStageResource.gameStageFoodConditionList.Count > 0)
            {
                // A new list is built here, so the Clear at the top of the next load leaves the
                // Database's own list untouched.
                gameStageFoodConditionList = new List<GameStageFoodConditionResources>(tempStageResource.gameStageFoodConditionList);
                foreach (GameStageFoodConditionResources foodCondition in gameStageFoodConditionList)
                {
                    // Texts 3 and 4 wrap the food name and the required quantity.
                    AddNewCondictionText(3, 4, Database.Instance.foodResourceList[foodCondition.gameStageFoodConditionID].foodName, foodCondition.gameStageFoodConditionQuantity);
                    foodConditionUIIDList.Add(gameStageTextConditionsList.Count);
                }
            }
            if (tempStageResource.gameStageRawBurntFoodCondition != 0)
            {
                gameStageRawBurntFoodCondition = tempStageResource.gameStageRawBurntFoodCondition;
                AddNewCondictionText(7, tempStageResource.gameStageRawBurntFoodCondition);
                rawburntFoodConditionUIID = gameStageTextConditionsList.Count;
            }
            if (tempStageResource.gameStageDisFavFoodCondition != 0)
            {
                gameStageDisFavFoodCondition = tempStageResource.gameStageDisFavFoodCondition;
                AddNewCondictionText(8, gameStageDisFavFoodCondition);
                disfavFoodConditionUIID = gameStageTextConditionsList.Count;
            }
            if (tempStageResource.gameStageCustomerFavorMiddleCondition != 0)
            {
                gameStageCustomerFavorMiddleCondition = tempStageResource.gameStageCustomerFavorMiddleCondition;
                AddNewCondictionText(9, gameStageCustomerFavorMiddleCondition);
                customerFavorMiddleConditionUIID = gameStageTextConditionsList.Count;
            }
            // This condition is enabled by the person count alone; GameOver checks only
            // gameStageFavFoodPersonCount, while the food value appears only in the text.
            if (tempStageResource.gameStageFavFoodPersonCondition != 0)
            {
                gameStageFavFoodCondition = tempStageResource.gameStageFavFoodCondition;
                gameStageFavFoodPersonCondition = tempStageResource.gameStageFavFoodPersonCondition;
                AddNewCondictionText(10, 11, 12, gameStageFavFoodCondition, gameStageFavFoodPersonCondition);
                favFoodConditionUIID = gameStageTextConditionsList.Count;
            }

            // Slot 0 gets the name and the texts fill slots 1 onward, matching the recorded UI
            // slots.
            ShowGameConditions(1);
        }
        /*不存在條件*/
        else
        {
            // Int Random.Range excludes the upper bound, so any image in group 3 may be picked;
            // the group must not be empty.
            int randomBackgroundID = Random.Range(0, Database.Instance.imageResourceList[3].imageList.Count);

            gameStageBackgroundImg.sprite = Database.Instance.imageResourceList[3].imageList[randomBackgroundID];

            // Free play shows only the best score, using text 5.
            AddNewCondictionText(5, gameStageHighScore);

            ShowGameConditions(7);

            // The best-score text animates in after half a second.
            StartCoroutine(WaitForAnim(gameStageTextConditionsUIList[7].textConditionsUIAnim, 0.5f, "ShowText"));
        }
    }

    bool AnimatorIsPlaying()
    {
        // True while the current state on layer 0 has not finished one full pass of its clip.
        return gameStageTextConditionsUIList[7].textConditionsUIAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f;
    }

    /// <summary>
    /// Writes texts into consecutive slots from startTextID, with no bounds check, so the UI list
    /// needs startTextID plus the text count entries.
    /// </summary>
    public void ShowGameConditions(int startTextID)
    {
        UIManager.Instance.SetUIText(gameStageTextConditionsUIList[0].textConditionsUIText,gameStageName);
        foreach (string condition in gameStageTextConditionsList)
        {
            gameStageTextConditionsUIList[startTextID].textConditionsUIObj.SetActive(true);
            UIManager.Instance.SetUIText(gameStageTextConditionsUIList[startTextID].textConditionsUIText, condition);
            startTextID++;
        }
    }

    public void ClearGameConditions()
    {
        // Only active slots are hidden; slots with no object are skipped.
        foreach (TextConditionsUI txtCondition in gameStageTextConditionsUIList)
        {
            if (txtCondition.textConditionsUIObj != null)
            {
                if (txtCondition.textConditionsUIObj.activeSelf)
                {
                    txtCondition.textConditionsUIObj.SetActive(false);
                    if (txtCondition.textConditionsUIAnim != null)
                    {
                        // The reset to Default is sent only while the state has not yet run one
                        // whole clip (normalized time under 1), that is, while it counts as playing.
                        if (txtCondition.textConditionsUIAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                        {
                            txtCondition.textConditionsUIAnim.SetTrigger("Default");
                        }
                    }

                }
            }
        }
    }

    public void ShowCorrect()
    {
        // Every active slot must have an animator here, since unlike ClearGameConditions there is
        // no null check.
        foreach (TextConditionsUI txtCondition in gameStageTextConditionsUIList)
        {
            if (txtCondition.textConditionsUIObj != null)
            {
                if (txtCondition.textConditionsUIObj.activeSelf)
                {
                    txtCondition.textConditionsUIAnim.SetTrigger("ShowCorrect");
                }
            }
        }
    }

    public void GetCustomerResource()
    {
        // Cleared first, so a replay in place does not seat the same customer twice.
        currentCustomerIDAry.Clear();
        // IDs are added in database order; CustomerShuffle then mixes them.
        for (int i = 0; i < Database.Instance.customerResourceList.Count; i++)
        {
            currentCustomerIDAry.Add(Database.Instance.customerResourceList[i].customerID);
        }
    }

    public void CustomerShuffle()
    {
        //洗牌 遊戲開始初始化
        int temp;

        // Each position i is swapped with a random position j drawn from the whole list; when j
        // equals i the entry stays.
        for (int i = 0; i < currentCustomerIDAry.Count; i++)
        {
            //生成一個Random
            int j = Random.Range(0, currentCustomerIDAry.Count);
            temp = currentCustomerIDAry[j];
            currentCustomerIDAry[j] = currentCustomerIDAry[i];
            currentCustomerIDAry[i] = temp;
        }
    }

    //遊戲一開始就生成新的客人
    public void SetAllNewCustomer()
    {
        //第一次生成newCustomer
        for (int i = 0; i <= 2; i++)
        {
            // Seats the first three shuffled IDs, so at least three customers must exist.
            CustomerSlot[i].customerID = currentCustomerIDAry[i];
            CustomerSlot[i].SetCustomer();
        }
    }

    public void ClearFoodList()
    {
        foreach (GenerateFoodList foodList in generateFoodList)
        {
            // -99 is outside the food ID range, so an entry left like this makes GenerateNewFood
            // wait and draw again.
            foodList.generateFoodID = -99;
            foodList.generateFoodPercent = 0;
            foodList.generateDisFoodCount = 0;
            foodList.generateFavFoodCount = 0;
            foodList.foodserveCount = 0;
            foodList.isRelateToCustomer = false;
        }
    }

    //只有在乾坤卷軸的時候會使用到
    public void SetSelectedNewCustomer(int customerSlotID, int targetCustomer)
    {
        // targetCustomer is a position in the shuffled list, not a customer ID.
        CustomerSlot[customerSlotID].customerID = currentCustomerIDAry[targetCustomer];
        CustomerSlot[customerSlotID].SetCustomer();
    }

    public void GetFoodList()
    {
        // Entry i gets food i's ID; entries past the food count keep -99 from ClearFoodList.
        for (int i = 0; i < Database.Instance.foodResourceList.Count; i++)
        {
            generateFoodList[i].generateFoodID = Database.Instance.foodResourceList[i].foodID;
        }
    }

    /// <summary>
    /// Each seated customer's start favourite and disliked food gets one count. Worked case: 6
    /// foods, 4 of them linked, gives an unlinked rate of 33.3, capped to 20, and a linked rate of
    /// 80, which takes 50/30. A favourite count is then worth 16.67, a dislike 10, and each of the
    /// 2 unlinked foods 10, for a total of 100.
    /// </summary>
    public void GenerateFoodChance()
    {
        GetFoodList();

        int relateToCustomerFoodCount = 0;

        for (int i = 0; i <= 2; i++)
        {
            // Refreshes the seating from the shuffled list, so slot IDs match what the counts
            // below use.
            CustomerSlot[i].customerID = currentCustomerIDAry[i];
            //當客人是後面生成的時候，他喜歡的食物會是隨機的

            if (isGameStart == false)
            {
                CustomerSlot[i].SetCustomerRandomFood();
            }

            // The counts use the database's start food IDs as indexes into generateFoodList, so a
            // food's ID must equal its entry index.
            generateFoodList[Database.Instance.customerResourceList[currentCustomerIDAry[i]].customerStartFavFoodID].generateFavFoodCount++;
            generateFoodList[Database.Instance.customerResourceList[currentCustomerIDAry[i]].customerStartDisFavFoodID].generateDisFoodCount++;
        }

        foreach (GenerateFoodList foodList in generateFoodList)
        {
            // A food that is one customer's favourite and another's dislike gets both counts and
            // one linked flag.
            if (foodList.generateDisFoodCount != 0 || foodList.generateFavFoodCount != 0)
            {
                foodList.isRelateToCustomer = true;
            }
            else
            {
                foodList.isRelateToCustomer = false;
            }

            if (foodList.isRelateToCustomer == true)
            {
                relateToCustomerFoodCount++;
            }
        }

        // Stored as float so the division below keeps its fraction.
        float totalFoodCount = Database.Instance.foodResourceList.Count;
        float unrelatetToCustomerFoodCount = totalFoodCount - relateToCustomerFoodCount;

        //先得到比率
        float unrelateToCustomerFoodRate = unrelatetToCustomerFoodCount / totalFoodCount * 100f;
        // Foods not linked to any customer share at most 20 percent.
        if (unrelateToCustomerFoodRate > 20f)
        {
            unrelateToCustomerFoodRate = 20f;
        }
        float relateToCustomerFoodRate = 100f - unrelateToCustomerFoodRate;

        float tempFav;
        float tempDis;
        // Above 80 only happens when the unlinked rate is under 20; the linked shares then rise to
        // 53 and 32.
        if (relateToCustomerFoodRate > 80f)
        {
            tempFav = 53f;
            tempDis = 32f;
        }
        else
        {
            tempFav = 50f;
            tempDis = 30f;
        }

        // One third of each share per count, one for each of the three seated customers.
        float relateToFavCustomerFoodPercent = tempFav / 3f;
        float relateToDisFavCustomerFoodPercent = tempDis / 3f;

        // When every food is linked this is 0 divided by 0, but no unlinked entry then reads it.
        float unrelateToCustomerFoodPercent = unrelateToCustomerFoodRate / unrelatetToCustomerFoodCount;

        foreach (GenerateFoodList foodList in generateFoodList)
        {
            if (foodList.isRelateToCustomer == true)
            {
                foodList.generateFoodPercent = foodList.generateFavFoodCount * relateToFavCustomerFoodPercent + foodList.generateDisFoodCount * relateToDisFavCustomerFoodPercent;
            }
            else
            {
                foodList.generateFoodPercent = unrelateToCustomerFoodPercent;
            }
        }
    }

    /// <summary>
    /// The roll is an int from 0 to 99, checked against running sums of the first six percentages.
    /// With 20 and 10 at the front, a roll of 25 misses 20, fits under 30 and picks entry 1.
    /// </summary>
    public void GenerateNewFood()
    {
        previousNum = generateNum;
        int randomPercentage = Random.Range(0, 100);

        if (randomPercentage < generateFoodList[0].generateFoodPercent)
        {
            generateNum = generateFoodList[0].generateFoodID;
        }
        else if (randomPercentage  < generateFoodList[0].generateFoodPercent + generateFoodList[1].generateFoodPercent)
        {
            generateNum = generateFoodList[1].generateFoodID;
        }
        else if (randomPercentage < generateFoodList[0].generateFoodPercent + generateFoodList[1].generateFoodPercent + generateFoodList[2].generateFoodPercent)
        {
            generateNum = generateFoodList[2].generateFoodID;
        }
        else if (randomPercentage < generateFoodList[0].generateFoodPercent + generateFoodList[1].generateFoodPercent + generateFoodList[2].generateFoodPercent + generateFoodList[3].generateFoodPercent)
        {
            generateNum = generateFoodList[3].generateFoodID;
        }
        else if (randomPercentage < generateFoodList[0].generateFoodPercent + generateFoodList[1].generateFoodPercent + generateFoodList[2].generateFoodPercent + generateFoodList[3].generateFoodPercent + generateFoodList[4].generateFoodPercent)
        {
            generateNum = generateFoodList[4].generateFoodID;
        }
        else
        {
            // Any roll at or above the sum of the first five lands on entry 5, so entries past
            // index 5 are never drawn.
            generateNum = generateFoodList[5].generateFoodID;
        }

        // sameCount is set from the first draw only; the redraw below does not update it.
        if (generateNum == previousNum)
        {
            sameCount++;
        }
        else
        {
            sameCount = 0;
        }

        // A repeat of the previous food gets a single redraw, which may land on the same food
        // again.
        if (sameCount >= 1)
        {
            //重新生成菜單  但其實還是有可能遊戲畫面上會有四個一樣的菜單
            randomPercentage = Random.Range(0, 100);
            if (randomPercentage < generateFoodList[0].generateFoodPercent)
            {
                generateNum = generateFoodList[0].generateFoodID;
            }
            else if (randomPercentage < generateFoodList[0].generateFoodPercent + generateFoodList[1].generateFoodPercent)
            {
                generateNum = generateFoodList[1].generateFoodID;
            }
            else if (randomPercentage < generateFoodList[0].generateFoodPercent + generateFoodList[1].generateFoodPercent + generateFoodList[2].generateFoodPercent)
            {
                generateNum = generateFoodList[2].generateFoodID;
            }
            else if (randomPercentage < generateFoodList[0].generateFoodPercent + generateFoodList[1].generateFoodPercent + generateFoodList[2].generateFoodPercent + generateFoodList[3].generateFoodPercent)
            {
                generateNum = generateFoodList[3].generateFoodID;
            }
            else if (randomPercentage < generateFoodList[0].generateFoodPercent + generateFoodList[1].generateFoodPercent + generateFoodList[2].generateFoodPercent + generateFoodList[3].generateFoodPercent + generateFoodList[4].generateFoodPercent)
            {

                generateNum = generateFoodList[4].generateFoodID;
            }
            else
            {
                generateNum = generateFoodList[5].generateFoodID;
            }
        }


        // Only an ID inside the food table is spawned; anything else, such as -99, is retried by
        // the coroutine.
        if (generateNum >= 0 && generateNum < Database.Instance.foodResourceList.Count)
        {
            // New food is placed at nextMeatSlot and set up for the drawn ID.
            generateFoodObj = ObjectPooler.Instance.GetPooledObject("Food");
            generateFoodObj.transform.SetParent(nextMeatSlot.transform);
            generateFoodObj.transform.position = nextMeatSlot.transform.position;
            foodObjMeatController = generateFoodObj.GetComponent<MeatController>();
            foodObjMeatController.SetMeat(generateNum);

            //如果撞到new Meat就把這個東西移到同一格 反之一樣
            //沒有Item上的話
            if (!newMeatSlotPotController.objItem)
            {
                foodObjMeatController.canvasGroup.blocksRaycasts = true;
                generateFoodObj.transform.SetParent(newMeatSlot.transform);
                if (!nextMeatSlotPotController.objItem)
                {
                    GenerateNewFood();
                }
            }

        }
        else
        {
            StartCoroutine(WaitForGenerateFoodChance());
        }
    }

    IEnumerator WaitForGenerateFoodChance()
    {
        // Waits 2 seconds; an ID still outside the food table is drawn again instead of spawned.
        yield return new WaitForSeconds(2.0f);
        if (generateNum < 0 || generateNum >= Database.Instance.foodResourceList.Count)
        {
            GenerateNewFood();
            yield break;
        }

        // Same spawn and slot handoff as GenerateNewFood.
        generateFoodObj = ObjectPooler.Instance.GetPooledObject("Food");
        generateFoodObj.transform.SetParent(nextMeatSlot.transform);
        generateFoodObj.transform.position = nextMeatSlot.transform.position;
        foodObjMeatController = generateFoodObj.GetComponent<MeatController>();
        foodObjMeatController.SetMeat(generateNum);

        //如果撞到new Meat就把這個東西移到同一格 反之一樣
        //沒有Item上的話
        if (!newMeatSlotPotController.objItem)
        {
            foodObjMeatController.canvasGroup.blocksRaycasts = true;
            generateFoodObj.transform.SetParent(newMeatSlot.transform);
            if (!nextMeatSlotPotController.objItem)
            {
                GenerateNewFood();
            }
        }
    }

    //時間減少的時候
    void Update()
    {
        // Nothing counts down or spawns until isGameStart is set.
        if (isGameStart == true)
        {
            FlyGenerate();

            gameStageTimeLeft -= Time.deltaTime;

            //時間夾住只能在0~+inf之間
            if (gameStageTimeLeft <= 0)
            {
                // Clamped so the shown time never goes negative.
                gameStageTimeLeft = 0;

                if (isGameOver == false)
                {
                    isGameOver = true;
                    GameOver();
                }
            }
        }
    }

    /// <summary>
    /// Flies come in two phases. The first attempt comes after firstGenerateFlyTime, which is then
    /// pushed to 99999; each later attempt comes every nextGenerateFlyTime. With 10 and 5, attempts
    /// come at about 10 s, 15 s, 20 s and so on. Each hit spawns up to flyGenerateQuantity flies.
    /// </summary>
    private void FlyGenerate()
    {
        if (flyQuantity > 0)
        {
            flyGenerateTime += Time.deltaTime;

            if (flyGenerateTime > firstGenerateFlyTime)
            {
                flyGenerateTime = 0;
                firstGenerateFlyTime = 99999;

                //是否生成第一隻
                // Each interval rolls once against flyGenerateChance. A miss still resets the
                // timer, so the next try waits a full interval.
                if (Random.value < flyGenerateChance)
                {
                    int i = 0;
                    // Stops at the per-attempt quantity, the on-screen maximum or the remaining
                    // budget, whichever comes first.
                    while (i < flyGenerateQuantity && flyInGameCount < flyInGameMax && flyQuantity > 0)
                    {
                        flyObj = ObjectPooler.Instance.GetPooledObject("Fly").GetComponent<FlyController>();

                        // A flyLifeTime of -999 marks a free fly; a fly in use is passed over and
                        // the loop asks the pool again without counting.
                        if (flyObj.flyLifeTime == -999)
                        {
                            flyObj.transform.SetParent(flyParent);
                            flyObj.flyLifeTime = flyLifeTime;
                            flyObj.gameObject.SetActive(true);
                            // Scale is reset to one after reparenting under flyParent.
                            flyObj.transform.localScale = Vector3.one;
                            flyQuantity--;
                            flyInGameCount++;
                            i++;
                        }
                    }
                }
            }
            else if (flyGenerateTime > nextGenerateFlyTime)
            {
                // Only the timer resets here; firstGenerateFlyTime already holds 99999.
                flyGenerateTime = 0;

                //是否生成第二隻
                if (Random.value < flyGenerateChance)
                {
                    int i = 0;
                    while (i < flyGenerateQuantity && flyInGameCount < flyInGameMax && flyQuantity > 0)
                    {
                        flyObj = ObjectPooler.Instance.GetPooledObject("Fly").GetComponent<FlyController>();

                        if (flyObj.flyLifeTime == -999)
                        {
                            flyObj.transform.parent = flyParent;
                            flyObj.flyLifeTime = flyLifeTime;
                            flyObj.gameObject.SetActive(true);
                            flyQuantity--;
                            flyInGameCount++;
                            i++;
                        }
                    }
                }
            }
        }
    }

    //如果是大於 等於必須少於 小於必須大於
    //確認該遊戲條件是否有符合
    public void CheckGameCondition(int gameCondition, int gameValue, int gameUIAnimID, string gameConditionSymbol, List<Animator> tempAnim)
    {
        // The symbol names the losing comparison: when gameValue compared to gameCondition holds,
        // isLose is set; otherwise the slot's animator is added to tempAnim. Any condition of 0 or
        // less, including -99, is skipped, and an unknown symbol does nothing. With a score
        // condition of 500 and "<", 420 loses and 650 adds the animator.
        switch (gameConditionSymbol)
        {
            case ">":
                if (gameCondition > 0)
                {
                    if (gameValue > gameCondition)
                    {
                        isLose = true;
                    }
                    else
                    {
                        tempAnim.Add(gameStageTextConditionsUIList[gameUIAnimID].textConditionsUIAnim);
                    }
                }
                break;
            case "=":
                if (gameCondition > 0)
                {
                    if (gameValue == gameCondition)
                    {
                        isLose = true;
                    }
                    else
                    {
                        tempAnim.Add(gameStageTextConditionsUIList[gameUIAnimID].textConditionsUIAnim);
                    }
                }
                break;
            case "<":
                if (gameCondition > 0)
                {
                    if (gameValue < gameCondition)
                    {
                        isLose = true;
                    }
                    else
                    {
                        tempAnim.Add(gameStageTextConditionsUIList[gameUIAnimID].textConditionsUIAnim);
                    }
                }
                break;
            case "<=":
                if (gameCondition > 0)
                {
                    if (gameValue <= gameCondition)
                    {
                        isLose = true;
                    }
                    else
                    {
                        tempAnim.Add(gameStageTextConditionsUIList[gameUIAnimID].textConditionsUIAnim);
                    }
                }
                break;
            case ">=":
                if (gameCondition > 0)
                {
                    if (gameValue >= gameCondition)
                    {
                        isLose = true;
                    }
                    else
                    {
                        tempAnim.Add(gameStageTextConditionsUIList[gameUIAnimID].textConditionsUIAnim);
                    }
                }
                break;
        }
    }

    void GameOver()
    {
        // Stops Update's countdown and fly spawning.
        isGameStart = false;

        List<Animator> gameStageConditionAnim = new List<Animator>();
        //兩種遊戲模式
        gameConditionShowPanel.transform.localPosition = Vector2.zero;//0,0

        GameConditionButtonPanel.SetActive(false);
        GameOverButtonPanel.SetActive(true);


        // Free play has no win or fail: slot 8 shows text 6 with the score, the score is
        // submitted, and slots 7 and 8 animate at 0.5 s and 1.0 s.
        if (gameStageHaveConditions == false)
        {
            //關卡條件ID:6
            gameStageTextConditionsUIList[8].textConditionsUIObj.SetActive(true);

            gameStageTextConditionsUIList[8].textConditionsUIText.text = Database.Instance.textTypeResourcesList[3].textResources[6].textDetail + gameStageScore.ToString();

            ScoreManager.Instance.SubmitNewPlayerScore(gameStageScore, gameModeID, gameStageID);

            //遊玩過關卡的UI動畫
            gameStageConditionAnim.Add(gameStageTextConditionsUIList[7].textConditionsUIAnim);
            gameStageConditionAnim.Add(gameStageTextConditionsUIList[8].textConditionsUIAnim);
            int i = 0;
            float time = 0.5f;
            while (i < gameStageConditionAnim.Count)
            {
                StartCoroutine(WaitForAnim(gameStageConditionAnim[i], time, "ShowText"));
                i++;
                time += 0.5f;
            }
            
        }
        else
        {
            // The title is cleared until the checks decide WiN or Fail.
            UIManager.Instance.SetUIText(gameStageTextConditionsUIList[0].textConditionsUIText, string.Empty);

            // "<" makes a count a minimum and ">=" makes it a maximum: the score must reach its
            // target, while spoiled, raw or burnt and disliked food must stay below theirs.
            CheckGameCondition(gameStageScoreCondition, gameStageScore, scoreConditionUIID, "<", gameStageConditionAnim);
            CheckGameCondition(gameStageSpoiledFoodCondition, gameStageSpoiledFoodCount, spoiledFoodConditionUIID, ">=", gameStageConditionAnim);
            CheckGameCondition(gameStageCustomerFavorFullCondition, gameStageCustomerFavorFullCount, customerFavorFullConditionUIID, "<", gameStageConditionAnim);
            CheckGameCondition(gameStageRawBurntFoodCondition, gameStageRawBurntFoodCount, rawburntFoodConditionUIID, ">=", gameStageConditionAnim);
            CheckGameCondition(gameStageDisFavFoodCondition, gameStageDisFavFoodCount, disfavFoodConditionUIID, ">=", gameStageConditionAnim);
            CheckGameCondition(gameStageCustomerFavorMiddleCondition, gameStageCustomerFavorMiddleCount, customerFavorMiddleConditionUIID, "<", gameStageConditionAnim);
            CheckGameCondition(gameStageFavFoodPersonCondition, gameStageFavFoodPersonCount, favFoodConditionUIID, "<", gameStageConditionAnim);

            int foodConditionUIIDCount = 0;
            foreach (GameStageFoodConditionResources foodcondition in gameStageFoodConditionList)
            {
                
                // The served count must exceed the quantity: with 5, serving 5 loses and serving 6
                // passes. Conditions are paired with UI slots by order in foodConditionUIIDList.
                CheckGameCondition(foodcondition.gameStageFoodConditionQuantity, generateFoodList[foodcondition.gameStageFoodConditionID].foodserveCount, foodConditionUIIDList[foodConditionUIIDCount], "<=", gameStageConditionAnim);
                foodConditionUIIDCount++;
            }


            // A win shows WiN, submits the score, unlocks the next stage and shows the continue
            // button.
            if (isLose == false)
            {
                //恭喜通過!!!Congratulation!!!
                UIManager.Instance.SetUIText(gameStageTextConditionsUIList[0].textConditionsUIText,"WiN");
                UIManager.Instance.UpdateGameOverInfo();

                ScoreManager.Instance.SubmitNewPlayerScore(gameStageScore, gameModeID, gameStageID);
                //每次通關時解開下個關卡
                Database.Instance.UnlockNextStage(gameModeID, gameStageID);
                GameOverContinueButton.SetActive(true);

            }
            else
            {
                //歹勢見笑了
                UIManager.Instance.SetUIText(gameStageTextConditionsUIList[0].textConditionsUIText, "Fail");
            }

            //遊玩過關卡的UI動畫
            for (int i = 0; i < gameStageConditionAnim.Count; i++)
            {
                // The int index is the delay in seconds, so passed conditions tick at 0, 1, 2
                // seconds and so on.
                StartCoroutine(WaitForAnim(gameStageConditionAnim[i], i , "ShowCorrect"));
            }

        }

        //隨機20%機率播放廣告
        if (UnityAdsPlacement.Instance)
        {
            // Random.value lies in 0 to 1, so values at or above 0.8 give about a one-in-five
            // chance, and only when an ad placement exists.
            float playAdChance = Random.value;
            if (playAdChance >= 0.8f)
            {
                UnityAdsPlacement.Instance.ShowAd();
            }
        }
    }



    /// <summary>
    /// Waits tempTime seconds, then fires the trigger on the given animator.
    /// </summary>
    IEnumerator WaitForAnim(Animator tempAnim, float tempTime, string triggerName)
    {
        yield return new WaitForSeconds(tempTime);
        tempAnim.SetTrigger(triggerName);
    }

    public void CheckNewMeatSlot()
    {
        // Moves the last spawned food into the empty newMeatSlot, makes it draggable and draws the
        // next one; this relies on generateFoodObj still being the food waiting at nextMeatSlot.
        if (!newMeatSlotPotController.objItem)
        {
            generateFoodObj.transform.SetParent(newMeatSlot.transform);
            foodObjMeatController.canvasGroup.blocksRaycasts = true;
            GenerateNewFood();
        }
    }

    public void ClearObjPooler()
    {
        // Objects already parented to the pooler are left as they are, even if active.
        foreach (GameObject obj in ObjectPooler.Instance.pooledObjects)
        {
            //如果沒放在還原位置 就放在還原位置
            if(obj.transform.parent != ObjectPooler.Instance.transform) { 
            obj.transform.SetParent(ObjectPooler.Instance.transform);
            obj.SetActive(false);
            // A fly sent back while it was still flying is free again, or FlyGenerate's loop
            // would wait on it for ever.
            FlyController fly = obj.GetComponent<FlyController>();
            if (fly)
            {
                fly.flyLifeTime = -999;
            }
            }

        }
    }

    /// <summary>
    /// Needs trailEffect from SetGame; it is reparented only when it sits elsewhere, then centred,
    /// set to unit scale and pointed at the food before it is shown.
    /// </summary>
    public void SetTrailEffect(GameObject meatTargetObj)
    {
        //放到lv0的just effect 就不需要改變大小
        if (trailEffect.transform.parent != TrailEffectParent.transform)
        {
            trailEffect.transform.SetParent(TrailEffectParent.transform);
        }
        trailEffect.transform.localPosition = Vector3.zero;
        trailEffect.transform.localScale = Vector3.one;
        trailEffect.GetComponent<EffectParticleController>().meatTargetObj = meatTargetObj;

        trailEffect.SetActive(true);
    }

    public void ResetTrailEffect()
    {
        // The null check lets this run before SetGame has fetched the trail.
        if (trailEffect != null)
        {
            trailEffect.SetActive(false);
        }

    }

    public void PlaySmokeParticle(Transform targetPos, GameObject meatTargetObj, GameObject potTargetObj)
    {
        // Position is set before SetParent, which keeps world position, so the smoke stays over
        // targetPos after reparenting.
        smokeParticle = ObjectPooler.Instance.GetPooledObject("SmokeEffect");
        smokeParticle.transform.position = targetPos.transform.position;
        smokeParticle.transform.SetParent(SmokeEffectParent.transform);
        smokeParticle.transform.localScale = Vector3.one;
        // The smoke covers the pot, so it hands clicks and drags to the food and drops to the pot.
        EffectParticleController smokeEffect = smokeParticle.GetComponent<EffectParticleController>();
        smokeEffect.meatTargetObj = meatTargetObj;
        smokeEffect.potTargetObj = potTargetObj;
        smokeParticle.SetActive(true);
    }

    public void AddNewCondictionText(int textID, int gameCondition)
    {
        // Every condition text comes from text group 3, followed by the value.
        gameStageTextConditionsList.Add(Database.Instance.textTypeResourcesList[3].textResources[textID].textDetail + gameCondition.ToString());
    }
    public void AddNewCondictionText(int textID, int textID2, string gameCondition, int gameCondition2)
    {
        // Used for food conditions: text, food name, second text, quantity.
        gameStageTextConditionsList.Add(Database.Instance.textTypeResourcesList[3].textResources[textID].textDetail + gameCondition + Database.Instance.textTypeResourcesList[3].textResources[textID2].textDetail + gameCondition2.ToString());
    }

    public void AddNewCondictionText(int textID, int textID2, int gameCondition, int gameCondition2)
    {
        gameStageTextConditionsList.Add(Database.Instance.textTypeResourcesList[3].textResources[textID].textDetail + gameCondition + Database.Instance.textTypeResourcesList[3].textResources[textID2].textDetail + gameCondition2.ToString());
    }

    public void AddNewCondictionText(int textID, int textID2, int textID3, int gameCondition, int gameCondition2)
    {
        // Two values, each after its own text, with a third text closing the line.
        gameStageTextConditionsList.Add(Database.Instance.textTypeResourcesList[3].textResources[textID].textDetail + gameCondition + Database.Instance.textTypeResourcesList[3].textResources[textID2].textDetail + gameCondition2.ToString() + Database.Instance.textTypeResourcesList[3].textResources[textID3].textDetail);
    }

}
