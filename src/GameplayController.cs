using UnityEngine;
using UnityEngine.UI;

public class GameplayController : MonoBehaviour
{
    public LevelInfo[] Levels;
    public GameObject currentVehicle;

    public Slider Fuel;
    public Slider MoodSwings;
    public GameObject Parking;
    public GameObject RestWarningObj;
    public GameObject BlackOut;
    public CoinsController coins;

    public GameObject Controls;
    public GameObject LevelCompletePanel;
    public GameObject LevelFailedPanel;

    void Start()
    {
        // Only the level chosen in LevelSelection is played; the car starts at its position.
        int selectedLevel = PlayerPrefs.GetInt("SelectedLevel");
        for (int i = 0; i < Levels.Length; i++)
        {
            Levels[i].LevelItem.SetActive(i == selectedLevel);
        }

        currentVehicle.transform.position = Levels[selectedLevel].PlayerPosition.position;
        currentVehicle.transform.rotation = Levels[selectedLevel].PlayerPosition.rotation;
    }

    public void EnableOrDisableControls(bool enable)
    {
        Controls.SetActive(enable);
    }

    public void LevelComplete()
    {
        EnableOrDisableControls(false);
        LevelCompletePanel.SetActive(true);

        // Unlocks the level after this one; replaying an earlier level never locks any.
        int unlockedLevels = PlayerPrefs.GetInt("SelectedLevel") + 2;
        if (unlockedLevels > PlayerPrefs.GetInt("UnlockedLevelsCount"))
        {
            PlayerPrefs.SetInt("UnlockedLevelsCount", unlockedLevels);
        }
    }

    public void LevelFailed()
    {
        EnableOrDisableControls(false);
        LevelFailedPanel.SetActive(true);
    }

    /// <summary>
    /// MoodController only shows the rest warning; it hides again once the meter is back at 45.
    /// </summary>
    public void CheckMoodSwings()
    {
        if (MoodSwings.value >= 45f && RestWarningObj)
        {
            RestWarningObj.SetActive(false);
        }
    }
}
