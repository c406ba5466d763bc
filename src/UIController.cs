using UnityEngine;

/// <summary>
/// Empty behaviour; its callbacks do nothing.
/// </summary>
public class UIController : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		

	}
}
