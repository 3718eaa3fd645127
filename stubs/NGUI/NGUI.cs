// Stand-in for the NGUI widgets, on the Unity stand-in: only the members the game's scripts call.
// Widgets keep their values; nothing is drawn or animated.
using UnityEngine;
using System.Collections.Generic;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UISprite : MonoBehaviour
{
    public string spriteName;
    public Color color = Color.white;
}

public class UITexture : MonoBehaviour
{
    public int changeCount { get; private set; }

    public void MarkAsChanged()
    {
        changeCount++;
    }
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}

public class UIToggle : MonoBehaviour
{
    public bool value;
}

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    public string value;
}

/// <summary>Centres a child at once: it becomes centeredObject and onFinished is called.</summary>
public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnFinished();

    public OnFinished onFinished;
    public GameObject centeredObject { get; private set; }

    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
        if (onFinished != null) onFinished();
    }
}

public class UIScrollView : MonoBehaviour
{
    public void MoveAbsolute(Vector3 absolute)
    {
        transform.localPosition = transform.localPosition + absolute;
    }

    public void UpdatePosition() { }
}

public class UITable : MonoBehaviour
{
    public bool repositionNow;
}

/// <summary>A click on the object (the OnClick message) calls onClick with it.</summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }
}

/// <summary>
/// No animation runs: played forward its object stays shown; played backward it is deactivated, as a
/// window set to disable after the reverse play is.
/// </summary>
public class UIPlayAnimation : MonoBehaviour
{
    public void Play(bool forward)
    {
        if (!forward) gameObject.SetActive(false);
    }
}

public static class NGUITools
{
    /// <summary>Instantiates the prefab under the parent, at the parent's origin and layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = (GameObject)Object.Instantiate(prefab);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }
}
