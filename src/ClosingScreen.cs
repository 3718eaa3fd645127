using UnityEngine;

public class ClosingScreen : MonoBehaviour {
	
	private bool firstTime = true;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if ( firstTime )
		{
			firstTime = false;
			Invoke("Quit", 0.5f);
		}
	}

	void Quit()
	{
		AndroidQuit();
	}
	
	public static void AndroidQuit()
	{

#if UNITY_IOS && !UNITY_EDITOR
#elif UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("finish");
#else
#endif
		
	}
}
