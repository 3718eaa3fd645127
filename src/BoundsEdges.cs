using UnityEngine;
using Color = UnityEngine.Color;

/// <summary>
/// Each block's bounds place one trigger strip on each of the four sides of their box collider.
/// Each strip carries a BoundLoader holding the neighbouring coord, so a strip stands for the block
/// next to it.
/// </summary>
public class BoundsEdges : MonoBehaviour
{
  public BoundCoord coord;
  private BoxCollider2D colli;
  
  // Use this for initialization
  private void Start ()
  {
    colli = GetComponent<BoxCollider2D>();
    
    // Add left trigger
    GameObject left = getSide(".L", -1, 0);
    BoundLoader bl = left.AddComponent<BoundLoader>();
    bl.coord = new BoundCoord(coord.x - 1, coord.y);
    
    // Add right trigger
    GameObject right = getSide(".R", 1, 0);
    BoundLoader br = right.AddComponent<BoundLoader>();
    br.coord = new BoundCoord(coord.x + 1, coord.y);
    
    // Add top trigger
    GameObject top = getSide(".U", 0, 1);
    BoundLoader bt = top.AddComponent<BoundLoader>();
    bt.coord = new BoundCoord(coord.x, coord.y + 1);
    
    // Add bottom trigger
    GameObject down = getSide(".D", 0, -1);
    BoundLoader bd = down.AddComponent<BoundLoader>();
    bd.coord = new BoundCoord(coord.x, coord.y - 1);
    
  }

  /// <summary>
  /// post is added to the object's name and xdisp/ydisp pick the side as a unit step, e.g. (1,0)
  /// for right.
  /// </summary>
  private GameObject getSide(string post, float xdisp, float ydisp)
  {
    GameObject side = new GameObject();
    side.transform.parent = transform;
    side.name = name + post;
    side.layer = gameObject.layer;
    BoxCollider2D sidecolli = side.AddComponent<BoxCollider2D>();
    sidecolli.isTrigger = true;
    
    // Resize trigger
    Vector3 scale = side.transform.localScale;
    // Left and right strips take the collider's height and top and bottom strips its width; the
    // other axis stays at the default local scale of 1.
    if (ydisp == 0)
    {
      scale.y = colli.size.y;
    }
    if (xdisp == 0)
    {
      scale.x = colli.size.x;
    }
    side.transform.localScale = scale;
      
    // Set Position
    Vector3 pos = transform.position;
    // Collider centre plus half its size in the step's direction, scaled to world units: centre
    // (0,0), size (10,6), scale 1 and position (0,0) put the right strip at (5,0).
    pos.x = colli.center.x * transform.localScale.x + transform.position.x;
    pos.x += xdisp * (colli.size.x/2)*transform.localScale.x;
    pos.y = colli.center.y * transform.localScale.y + transform.position.y;
    pos.y += ydisp * (colli.size.y/2)*transform.localScale.y;
    side.transform.position = pos;
    
    return side;
  }

  void OnDrawGizmos()
  {
    BoxCollider2D colli = GetComponent<BoxCollider2D>();
    Gizmos.color = Color.yellow;
    // The gizmo is offset by half the scale, so it draws the bounds as if the pivot were the
    // bottom-left corner.
    Vector2 halfcolli = transform.position;
    halfcolli.x += transform.localScale.x/2;
    halfcolli.y += transform.localScale.y/2;
    Gizmos.DrawWireCube(halfcolli, transform.localScale);
  }
}
