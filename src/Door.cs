/*
 * Opens a door by hiding its GameObject; closing shows it again.
 */
using UnityEngine;

public class Door : MonoBehaviour 
{
	public int id = -1;

	public void open() 
	{
		this.gameObject.SetActive (false);
	}

	public void close() 
	{
		this.gameObject.SetActive (true);
	}
	
}
