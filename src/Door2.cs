/*
 * Same hide-to-open, show-to-close door, keyed by id for Switch2.
 */
using UnityEngine;

public class Door2 : MonoBehaviour 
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
