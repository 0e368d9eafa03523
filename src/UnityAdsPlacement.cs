/*
 * Shows Unity Ads video placements once they are ready, through one UnityAdsPlacement instance
 * that survives scene loads. ShowAd and ShowSkipAd each start a coroutine that checks their own
 * placement ID every quarter second. When it is ready, the coroutine shows its content. Both IDs
 * default to the same placement and can be changed in the Inspector.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.UI;

public class UnityAdsPlacement : MonoBehaviour
{
    static UnityAdsPlacement instance;
    public string placementId = "video";
    public string placementId2 = "video";

    public static UnityAdsPlacement Instance
    {
        get { return instance; }
    }

    void Awake()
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
    }

    public void ShowAd()
    {
        StartCoroutine(ShowAdWhenReady());
    }

    public void ShowSkipAd()
    {
        StartCoroutine(ShowSkipAdWhenReady());
    }

    /// <summary>
    /// Interstitial Ad Call
    /// </summary>
    IEnumerator ShowAdWhenReady()
    {
        // There is no timeout: the loop keeps waiting until the placement becomes ready.
        while (!Monetization.IsReady(placementId))
        {
            yield return new WaitForSeconds(0.25f);
        }

        ShowAdPlacementContent ad = Monetization.GetPlacementContent(placementId) as ShowAdPlacementContent;

        // The cast gives null when the content is not a ShowAdPlacementContent, and then nothing
        // is shown.
        if (ad != null)
        {
            ad.Show();
        }
    }

    /// <summary>
    /// Skipped Vidoe Ad Call
    /// </summary>
    IEnumerator ShowSkipAdWhenReady()
    {
        while (!Monetization.IsReady(placementId2))
        {
            yield return new WaitForSeconds(0.25f);
        }

        ShowAdPlacementContent ad = Monetization.GetPlacementContent(placementId2) as ShowAdPlacementContent;

        if (ad != null)
        {
            ad.Show();
        }
    }
}
