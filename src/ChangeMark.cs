using UnityEngine;

public class ChangeMark : MonoBehaviour {

	public UITexture texture;
	// Use this for initialization
	void Start () 
	{
	}
	
	/// <summary>
	/// Flags the texture as changed every frame so NGUI keeps redrawing it.
	/// </summary>
	void Update()
	{
		texture.MarkAsChanged();
	}
}
