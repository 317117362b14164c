/*
 * On mobile, unless the NoAds preference is nonzero, Random.Range(0, 4) picks 0 to 3, so about one
 * start in four sets up the ad plugin, requests an interstitial and shows it once it loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    void Start()
    {
        if (PlayerPrefs.GetInt("NoAds") == 0 && Application.isMobilePlatform)
        {
            int Switch = Random.Range(0, 4);
            if (Switch == 0)
            {
                admob.Admob.Instance().initAdmob("YOUR_ADMOB_BANNER_ID", "YOUR_ADMOB_INTERSTITIAL_ID");
                admob.Admob.Instance().loadInterstitial();
                StartCoroutine(ShowAd());
            }
        }
    }

    IEnumerator ShowAd()
    {
        while (true)
        {
            if (admob.Admob.Instance().isInterstitialReady())
            {
                admob.Admob.Instance().showInterstitial();
                break;
            }
            // Checks again every 4 seconds until the interstitial is ready, then shows it once and
            // ends the loop.
            yield return new WaitForSeconds(4);
        }
    }
}
