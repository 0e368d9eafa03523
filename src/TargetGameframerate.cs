using UnityEngine;

public class TargetGameframerate : MonoBehaviour
{
    // Singleton instance.
    private static TargetGameframerate instance = null;

    public int target = 30;

    public static TargetGameframerate Instance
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

        // targetFrameRate is ignored while vSync is on.
        QualitySettings.vSyncCount = 0;  // VSync must be disabled
        Application.targetFrameRate = target;
    }
    private void Update()
    {
        // Puts the rate back if anything else changes it, so a new target set at runtime applies
        // on the next frame.
        if (Application.targetFrameRate != target)
        {
            Application.targetFrameRate = target;
        }
    }
}
