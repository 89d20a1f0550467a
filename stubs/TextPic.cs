// Stand-in for TextPic, the UI Extensions control: a Text that shows icons in its text, each listed
// in inspectorIconList by name with its sprite.
using UnityEngine;

public class TextPic : UnityEngine.UI.Text
{
    public IconName[] inspectorIconList;

    [System.Serializable]
    public class IconName
    {
        public string name;
        public Sprite sprite;
    }
}
