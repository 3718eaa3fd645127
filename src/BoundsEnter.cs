/*
 * On a 2D trigger entry, a BoundLoader on the other object has its coordinate loaded, and a
 * BoundsEdges on it has its parent registered under its coordinate.
 */
using UnityEngine;

public class BoundsEnter : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        var loader = other.GetComponent<BoundLoader>();
        if (loader != null)
        {
            BoundLoader.Load(loader.coord);
        }
        var bounds = other.GetComponent<BoundsEdges>();
        if (bounds != null)
        {
            BoundLoader.Register(bounds.coord, bounds.transform.parent.gameObject);
        }
    }
}
