using UnityEngine;

public class HideGameObject : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Deactivates the object this script is on, so its own Update stops too.
    /// </summary>
    public void HideObject() {
        this.gameObject.SetActive(false);
    }
}
