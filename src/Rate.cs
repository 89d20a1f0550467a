/*
 * Plays an animated rate button until the player agrees to rate. YesRate opens a store page, sends
 * an analytics event and saves a flag, so later Starts skip the animation; NoRate only sends an
 * event.
 */
using UnityEngine;
using UnityEngine.UI;

public class Rate : MonoBehaviour
{
    [SerializeField]
    private Animator RateBtnAnimator;

    public static string IsRated_SaveKey = "IsRated_SaveKey";

    private void Start()
    {
        // A missing key defaults to 0, so a fresh install plays the animation.
        if(PlayerPrefs.GetInt(IsRated_SaveKey, 0) == 0)
        {
            RateBtnAnimator.Play("RateButtonAnimation");
        }
    }

    public void YesRate()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=toy.jelly.ball");
        FirebaseSendAnalytics.SendButtonEvent("GameScreen", "Yes_Rate");
        PlayerPrefs.SetInt(IsRated_SaveKey, 1);
        RateBtnAnimator.Play("Empty");
    }

    public void NoRate()
    {
        FirebaseSendAnalytics.SendButtonEvent("GameScreen", "No_Rate");
    }
}
