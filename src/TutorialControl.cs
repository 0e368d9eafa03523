/*
 * Runs a singleton tutorial viewer that pages through one tutorial's images and captions, both
 * looked up in Database.Instance by tutorialID. GetTutorialID must run first: it loads image 0,
 * counts the images, and sets up the caption panels. It also turns SceneManage.Instance.canSwipe
 * off for 0.2 seconds. Update polls Swipe each frame while this object sits at its local origin
 * and swiping is allowed. A horizontal drag moves currentImageID by one, kept within the image
 * range, and the caption with the same index is shown. Panels are shown by moving them to local
 * origin and hidden by moving them away, and tutorial 0's first image shows the button panel
 * instead of the second caption.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialControl : MonoBehaviour {
    /// <summary>
    /// Set by the first instance to wake; any later instance destroys its own GameObject, so
    /// Instance keeps pointing at the first one.
    /// </summary>
    private static TutorialControl instance;
    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector2 currentSwipe;
    public int tutorialID;
    public Image tutorialImage;
    public int currentImageID;
    public int allImageNum;
    public TextMeshProUGUI[] tutorialText;
    public GameObject[] tutorialTextPanel;
    public GameObject tutorialText2Obj;
    public GameObject tutorialButtonTextShowPanel;

    public static TutorialControl Instance { get { return instance; } }

    private void Awake() {
        if (Instance == null) {
            instance = this;
        }
        else {
            Destroy(gameObject);
        }
    }

    public void Update() {
        // Sitting at local origin is how this object counts as shown, the same convention used for
        // the panels below.
        if (transform.localPosition == Vector3.zero && SceneManage.Instance.canSwipe) {
            Swipe();
        }
    }

    /// <summary>
    /// tutorialID must index both imageResourceList and textTypeResourcesList, and that tutorial
    /// must have at least one image, since image 0 is read directly.
    /// </summary>
    public void GetTutorialID(int targetID) {
        tutorialID = targetID;
        SceneManage.Instance.canSwipe = false;
        tutorialImage.sprite = Database.Instance.imageResourceList[tutorialID].imageList[0];
        currentImageID = 0;
        allImageNum = Database.Instance.imageResourceList[tutorialID].imageList.Count;
        // currentImageID was just set to 0, so in practice this only tests for tutorial 0.
        if(currentImageID == 0 && tutorialID == 0) {
            tutorialButtonTextShowPanel.transform.localPosition = Vector2.zero;
            if (tutorialTextPanel[1].transform.localPosition == Vector3.zero) {
                HideTextPanel2();
            }
        } else {
            // Shown even when the panel is already up, so the caption is this tutorial's.
            ShowTextPanel2(currentImageID);
            tutorialButtonTextShowPanel.transform.localPosition = new Vector3(3000f, 2500f, 0f);
        }
        StartCoroutine(WaitForTutorialSet());
    }

    /// <summary>
    /// Swiping is turned back on after 0.2 seconds; if this object is disabled or destroyed first,
    /// the coroutine stops and canSwipe stays false.
    /// </summary>
    private IEnumerator WaitForTutorialSet() {
        yield return new WaitForSeconds(0.2f);
        SceneManage.Instance.canSwipe = true;
    }

    public void WaitForReTutorialSet() {
        StartCoroutine(WaitForTutorialSet());
    }

    /// <summary>
    /// Moves panel 0 into view and fills it; the text ID indexes the current tutorial's text
    /// resources.
    /// </summary>
    public void ShowHeader(int textID) {
        tutorialTextPanel[0].transform.localPosition = Vector3.zero;
        tutorialText[0].text = Database.Instance.textTypeResourcesList[tutorialID].textResources[textID].textDetail;
    }

    /// <summary>
    /// Fills tutorialText[1] but moves no panel.
    /// </summary>
    public void ShowTextPanel1(int textID) {
        tutorialText[1].text = Database.Instance.textTypeResourcesList[tutorialID].textResources[textID].textDetail;
    }

    /// <summary>
    /// Pairs tutorialTextPanel[0] with tutorialText[0], while HideTextPanel2 pairs
    /// tutorialTextPanel[1] with tutorialText[2].
    /// </summary>
    public void HideTextPanel1() {
        tutorialTextPanel[0].transform.localPosition = new Vector2(-950f, -1550f);
        tutorialText[0].text = string.Empty;
    }

    public void ShowTextPanel2(int textID) {
        tutorialTextPanel[1].transform.localPosition = Vector3.zero;
        tutorialText[2].text = Database.Instance.textTypeResourcesList[tutorialID].textResources[textID].textDetail;
        // Reactivating here undoes a tap that hid the caption.
        tutorialText2Obj.SetActive(true);
    }

    public void HideTextPanel2() {
        tutorialTextPanel[1].transform.localPosition = new Vector2(-750f, -750f);
        tutorialText[2].text = string.Empty;
    }

    public void Swipe() {

        // Press and release arrive in different frames, so the press position is kept in a field
        // between them.
        if (Input.GetMouseButtonDown(0)) {
            firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

        if (Input.GetMouseButtonUp(0)) {
            secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
            // After normalizing, only direction counts, and |y| < 0.5 keeps drags within 30
            // degrees of horizontal. For example, a drag of (-100, 40) becomes about (-0.93,
            // 0.37), a left swipe, while (-100, 80) gives y ≈ 0.62 and is ignored.
            currentSwipe.Normalize();

            // A leftward drag advances one image. Past the last image the index steps back: with 3
            // images it stays at 2 and the sprite is unchanged, but captions are still refreshed.
            if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) {
                currentImageID++;
                if(currentImageID < allImageNum) {
                    tutorialImage.sprite = Database.Instance.imageResourceList[tutorialID].imageList[currentImageID];
                } else {
                    currentImageID--;
                }
                if(currentImageID == 0 && tutorialID == 0) {
                    tutorialButtonTextShowPanel.transform.localPosition = Vector2.zero;
                    HideTextPanel2();
                } else {
                    ShowTextPanel2(currentImageID);
                    if (tutorialButtonTextShowPanel.transform.localPosition == Vector3.zero) {
                        // The button panel is moved away only if it is currently showing.
                        tutorialButtonTextShowPanel.transform.localPosition = new Vector2(-750f, -750f);
                    }
                    HideTextPanel1();
                }
            }

            // A rightward drag goes back one image; at index 0 the decrement is undone, so it
            // stays at 0.
            if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) {
                currentImageID--;
                if (currentImageID >= 0) {
                    tutorialImage.sprite = Database.Instance.imageResourceList[tutorialID].imageList[currentImageID];
                } else {
                    currentImageID++;
                }
                if(currentImageID == 0 && tutorialID == 0) {
                    tutorialButtonTextShowPanel.transform.localPosition = Vector2.zero;
                    HideTextPanel2();
                } else {
                    ShowTextPanel2(currentImageID);
                    if (tutorialButtonTextShowPanel.transform.localPosition == Vector3.zero) {
                        tutorialButtonTextShowPanel.transform.localPosition = new Vector2(-750f, -750f);
                    }
                    HideTextPanel1();
                }
            }

            // Just a Tap
            if (currentSwipe.x == 0f && currentSwipe.y == 0f && Input.GetMouseButtonUp(0)) {
                if (tutorialText2Obj.activeSelf) {
                    tutorialText2Obj.SetActive(false);
                } else {
                    tutorialText2Obj.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Applies the same paging and caption rules as Swipe, but takes direction from
    /// SwipeController; Update calls Swipe, not this method.
    /// </summary>
    public void SwipeNew() {

        if (SwipeController.IsSwipingLeft()) {
            currentImageID++;
            if (currentImageID < allImageNum) {
                tutorialImage.sprite = Database.Instance.imageResourceList[tutorialID].imageList[currentImageID];
            } else {
                currentImageID--;
            }
            if (currentImageID == 0 && tutorialID == 0) {
                tutorialButtonTextShowPanel.transform.localPosition = Vector2.zero;
                HideTextPanel2();
            } else {
                ShowTextPanel2(currentImageID);
                if (tutorialButtonTextShowPanel.transform.localPosition == Vector3.zero) {
                    tutorialButtonTextShowPanel.transform.localPosition = new Vector2(-750f, -750f);
                }
                HideTextPanel1();
            }
        }

        if (SwipeController.IsSwipingRight()) {
            currentImageID--;
            if (currentImageID >= 0) {
                tutorialImage.sprite = Database.Instance.imageResourceList[tutorialID].imageList[currentImageID];
            } else {
                currentImageID++;
            }
            if (currentImageID == 0 && tutorialID == 0) {
                tutorialButtonTextShowPanel.transform.localPosition = Vector2.zero;
                HideTextPanel2();
            } else {
                ShowTextPanel2(currentImageID);
                if (tutorialButtonTextShowPanel.transform.localPosition == Vector3.zero) {
                    tutorialButtonTextShowPanel.transform.localPosition = new Vector2(-750f, -750f);
                }
                HideTextPanel1();
            }
        }

        // Just a Tap
        if (!SwipeController.IsSwiping() && Input.GetMouseButtonUp(0)) {
            if (tutorialText2Obj.activeSelf) {
                tutorialText2Obj.SetActive(false);
            } else {
                tutorialText2Obj.SetActive(true);
            }
        }

    }
}
