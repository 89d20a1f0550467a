/*
 * Shows a privacy consent panel on first run and stores the consent and personalized-ads choice in
 * PlayerPrefs. Start calls Initialization, which replaces any earlier ads object, opens the panel
 * with an animation when no consent is saved, and restores the toggle. Agree and Close save the
 * current toggle and rebuild the ads object. Waiver clears consent, then reloads the scene or
 * quits.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PrivacyPolicy : MonoBehaviour
{
    [SerializeField] Animator PrivacyAnimator;
    [Space(7)]
    [SerializeField] GameObject CloseBtn;

    [SerializeField] GameObject AgreeBtn;
    [Header("Ads Privacy")]
    [SerializeField] Toggle PersonalizedAdsTggl;
    [SerializeField] GameObject ADSPrefab;
    /// <summary>
    /// Static, so the reference outlives this component, for example across a scene reload, and the
    /// old ads object can be destroyed before a new one is made.
    /// </summary>
    static GameObject ADS;

    string  OpenPrivacyAnimatorKey = "PolicyOpenAnimation";
    public readonly string PrivacyAgree_SaveKey = "PrivacyAgree_SaveKey";
    public readonly string PersonalizedAds_SaveKey = "PersonalizedAds_SaveKey";

    /// <summary>
    /// Starts true and turns false only when the saved choice is 0.
    /// </summary>
    public static bool isPersonalizedAds = true; 


    void Start() {
        Initialization();
    }

    void Initialization() {
        if(ADS != null)
            DestroyImmediate(ADS);

        ADS = Instantiate(ADSPrefab);

        if(PlayerPrefs.GetInt(PrivacyAgree_SaveKey, 0) == 0) {
            PrivacyAnimator.Play(OpenPrivacyAnimatorKey);
            CloseBtn.SetActive(false);
            AgreeBtn.SetActive(true);
        }
        else {
            CloseBtn.SetActive(true);
            AgreeBtn.SetActive(false);
        }
        
        // The default of 1 means a missing key counts as personalized ads allowed.
        if(PlayerPrefs.GetInt(PersonalizedAds_SaveKey, 1) == 0) {
            PersonalizedAdsTggl.isOn = false;
            isPersonalizedAds = false;
        }
    }

    public void Agree() {
        CloseBtn.SetActive(true); //닫기버튼을 켜주고
        AgreeBtn.SetActive(false); //동의버튼을 꺼준다.
        if(PersonalizedAdsTggl.isOn) { //개인화 광고를 보여도 되는 상황이면
            PlayerPrefs.SetInt(PersonalizedAds_SaveKey, 1);
            DestroyImmediate(ADS);
            ADS = Instantiate(ADSPrefab);
            isPersonalizedAds = true;
            FirebaseSendAnalytics.SendButtonEvent("AgreePolicy", "PersonalizedAds_TRUE");
        }
        else {
            PlayerPrefs.SetInt(PersonalizedAds_SaveKey, 0);
            DestroyImmediate(ADS);
            ADS = Instantiate(ADSPrefab);
            isPersonalizedAds = false;
            FirebaseSendAnalytics.SendButtonEvent("AgreePolicy", "PersonalizedAds_FALSE");
        }
        
        // Saved last, so the next Initialization hides the agree button.
        PlayerPrefs.SetInt(PrivacyAgree_SaveKey, 1);
    }

    public void Close() {
        // Closing saves the current toggle state the same way agreeing does.
        Agree();
    }

    public void Waiver() {
        //거부의 상황 중 설정창을 켜서 바꿨다면 씬을 새로 불러오는 OnEnable 역활이다.
        if(PlayerPrefs.GetInt(PrivacyAgree_SaveKey, 0) != 0) {
            PlayerPrefs.SetInt(PrivacyAgree_SaveKey, 0);
            FirebaseSendAnalytics.SendButtonEvent("WaiverOfPolicy", "WaiverOfPolicy");
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
        else {
            PlayerPrefs.SetInt(PrivacyAgree_SaveKey, 0);
            FirebaseSendAnalytics.SendButtonEvent("WaiverOfPolicy", "WaiverOfPolicy");
            Application.Quit();
        }
    }
}
