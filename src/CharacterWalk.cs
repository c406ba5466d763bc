/*
 * Walks this character to DestinationPosition on the NavMesh, driving the Animator's "Speed"
 * parameter, then turns it to the destination's rotation. Movement runs only while the
 * NavMeshAgent is enabled, so other code starts a walk by enabling it. On arrival, flagDone
 * chooses between messaging AfterReachingDestination with "StartProcess" and disabling the agent.
 */
using UnityEngine;
using UnityEngine.AI;

public class CharacterWalk : MonoBehaviour
{
    public Transform DestinationPosition;
    NavMeshAgent Agent;
    Animator Controller;
    public float AgentSpeed;
    public bool reachedAtDestination = false;

    public float speed;

    public GameplayController gpController;
    public bool updateRotation;

    public GameObject AfterReachingDestination;
    public bool flagDone;

    void Awake()
    {
        gpController = FindObjectOfType<GameplayController>();

    }

    // Start is called before the first frame update
    void Start()
    {
        Controller = GetComponent<Animator>();
        Agent = GetComponent<NavMeshAgent>();

        // The agent starts disabled, so Update does nothing until something else enables it.
        GetComponent<NavMeshAgent>().enabled = false;

        AgentSpeed = speed;
    }

    // Update is called once per frame
    void Update()
    {
       

        if (Agent.isActiveAndEnabled == true)
        {
            Controller.SetFloat("Speed", AgentSpeed);
            Agent.updateRotation = true;
            Agent.destination = DestinationPosition.position;

            if (Agent.hasPath && Agent.remainingDistance <= Agent.stoppingDistance)
            {

                Debug.Log("Reached at destination");
                reachedAtDestination = true;

                // The animator got the old speed earlier this frame, so with speed 2 it still
                // reads 2 now and ReachedAtDestination acts only on the next frame, once "Speed"
                // is 0.
                AgentSpeed = 0.0f;

                ReachedAtDestination();
            }

        }

    }

    void ReachedAtDestination()
    {
       
        if (reachedAtDestination == true && Controller.GetFloat("Speed") <= 0f && flagDone == false)
        {
            Debug.Log("Flag done= false");
            Agent.updateRotation = false;

            Agent.transform.rotation = DestinationPosition.rotation;
            if(flagDone == false)
            {
                AfterReachingDestination.SendMessage("StartProcess");
            }

            reachedAtDestination = false;
        }
        else if (reachedAtDestination == true && Controller.GetFloat("Speed") <= 0f && flagDone == true)
        {
            Debug.Log("Flag done= true");
            Agent.updateRotation = false;

            Agent.transform.rotation = DestinationPosition.rotation;

            reachedAtDestination = false;
            // Disabling the agent stops Update's walking logic until it is enabled again.
            GetComponent<NavMeshAgent>().enabled = false;

            flagDone = false;
        }


    }
}
