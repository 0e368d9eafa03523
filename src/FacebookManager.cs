using UnityEngine;
using Facebook;

/// <summary>
/// Singleton kept across scenes that holds the signed-in Facebook account and its online score.
/// </summary>
public class FacebookManager : MonoBehaviour
{
    private static FacebookManager instance;

    public string fbID;
    public string accessToken;
    // App42 keeps scores as doubles.
    public double fbUserScore;

    public static FacebookManager Instance
    {
        get { return instance; }
    }

    public bool IsLoggedIn
    {
        get { return !string.IsNullOrEmpty(accessToken); }
    }

    private void Awake()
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

        if (FacebookSignIn.Current != null)
        {
            fbID = FacebookSignIn.Current.Id;
            accessToken = FacebookSignIn.Current.AccessToken;
        }
    }

    private void Start()
    {
        // GetScoreCallBack fills fbUserScore, or links the account when it has no score yet.
        if (IsLoggedIn)
        {
            App42Manager.Instance.GetScore();
        }
    }
}
