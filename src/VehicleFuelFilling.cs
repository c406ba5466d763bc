/*
 * Runs a refuelling stop. Start sets the current vehicle's fuel to FuelValue, points its arrow at
 * mapPoint and begins heavy consumption. While the Player-tagged collider is in this trigger and
 * count is at least 6, Update fills the shared Parking image. When it is full, controls are
 * disabled and the Worker walks to WorkerFillingPos. StartProcess then plays the fill animation
 * and schedules the reward, the refill, the worker's return and the level completion.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleFuelFilling : MonoBehaviour
{
    private float maxValue = 1f;
    private float value;
    private bool TimeStarted;
    private float TimeValue;

    [HideInInspector]
    public GameplayController gpController;
    public ParkingCheck[] ParkingFlag;
    /// <summary>
    /// The parking timer starts only when count is 6 or more. This class never raises count; it
    /// only compares it and sets it back to 0 when parking completes.
    /// </summary>
    public int count = 0;
    /// <summary>
    /// Set once the timer begins, so later OnTriggerStay calls don't restart it. Without it,
    /// StartTimer would zero TimeValue on every physics step and the bar would never fill.
    /// </summary>
    private bool StartParking;

    public GameObject parkingComponents;
    public GameObject Worker;
    public Transform WorkerStandingPos;
    public Transform WorkerFillingPos;

    public GameObject FuelBar;
    public GameObject mapPoint;
    public float FuelValue;

    // Use this for initialization
    void Start()
    {
        gpController = FindObjectOfType<GameplayController>();
        gpController.Parking.SetActive(false);

        gpController.Fuel.value = FuelValue;
        gpController.currentVehicle.GetComponent<FuelConsumption>().maxValue = FuelValue;
        gpController.currentVehicle.GetComponent<FuelConsumption>().Fuel = FuelValue;

        gpController.currentVehicle.GetComponent<ArrowControl>().arrow.target = mapPoint;

        StartConsumption();
    }

    void StartConsumption()
    {
        gpController.currentVehicle.GetComponent<FuelConsumption>().StartHeavyConsumption();
    }

    // Update is called once per frame
    void Update()
    {
        ParkingCheck();
    }

  

    /// <summary>
    /// Enter and Stay run the same check, so parking can begin on arrival or later, once count
    /// reaches 6 while the player is still inside. Falling below 6 cancels the timer and hides the
    /// bar.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (count >= 6)
            {
                if (!StartParking)
                {
                    gpController.Parking.SetActive(true);
                    StartTimer();
                    StartParking = true;
                }
            }
            else if (count < 6)
            {
                StartParking = false;
                gpController.Parking.SetActive(false);
                ResetTimer();
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (count >= 6)
            {
                if (!StartParking)
                {
                    gpController.Parking.SetActive(true);
                    StartTimer();
                    StartParking = true;
                }
            }
            else if (count < 6)
            {
                StartParking = false;
                gpController.Parking.SetActive(false);
                ResetTimer();
            }
        }
    }

    private void ParkingCheck()
    {
        if (TimeStarted == true)
        {
            TimeValue += Time.deltaTime;
            // Lerp clamps its third argument to 1, so the bar grows linearly and reaches maxValue
            // when TimeValue is 1/0.35, about 2.86 seconds.
            value = Mathf.Lerp(0f, maxValue, 0.35f * TimeValue);
            gpController.Parking.GetComponent<Image>().fillAmount = value;

            if (value >= maxValue)
            {
                // With count back at 0, the next OnTriggerStay takes the below-6 branch, so the
                // timer does not start again while the car stays parked.
                count = 0;
                StartParking = false;
                gpController.Parking.SetActive(false);
                ResetTimer();

                for (int i = 0; i < ParkingFlag.Length; i++)
                {
                    ParkingFlag[i].GetComponent<Collider>().enabled = false;
                }

                FuelBar.SetActive(true);
                parkingComponents.SetActive(false);
                gpController.EnableOrDisableControls(false);
                // The destination must be set before MoveCharacter enables the NavMeshAgent.
                Worker.GetComponent<CharacterWalk>().DestinationPosition = WorkerFillingPos;
                MoveCharacter();
            }

        }
    }

    public void MoveCharacter()
    {
        Worker.GetComponent<CharacterWalk>().AgentSpeed = Worker.GetComponent<CharacterWalk>().speed;
        Worker.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
    }

    void StartProcess()
    {
        if (Worker.GetComponent<CharacterWalk>().reachedAtDestination)
        {
            Worker.GetComponent<CharacterWalk>().flagDone = true;
            Worker.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
            Worker.GetComponent<Animator>().SetTrigger("Fill");
        }
        // These calls are scheduled even if the worker has not arrived. Coins come 5.5 s after
        // StartProcess and the refill at 7 s. LevelComplete follows 2.5 s later, at 9.5 s.
        Invoke(nameof(Coins), 5.5f);
        Invoke(nameof(FuelFill), 7f);
    }

    void Coins()
    {
        // The reward comes from the Levels entry at the index stored under SelectedLevel.
        // PlayerPrefs.GetInt returns 0 when the key is absent.
        gpController.coins.Add_Coins(gpController.Levels[PlayerPrefs.GetInt("SelectedLevel")].CashReward);
    }

    void FuelFill()
    {
        // The refill fills the tank to the maximum FuelValue that the level set in Start.
        gpController.Fuel.value = FuelValue;
        gpController.currentVehicle.GetComponent<FuelConsumption>().Fuel = FuelValue;
        FuelBar.GetComponent<Slider>().value = gpController.Fuel.value;

        Worker.GetComponent<CharacterWalk>().DestinationPosition = WorkerStandingPos;
        MoveCharacter();

        gpController.EnableOrDisableControls(true);

        Invoke(nameof(LevelComplete), 2.5f);
    }

    void LevelComplete()
    {
        gpController.LevelComplete();
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // Leaving the trigger hides the fuel bar and the Parking image and shows the parking
            // components again.
            FuelBar.SetActive(false);
            parkingComponents.SetActive(true);
            gpController.Parking.SetActive(false);
            
            ResetTimer();
        }
    }

    private void ResetTimer()
    {
        TimeStarted = false;
        TimeValue = 0.0f;
    }

    private void StartTimer()
    {
        TimeStarted = true;
        TimeValue = 0.0f;
    }
}
