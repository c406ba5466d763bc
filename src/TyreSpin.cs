/*
 * Rotates this object every frame by the Euler vector (x, y, z), scaled by speed and frame time.
 */
using UnityEngine;

public class TyreSpin : MonoBehaviour {

    public float x, y, z;
    public float speed = 50;
    [HideInInspector]
    public float angle = 90;

    void Start()
    {
        transform.Rotate(Vector3.zero);
    }

    void LateUpdate () {

        Vector3 theRot = new Vector3(x, y, z);

        transform.Rotate(theRot * speed * Time.deltaTime);
    }
}
