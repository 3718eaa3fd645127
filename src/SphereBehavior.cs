/*
 * On each OnBeat flag, moves the object to the next entry of beatPositions, wrapping back to the
 * first after the last.
 */
using UnityEngine;

public class SphereBehavior : MonoBehaviour
{
	public Vector3[] beatPositions;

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
			transform.position= beatPositions[beatCounter];	
			// With four positions the object visits 0, 1, 2, 3, then 0 again.
			beatCounter = (beatCounter+=1) == beatPositions.Length?0:beatCounter;
		}
	}
}
