using UnityEngine;

/// <summary>
/// Shows a Vector2 field as a range slider between min and max; x and y hold the chosen range.
/// </summary>
public class MinMaxSliderAttribute : PropertyAttribute
{
    public readonly float min;
    public readonly float max;

    public MinMaxSliderAttribute(float min, float max)
    {
        this.min = min;
        this.max = max;
    }
}
