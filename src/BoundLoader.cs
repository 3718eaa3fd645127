/*
 * Loads, tracks and unloads world blocks by grid coordinate through one static registry.
 * LoadWithBlocks loads the prefab "Blocks/Block_Scene{x}.{y}", instantiates it, parents a copy of
 * the bounds prefab under it and records it. Unload destroys it and Register adds a level that
 * already exists. Init must run first so the bounds prefab is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Nortetec;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public class BoundLoader : MonoBehaviour
{
  /// <summary>
  /// Key format "Scene" + x + "." + y, e.g. (2,-1) becomes "Scene2.-1"; every method builds it the
  /// same way.
  /// </summary>
  private static Dictionary<string, GameObject> levels = new Dictionary<string, GameObject>();

  public BoundCoord coord;
  public static GameObject bounds;
  public static Stopwatch timer = new Stopwatch();
  public static List<GameObject> freeBlocks = null;

  // Use this for initialization
  public static void Init (GameObject boundsprefab)
  {
    Image.Init();
    bounds = boundsprefab;
    // Only the first call creates freeBlocks, but later calls still replace bounds.
    if (freeBlocks != null)
    {
      return;
    }

    freeBlocks = new List<GameObject>();

    Debug.Log("Blocks init");
  }

  public static void Load(BoundCoord coord)
  {
    Executor.get().EnqueueCoroutine(LoadWithBlocks(coord));
  }
  
  public static IEnumerator LoadWithBlocks(BoundCoord coord)
  {
    string levelName = "Scene" + coord.x + "." + coord.y;
    // Blocks already in the registry are skipped, so repeated loads of one coord do nothing.
    if (!levels.ContainsKey(levelName))
    {
      // Skip a frame for safe initialization
      yield return new WaitForEndOfFrame();
      
      Debug.Log("Loading Block:" + levelName);
      timer.Reset();
      timer.Start();
      
      GameObject newLevelPrefab = Resources.Load("Blocks/" + "Block_" + levelName, typeof (GameObject)) as GameObject;
      Debug.Log("Loading Block in :" + timer.ElapsedMilliseconds + " ms");
      
      // A missing prefab records nothing, so a later call for the same coord tries again.
      if (newLevelPrefab != null)
      {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        timer.Reset();
        timer.Start();
        GameObject newLevel = Instantiate(newLevelPrefab) as GameObject;
        newLevel.transform.position = newLevelPrefab.transform.position;
   
        GameObject levelbounds = Instantiate(bounds) as GameObject;
        levelbounds.transform.parent = newLevel.transform;
        levelbounds.transform.localPosition = Vector3.zero;
        
        // The coord is set right after instantiation, before BoundsEdges.Start runs, so the side
        // triggers get the right neighbours.
        newLevel.GetComponentInChildren<BoundsEdges>().coord = coord;
        levels[levelName] = newLevel;
        
        Debug.Log("Instanciating Block in :" + timer.ElapsedMilliseconds + " ms");
      }
    }
  }
  
  public static void Unload(BoundCoord coord)
  {
    string levelName = "Scene" + coord.x + "." + coord.y;
    Debug.Log("Unloading:" + levelName);
    if (levels.ContainsKey(levelName))
    {
      Destroy(levels[levelName]);
      levels.Remove(levelName);
    }
  }

  public static void Register(BoundCoord coord, GameObject level)
  {
    string levelName = "Scene" + coord.x + "." + coord.y;
    // An existing entry is kept and the new object ignored.
    if (!levels.ContainsKey(levelName))
    {
      Debug.Log("Registering:" + levelName);
      levels[levelName] = level;
    }
  }
}

[Serializable]
public struct BoundCoord
{
  public int x;
  public int y;
  public BoundCoord(int x, int y)
  {
    this.x = x;
    this.y = y;
  }
}
