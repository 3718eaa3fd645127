/*
 * Holds a grid of xSize by ySize tile bytes, a direction byte per cell, a count of used tiles and
 * a TileSet reference.
 */
using UnityEngine;
public class TileMap : MonoBehaviour 
{
    [HideInInspector]
    public TileSet tileSet;
    public byte[] tiles;
    [HideInInspector]
    public byte[] tilesDir;
    [HideInInspector]
    public int usedTiles = 0;
    [HideInInspector]
    public float tileSize = 1.0f;
    public int xSize = 128;
    public int ySize = 128;
    
    // Use this for initialization
    void Start () {
    
    }
    
    public void initTiles()
    {
        // Allocates only when tiles is null, so changing xSize or ySize later leaves existing
        // arrays alone.
        if(tiles == null) Reset();
    }
    
    public void Reset()
    {
        usedTiles = 0;
        tiles = new byte[xSize * ySize];
        // Every cell starts at 255 and tilesDir at 0; the default 128 by 128 grid gives 16384
        // bytes in each array.
        for(int y=0; y<tiles.Length; y++) tiles[y] = 255;
        tilesDir = new byte[xSize * ySize];
    }
}
