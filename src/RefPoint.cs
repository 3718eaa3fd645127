using UnityEngine;

//
// Provide a reference point in an GameObject rather then using pivots.
//

public class RefPoint : MonoBehaviour {

}
