/*
 * Runs queued coroutines one after another on a lazily created "Executor" GameObject.
 * EnqueueCoroutine appends to the shared task list and starts the Execute loop only when the
 * running flag is false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Executor : MonoBehaviour {
	private static Executor executor;
	private bool running;
	
	private List<IEnumerator> tasks = new List<IEnumerator>();
	
	private static GameObject instance = null;
	
	public static Executor get() {
		if (instance == null) {
			instance = new GameObject();
			instance.name="Executor";
			
			executor = instance.AddComponent<Executor>();
		}
		return executor;
	}
	
	public void EnqueueCoroutine(IEnumerator coroutine){
		if(running){			
			tasks.Add(coroutine);
		}else{
			tasks.Add(coroutine);
			StartCoroutine( Execute() );
		}
	}
	
	IEnumerator Execute() {
		running=true;
		while(tasks.Count > 0){
			IEnumerator task = tasks[0]; tasks.RemoveAt(0);
			// Waiting on the nested coroutine makes each task finish before the next one is
			// dequeued.
			yield return StartCoroutine(task);
		}
		running=false;
	}
}
