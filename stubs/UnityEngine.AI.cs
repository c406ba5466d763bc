// Stand-in for Unity's navigation (UnityEngine.AI): the agent walks straight to its destination,
// with no navigation mesh; Engine.Step moves it after LateUpdate.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 target;
        public float stoppingDistance, speed = 3.5f;
        public bool updateRotation = true;
        public bool hasPath { get; private set; }

        public Vector3 destination
        {
            get => target;
            set { target = value; hasPath = true; }
        }

        public float remainingDistance => Vector3.Distance(transform.position, target);

        public override bool enabled
        {
            get => base.enabled;
            set { base.enabled = value; if (!value) hasPath = false; }
        }

        internal void Walk(float deltaTime)
        {
            if (remainingDistance <= stoppingDistance) return;
            if (updateRotation) transform.LookAt(target);
            transform.position = Vector3.MoveTowards(transform.position, target, speed * deltaTime);
        }
    }
}
