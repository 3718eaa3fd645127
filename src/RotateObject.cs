using UnityEngine;

/// <summary>
/// Spins continuously, with rotation given in degrees per second on each axis.
/// </summary>
public class RotateObject : MonoBehaviour {

    public Vector3 rotation = Vector3.zero;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        transform.Rotate( Time.deltaTime * rotation );
	}
}
