/*
 * An asset holding an array of prefab transforms, empty by default.
 */
using UnityEngine;
public class TileSet : ScriptableObject {

    public Transform[] prefabs = new Transform[0];
}
