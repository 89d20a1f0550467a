/*
 * One ball button in the customization list: it toggles its selection highlight, exposes its icon
 * sprite, and hides its lock overlay once the ball is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhysicsBallUIElement : MonoBehaviour
{
    [SerializeField]
    private Image IconImg;
    [SerializeField]
    private Image ChoosenImg;
    [SerializeField]
    private GameObject Lock;

    public void SwitchChoosenImg(bool value)
    {
        ChoosenImg.enabled = value;
    }

    public Sprite GetIconSprite()
    {
        return IconImg.sprite;
    }

    public void DisableLock()
    {
        Lock.SetActive(false);
    }
}
