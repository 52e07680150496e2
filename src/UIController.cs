using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the radiation timer, the terraform progress and the number of batteries carried.
/// </summary>
public class UIController : MonoBehaviour
{
    public Slider radiationTimer;
    [SerializeField] Slider terraformProgressSlider;
    [SerializeField] Text batteryCountText;

    public void TerraformProgress(float progress)
    {
        terraformProgressSlider.value = progress;
    }

    public void BatteryCount(int count)
    {
        batteryCountText.text = count.ToString();
    }
}
