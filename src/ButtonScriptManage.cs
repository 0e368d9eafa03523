/*
 * Drives a UI button whose click behaviour is chosen in the Inspector by selectedFunction. Start
 * caches the tagged SceneManage component for the three scene-changing functions, then registers
 * ButtonSceneManage as the Button's onClick listener, so every click goes through one switch.
 * Scene changes go through the SceneManage singleton: the mode id, stage id and target panel are
 * stored on it before LoadNewSceneWithLoading starts its loading coroutine. The panel functions
 * move or toggle target objects and fire Animator triggers. They also clear SceneManage.canSwipe,
 * which ModeSelectControl's delayed WaitForStageSet turns back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
public class ButtonScriptManage : MonoBehaviour
{
    public SelectedFunction selectedFunction;
    SceneManage sceneManage;
    Button thisButton;
    public string sceneName;
    /// <summary>
    /// Set true only by the GoToSceneWithLoading case, so a second click during that load does
    /// nothing. The GoToScene and Reload cases never set it.
    /// </summary>
    bool loadScene;
    public GameObject targetObj;
    public string animateTrigger;
    public bool isHideThisObj; //hide thisObj change selected
    public bool disabledThisButton; // enabled/disable this obj
    public float disabledThisButtonTime;
    public bool isAnimatorObj; // set animation
    public bool moveThisObj; //set Local Position last
    public bool moveTargetObj; //set target Local Position last
    public bool animateMenuPanel; //animate MenuPanel
    public bool isShowMenu;
    public bool resetTargetShowMenu; //reset target isShowMenu , Animate and Position
    /// <summary>
    /// An integer held as text. int.Parse reads it as a stage id, tutorial id or mode id, depending
    /// on selectedFunction. Stage buttons get it from ModeSelectControl.ChangeStageButtonDetail.
    /// </summary>
    public string passValueID;
    public Animator menuPanelAnim;
    public string menuPanelAnimTrigger;
    public string menuPanelAnimTrigger2;
    /// <summary>
    /// Local position used by several cases: where targetObj is moved, where this object goes when
    /// moveThisObj is set, and the base for the tutorial parent's offset.
    /// </summary>
    public Vector3 targetObjPos;
    public ButtonScriptManage targetShowMenu;

    // Start is called before the first frame update
    void Start()
    {
        switch (selectedFunction)
        {

            case (SelectedFunction.GoToScene):
                {
                    // Needs an object tagged SceneManager that carries a SceneManage component.
                    // FindWithTag returns null when there is none, and GetComponent then throws.
                    sceneManage = GameObject.FindWithTag("SceneManager").GetComponent<SceneManage>();
                    loadScene = false;
                    break;
                }
            case (SelectedFunction.Reload):
                {
                    sceneManage = GameObject.FindWithTag("SceneManager").GetComponent<SceneManage>();
                    loadScene = false;
                    break;
                }
            case (SelectedFunction.GoToSceneWithLoading):
                {

                    //set sceneManager obj
                    sceneManage = GameObject.FindWithTag("SceneManager").GetComponent<SceneManage>();
                    loadScene = false;
                    break;
                }
            default:
                {
                    break;
                }
        }
        // Needs a Button on the same object. The listener is added in code, so also wiring
        // ButtonSceneManage in the Inspector's OnClick would run it twice per click.
        thisButton = this.GetComponent<Button>();
        thisButton.onClick.AddListener(ButtonSceneManage);
    }
    public void ButtonSceneManage()
    {
        // Runs before the switch, for every selectedFunction.
        if (isHideThisObj == true)
        {
            this.gameObject.SetActive(false);

        }
        switch (selectedFunction)
        {
            case (SelectedFunction.GoToScene):
                {

                    // GoToScene and Reload never set loadScene, so this check always passes and
                    // repeated clicks call SceneManage again.
                    if (loadScene == false)
                    {
                        sceneManage.GoToScene(sceneName);
                    }
                    break;
                }
            case (SelectedFunction.Reload):
                {
                    if (loadScene == false)
                    {
                        sceneManage.ReloadScene();
                    }
                    break;
                }
            case (SelectedFunction.GoToSceneWithLoading):
                {
                    if (loadScene == false)
                    {
                        // Latched before any other step so clicks while the load runs are ignored.
                        // Nothing here clears it.
                        loadScene = true;
                        if (targetObj != null)
                        {
                            // Moves targetObj into place and fires animateTrigger on its Animator,
                            // which must exist whenever targetObj is set.
                            targetObj.transform.localPosition = targetObjPos;
                            targetObj.GetComponent<Animator>().SetTrigger(animateTrigger);
                        }

                        //Determine Scene Before Load
                        if (SceneManage.Instance.currentSceneName == "Game")
                        {
                            //clear obj on station
                            GameController.Instance.ClearObjPooler();
                            //set scene name
                            if (sceneName == "Game") // next stage
                            {
                                //set scene id
                                SceneManage.Instance.currentgameModeID = GameController.Instance.gameModeID;
                                //set stage id
                                if ((GameController.Instance.gameStageID + 1) < Database.Instance.gameModeResourcesList[SceneManage.Instance.currentgameModeID].gameStageResourcesList.Count)
                                {
                                    // Advances to the next stage if the mode has one. For example,
                                    // with 5 stages and gameStageID 3, 4 < 5, so stage 4 is
                                    // loaded. On stage 4, 5 is not < 5, so the else branch runs
                                    // instead.
                                    SceneManage.Instance.currentgameStageID = GameController.Instance.gameStageID + 1;
                                }
                                else
                                {
                                    // Past the last stage the field is overwritten, so the load
                                    // goes to Main and the stage id stays as it was.
                                    sceneName = "Main";
                                }

                            }
                            else if (sceneName == "Reload") // reload stage
                            {
                                // Reload is only a marker value. The load uses Game with the mode
                                // and stage ids SceneManage already holds.
                                sceneName = "Game";
                            }
                            else if (sceneName == "Main")
                            {
                                // Tells SceneManage which Main panel to open once the load is
                                // done.
                                SceneManage.Instance.SetMainPanel("SetStageSelect");
                            }
                        }
                        else if (SceneManage.Instance.currentSceneName == "Main")
                        {
                            if (sceneName == "Game")//from mode select to game + pass selected stage
                            {
                                // Swiping is turned off for the load, and clickBlockBG is moved to
                                // the origin, the position this code uses to show a panel.
                                SceneManage.Instance.canSwipe = false;
                                ModeSelectControl.Instance.clickBlockBG.transform.localPosition = Vector3.zero;
                                SceneManage.Instance.currentgameModeID = ModeSelectControl.Instance.modeID;
                                // passValueID holds the stage index written by
                                // ModeSelectControl.ChangeStageButtonDetail. int.Parse throws
                                // FormatException if it is not a plain integer.
                                SceneManage.Instance.currentgameStageID = int.Parse(passValueID);
                            }
                        }

                        // Uses sceneName after the rewrites above; for example, it is Main once
                        // the last stage has been finished.
                        LoadNewSceneWithLoading();
                    }

                    break;
                }
            case (SelectedFunction.StartMenu):
                {
                    if (targetObj != null)
                    {
                        // Without a FacebookManager the plain Start trigger plays. With one, the
                        // trigger depends on its login state.
                        if (FacebookManager.Instance != null)
                        {
                            if(FacebookManager.Instance.IsLoggedIn){
                                targetObj.GetComponent<Animator>().SetTrigger("StartWithFacebook");
                            }else{
                                targetObj.GetComponent<Animator>().SetTrigger("Start");
                            }
                        }
                        else
                        {
                            targetObj.GetComponent<Animator>().SetTrigger("Start");
                        }
                        // Moved to the origin after the trigger, which is the position used here
                        // to show a panel.
                        targetObj.transform.localPosition = Vector3.zero;
                    }
                    break;
                }
            case (SelectedFunction.ShowLeaderBoard):
                {
                    // The leaderboard is shown only when logged in; otherwise the click has no
                    // effect.
                    if ((targetObj != null) && (FacebookManager.Instance.IsLoggedIn == true))
                    {
                        targetObj.transform.localPosition = Vector3.zero;
                    }
                    break;
                }
            case (SelectedFunction.PanelManage):
                {
                   
                    // Every PanelManage click leaves swiping off. It comes back only through a
                    // delayed re-enable such as WaitForReActiveStageSet below.
                    if (SceneManage.Instance.canSwipe == true)
                    {
                        SceneManage.Instance.canSwipe = false;
                    }

                    if (targetObj != null)
                    {
                        // moveTargetObj chooses between moving targetObj to targetObjPos and
                        // flipping its active state.
                        if (moveTargetObj == true)
                        {
                            targetObj.transform.localPosition = targetObjPos;
                        }
                        else
                        {
                            if (targetObj.activeSelf == true)
                            {
                                targetObj.SetActive(false);

                            }
                            else
                            {
                                targetObj.SetActive(true);
                            }
                        }
                    }

                    if (disabledThisButton == true)
                    {
                        // Makes the button non-interactable for disabledThisButtonTime seconds;
                        // for example, 0.5 blocks clicks for half a second.
                        StartCoroutine(WaitForReActivateButton());
                    }
                    if (moveThisObj == true)
                    {
                        this.gameObject.transform.localPosition = targetObjPos;
                    }
                    if (isAnimatorObj == true)
                    {
                        this.gameObject.GetComponent<Animator>().SetTrigger(animateTrigger);
                    }
                    if (animateMenuPanel == true)
                    {

                        // isShowMenu alternates on each click. Opening plays menuPanelAnimTrigger
                        // and brings targetObj to the origin. Closing plays menuPanelAnimTrigger2
                        // and moves targetObj to (1000, 1000, 0). This branch needs both targetObj
                        // and menuPanelAnim assigned.
                        if (isShowMenu == false)
                        {
                            menuPanelAnim.SetTrigger(menuPanelAnimTrigger);
                            isShowMenu = true;
                            targetObj.transform.localPosition = Vector3.zero;

                        }
                        else
                        {
                            menuPanelAnim.SetTrigger(menuPanelAnimTrigger2);
                            isShowMenu = false;
                            targetObj.transform.localPosition = new Vector3(1000f, 1000f, 0f);
                            // On close, swiping returns after the short delay for whichever is at
                            // the origin, the stage select or the tutorial image, checked in that
                            // order.
                            if ((SceneManage.Instance.canSwipe == false) && (ModeSelectControl.Instance.transform.localPosition == Vector3.zero))
                            {
                                ModeSelectControl.Instance.WaitForReActiveStageSet();
                            }
                            else if ((SceneManage.Instance.canSwipe == false) && (TutorialControl.Instance.tutorialImage.transform.localPosition == Vector3.zero))
                            {
                                TutorialControl.Instance.WaitForReTutorialSet();
                            }
                        }
                    }
                    // Clears isShowMenu here and on the linked button, so the linked button's next
                    // click opens its menu again. It then plays the open trigger and moves
                    // targetObj away.
                    if (resetTargetShowMenu == true)
                    {
                        isShowMenu = false;
                        targetShowMenu.isShowMenu = isShowMenu;
                        menuPanelAnim.SetTrigger(menuPanelAnimTrigger);
                        targetObj.transform.localPosition = new Vector3(1000f, 1000f, 0f);
                    }

                    //use for reset stageSelect animation to default
                    if ((SceneManage.Instance.canSwipe == false) && (ModeSelectControl.Instance.transform.localPosition != Vector3.zero))
                    {
                        ModeSelectControl.Instance.stageSelectAnim.SetTrigger("Default");
                    }

                    break;
                }
            case (SelectedFunction.ShowTutorial):
                {
                    if (targetObj != null)
                    {
                        targetObj.transform.localPosition = targetObjPos;
                        // The button's parent goes to targetObjPos shifted by (-1000, 1000, 0);
                        // with targetObjPos at zero it ends at (-1000, 1000, 0).
                        this.gameObject.transform.parent.localPosition = targetObjPos + new Vector3(-1000f, 1000f, 0f);
                        // passValueID is the tutorial id here; non-numeric text makes int.Parse
                        // throw.
                        int targetID = int.Parse(passValueID);
                        TutorialControl.Instance.GetTutorialID(targetID);
                    }
                    break;
                }
            case (SelectedFunction.ShowStageSelect):
                {
                    if (targetObj != null)
                    {
                        targetObj.transform.localPosition = targetObjPos;
                        int targetID = int.Parse(passValueID);
                        // GetModeID fills the stage buttons for this mode and locks swiping for a
                        // short delay.
                        ModeSelectControl.Instance.GetModeID(targetID);

                    }
                    break;
                }
                case (SelectedFunction.RemoveAds):
                {

                    break;
                }
                case (SelectedFunction.OpenPrivacy):
                {
                    // Opens the privacy policy page through Application.OpenURL.
                    Application.OpenURL("https://studio.example/grill-war-privacy-policy");
                    break;
                }
            default:
                {
                    break;
                }
        }
    }
    public void LoadNewSceneWithLoading()
    {
        // The enumerator comes from SceneManage, but it runs as a coroutine on this button's
        // MonoBehaviour.
        StartCoroutine(SceneManage.Instance.LoadNewSceneWithLoading(sceneName));
    }
    /// <summary>
    /// Builds an int from the digit characters of value, in order, skipping every other character.
    /// Each character is compared with the ten one-digit strings, and a match appends that digit.
    /// For example, "-1a2" gives 12 with the sign dropped, and an empty string gives 0. Very long
    /// digit runs overflow int without an error in an unchecked build.
    /// </summary>
    public static int IntParseFast(string value)
    {
        int result = 0;
        string numbers = "1,2,3,4,5,6,7,8,9,0";
        var numstring = numbers.Split(',');
        for (int i = 0; i < value.Length; i++)
        {
            for (int j = 0; j < numstring.Length; j++)
            {
                if (string.Equals(value[i].ToString(), numstring[j]))
                {
                    result = 10 * result + int.Parse(numstring[j]);
                }
            }

        }
        return result;
    }
    /// <summary>
    /// Interaction is blocked at once and restored after the wait.
    /// </summary>
    IEnumerator WaitForReActivateButton()
    {
        thisButton.interactable = false;
        yield return new WaitForSeconds(disabledThisButtonTime);
        thisButton.interactable = true;
    }
}
