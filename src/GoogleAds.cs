/*
 * Loads and shows AdMob banner and interstitial ads from one object that persists across scene
 * loads. Start stores the instance and starts one coroutine for each kind of ad. Each coroutine
 * destroys any previous ad, waits three seconds, and then builds a request whose "npa" extra
 * follows PrivacyPolicy.isPersonalizedAds. The banner is held in a static field, so the static
 * show and hide methods act on whichever banner was created last.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

public class GoogleAds : MonoBehaviour
{
    public static GoogleAds instance;

    private InterstitialAd AdmobInterstitial;
    /// <summary>
    /// Static so ShowAdmobBanner and HideAdmobBanner can reach it without the instance; both need
    /// RequestAdmobBanner to have created it first.
    /// </summary>
    private static BannerView AdmobBanner;

    string app_Id = "YOUR_ADMOB_APP_ID";
    string AdmobBanner_Id = "YOUR_ADMOB_BANNER_ID";
    string AdmobInterstitial_Id =  string.Empty;

    private void Start()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        StartCoroutine(RequestAdmobInterstitial());
        StartCoroutine(RequestAdmobBanner());
    }

    private IEnumerator RequestAdmobBanner()
    {
        if (AdmobBanner != null)
        {
            AdmobBanner.Destroy();
            // The wait happens only when an old ad existed, so the first request from Start goes
            // out within the Start call itself.
            yield return new WaitForSeconds(3f);
        }

        if (PrivacyPolicy.isPersonalizedAds)
        {
            AdmobBanner = new BannerView(AdmobBanner_Id, AdSize.SmartBanner, AdPosition.Bottom);
            // An "npa" of "0" asks for personalized ads and "1" for non-personalized ads; apart
            // from that, both branches build the same bottom smart banner.
            AdRequest Request = new AdRequest.Builder().AddExtra("npa", "0").Build();
            AdmobBanner.LoadAd(Request);
        }
        else
        {
            AdmobBanner = new BannerView(AdmobBanner_Id, AdSize.SmartBanner, AdPosition.Bottom);
            AdRequest Request = new AdRequest.Builder().AddExtra("npa", "1").Build();
            AdmobBanner.LoadAd(Request);
        }
        // Show is called right after LoadAd without waiting for the load to finish.
        ShowAdmobBanner();
    }

    public static void ShowAdmobBanner()
    {
        AdmobBanner.Show();
    }

    public static void HideAdmobBanner()
    {
        AdmobBanner.Hide();
    }

    private IEnumerator RequestAdmobInterstitial()
    {
        if (AdmobInterstitial != null)
        {
            AdmobInterstitial.Destroy();
            yield return new WaitForSeconds(3f);
        }

        if (PrivacyPolicy.isPersonalizedAds)
        {
            AdmobInterstitial = new InterstitialAd(AdmobInterstitial_Id);
            AdRequest request = new AdRequest.Builder().AddExtra("npa", "0").Build();
            AdmobInterstitial.LoadAd(request);
        }
        else
        {
            AdmobInterstitial = new InterstitialAd(AdmobInterstitial_Id);
            AdRequest request = new AdRequest.Builder().AddExtra("npa", "1").Build();
            AdmobInterstitial.LoadAd(request);
        }
    }

    /// <summary>
    /// Does nothing unless an interstitial has loaded. Each show, once closed, starts a new request,
    /// so the next call has an ad to show.
    /// </summary>
    public void ShowAdmobInterstitial()
    {
        if (AdmobInterstitial.IsLoaded())
        {
            AdmobInterstitial.Show();
            AdmobInterstitial.OnAdClosed += (sender, args) => StartCoroutine(RequestAdmobInterstitial());
        }
    }
}
