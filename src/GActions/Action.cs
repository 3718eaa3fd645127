/*
 * Base for chained coroutine steps: a subclass's Run does its work, then calls End to start the
 * linked next action's Run.
 */
using UnityEngine;
using System.Collections;

namespace GActions
{
	public abstract class Action : MonoBehaviour
	{
		public Action next;
		public bool isEnabled = true;

		public abstract IEnumerator Run();

		public void End() 
		{
			if (next != null) 
			{
				// The next coroutine is started on this component, so it runs only while this
				// object stays active.
				StartCoroutine(next.Run());
			}
		}

		public virtual ResultCode Result() {
			return ResultCode.Ok;
		}

		public virtual void SetPredecessor(Action prevAction) { }
	}
}
