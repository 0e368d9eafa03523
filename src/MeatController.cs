/*
 * Models one food item on the grill UI: its two sides cook separately, a click flips it, and it
 * can be dragged. IsOnPot starts a repeating one-second StartGril tick that raises both side
 * values; IsOffPot, dragging and SetMeat stop it. Every frame, Update maps each side value to one
 * of six sprites from Database.Instance.foodResourceList and, on a fly station, counts toward
 * spoiling. The static itemBeingDragged is shared with PotController.OnDrop, which reparents the
 * dragged item onto a pot and calls IsOnPot. Items come from ObjectPooler, and SetMeat readies
 * them for reuse.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MeatController : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public int foodID;
    public string foodName;
    /// <summary>
    /// Cooking value per side. SetMeat starts it at -4, each grill tick raises it, and
    /// CheckMeatSpriteImage reads it in bands of 2.
    /// </summary>
    public float objFrontHP;
    public float objBackHP;
    /// <summary>
    /// Seconds counted while isFlyStation is true, compared against
    /// GameController.Instance.flySpoilFoodTime.
    /// </summary>
    public float timeBeforeSpoiled;
    public bool isBack;
    public bool onGrill; //is on pot or pan
    public bool isOnDragged;
    public bool isAddedScore;
    public bool isDev;
    public bool isFlyStation;
    public bool hasChaseFly;
    public bool isSpoiled;
    public List<FlyController> flyObjList = new List<FlyController>();

    /// <summary>
    /// Static, so only one item at a time is tracked as dragged. OnBeginDrag sets it, OnEndDrag
    /// clears it, and PotController.OnDrop reads it.
    /// </summary>
    public static GameObject itemBeingDragged;
    public Image meatFontSprite;
    public Image meatBackSprite;
    public Image meatSpoiledEffectMask;
    public Image meatSpoiledEffect;

    Vector3 startPos;
    public Transform startParent;
    public Animator meatAnim;
    public CanvasGroup canvasGroup;
    public void Start()
    {

    }
    public void IsOnPot()
    {
        // The first tick comes after 1 second, then one every second; onGrill becomes true only on
        // that first tick.
        InvokeRepeating("StartGril", 1, 1);
    }
    public void IsOffPot()
    {
        // CancelInvoke with no argument stops every pending Invoke on this component, not only
        // StartGril.
        CancelInvoke();
        onGrill = false;
    }
    private void StartGril()
    {
        onGrill = true;
        // Cooking stops once either side reaches 8, and the face-down side gains twice what the
        // face-up side gains per tick. For example, CircleMeat front up from -4/-4 has back -3.5
        // and front -3.75 after one tick. The back reaches 8 after 24 ticks, with the front at 2,
        // and the next tick calls IsOffPot.
        if ((objBackHP < 8) && (objFrontHP < 8))
        {
            switch (foodName)
            {
                case "Carrot":
                    {
                        // isBack false means the front is up, so the back gets the larger amount.
                        if (isBack == false)
                        {
                            objBackHP += 0.4f;
                            objFrontHP += 0.2f;
                        }
                        //else is back side
                        else //back side
                        {
                            objFrontHP += 0.4f;
                            objBackHP += 0.2f;
                        }
                        break;
                    }
                case "Pumpkin":
                    {
                        if (isBack == false)
                        {
                            objBackHP += 0.4f;
                            objFrontHP += 0.2f;
                        }
                        //else is back side
                        else //back side
                        {
                            objFrontHP += 0.4f;
                            objBackHP += 0.2f;
                        }
                        break;
                    }
                case ("CircleMeat"):
                    {
                        if (isBack == false)
                        {
                            objBackHP += 0.5f;
                            objFrontHP += 0.25f;
                        }
                        //else is back side
                        else //back side
                        {
                            objFrontHP += 0.5f;
                            objBackHP += 0.25f;
                        }
                        break;
                    }
                case ("TriangleMeat"):
                    {
                        if (isBack == false)
                        {
                            objBackHP += 0.5f;
                            objFrontHP += 0.25f;
                        }
                        //else is back side
                        else //back side
                        {
                            objFrontHP += 0.5f;
                            objBackHP += 0.25f;
                        }
                        break;
                    }
                case ("SquareMeat"):
                    {
                        if (isBack == false)
                        {
                            objBackHP += 0.5f;
                            objFrontHP += 0.25f;
                        }
                        //else is back side
                        else //back side
                        {
                            objFrontHP += 0.5f;
                            objBackHP += 0.25f;
                        }
                        break;
                    }
                case ("Rice"):
                    {
                        if (isBack == false)
                        {
                            objBackHP += 0.55f;
                            objFrontHP += 0.3f;
                        }
                        //else is back side
                        else //back side
                        {
                            objFrontHP += 0.55f;
                            objBackHP += 0.3f;
                        }
                        break;
                    }
                // Unknown names change nothing, but the tick keeps repeating.
                default:
                    {
                        break;
                    }
            }

        }
        else
        {
            IsOffPot();
        }
    }
    public void Update()
    {
        // check meat state image
        CheckMeatSpriteImage();
        //if isDev is true , meat will always be in perfect state
        if (isDev)
        {
            // Pinned every frame after the sprite check, so from the next frame the sprites show
            // band 3 (2 to under 4).
            objFrontHP = 2;
            objBackHP = 2; //perfect state
        }
        //if isFlyStation = true , meat will be spoiled after flySpoilFoodTime
        if (isFlyStation)
        {
            // Once the count passes flySpoilFoodTime, the item is spoiled and the stage counter
            // rises. FlyGoOut then clears isFlyStation, which stops this count.
            timeBeforeSpoiled += Time.deltaTime;
            if (timeBeforeSpoiled > GameController.Instance.flySpoilFoodTime)
            {
                timeBeforeSpoiled = 0;
                isSpoiled = true;
                // start effect
                meatSpoiledEffect.sprite = Database.Instance.GetFoodEffectResourceByName("SpoiledEffect").foodEffectSprite;
                //count spoiled meat miss for that stage
                GameController.Instance.gameStageSpoiledFoodCount += 1;
                //all fly go out
                FlyGoOut();
            }
        }

        //if meat has already chase fly, will reset time
        if (hasChaseFly == true)
        {
            // hasChaseFly is set by ChaseFly; the spoil timer restarts from zero on the frame
            // after.
            timeBeforeSpoiled = 0;
            hasChaseFly = false;
        }
    }
    public void CheckMeatSpriteImage()
    {
        // Bands of width 2 from -4: [-4,-2) is state 0, [-2,0) is 1, [0,2) is 2, [2,4) is 3, [4,6)
        // is 4. Anything else, including 6 or more and values below -4, is state 5. For example,
        // 5.1 gives state 4 and 8 gives 5. foodState needs at least six sprites.
        if ((objFrontHP >= -4) && (objFrontHP < -2))
        {
            meatFontSprite.sprite = Database.Instance.foodResourceList[foodID].foodState[0];
        }
        else if ((objFrontHP >= -2) && (objFrontHP < 0))
        {
            meatFontSprite.sprite = Database.Instance.foodResourceList[foodID].foodState[1];
        }
        else if ((objFrontHP >= 0) && (objFrontHP < 2))
        {
            meatFontSprite.sprite = Database.Instance.foodResourceList[foodID].foodState[2];
        }
        else if ((objFrontHP >= 2) && (objFrontHP < 4))
        {
            meatFontSprite.sprite = Database.Instance.foodResourceList[foodID].foodState[3];
        }
        else if ((objFrontHP >= 4) && (objFrontHP < 6))
        {
            meatFontSprite.sprite = Database.Instance.foodResourceList[foodID].foodState[4];
        }
        else
        {
            meatFontSprite.sprite = Database.Instance.foodResourceList[foodID].foodState[5];
        }
        if ((objBackHP >= -4) && (objBackHP < -2))
        {
            meatBackSprite.sprite = Database.Instance.foodResourceList[foodID].foodState[0];
        }
        else if ((objBackHP >= -2) && (objBackHP < 0))
        {
            meatBackSprite.sprite = Database.Instance.foodResourceList[foodID].foodState[1];
        }
        else if ((objBackHP >= 0) && (objBackHP < 2))
        {
            meatBackSprite.sprite = Database.Instance.foodResourceList[foodID].foodState[2];
        }
        else if ((objBackHP >= 2) && (objBackHP < 4))
        {
            meatBackSprite.sprite = Database.Instance.foodResourceList[foodID].foodState[3];
        }
        else if ((objBackHP >= 4) && (objBackHP < 6))
        {
            meatBackSprite.sprite = Database.Instance.foodResourceList[foodID].foodState[4];
        }
        else
        {
            meatBackSprite.sprite = Database.Instance.foodResourceList[foodID].foodState[5];
        }
    }
    #region dragndrop
    public void OnPointerClick(PointerEventData eventData)
    {
        // Ignored while isOnDragged is set during a drag.
        if (isOnDragged == false)
        {
            if (isBack == false)
            {
                // Toggles which side is up and plays the matching flip animation; ChaseFly then
                // scares flies off on a fly station.
                isBack = true;
                meatAnim.SetTrigger("IsRotateBack");
            }
            else
            {
                isBack = false;
                meatAnim.SetTrigger("IsRotateFront");
            }
            //is fly station , all fly move to this obj
            ChaseFly();
        }
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        isOnDragged = true;
        itemBeingDragged = gameObject;
        // Saves the start position and parent so OnEndDrag can put the item back when no drop
        // target took it.
        startPos = transform.position;
        startParent = this.transform.parent;
        // Reparenting to meatDragParent draws the item above the rest of the UI while it is
        // dragged.
        this.transform.SetParent(GameController.Instance.meatDragParent.transform); // to top 
        // Turned off so raycasts reach whatever is under the pointer, which lets
        // PotController.OnDrop receive the drop.
        canvasGroup.blocksRaycasts = false;
        //is fly station , all fly move to this obj
        ChaseFly();
    }
    public void OnDrag(PointerEventData eventData)
    {
        // Follows the pointer's screen position on each drag frame.
        transform.position = Input.mousePosition;
        GameController.Instance.TrailEffectParent.GetComponent<FollowObject>().targetObj = this.gameObject;
        //set trail effect parent
        GameController.Instance.SetTrailEffect(this.transform.gameObject);
        // Called on every drag frame, so an item lifted from a pot stops cooking.
        IsOffPot();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        GameController.Instance.ResetTrailEffect();
        isOnDragged = false;
        itemBeingDragged = null;
        canvasGroup.blocksRaycasts = true;
        // If the parent is unchanged or is still the drag layer, no drop handler took the item, so
        // it returns to its start. A drop on a free pot has already reparented it.
        if ((transform.parent == startParent) || (transform.parent == GameController.Instance.meatDragParent.transform))
        {
            transform.position = startPos;
            this.transform.SetParent(startParent);
            // OnDrag took it off the heat; back on its pot it cooks again.
            if (startParent.gameObject.tag == "Pot")
            {
                IsOnPot();
            }
        }
    }
    #endregion dragndrop

    /// <summary>
    /// Readies a pooled item as food targetfoodID: both sides raw at -4 with state 0 sprites, flags
    /// cleared, object active, scale reset, and the spoiled effect back to Default.
    /// </summary>
    public void SetMeat(int targetfoodID)
    {
        foodID = targetfoodID;
        meatFontSprite.sprite = Database.Instance.foodResourceList[foodID].foodState[0];
        meatBackSprite.sprite = Database.Instance.foodResourceList[foodID].foodState[0];
        meatSpoiledEffectMask.sprite = Database.Instance.foodResourceList[foodID].foodState[0];
        foodName = Database.Instance.foodResourceList[foodID].foodName;
        objFrontHP = -4;
        objBackHP = -4;
        isSpoiled = false;
        gameObject.SetActive(true);
        transform.localScale = Vector3.one; // reset scale
        isAddedScore = false;
        // Raycasts stay off after this; OnEndDrag is where they are turned back on.
        canvasGroup.blocksRaycasts = false;
        isSpoiled = false;
        // A food sent back to the pool while it was grilling stops cooking here.
        if (onGrill == true)
        {
            IsOffPot();
        }
        objFrontHP = -4;
        objBackHP = -4;
        //end effect
        meatSpoiledEffect.sprite = Database.Instance.GetFoodEffectResourceByName("Default").foodEffectSprite;

    }

    public void FlyGoOut()
    {
        if (isFlyStation == true)
        {
            // Iterates a copy from ToArray, because removing from flyObjList inside a foreach over
            // the list itself would throw InvalidOperationException. Each fly goes idle and leaves
            // the list. With an empty list nothing changes, not even isFlyStation.
            foreach (FlyController obj in flyObjList.ToArray())
            {
                obj.flyAnim.SetTrigger("isIdle");
                obj.isIdle = true;
                isFlyStation = false;
                flyObjList.Remove(obj);
            }
        }
    }
    public void ChaseFly()
    {
        if (isFlyStation == true)
        {
            // Same as FlyGoOut except that the flies stay in flyObjList; hasChaseFly makes Update
            // reset the spoil timer. With an empty list, hasChaseFly and isFlyStation stay
            // unchanged.
            foreach (FlyController obj in flyObjList.ToArray())
            {
                obj.flyAnim.SetTrigger("isIdle");
                hasChaseFly = true;
                obj.isIdle = true;
                isFlyStation = false;

            }
        }
    }
}
