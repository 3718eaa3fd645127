using UnityEngine;

public class ParticlesBehavior : MonoBehaviour {

	
	private BeatObserver beatObserver;
	private ParticleSystem particleBurst;
	

	
	// Use this for initialization
	void Start()
	{
		beatObserver = GetComponent<BeatObserver>();
		particleBurst = GetComponent<ParticleSystem> ();
	}
	
	// Update is called once per frame
	void Update()
	{
		// Bursts in each frame whose beat mask includes DownBeat; needs a ParticleSystem here.
		if ((beatObserver.beatMask & SynchronizerData.BeatType.DownBeat) == SynchronizerData.BeatType.DownBeat)
		{
				particleBurst.Play();
		}
		
		

	}
}
