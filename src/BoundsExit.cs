/*
 * When a collider carrying BoundsEdges leaves this 2D trigger, BoundLoader is told to unload that
 * edge's coordinate.
 */
using UnityEngine;

public class BoundsExit : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}

    void OnTriggerExit2D(Collider2D other)
    {
        var bounds = other.GetComponent<BoundsEdges>();
        if (bounds != null)
        {
            BoundLoader.Unload(bounds.coord);
        }
    }

}
