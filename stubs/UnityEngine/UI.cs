// Stand-in for the Unity engine, not the engine: two UI widgets that hold values and draw nothing.
namespace UnityEngine.UI;

/// <summary>
/// Keeps its value between 0 and maxValue, as Unity's slider does.
/// </summary>
public class Slider : MonoBehaviour
{
    float current;

    public float maxValue { get; set; } = 1;

    public float value
    {
        get => current;
        set => current = Mathf.Clamp(value, 0, maxValue);
    }
}

public class Text : MonoBehaviour
{
    public string text { get; set; }
}
