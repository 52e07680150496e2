/*
 * Runs the round. Once gameStarted is set, a radiation timer counts up toward secondsToLose, while
 * terraformProgress, raised and lowered by tiles, is smoothed to drive the light temperature and
 * the UI. Reaching 100 progress wins and running out of time loses; either one hides the listed
 * UI, shows an end screen and stops further updates.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    [SerializeField] float secondsToLose;
    float currentTime;

    UIController uiController;

    /// <summary>
    /// Smoothed copy of terraformProgress, used only for display; the end checks use the raw value.
    /// </summary>
    float currentTerraformProgress;
    public float terraformProgress;

    bool gameEnded;
    public bool gameStarted;

    [SerializeField] Light directionalLight;
    [SerializeField] float lightTemperatureShiftValue;
    private float defaultLightTemperature;

    [Header("End screen")]
    [SerializeField] GameObject endScreenSuccess;
    [SerializeField] GameObject endScreenUnSuccess;
    [SerializeField] GameObject[] uiToDisable;

    void Start()
    {
        defaultLightTemperature = directionalLight.colorTemperature;

        uiController = GameObject.FindGameObjectWithTag("UI").GetComponent<UIController>();
        uiController.radiationTimer.maxValue = secondsToLose;
    }

    void Update()
    {
        if (!gameEnded)
        {
            if (gameStarted)
            {
                currentTime += Time.deltaTime;
            }

            uiController.radiationTimer.value = currentTime;

            // Closes 2·deltaTime of the gap each frame, about 3.3% per frame at 60 fps, so a 2.5
            // jump from one tile shows mostly within about a second.
            currentTerraformProgress = Mathf.Lerp(currentTerraformProgress, terraformProgress, 2 * Time.deltaTime);

            // With a shift of 10 and smoothed progress of 50, the temperature rises by 500 above
            // its value at start.
            directionalLight.colorTemperature = defaultLightTemperature + (lightTemperatureShiftValue * currentTerraformProgress);
            uiController.TerraformProgress(currentTerraformProgress);

            // Win is checked before loss, so if both hold in one frame, only the win shows.
            if (terraformProgress >= 100)
            {
                gameEnded = true;
                foreach (GameObject i in uiToDisable)
                {
                    i.SetActive(false);
                }
                endScreenSuccess.SetActive(true);
            }
            else if (currentTime >= secondsToLose)
            {
                gameEnded = true;
                foreach (GameObject i in uiToDisable)
                {
                    i.SetActive(false);
                }
                endScreenUnSuccess.SetActive(true);
            }
        }

    }
}
