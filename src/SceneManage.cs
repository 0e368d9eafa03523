using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Singleton that persists across scenes. It tracks the current scene and the selected mode and
/// stage.
/// </summary>
public class SceneManage : MonoBehaviour
{
    // Singleton instance.
    private static SceneManage instance = null;

    public string currentSceneName;

    // Check if fb is already loaded. This variable will never set to false.
    [Header("Facebook Is Load")]
    public bool isFacebookLoaded;

    public int currentgameStageID = 0;
    public int currentgameModeID = 0;

    // Scene call method from other scene flag.
    public bool callMethodFromOtherScene = false;
    public string methodToCall;

    // Check if allow swipe;
    public bool canSwipe;

    public static SceneManage Instance
    {
        get { return instance; }
    }

    // Use this for initialization
    private void Awake()
    {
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
        // currentSceneName is not read from the loaded scene. It must be set to "Init" in the
        // inspector for the automatic jump to Main.
        if (currentSceneName == "Init")
        {
            // If current scene is init scene, 
            // change scene to main scene after 2.5 sec.
            StartCoroutine(InvokeGoToScene("Main", 2.5f));
        }
    }

    private void Update()
    {
        if (UnityAdsScript.Instance)
        {
            // The flag is set before showing, so the start ad shows at most once while this flag
            // stays true.
            if ((currentSceneName == "Main") && (!UnityAdsScript.Instance.showAdsStartGame))
            {
                UnityAdsScript.Instance.showAdsStartGame = true;
                UnityAdsPlacement.Instance.ShowSkipAd();
            }
        }

        // The request waits across frames until a ModeSelectControl exists. Any other method name
        // just clears the flag.
        if (callMethodFromOtherScene)
        {
            if (ModeSelectControl.Instance)
            {
                callMethodFromOtherScene = false;
                if (methodToCall == "SetStageSelect")
                {
                    ModeSelectControl.Instance.SetStageSelect(currentgameModeID);
                }
                else if (methodToCall == "SetModeSelect")
                {
                    ModeSelectControl.Instance.SetModeSelect();
                }
            }
        }


    }

    public void SetMainPanel(string methodName)
    {
        callMethodFromOtherScene = true;
        methodToCall = methodName;
    }

    // Method that can used with delay time.
    // Used when need to change scene auto after delay time.
    private IEnumerator InvokeGoToScene(string sceneName, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        GoToScene(sceneName);
    }

    public void GoToScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
        // The name is updated right after the load request, before the new scene has finished
        // loading.
        currentSceneName = sceneName;
    }

    public void ReloadScene()
    {
        // The last round's food, smoke and flies go back to the pool first, as when the Game scene
        // is loaded again.
        GameController.Instance.ClearObjPooler();
        GameController.Instance.SetGame();
    }

    // Load new scene with loading animation.
    public IEnumerator LoadNewSceneWithLoading(string sceneName)
    {
        // Loading starts one second after the coroutine starts. This must be run through
        // StartCoroutine.
        yield return new WaitForSeconds(1);
        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);
        // Update current scene name.
        currentSceneName = sceneName;

        while (!async.isDone)
        {
            yield return null;
        }
    }
}
