using UnityEngine;

public class GarageController : MonoBehaviour
{
    public Animator Shutter;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// The shutter animates only once its Animator is enabled; only Player-tagged colliders enable
    /// it.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            Shutter.enabled = true;
        }
    }
}
