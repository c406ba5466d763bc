using UnityEngine;

/// <summary>
/// Holds no logic; adding it gives an object no behaviour.
/// </summary>
public class FuelController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
