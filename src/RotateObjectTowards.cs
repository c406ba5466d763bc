using UnityEngine;

public class RotateObjectTowards : MonoBehaviour
{
    public GameObject target;
    private void Start()
    {

    }

    // Update is called once per frame
    void Update(){
        // Unity's null check also fails for a destroyed target, so turning simply stops.
        if(target)
        {
            transform.LookAt(target.transform.position);
        }

    }
}
