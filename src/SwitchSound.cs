/*
 * Toggles all game audio through AudioListener.volume, keeps the button sprite in step, and saves
 * the choice in PlayerPrefs so it persists between runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchSound : MonoBehaviour
{
    [SerializeField]
    private Image SoundImg;
    [SerializeField]
    private Sprite EnableSoundSprt;
    [SerializeField]
    private Sprite DisbleSoundSprt;

    public static readonly string EnableSound_SaveKey = "EnableSound_SaveKey";

    private void Start()
    {
        // The default is 1, so sound starts enabled when nothing has been saved.
        if (PlayerPrefs.GetInt(EnableSound_SaveKey, 1) == 1)
        {
            Switch(true);
        }
        else
        {
            Switch(false);
        }
    }

    public void Switch()
    {
        // Any volume other than exactly 1 counts as off, so the toggle turns sound on.
        if (AudioListener.volume == 1)
        {
            Switch(false);
        }
        else
        {
            Switch(true);
        }
    }

    private void Switch(bool value)
    {
        if (value)
        {
            AudioListener.volume = 1;
            SoundImg.sprite = EnableSoundSprt;
            PlayerPrefs.SetInt(EnableSound_SaveKey, 1);
        }
        else
        {
            AudioListener.volume = 0;
            SoundImg.sprite = DisbleSoundSprt;
            PlayerPrefs.SetInt(EnableSound_SaveKey, 0);
        }
    }
}
