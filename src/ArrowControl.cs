using UnityEngine;

/// <summary>
/// On the vehicle; the services point its arrow at the level's target.
/// </summary>
public class ArrowControl : MonoBehaviour
{
    public RotateObjectTowards arrow;
}
