/*
 * Runs a car-wash stop as a trigger zone. Once the player's vehicle is inside and count has
 * reached 6, a UI fill runs for five seconds. When the fill completes it locks the controls and
 * starts the wash effects. Timed Invoke calls then pay the level's cash reward, switch the effects
 * off and finish the level. Leaving the zone cancels the fill. Start looks up a
 * GameplayController, which must exist along with its Parking image and the current vehicle's
 * ArrowControl.
 */
using UnityEngine;


using UnityEngine.UI;

 

public class VehicleWashService : MonoBehaviour
{
    float value;



    float maxValue = 1f;

    bool TimeStarted;

    float TimeValue;

    [HideInInspector]

    public GameplayController gpController;

    public ParkingCheck[] ParkingFlag;

    /// <summary>
    /// Compared against 6 in both trigger handlers; ParkingCheck resets it to 0 when the fill
    /// completes.
    /// </summary>
    public int count;

    /// <summary>
    /// Keeps the trigger handlers from restarting the timer on every physics step while the player
    /// stays inside.
    /// </summary>
    bool StartParking;

    public GameObject[] WashParticles;

    public GameObject[] Brush;

    public Animator[] MachineAnim;

    public GameObject parkingComponents;

    public GameObject MaintenanceBar;

    public int WashPrice;

    public GameObject Map;

    void Start()

    {
        gpController = FindObjectOfType<GameplayController>();

        gpController.Parking.SetActive(false);

        // The wash effects start off and are switched on only by StartProcess.
        for (int i = 0; i < WashParticles.Length; i++)

        {
            WashParticles[i].SetActive(false);
        }

        for (int i = 0; i < MachineAnim.Length; i++)
        {
            MachineAnim[i].enabled = false;
        }

        for (int i = 0; i < Brush.Length; i++)

        {
            Brush[i].GetComponent<TyreSpin>().enabled = false;
        }

        gpController.currentVehicle.GetComponent<ArrowControl>().arrow.target = Map;
    }

    // Update is called once per frame

    void Update()
    {
        ParkingCheck();
    }

    private void OnTriggerEnter(Collider other)

    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (count >= 6 && StartParking == false)

            {
                gpController.Parking.SetActive(true);

                StartTimer();

                StartParking = true;

            }

            else if (count < 6)

            {
                StartParking = false;
                gpController.Parking.SetActive(false);
                ResetTimer();
            }
        }
    }



    /// <summary>
    /// Repeats the OnTriggerEnter logic so the fill can start when count reaches 6 after the player
    /// is already inside, and is cancelled if count drops below 6.
    /// </summary>
    private void OnTriggerStay(Collider other)

    {
        if (other.gameObject.CompareTag("Player"))
        {

            if (count >= 6 && StartParking == false)
            {
                gpController.Parking.SetActive(true);

                StartTimer();

                StartParking = true;

            }

            else if (count < 6)

            {
                StartParking = false;
                gpController.Parking.SetActive(false);
                ResetTimer();
            }
        }
    }

    void ParkingCheck()

    {
        if (TimeStarted)

        {
            TimeValue += Time.deltaTime;

            // Lerp clamps its factor to 1, so value rises by 0.2 per second and reaches maxValue
            // when TimeValue hits 5. For example, after 2.5 s the fill is 0.5.
            value = Mathf.Lerp(0, maxValue, 0.2f * TimeValue);
            gpController.Parking.GetComponent<Image>().fillAmount = value;

            if (value >= maxValue)

            {
                count = 0;

                StartParking = false;

                gpController.Parking.SetActive(false);

                ResetTimer();

                // Turning off the ParkingFlag colliders and hiding parkingComponents keeps the
                // parking step from running again during the wash.
                for (int i = 0; i < ParkingFlag.Length; i++)

                {
                    ParkingFlag[i].GetComponent<Collider>().enabled = false;
                }

                parkingComponents.SetActive(false);
                gpController.EnableOrDisableControls(false);
                gpController.BlackOut.SetActive(true);
                StartProcess();

            }
        }
    }

    void StartProcess()

    {
        for (int i = 0; i < WashParticles.Length; i++)

        {
            WashParticles[i].SetActive(true);
        }

        for (int i = 0; i < MachineAnim.Length; i++)

        {
            MachineAnim[i].enabled = true;
        }

        for (int i = 0; i < Brush.Length; i++)

        {
            Brush[i].GetComponent<TyreSpin>().enabled = true;
        }

        // Invoke finds methods by name, so renaming Coins, Done or LevelComplete breaks these
        // calls without a compile error. The reward comes 12 s after the wash starts, Done at 15
        // s, and LevelComplete 1.5 s after that.
        Invoke("Coins", 12);
        Invoke("Done", 15);
    }

    void Coins()

    {
        // The reward comes from the Levels entry at the saved SelectedLevel, which must be a valid
        // index.
        gpController.coins.Add_Coins(gpController.Levels[PlayerPrefs.GetInt("SelectedLevel")].CashReward);
    }

    void Done()

    {
        gpController.BlackOut.SetActive(true);

        for (int i = 0; i < WashParticles.Length; i++)
        {
            WashParticles[i].SetActive(false);
        }

        for (int i = 0; i < MachineAnim.Length; i++)
        {
            MachineAnim[i].enabled = false;
        }

        for (int i = 0; i < Brush.Length; i++)
        {
            Brush[i].GetComponent<TyreSpin>().enabled = false;
        }

        Invoke("LevelComplete", 1.5f);
    }

    void LevelComplete() => gpController.LevelComplete();

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // Brings the parking components back and hides the fill UI so the player can try
            // again.
            parkingComponents.SetActive(true);
            gpController.Parking.SetActive(false);
            ResetTimer();
        }
    }


    void ResetTimer()

    {
        TimeStarted = false;

        TimeValue = 0;
    }

    /// <summary>
    /// Both timer methods zero TimeValue, so a restarted fill always begins from empty.
    /// </summary>
    void StartTimer()
    {
        TimeStarted = true;

        TimeValue = 0;
    }

}
