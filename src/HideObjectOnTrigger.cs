using UnityEngine;

public class HideObjectOnTrigger : MonoBehaviour {

    public GameObject ObjectToHide;
    public GameObject Door;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Only the tagged player hides the object; Door is optional, and its Animator starts when
    /// enabled.
    /// </summary>
    void OnTriggerEnter( Collider other) {
        if (other.gameObject.CompareTag("Player")) {
            ObjectToHide.SetActive(false);
            if (Door) {
                Door.GetComponent<Animator>().enabled = true;
            } 

        }
    }
}
