/*
 * Same id-linked toggle as Switch, but for Door2, fired by any trigger overlap whatever its tag,
 * with public activate and deactivate.
 */
using UnityEngine;

public class Switch2 : MonoBehaviour 
{
	public int id = -1;
	public Sprite switchOnSprite;
	private Sprite switchOffSprite;
	
	private bool activated;
	private SpriteRenderer render;
	public static Door2[] doors;
	public static Switch2[] allSwitchs;
	
	// Use this for initialization
	void Start () 
	{
		doors = FindObjectsOfType<Door2> ();
		allSwitchs = FindObjectsOfType<Switch2> ();
		render = GetComponent<SpriteRenderer> ();
		switchOffSprite = render.sprite;
	}
	
	void OnTriggerEnter2D(Collider2D other) 
	{
			// Each entering collider toggles, so two colliders entering in turn open then close
			// the doors.
			if (activated) deactivate ();
			else activate ();
	}
	
	public void deactivate() 
	{
		foreach (Switch2 swit in allSwitchs) 
		{
			if (swit.id == id) swit.UnlitSwitch (); 
		}
		foreach (Door2 d in doors) 
		{
			if (d.id == id) d.close (); 
		}
	}
	
	public void activate() 
	{
		foreach (Switch2 swit in allSwitchs) 
		{
			if (swit.id == id) swit.LitSwitch (); 
		}
		foreach (Door2 d in doors) 
		{
			if (d.id == id) d.open (); 
		}
	}

	private void UnlitSwitch() 
	{
		activated = false;
		// A missing sprite leaves the current image in place, though activated still changes.
		if(switchOffSprite !=null)
			render.sprite = switchOffSprite;
	}
	
	private void LitSwitch()
	{
		activated = true;
		if(switchOnSprite !=null)
			render.sprite = switchOnSprite;
	}
}
