/*
 * Component that only exposes a text asset for assignment in the editor.
 */
using UnityEngine;

public class TextContainer : MonoBehaviour {

	public TextAsset asset;

}
