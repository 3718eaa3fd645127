/*
 * On each OnBeat flag, sets the light to the next color in colorSequence, wrapping back to the
 * start.
 */
using UnityEngine;

public class LightBehavior1 : MonoBehaviour
{
	public Color[] colorSequence;

	private BeatObserver beatObserver;
	private int beatCounter;
	
	
	// Use this for initialization
	void Start()
	{
		beatObserver = GetComponent<BeatObserver>();
		beatCounter = 0;
	}
	
	// Update is called once per frame
	void Update()
	{
		if ((beatObserver.beatMask & SynchronizerData.BeatType.OnBeat) == SynchronizerData.BeatType.OnBeat)
		{		
			light.color= colorSequence[beatCounter];	
			// The counter is incremented, then reset at the array length; with three colors the
			// light goes 0, 1, 2, 0.
			beatCounter = (beatCounter+=1) == colorSequence.Length?0:beatCounter;
		}
	}
}
