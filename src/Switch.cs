/*
 * Toggles when a Player- or Enemy-tagged body collides, lighting every Switch and opening every
 * Door sharing its id, or the reverse.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(CircleCollider2D))]
public class Switch : MonoBehaviour 
{
	public int id = -1;
	public Sprite switchOnSprite;
	private Sprite switchOffSprite;

	private bool activated;
	private SpriteRenderer render;
	/// <summary>
	/// Static and shared: each switch's Start refills both arrays with a fresh scene search, so the
	/// last Start decides what they hold.
	/// </summary>
	public static Door[] doors;
	public static Switch[] allSwitchs;

	// Use this for initialization
	void Start () 
	{
		doors = FindObjectsOfType<Door> ();
		allSwitchs = FindObjectsOfType<Switch> ();
		render = GetComponent<SpriteRenderer> ();
		// The sprite set in the editor is kept as the off look.
		switchOffSprite = render.sprite;
	}

	void OnCollisionEnter2D(Collision2D coll) 
	{

		if (coll.gameObject.tag == "Player" || coll.gameObject.tag == "Enemy") 
		{
			// Because activate and deactivate set all same-id switches together, every linked
			// switch flips as one.
			if (activated) deactivate ();
			else activate ();
		}
	}

	private void deactivate() 
	{
		foreach (Switch swit in allSwitchs) 
		{
			if (swit.id == id) swit.UnlitSwitch (); 
		}
		foreach (Door d in doors) 
		{
			if (d.id == id) d.close (); 
		}
	}

	private void activate() 
	{
		foreach (Switch swit in allSwitchs) 
		{
			if (swit.id == id) swit.LitSwitch (); 
		}
		foreach (Door d in doors) 
		{
			if (d.id == id) d.open (); 
		}
	}
	
	private void UnlitSwitch() 
	{
		activated = false;
		render.sprite = switchOffSprite;
	}
	
	private void LitSwitch()
	{
		activated = true;
		render.sprite = switchOnSprite;
	}
}
