/*
 * Builds the level-select screen from PlayerPrefs. On start it writes the level total, reads how
 * many levels are unlocked (one on a fresh save), and locks or unlocks each button to match. A
 * button calls LevelDidSelected to remember its level number, which NextButtonPressed saves as
 * SelectedLevel before loading Gameplay. The store and purchase handlers save a return scene name
 * before loading their scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class LevelInfo {
    public Transform PlayerPosition;
    public GameObject LevelItem;
    public int CashReward;
    public int distance_kilometres;
    public float time;
    public bool ispickAndDropLevel;
    public bool isPetrolPumpLevel;
    public string ObjectiveText;
}

public class LevelSelection : MonoBehaviour {

    int sLevelNo;
    public GameObject[] LevelButtons;
    int UnlockedLevelsCount;
    int TotalLevels = 10;
	// Use this for initialization
	void Start () {
        // The count is written and then read straight back, so the field's value of 10 is what
        // gets used, not any earlier stored one.
        PlayerPrefs.SetInt("TotalLevels", TotalLevels);
        TotalLevels = PlayerPrefs.GetInt("TotalLevels");
        Debug.Log("Getting Total Levels " + TotalLevels);
        UnlockedLevelsCount = PlayerPrefs.GetInt("UnlockedLevelsCount");
        // GetInt gives 0 when the key has never been set, so a new save starts with only level 1
        // unlocked.
        if (UnlockedLevelsCount == 0) {
            int levelToUnlock = 1;
            UnlockedLevelsCount = levelToUnlock;
            PlayerPrefs.SetInt("UnlockedLevelsCount", levelToUnlock);
        }

        for(int i= 0; i < TotalLevels; i++)
        {
           
            // LevelButtons needs at least TotalLevels entries, each with a LevelSelectionButton
            // component.
            GameObject button = LevelButtons[i];
            LevelSelectionButton levelSelectionButtonScript = button.GetComponent<LevelSelectionButton>();

            // With 3 unlocked levels, indices 0 to 2 are unlocked and 3 to 9 are locked.
            if (i < UnlockedLevelsCount) {
                levelSelectionButtonScript.UnlockButton();
            } else {
                levelSelectionButtonScript.LockButton();
            }
       
        }
    }

    public void StoreButtonPressed()
    {
        PlayerPrefs.SetString("StoreBackScene", "LevelSelection");
        MASHApplication.LoadLevel("Store");
    }

    public void ProductsPurchaseButtonPressed()
    {
        PlayerPrefs.SetString("ProductBackScene", "MainMenu");
        MASHApplication.LoadLevel("ProductPurchase");
    }
    public void BackButtonPress()
    {
        MASHApplication.LoadLevel("MainMenu");
    }

    public void NextButtonPressed()
    {
        // This is 0 if no level button has called LevelDidSelected.
        PlayerPrefs.SetInt("SelectedLevel", sLevelNo);
        MASHApplication.LoadLevel("Gameplay");
    }

    public void LevelDidSelected(int no)
    {
        sLevelNo = no;
    }

    // Update is called once per frame
    void Update () {
	    
	}


}
