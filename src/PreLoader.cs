/*
 * At start, sets up BoundLoader with the bounds prefab and loads the starting coordinate, then
 * indexes every GameObject under Resources/Blocks and every TextAsset under Resources/bgs by asset
 * name into static tables.
 */
using Nortetec;
using System.Collections.Generic;
using UnityEngine;

public class PreLoader : MonoBehaviour
{
    public static Dictionary<string, GameObject> blocks = new Dictionary<string, GameObject>();

    public static Dictionary<string, TextAsset> bgs = new Dictionary<string, TextAsset>();

    void Start()
    {
        BoundLoader.Init(boundsprefab);
        BoundLoader.Load(initCoords);
        foreach (var o in Resources.LoadAll("Blocks"))
        {
            var go = o as GameObject;
            if (go != null)
            {
                // A later asset with the same name replaces an earlier one, and the static tables
                // outlive this component.
                blocks[go.name] = go;
            }
        }

        foreach (var o in Resources.LoadAll("bgs"))
        {
            var go = o as TextAsset;
            if (go != null)
            {
                bgs[go.name] = go;
            }
        }
    }

    public GameObject boundsprefab;
    public BoundCoord initCoords;
}
