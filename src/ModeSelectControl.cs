/*
 * Runs the stage-select carousel for one game mode. GetModeID loads the mode from Database and
 * fills three of the five stage buttons. While the panel sits at the origin and
 * SceneManage.canSwipe is true, Update reads vertical mouse swipes. Each swipe moves stageID
 * around 0 to maxstageID - 1 and animID around 0 to 4, fires one Animator trigger, and refills a
 * single button. The refill writes the stage name, lock state and passValueID that
 * ButtonScriptManage reads when that button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

//Class for store stage name , level number
[System.Serializable]
public class StageSelectList
{
    public string gameStageName;
    public bool gameStageIsUnlock;
}

public class ModeSelectControl : MonoBehaviour
{

    /// <summary>
    /// Awake keeps the first instance and destroys later duplicates; unlike ObjectPooler, it is not
    /// kept across scene loads.
    /// </summary>
    private static ModeSelectControl instance;
    Vector2 firstPressPos;
    Vector2 secondPressPos;
    Vector2 currentSwipe;
    public int modeID;
    /// <summary>
    /// The stage shown as current. animID marks where the five-button ring has rotated to: the
    /// current stage sits on button (animID + 1) mod 5.
    /// </summary>
    public int stageID;
    public int selectstageID;
    public int maxstageID;
    public int animID;
    public bool isStageSelect;

    public Text[] stageSelectText;
    public ButtonScriptManage[] stageSelectButtonObj;
    public GameObject[] stageSelectLockObj;
    public List<StageSelectList> stageSelectList = new List<StageSelectList>();
    public Animator stageSelectAnim;
    GameModeResources selectGameModeResources;
    public GameObject menubarPanel;
    public GameObject clickBlockBG;
    public static ModeSelectControl Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        if (Instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void GetModeID(int targetID)
    {

        // Swiping stays off while the buttons are refilled and returns 0.2 s later through
        // WaitForStageSet.
        SceneManage.Instance.canSwipe = false;
        stageID = 0;
        animID = 0;
        modeID = targetID;
        selectGameModeResources = Database.Instance.gameModeResourcesList[modeID];
        // Needs at least one stage: with none, maxstageID - 1 is -1 and the modulo below divides
        // by zero.
        maxstageID = selectGameModeResources.gameStageResourcesList.Count;
        // Starting layout: button 0 shows the last stage, button 1 the current one (0), and button
        // 2 the next, wrapping to 0 with a single stage.
        ChangeStageButtonDetail(0, maxstageID - 1);
        ChangeStageButtonDetail(1, stageID);
        ChangeStageButtonDetail(2, (stageID + 1) % maxstageID);
        StartCoroutine(WaitForStageSet());
    }
    /// <summary>
    /// A shared delay before swiping is allowed again; ButtonScriptManage reaches it through
    /// WaitForReActiveStageSet.
    /// </summary>
    IEnumerator WaitForStageSet()
    {
        yield return new WaitForSeconds(0.2f);
        SceneManage.Instance.canSwipe = true;
    }
    public void WaitForReActiveStageSet()
    {
        StartCoroutine(WaitForStageSet());
    }
    public void SetModeSelect()
    {
        this.transform.parent.transform.localPosition = Vector2.zero;
        menubarPanel.transform.localPosition = Vector2.zero;
    }
    public void SetStageSelect(int modeID)
    {
        SetModeSelect();
        GetModeID(modeID);
        this.transform.localPosition = Vector2.zero;
        // Enables swiping at once, and the coroutine started by GetModeID sets it true again after
        // 0.2 s.
        SceneManage.Instance.canSwipe = true;
    }
    public void Update()
    {
        if ((this.transform.localPosition == Vector3.zero) && (SceneManage.Instance.canSwipe == true))
        {
            Swipe();
        }
    }
    //controll stage selecting
    public void Swipe()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Press and release positions come from the mouse, and their difference gives the
            // swipe direction.
            firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

        if (Input.GetMouseButtonUp(0))
        {
            secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
            // After Normalize both parts lie in [-1, 1]. A vertical swipe needs |x| < 0.5, about 30
            // degrees either side of vertical. A tap with no movement leaves a zero vector and does
            // nothing.
            currentSwipe.Normalize();
            if (currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
            {
                // Swipe up moves to the next stage, wrapping: with 3 stages, stageID 2 becomes 0,
                // and animID 4 becomes 0.
                stageID++;
                if (stageID >= maxstageID)
                {
                    stageID = 0;
                }
                animID++;
                if (animID > 4)
                {
                    animID = 0;
                }
                StageGoDownWards();
            }
            if (currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
            {
                // Swipe down moves to the previous stage, wrapping: stageID 0 becomes maxstageID -
                // 1, and animID 0 becomes 4.
                stageID--;
                if (stageID < 0)
                {
                    stageID = maxstageID - 1;
                }
                animID--;
                if (animID < 0)
                {
                    animID = 4;
                }
                StageGoUpWards();
            }

        }
    }
    //control stage selecting 

    public void SwipeNew()
    {
        // Same stepping as Swipe, but the direction comes from SwipeController instead of mouse
        // positions.
        if (SwipeController.IsSwipingUp())
        {
            stageID++;
            if (stageID >= maxstageID)
            {
                stageID = 0;
            }
            animID++;
            if (animID > 4)
            {
                animID = 0;
            }
            StageGoDownWards();
        }
        if (SwipeController.IsSwipingDown())
        {
            stageID--;
            if (stageID < 0)
            {
                stageID = maxstageID - 1;
            }
            animID--;
            if (animID < 0)
            {
                animID = 4;
            }
            StageGoUpWards();
        }
    }
    void StageGoUpWards()
    {
        if (animID == 0)
        {
            stageSelectAnim.SetTrigger("isChangeStateUp0");
        }
        else if (animID == 1)
        {
            stageSelectAnim.SetTrigger("isChangeStateUp1");
        }
        else if (animID == 2)
        {
            stageSelectAnim.SetTrigger("isChangeStateUp2");
        }
        else if (animID == 3)
        {
            stageSelectAnim.SetTrigger("isChangeStateUp3");
        }
        else if (animID == 4)
        {
            stageSelectAnim.SetTrigger("isChangeStateUp4");
        }
        // After stepping back, button animID is the slot just before the current one, so it gets
        // the stage before stageID, wrapping. For example, with 4 stages and stageID 0 it shows
        // stage 3.
        int targetButtonID = animID;
        if (stageID <= 0)
        {
            ChangeStageButtonDetail(targetButtonID, maxstageID - 1);
        }
        else
        {
            ChangeStageButtonDetail(targetButtonID, stageID - 1);
        }
    }
    void StageGoDownWards()
    {
        // After stepping forward, the slot just after the current one is button (animID + 2) mod
        // 5, and the Down trigger number is (animID + 4) mod 5. For example, animID 3 gives button
        // 0 and isChangeStateDown2. That button gets the stage after stageID, wrapping to 0.
        int targetButtonID = 0;
        if (animID == 3)
        {
            targetButtonID = 0;
            stageSelectAnim.SetTrigger("isChangeStateDown2");
        }
        else if (animID == 4)
        {
            targetButtonID = 1;
            stageSelectAnim.SetTrigger("isChangeStateDown3");
        }
        else if (animID == 0)
        {
            targetButtonID = 2;
            stageSelectAnim.SetTrigger("isChangeStateDown4");
        }
        else if (animID == 1)
        {
            targetButtonID = 3;
            stageSelectAnim.SetTrigger("isChangeStateDown0");
        }
        else if (animID == 2)
        {
            targetButtonID = 4;
            stageSelectAnim.SetTrigger("isChangeStateDown1");
        }
        if (stageID + 1 >= maxstageID)
        {
            ChangeStageButtonDetail(targetButtonID, 0);
        }
        else
        {
            ChangeStageButtonDetail(targetButtonID, stageID + 1);
        }
    }

    /// <summary>
    /// Rewrites button targeButtonID's name text, lock overlay and passValueID from stage
    /// targetstageID. Both indexes must be in range of their arrays and of the stage list.
    /// </summary>
    public void ChangeStageButtonDetail(int targeButtonID, int targetstageID)
    {
        //set stage name
        stageSelectText[targeButtonID].text = selectGameModeResources.gameStageResourcesList[targetstageID].gameStageName;
        //set stage active
        if (selectGameModeResources.gameStageResourcesList[targetstageID].gameStageIsUnlock == false)
        {
            stageSelectLockObj[targeButtonID].SetActive(true);
        }
        else
        {
            stageSelectLockObj[targeButtonID].SetActive(false);
        }

        //set stage id pass value !important
        stageSelectButtonObj[targeButtonID].passValueID = targetstageID.ToString();
    }
}
