/*
 * Runs one customer at the counter. It fills the name, icon and liked and disliked food widgets
 * from the shared Database entry at index customerID, then scores each food whose collider enters
 * its trigger. Each hit adds to the private scorePoint accumulator from the food match, the front
 * and back HP bands and the resulting mood, and UpdateScore hands that sum to UIManager and zeroes
 * it. The mood value customerFaverPoint drives the slider, the icon tint, leaving at zero and
 * GameController's stage tallies, which CustomerFavPointCheck keeps in step through the two
 * isAddFavor flags. After enough hits a new favourite is drawn and GameController rebuilds its
 * food list.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CustomerController : MonoBehaviour
{
    // --- Customer Object Details ---
    [Header("Customer Object Details")]
    public int customerID;
    public Text customerName;
    public Image customerIcon;
    // --- Customer Object Details ---

    // --- Customer Start Food Condition Object Details ---
    [Header("Customer Start Food Condition Object Details")]
    public int customerStartFavFoodID;
    public Text customerStartFavFoodName;
    public Image customerStartFavFoodIcon;
    public int customerStartDisFavFoodID;
    public Text customerStartDisFavFoodName;
    public Image customerStartDisFavFoodIcon;
    // --- Customer Start Food Condition Object Details ---

    // --- Customer new Favorite Food Object Details ---
    [Header("Customer new Favorite Food Details")]
    public Slider customerFavorSlider;
    /// <summary>
    /// Mood value. The cooked branches clamp it to 0..10, but the spoiled and raw penalties are not
    /// clamped and can push it below 0, which CustomerFavPointCheck treats as leaving.
    /// </summary>
    public float customerFaverPoint;
    /// <summary>
    /// Once true, OnTriggerEnter2D ignores any further food for this customer.
    /// </summary>
    public bool hasLeft;
    /// <summary>
    /// Counts favourites served toward the stage's favourite condition and stops rising once it
    /// reaches that condition.
    /// </summary>
    public int favfoodCount;
    /// <summary>
    /// Counts only cooked, unspoiled favourites, while foodNewGenerateCount counts every scored
    /// piece; 5 of the first or 10 of the second trigger a new favourite.
    /// </summary>
    public int favfoodNewGenerateCount;
    public int foodNewGenerateCount;
    // --- Customer new Favorite Food Object Details ---

    [SerializeField]
    private int scorePoint;

    /// <summary>
    /// These flags record whether this customer is currently included in GameController's full-mood
    /// and middle-mood tallies, so each tally changes once per crossing.
    /// </summary>
    public bool isAddFavorFullCount;
    public bool isAddFavorMiddleCount;

    void Start() {}

    /// <summary>
    /// Starts the mood at 5 with the middle flag already true, which matches
    /// CustomerFavPointCheck's rule that 5 or more counts as middle. It does not touch scorePoint
    /// or the GameController tallies.
    /// </summary>
    public void ResetCustomer()
    {
        hasLeft = false;
        foodNewGenerateCount = 0;
        favfoodNewGenerateCount = 0;
        customerFaverPoint = 5;
        isAddFavorFullCount = false;
        isAddFavorMiddleCount = true;
        favfoodCount = 0;
    }

    void Update()
    {
        // Copies the mood to the slider every frame, so any change shows without an explicit
        // refresh.
        customerFavorSlider.value = customerFaverPoint;
    }

    /// <summary>
    /// Shows the liked and disliked foods already stored in the customer's Database entry instead
    /// of drawing new ones.
    /// </summary>
    public void SetCustomer()
    {
        customerName.text = Database.Instance.customerResourceList[customerID].customerName;
        // The icon depends on the current mood, so after ResetCustomer it shows the neutral band
        // at 5.
        CustomerImageCheck();
        customerStartFavFoodID = Database.Instance.customerResourceList[customerID].customerStartFavFoodID;
        customerStartFavFoodName.text = Database.Instance.customerResourceList[customerID].customerStartFavFoodName;
        customerStartFavFoodIcon.sprite = Database.Instance.customerResourceList[customerID].customerStartFavFoodIcon;
        customerStartDisFavFoodID = Database.Instance.customerResourceList[customerID].customerStartDisFavFoodID;
        customerStartDisFavFoodName.text = Database.Instance.customerResourceList[customerID].customerStartDisFavFoodName;
        customerStartDisFavFoodIcon.sprite = Database.Instance.customerResourceList[customerID].customerStartDisFavFoodIcon;
    }

    public void SetCustomerRandomFood()
    {
        customerName.text = Database.Instance.customerResourceList[customerID].customerName;
        CustomerImageCheck();

        // These are positions in foodResourceList, not food IDs; GetFoodID turns each into the
        // entry's foodID. The loop redraws the disliked position until it differs from the
        // favourite position.
        int randFavFoodID = Random.Range(0, Database.Instance.foodResourceList.Count);
        int randDisFavFoodID = Random.Range(0, Database.Instance.foodResourceList.Count);
        while (randDisFavFoodID == randFavFoodID)
        {
            randDisFavFoodID = Random.Range(0, Database.Instance.foodResourceList.Count);
        }

        customerStartFavFoodID = GetFoodID(randFavFoodID, customerStartFavFoodIcon, customerStartFavFoodName);
        customerStartDisFavFoodID = GetFoodID(randDisFavFoodID, customerStartDisFavFoodIcon, customerStartDisFavFoodName);

        // Writing the drawn IDs back lets any code that reads the shared customer entry see this
        // random pair.
        Database.Instance.customerResourceList[customerID].customerStartFavFoodID = customerStartFavFoodID;
        Database.Instance.customerResourceList[customerID].customerStartDisFavFoodID = customerStartDisFavFoodID;

    }

    /// <summary>
    /// Looks up the entry at list position foodID, puts its name and icon on the given widgets and
    /// returns that entry's own foodID, which need not equal the position.
    /// </summary>
    public int GetFoodID(int foodID, Image foodImage, Text foodName)
    {
        int foodIDResult = Database.Instance.foodResourceList[foodID].foodID;
        foodName.text = Database.Instance.foodResourceList[foodID].foodName;
        foodImage.sprite = Database.Instance.foodResourceList[foodID].foodIcon;
        return foodIDResult;
    }

    /// <summary>
    /// The retry loop compares the drawn entry's foodID against the stored foodIDs, so the new
    /// favourite is never the current favourite or the disliked food.
    /// </summary>
    public void GenerateNewFavFood()
    {
        int randID = Random.Range(0, Database.Instance.foodResourceList.Count);
        while (Database.Instance.foodResourceList[randID].foodID == customerStartFavFoodID || Database.Instance.foodResourceList[randID].foodID == customerStartDisFavFoodID)
        {
            randID = Random.Range(0, Database.Instance.foodResourceList.Count);
        }
        SetNewFavFood(randID);
        // SetNewFavFood has already updated the shared entry, so the rebuilt food chances use the
        // new favourite.
        GameController.Instance.ClearFoodList();
        GameController.Instance.GenerateFoodChance();
    }

    /// <summary>
    /// The parameter is a list position, as in GetFoodID; the stored favourite becomes that entry's
    /// foodID.
    /// </summary>
    public void SetNewFavFood(int newFavFoodID)
    {
        customerStartFavFoodID = Database.Instance.foodResourceList[newFavFoodID].foodID;
        customerStartFavFoodIcon.sprite = Database.Instance.foodResourceList[newFavFoodID].foodIcon;
        customerStartFavFoodName.text = Database.Instance.foodResourceList[newFavFoodID].foodName;
        // GenerateFoodChance reads the favourite from the shared entry, as SetCustomerRandomFood
        // writes it there.
        Database.Instance.customerResourceList[customerID].customerStartFavFoodID = customerStartFavFoodID;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        // Runs for every collider that enters, before the layer and hasLeft checks.
        GameController.Instance.ResetTrailEffect();
        if (coll.gameObject.layer == 9 && !hasLeft)
        {
            // --- Add Score ---
            MeatController meatController = coll.GetComponent<MeatController>();

            // isAddedScore is set at the end of scoring, so a piece that triggers again is never
            // counted twice.
            if (!meatController.isAddedScore)
            {
                // Every scored piece counts here, whether cooked, raw, burnt or spoiled, toward
                // the change of favourite after 10.
                foodNewGenerateCount++;
                meatController.FlyGoOut();
                // The piece is returned under the pooler and disabled; CheckNewMeatSlot asks
                // GameController about slots a quarter second later.
                coll.transform.SetParent(ObjectPooler.Instance.transform);
                coll.gameObject.SetActive(false);
                StartCoroutine(CheckNewMeatSlot());

                // --- Real Score ---
                if ((meatController.objFrontHP < 6 && meatController.objFrontHP >= 0 && meatController.objBackHP >= 0) || (meatController.objBackHP < 6 && meatController.objFrontHP >= 0 && meatController.objBackHP >= 0))
                {
                    // The enclosing test passes when both HP values are 0 or more and at least one
                    // is below 6. For example, front 7 and back 3 counts as cooked, while front 7
                    // and back 8, or any negative side, goes to the raw or burnt branch.
                    if (meatController.foodID == customerStartFavFoodID)
                    {
                        // --- Ketika sudah di masak hasil makanan tepat ---
                        scorePoint += 5000;
                        // Spoiled favourites still earn the +5000 but give no mood or favourite
                        // progress.
                        if (!meatController.isSpoiled)
                        {
                            customerFaverPoint += 1;
                            if (customerFaverPoint >= 10)
                            {
                                customerFaverPoint = 10;
                            }

                            favfoodNewGenerateCount++;

                            // Because favfoodCount stops at the condition,
                            // gameStageFavFoodPersonCount rises only on the hit that reaches it,
                            // not on later favourites.
                            if (favfoodCount < GameController.Instance.gameStageFavFoodCondition)
                            {
                                favfoodCount++;
                                if (favfoodCount >= GameController.Instance.gameStageFavFoodCondition)
                                {
                                    GameController.Instance.gameStageFavFoodPersonCount += 1;
                                }
                            }
                        }

                    }
                    else if (meatController.foodID == customerStartDisFavFoodID)
                    {
                        // --- Ketika sudah di masak dan makanan salah ---
                        scorePoint += -5000;
                        if (!meatController.isSpoiled)
                        {
                            customerFaverPoint += -1;
                            if (customerFaverPoint <= 0)
                            {
                                customerFaverPoint = 0;
                            }
                        }
                        // The disliked tally rises even for spoiled food, unlike the mood change
                        // above.
                        GameController.Instance.gameStageDisFavFoodCount += 1;
                    }
                    else
                    {
                        // --- Ketika sudah di masak tapi bukan makanan yg di favorit atau tidak di favorit ---

                        if (!meatController.isSpoiled)
                        {
                            // Neutral food nudges mood up by half; for example, 9.8 becomes 10.3
                            // and is clamped to 10.
                            customerFaverPoint += 0.5f;
                            if (customerFaverPoint >= 10)
                            {
                                customerFaverPoint = 10;
                            }
                        }
                    }

                    // generateFoodList is indexed by the food's foodID here, and only cooked
                    // serves are counted.
                    GameController.Instance.generateFoodList[meatController.foodID].foodserveCount++;

                }
                else
                {
                    if (!meatController.isSpoiled)
                    {
                        // Raw or burnt food costs half a mood point with no clamp, so 0.2 becomes
                        // -0.3 and the customer leaves at the mood check.
                        customerFaverPoint += -0.5f;
                    }
                    GameController.Instance.gameStageRawBurntFoodCount++;
                    if (meatController.foodID == customerStartDisFavFoodID)
                    {
                        GameController.Instance.gameStageDisFavFoodCount += 1;
                    }
                    // A raw or burnt favourite, spoiled or not, still advances favfoodCount,
                    // though it never advances favfoodNewGenerateCount.
                    if (meatController.foodID == customerStartFavFoodID && favfoodCount < GameController.Instance.gameStageFavFoodCondition)
                    {
                        favfoodCount++;
                        if (favfoodCount >= GameController.Instance.gameStageFavFoodCondition)
                        {
                            GameController.Instance.gameStageFavFoodPersonCount += 1;
                        }
                    }


                    // --- Makanan yg belum matang ---
                    // --- Makanan BURNT / Overcook ---
                }

                if (meatController.isSpoiled)
                {
                    // The spoiled penalty applies on top of either branch and is not clamped; for
                    // example, mood 3 drops to -1, and CustomerFavPointCheck then marks the
                    // customer as left.
                    customerFaverPoint -= 4;
                }

                // Front HP bands: [-4,-2) gives -2500, [-2,0) -1250, [0,2) +1250, [2,4) +2500,
                // [4,6) +1250, and anything else -2500. For an unspoiled favourite with front 3
                // and back 1, the total so far is 5000 + 2500 + 1250 = 8750.
                if (meatController.objFrontHP >= -4 && meatController.objFrontHP < -2)
                {
                    scorePoint += -2500;
                }
                else if (meatController.objFrontHP >= -2 && meatController.objFrontHP < 0)
                {
                    scorePoint += -1250;
                }
                else if (meatController.objFrontHP >= 0 && meatController.objFrontHP < 2)
                {
                    scorePoint += 1250;
                }
                else if (meatController.objFrontHP >= 2 && meatController.objFrontHP < 4)
                {
                    scorePoint += 2500;
                }
                else if (meatController.objFrontHP >= 4 && meatController.objFrontHP < 6)
                {
                    scorePoint += 1250;
                }
                else
                {
                    scorePoint += -2500;
                }

                // The back side uses the same bands as the front, so each piece gets two HP
                // adjustments.
                if (meatController.objBackHP >= -4 && meatController.objBackHP < -2)
                {
                    scorePoint += -2500;
                }
                else if (meatController.objBackHP >= -2 && meatController.objBackHP < 0)
                {
                    scorePoint += -1250;
                }
                else if (meatController.objBackHP >= 0 && meatController.objBackHP < 2)
                {
                    scorePoint += 1250;
                }
                else if (meatController.objBackHP >= 2 && meatController.objBackHP < 4)
                {
                    scorePoint += 2500;
                }
                else if (meatController.objBackHP >= 4 && meatController.objBackHP < 6)
                {
                    scorePoint += 1250;
                }
                else
                {
                    scorePoint += -2500;
                }

                // The mood check runs after the food and HP scoring, so its bonus joins the same
                // hit total. In the example, mood goes from 6 to 7 and adds 0, so UpdateScore
                // sends 8750.
                CustomerFavPointCheck();
                UpdateScore(scorePoint);

                meatController.isAddedScore = true;

                // --- Generate Customer FavFood, Control The Speed Of Player ---
                if (favfoodNewGenerateCount >= 5 || foodNewGenerateCount >= 10)
                {
                    // Both counters restart after a change, so the next change again needs 5
                    // favourites or 10 pieces.
                    GenerateNewFavFood();
                    favfoodNewGenerateCount = 0;
                    foodNewGenerateCount = 0;
                }
                // --- Generate Customer FavFood, Control The Speed Of Player ---
                // --- Real Score ---

            }
            // --- Add Score ---
        }
    }

    void OnTriggerExit2D(Collider2D coll)
    {
        
    }

    IEnumerator CheckNewMeatSlot()
    {
        // Waits a quarter second after the piece is disabled before GameController checks the meat
        // slots.
        yield return new WaitForSeconds(0.25f);

        {
            GameController.Instance.CheckNewMeatSlot();
        }
    }

    public void UpdateScore(int scoreToAdd)
    {
        // The argument is sent as given, and the field is zeroed afterwards; OnTriggerEnter2D
        // passes scorePoint itself.
        UIManager.Instance.UpdateScore(scoreToAdd);
        this.scorePoint = 0;
    }

    /// <summary>
    /// Bands: at or below 0 only the tint changes and the sprite stays; below 4 shows the angry
    /// sprite with darker tints; 4 to 7 shows the normal sprite in full white; above 7 shows the
    /// happy sprite but sets no tint, so it keeps the last one set.
    /// </summary>
    public void CustomerImageCheck()
    {
        if (customerFaverPoint <= 0)
        {
            customerIcon.color = new Color32(0, 0, 0, 175);
        }
        else if (customerFaverPoint < 1.5f)
        {
            customerIcon.sprite = Database.Instance.customerResourceList[customerID].customerAngryIcon;
            customerIcon.color = new Color32(75, 75, 75, 115);
        }
        else if (customerFaverPoint < 3)
        {
            customerIcon.sprite = Database.Instance.customerResourceList[customerID].customerAngryIcon;
            customerIcon.color = new Color32(135, 135, 135, 135);
        }
        else if (customerFaverPoint < 4)
        {
            customerIcon.sprite = Database.Instance.customerResourceList[customerID].customerAngryIcon;
            customerIcon.color = new Color32(185, 185, 185, 185);
        }
        else if (customerFaverPoint <= 7)
        {
            customerIcon.sprite = Database.Instance.customerResourceList[customerID].customerIcon;
            customerIcon.color = new Color32(255, 255, 255, 255);
        }
        else if (customerFaverPoint <= 8)
        {
            customerIcon.sprite = Database.Instance.customerResourceList[customerID].customerHappyIcon;
        }
        else
        {
            customerIcon.sprite = Database.Instance.customerResourceList[customerID].customerHappyIcon;
        }
    }

    /// <summary>
    /// Mood bands add to the hit score: at or below 0 the customer leaves, below 1.5 adds -5000,
    /// below 3 adds -3500, below 4 adds -2500, up to 8 adds +2500, and above 8 adds +5000. For
    /// example, 8.5 adds 5000.
    /// </summary>
    public void CustomerFavPointCheck()
    {
        CustomerImageCheck();
        if (customerFaverPoint <= 0)
        {
            hasLeft = true;
        }
        else if (customerFaverPoint < 1.5f)
        {
            scorePoint += -5000;
        }
        else if (customerFaverPoint < 3)
        {
            scorePoint += -3500;
        }
        else if (customerFaverPoint < 4)
        {
            scorePoint += -2500;
        }
        else if (customerFaverPoint <= 7)
        {
            // A middle mood adds nothing.
        }
        else if (customerFaverPoint <= 8)
        {
            scorePoint += 2500;
        }
        else
        {
            scorePoint += 5000;
        }

        // --- Check FavorFullCount ---
        if (customerFaverPoint >= 10)
        {
            // --- Add FullFavorCount End Detector ---
            if (!isAddFavorFullCount)
            {
                // Added once on reaching 10 and taken back when mood falls below 10, so the stage
                // tally holds how many customers are at full mood right now.
                GameController.Instance.gameStageCustomerFavorFullCount++;
                isAddFavorFullCount = true;
            }
        }
        else
        {
            if (isAddFavorFullCount)
            {
                isAddFavorFullCount = false;
                GameController.Instance.gameStageCustomerFavorFullCount--;
            }
        }
        // --- Check FavorFullCount ---

        // --- Check FavorMiddleCount ---
        if (customerFaverPoint < 5)
        {
            // --- Minus FavorMiddleCount End Detector ---
            if (isAddFavorMiddleCount)
            {
                isAddFavorMiddleCount = false;
                // Falling below 5 leaves the middle tally, and returning to 5 or more rejoins it,
                // mirroring the full-mood logic.
                GameController.Instance.gameStageCustomerFavorMiddleCount--;
            }
        }
        else
        {
            // --- Add FavorMiddleCount End Detector ---
            if (!isAddFavorMiddleCount)
            {
                isAddFavorMiddleCount = true;
                GameController.Instance.gameStageCustomerFavorMiddleCount++;
            }
        }
        // --- Check FavorMiddleCount ---
    }
}
