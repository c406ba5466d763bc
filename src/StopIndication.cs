/*
 * Shows the StopSign object only while a Player-tagged object is touching this object's collider.
 * It hides the sign at start and again when that contact ends.
 */
using UnityEngine;

public class StopIndication : MonoBehaviour
{

    public GameObject StopSign;


    private void Start()
    {

        StopSign.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.CompareTag("Player")){
            StopSign.SetActive(true);
        }
    }

    /// <summary>
    /// Contacts are not counted, so the first Player exit hides the sign even if another
    /// Player-tagged object is still touching.
    /// </summary>
    void OnCollisionExit(Collision col)
    {
        if (col.gameObject.CompareTag("Player"))
        {
            StopSign.SetActive(false);
        }
    }




}
