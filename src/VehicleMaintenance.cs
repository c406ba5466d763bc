/*
 * Runs a workshop repair stop with the same parking timer as the fuel stop, but it needs five
 * seconds and drives several workers. While the Player-tagged collider stays in this trigger with
 * count at 6 or more, Update fills the Parking image. When it is full, controls are disabled and
 * each worker walks to its repairing position. StartProcess then starts the repair animations,
 * pays the reward and sends the workers back before completing the level.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleMaintenance : MonoBehaviour
{
    private float maxValue = 1f;
    private float value;
    private bool TimeStarted;
    private float TimeValue;

    [HideInInspector]
    public GameplayController gpController;
    public ParkingCheck[] ParkingFlag;
    /// <summary>
    /// The timer starts only when count is 6 or more. This class resets count to 0 after parking
    /// completes and never raises it.
    /// </summary>
    public int count;
    /// <summary>
    /// Keeps OnTriggerStay from restarting the timer on every physics step once parking has begun.
    /// </summary>
    private bool StartParking;

    public GameObject parkingComponents;
    public GameObject[] Workers;
    public Transform[] WokersStandingPosition;
    public Transform[] WorkersRepairingPositions;

    public int WorkShopPrice;

    // Use this for initialization
    void Start()
    {
        gpController = FindObjectOfType<GameplayController>();
        gpController.Parking.SetActive(false);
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

    private void ParkingCheck()
    {
        if (TimeStarted == true)
        {
            TimeValue += Time.deltaTime;
            // With the 0.2 rate, the fill reaches 1 after 5 seconds, for example 0.5 at TimeValue
            // 2.5.
            value = Mathf.Lerp(0f, maxValue, 0.2f * TimeValue);
            gpController.Parking.GetComponent<Image>().fillAmount = value;

            if (value >= maxValue)
            {
                count = 0;
                StartParking = false;
                gpController.Parking.SetActive(false);
                ResetTimer();

                for (int i = 0; i < ParkingFlag.Length; i++)
                {
                    ParkingFlag[i].GetComponent<Collider>().enabled = false;
                }

                parkingComponents.SetActive(false);
                // Destinations are assigned before MoveCharacter enables the agents.
                AssigningWorkPositions();
                gpController.EnableOrDisableControls(false);
                MoveCharacter();
            }

        }
    }

    /// <summary>
    /// Workers, WorkersRepairingPositions and WokersStandingPosition are parallel arrays indexed by
    /// i. Both position arrays need at least as many entries as Workers.
    /// </summary>
    void AssigningWorkPositions() 
    {
        for (int i = 0; i < Workers.Length; i++)
        {
            Workers[i].GetComponent<CharacterWalk>().DestinationPosition = WorkersRepairingPositions[i];
        }
    }

    /// <summary>
    /// Copies each worker's speed into AgentSpeed and enables its NavMeshAgent, so every worker
    /// heads to the destination assigned just before.
    /// </summary>
    public void MoveCharacter()
    {
        for (int i = 0; i < Workers.Length; i++)
        {
            Workers[i].GetComponent<CharacterWalk>().AgentSpeed = Workers[i].GetComponent<CharacterWalk>().speed;
            Workers[i].GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        }
    }

    void StartProcess()
    {
        for (int i = 0; i < Workers.Length; i++)
        {
            // Only workers already at their destination stop their agent and play Repair. The
            // others keep walking.
            if (Workers[i].GetComponent<CharacterWalk>().reachedAtDestination)
            {
                Workers[i].GetComponent<CharacterWalk>().flagDone = true;
                Workers[i].GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
                Workers[i].GetComponent<Animator>().SetTrigger("Repair");
            }
        }

        // These are scheduled regardless of arrival: coins at 8.5 s, the return walk at 10 s, and
        // LevelComplete 1.5 s later, at 11.5 s.
        Invoke(nameof(Coins), 8.5f);
        Invoke(nameof(RepairVehicle), 10f);
    }

    void Coins()
    {
        gpController.coins.Add_Coins(gpController.Levels[PlayerPrefs.GetInt("SelectedLevel")].CashReward);
    }

    /// <summary>
    /// Sends each worker back to its standing position by index, then completes the level 1.5 s
    /// later.
    /// </summary>
    void RepairVehicle()
    {
        for (int i = 0; i < Workers.Length; i++)
        {
            Workers[i].GetComponent<CharacterWalk>().DestinationPosition = WokersStandingPosition[i];
        }

        MoveCharacter();

        Invoke(nameof(LevelComplete), 1.5f);
    }

    void LevelComplete()
    {
        gpController.LevelComplete();
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // Leaving the trigger restores the parking components, hides the Parking image and
            // stops the timer.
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
