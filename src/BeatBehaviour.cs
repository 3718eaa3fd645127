/*
 * Base for beat effects: while enabled, DoBeat is subscribed to the sibling BeatObserver's OnBeat,
 * and Insert registers extra targets.
 */
using UnityEngine;

public abstract class BeatBehaviour:MonoBehaviour
{


		void OnEnable ()
		{
				this.GetComponent<BeatObserver> ().OnBeat += DoBeat;
		}
	
		void OnDisable ()
		{
				this.GetComponent<BeatObserver> ().OnBeat -= DoBeat;
		}
	
		protected abstract void DoBeat ();


		public abstract void Insert (GameObject go);
		
}
