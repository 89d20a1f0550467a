/*
 * Returns UI strings in Russian or English for a short text key. Each GetTextValue call picks the
 * language from the device system language: Russian gives RUS and anything else gives ENG. It
 * stores that choice in activeLanguage and looks the key up in a nested dictionary of language,
 * then key, then text. A missing key is logged and yields an empty string instead of throwing.
 */
using System.Collections.Generic;
using UnityEngine;
using _Localizator;

public static class Localizator
{
    /// <summary>
    /// Rewritten on every GetTextValue call, so it reflects the language of the last lookup, not a
    /// player choice.
    /// </summary>
    public static Language activeLanguage;

    /// <summary>
    /// Both inner dictionaries hold the same keys; a key added to only one language comes back
    /// empty for the other.
    /// </summary>
    private static Dictionary<Language, Dictionary<string, string>> LocalizedTexts =
        new Dictionary<Language, Dictionary<string, string>>
        {
            {
                Language.RUS,
                new Dictionary<string, string>()
                {
                        {"Unity video ads is not ready", "Реклама не загружена"},
                        {"TutorSwipe", "Проведи пальцем по мячу"},
                        {"TutorChooseBall", "Выбери мяч"},
                        {"Yes", "Да"},
                        {"No", "Нет"},
                        {"OpenBallForADS", "Посмотреть рекламу чтобы открыть? Icon"},
                        {"Rate", "Привет! Есть минутка чтобы оценить игру?"},


                }
            },

            {
                Language.ENG,
                new Dictionary<string, string>()
                {
                        {"Unity video ads is not ready", "Ads is not ready"},
                        {"TutorSwipe", "Swipe the ball"},
                        {"TutorChooseBall", "Choose a ball"},
                        {"Yes", "Yes"},
                        {"No", "No"},
                        {"OpenBallForADS", "View ads to open? Icon"},
                        {"Rate", "Hello! Have a minute to rate the game?"},


                }
            },
        };

    public static string GetTextValue(string key)
    {
        if (Application.systemLanguage == SystemLanguage.Russian)
        {
            activeLanguage = Language.RUS;
        }
        else
        {
            activeLanguage = Language.ENG;
        }

        string result = string.Empty;
        try
        {
            // An unknown key makes the indexer throw KeyNotFoundException, which the catch turns
            // into a log line and the empty result.
            result = LocalizedTexts[activeLanguage][key];
        }
        catch (System.Exception e)
        {
            Debug.Log(e.StackTrace);
        }
        return result;
    }
}

namespace _Localizator
{
    /// <summary>
    /// Only these two languages have entries in LocalizedTexts.
    /// </summary>
    public enum Language
    {
        RUS,
        ENG
    }
}
