using UnityEngine;

public class CubeBehavior : MonoBehaviour
{
	private Animator anim;
	private BeatObserver beatObserver;

	// Use this for initialization
	void Start ()
	{
		anim = GetComponent<Animator> ();
		beatObserver = GetComponent<BeatObserver> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Rotates 45 degrees in any frame whose beat mask includes UpBeat.
		if((beatObserver.beatMask&SynchronizerData.BeatType.UpBeat) == SynchronizerData.BeatType.UpBeat){
		
			transform.Rotate (Vector3.forward, 45f);
		}
	}
}
