/*
 * A tile that keeps a list of the other PathTile objects it connects to, hidden from the
 * Inspector.
 */
using UnityEngine;
using System.Collections.Generic;
public class PathTile : MonoBehaviour 
{
    [HideInInspector]
    public List<PathTile> connections = new List<PathTile>();
}
