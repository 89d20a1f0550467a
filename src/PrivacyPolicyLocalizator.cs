/*
 * Fills the privacy window's five labels on Start, in Russian when the device system language is
 * Russian and in English otherwise. Unlike Localizator, these strings are written inline here, and
 * each one is converted to upper case before it is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivacyPolicyLocalizator : MonoBehaviour
{
    [SerializeField]
    private Text PrivacyPolicy;
    [SerializeField]
    private Text AgreeTxt;
    [SerializeField]
    private Text CloseTxt;
    [SerializeField]
    private Text WaiverTxt;
    [SerializeField]
    private Text PersonalizationAdsTxt;

    private void Start()
    {
        // Uses the same language rule as Localizator.GetTextValue, so this window and the other
        // localized texts show the same language.
        if (Application.systemLanguage == SystemLanguage.Russian)
        {
            RUS_Localization();
        }
        else
        {
            ENG_Localization();
        }   
    }

    private void RUS_Localization()
    {
        PrivacyPolicy.text = "Политика конфиденциальности".ToUpper();
        AgreeTxt.text = "Принять".ToUpper();
        CloseTxt.text = "Закрыть".ToUpper();
        WaiverTxt.text = "Отказ".ToUpper();
        PersonalizationAdsTxt.text = "Персонализированная реклама".ToUpper();
    }

    private void ENG_Localization()
    {
        PrivacyPolicy.text = "Privacy policy".ToUpper();
        AgreeTxt.text = "Agree".ToUpper();
        CloseTxt.text = "Close".ToUpper();
        WaiverTxt.text = "Waiver".ToUpper();
        PersonalizationAdsTxt.text = "Personalized ads".ToUpper();
    }
}
