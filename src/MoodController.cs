/*
 * Drains a mood meter on the gameplay controller's MoodSwings slider. It starts full at maxValue,
 * then loses 0.05 each second through InvokeRepeating.
 */
using UnityEngine;

public class MoodController : MonoBehaviour {

    [HideInInspector]
    public GameplayController gpController;

    public float MoodSwings;
    [HideInInspector]
    public float maxValue = 100f;

    void Awake() {
        gpController = FindObjectOfType<GameplayController>();
    }

    void Start () {
        MoodSwings = maxValue;
        gpController.MoodSwings.value = MoodSwings;
        StartChange();
    }

    public void StartChange() {

        InvokeRepeating("Changing", 0f, 1f);
    }

    void Stop() {
        CancelInvoke("Changing");
    }
   
    void Changing()
    {
        gpController.CheckMoodSwings();
        if (MoodSwings > 0)
        {
            // Starting from 100, it takes about 2000 ticks (roughly 33 minutes) to reach zero.
            MoodSwings -= 0.05f;

        }
        else
        {
            MoodSwings = 0f;
            // This repeats on every tick while mood stays at zero, until the invoke is cancelled.
            gpController.LevelFailed();
        }
        gpController.MoodSwings.value = MoodSwings;
        CheckForWarning();
    }

    void CheckForWarning() {
        // The warning is only turned on here, never hidden again.
        if (gpController.MoodSwings.value < 45f && gpController.RestWarningObj) {
            gpController.RestWarningObj.SetActive(true);
        }
    }
}
