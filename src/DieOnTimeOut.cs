/*
 * Sends OnDie and destroys the object time seconds after Start, unless time is not positive or
 * disable cancels it first.
 */
using UnityEngine;

public class DieOnTimeOut : MonoBehaviour {

	public float time;
	// Use this for initialization
	void Start () {
		if (time > 0) {
			Invoke("Die",time);	
		}

	}
	
	public void disable(){
		CancelInvoke ("Die");	
	}
	
	void Die(){
		SendMessage ("OnDie", SendMessageOptions.DontRequireReceiver);
		GameObject.Destroy (this.gameObject);
	}
}
