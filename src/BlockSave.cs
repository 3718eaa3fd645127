/*
 * Builds one block's visuals from saved tile data: SetTilemap copies a TileMap into four parallel
 * byte arrays, and at Start a queued coroutine re-creates each tile as a child of a "Tiles" object
 * and then attaches the block's background image. The coroutine spreads the work over frames,
 * yielding whenever about 5 ms have passed. The background comes from the PreLoader cache when
 * present, otherwise from Resources.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class BlockSave : MonoBehaviour
{

  public Sprite bg;
  public string spritename;
  public float tileSize;
  public int width;
  /// <summary>
  /// Parallel arrays indexed by placed-tile number; x and y are tile cells, not world units, and
  /// only cells 0 to 255 fit in a byte.
  /// </summary>
  public byte[] x;
  public byte[] y;
  public byte[] index;
  public byte[] direction;
  public TileSet tileSet;

  void Start ()
  {
    Executor.get().EnqueueCoroutine(LoadResources());
  }

  IEnumerator LoadResources()
  {
    // skip a frame for safe initialization
    yield return new WaitForEndOfFrame();

    Stopwatch timer = new Stopwatch();
    timer.Reset();
    timer.Start();

    gameObject.AddComponent<SpriteRenderer>();
    GameObject tileparent = new GameObject("Tiles");
    tileparent.transform.parent = gameObject.transform;
    Debug.Log("Loading Block assets 1.5 in :" + timer.ElapsedMilliseconds + " ms");

    for (int i = 0; i < x.Length; i++)
    {
      // Time slicing: once a frame's batch passes 5 ms, two frames are yielded and the clock
      // restarts, so a large block loads over several frames.
      if (timer.ElapsedMilliseconds > 5)
      {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        timer.Reset();
        timer.Start();
      }
      
      // Tiles are centred in their cell, e.g. x=3, tileSize=2, block at x=10 gives 3*2+10+1 = 17.
      Transform t =
        Instantiate(tileSet.prefabs[index[i]], new Vector3(x[i] * tileSize + transform.position.x + tileSize / 2, y[i] * tileSize + transform.position.y + tileSize / 2, 0), Quaternion.identity) as
        Transform;
      // set tile parent
      t.parent = tileparent.transform;
    }
    Debug.Log("Loading Block assets 1 in :" + timer.ElapsedMilliseconds + " ms");
    
    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame();

    timer.Reset();
    timer.Start();
    
    // load bg asset
    TextAsset asset;
    // The PreLoader cache is checked first; Resources.Load from "bgs/" is only the fallback.
    if (PreLoader.bgs.ContainsKey(spritename)) {
      Debug.Log ("Loading from cache");
      asset = PreLoader.bgs[spritename];
    } else {
      asset = Resources.Load("bgs/" + spritename, typeof(TextAsset)) as TextAsset;
    }
    Debug.Log("Loading Block assets 2 in :" + timer.ElapsedMilliseconds + " ms");

    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame();
    
    // With no asset the coroutine ends here, leaving the tiles placed but no background.
    if (asset == null)
    {
      Debug.LogWarning("No image asset in Block");
      yield break;
    }

    timer.Reset();
    timer.Start();
    
    PngImage pngImage = gameObject.AddComponent<PngImage>();
    pngImage.data = asset;
    // A zero pivot anchors the image at its bottom-left corner.
    pngImage.pivot = new Vector2();

    Debug.Log("Loading Block assets 3 in :" + timer.ElapsedMilliseconds + " ms");
  }

  /// <summary>
  /// Precondition: tilemap.usedTiles must equal the number of tiles not marked 255, since it sizes
  /// the arrays and j counts exactly those tiles.
  /// </summary>
  public void SetTilemap(TileMap tilemap)
  {
    tileSet = tilemap.tileSet;
    width = tilemap.xSize;
    tileSize = tilemap.tileSize;
    CreateTileData(tilemap.usedTiles);

    int j = 0;
    for (int i = 0; i < tilemap.tiles.Length; i++) {
      byte index = tilemap.tiles[i];
      // 255 marks an empty cell, which gets no entry.
      if (index == 255) {
        continue;
      }

      // Row-major decode, e.g. width 20 and i=45 give cell (5, 2).
      int tilex = i % width;
      int tiley = i / width;

      SetTileData(j++, (byte) tilex, (byte) tiley, index, tilemap.tilesDir[i]);
    }
  }

  void CreateTileData(int size)
  {
    Debug.Log("Saving Tiles:" + size);

    x = new byte[size];
    y = new byte[size];
    index = new byte[size];
    direction = new byte[size];
  }

  void SetTileData(int i, byte tilex, byte tiley, byte tileindex, byte tiledirection)
  {
    x[i] = tilex;
    y[i] = tiley;
    index[i] = tileindex;
    direction[i] = tiledirection;
  }
}
