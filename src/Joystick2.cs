/*
 * On-screen virtual joystick or touch pad drawn with a GUITexture, fed by touches on mobile
 * players and by the left mouse button elsewhere. Each Update reads the touches, latches a finger
 * that lands in this control's area, tells every other Joystick2 to drop that finger, and turns
 * the finger's offset into position. For the stick the offset is measured from the texture centre;
 * for the touch pad it is measured from where the finger first landed and clamped to -1..1. A
 * small state machine at the end of Update turns finger-down changes into one-frame pressed and
 * released flags that IsFingerJustDown and IsFingerJustUp read.
 */
using System;
using UnityEngine;
using Nortetec.Controller;

public class Joystick2 : MonoBehaviour
{
    public GUIText text;
    /// <summary>
    /// Shared list of the Joystick2 objects found in the scene, rebuilt on the next Update of any
    /// joystick whenever enumeratedJoysticks is false.
    /// </summary>
    private static Joystick2[] joysticks = null;
    private static bool enumeratedJoysticks;
    public bool touchPad;
    private Rect touchZone;
    private Vector2 deadZone = Vector2.zero;
    private bool normalize;
    [HideInInspector]
    public Vector2 position;
    /// <summary>
    /// Id of the finger this joystick holds; -1 means none, which is exactly what IsFingerDown
    /// tests.
    /// </summary>
    private int lastFingerId = -1;
    private int tapCount;
    /// <summary>
    /// Seconds left in which a new latch counts as another tap; Update counts it down and clears
    /// tapCount once it runs out.
    /// </summary>
    private float tapTimeWindow;
    private float tapTimeDelta = 0.3f;
    Vector2 fingerDownPos;
    float fingerDownTime;
    private GUITexture gui;
    private Rect defaultRect;
    Boundary guiBoundary = new Boundary();
    /// <summary>
    /// Half the texture's width and height, used to find its centre.
    /// </summary>
    Vector2 guiTouchOffset;
    Vector2 guiCenter;
    private bool useTouch;
    private int count;
    private bool justReleased;
    private bool justPressed;
    /// <summary>
    /// Whether a finger was held at the end of the previous Update; compared with IsFingerDown to
    /// spot the press and release frames.
    /// </summary>
    private bool fingerWasDown;
    private int touchCount;

    void Start()
    {
        Input.multiTouchEnabled = true;
        useTouch = false;
        // Only mobile players read Input touches; other platforms emulate a single touch with the
        // mouse.
        if (Application.platform == RuntimePlatform.IPhonePlayer
            || Application.platform == RuntimePlatform.Android)
        {
            useTouch = true;
        }
        gui = GetComponent<GUITexture>();
        defaultRect = gui.pixelInset;
        // transform.position is read as a fraction of the screen, so an x of 0.5 on a 1000 px wide
        // screen moves the inset 500 px right; the transform is then put at the origin so only
        // pixelInset places the texture.
        defaultRect.x += transform.position.x * Screen.width;
        defaultRect.y += transform.position.y * Screen.height;
        transform.position = new Vector3(0, 0, transform.position.z);

        if (touchPad)
        {
            // The touch pad's zone is the texture's screen rectangle, and it is only set when a
            // texture is assigned.
            if (gui.texture) touchZone = defaultRect;
        }
        else
        {
            // For the stick, guiCenter is the middle of the rectangle: an inset at x 100 that is
            // 80 wide gives a centre x of 140.
            guiTouchOffset.x = defaultRect.width * 0.5f;
            guiTouchOffset.y = defaultRect.height * 0.5f;
            guiCenter.x = defaultRect.x + guiTouchOffset.x;
            guiCenter.y = defaultRect.y + guiTouchOffset.y;

            guiBoundary.min.x = defaultRect.x - guiTouchOffset.x;
            guiBoundary.max.x = defaultRect.x + guiTouchOffset.x;
            guiBoundary.min.y = defaultRect.y - guiTouchOffset.y;
            guiBoundary.max.y = defaultRect.y + guiTouchOffset.y;
        }
        gui.pixelInset = defaultRect;
    }

    /// <summary>
    /// Clearing the shared flag makes the next Update of any joystick rebuild the list, leaving out
    /// this now inactive object since FindObjectsOfType returns active objects only.
    /// </summary>
    void Disable()
    {
        gameObject.SetActive(false);
        enumeratedJoysticks = false;
    }

    void OnDestroy()
    {
        // The next Update collects the joysticks again, so the list holds no destroyed one.
        enumeratedJoysticks = false;
    }

    void ResetJoystick()
    {
        // Release the finger control and set the joystick back to the default position
        transform.localScale = new Vector3(0.2f, 0.2f * Camera.main.aspect, 0);
        if (gui)
        {
            gui.pixelInset = defaultRect;
        }
        lastFingerId = -1;
        position = Vector2.zero;
        fingerDownPos = Vector2.zero;
        justPressed = false;
        justReleased = false;
    }

    public bool IsFingerDown()
    {
        return (lastFingerId != -1);
    }

    public bool IsFingerJustDown()
    {
        // True only during the Update in which the finger went down, because justPressed is set
        // for that one frame.
        return IsFingerDown() && justPressed;
    }

    public bool IsFingerJustUp()
    {
        Debug.Log(gameObject.name + this.justReleased);
        // True only during the Update in which the held finger was let go.
        return !IsFingerDown() && justReleased;
    }

    void LatchedFinger(int fingerId)
    {
        // Finger covering the joystick area has been used, so reset / unlatch it

        if (lastFingerId == fingerId)
            ResetJoystick();
    }

    void Update()
    {
        if (!enumeratedJoysticks)
        {
            // Collect all joysticks in the game, so we can relay finger latching messages
            joysticks = (Joystick2[])FindObjectsOfType(typeof(Joystick2));
            // The list is built once and reused until Disable or OnDestroy clears the flag.
            enumeratedJoysticks = true;

        }

        // With touch off, a held left mouse button counts as one touch.
        count = getTouchCount();

        // Adjust the tap time window while it's available
        if (tapTimeWindow > 0)
            tapTimeWindow -= Time.deltaTime;
        else
            tapCount = 0;

        // With no touch and no held mouse button the joystick is released every frame, which
        // zeroes position.
        if (count == 0)
        {
            ResetJoystick();
        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                Vector2 pos = getTouchPosition(i);
                Vector2 guiTouchPos = pos - guiTouchOffset;
                int fingerId = getFingerId(i);

                // A touch qualifies if it lies inside the touch pad's zone or, for the stick, if
                // it hits the GUITexture.
                bool shouldLatchFinger = false;
                if (touchPad)
                {
                    if (touchZone.Contains(pos))
                        shouldLatchFinger = true;
                }
                else if (gui.HitTest(pos))
                {
                    shouldLatchFinger = true;
                }

                // Latch the finger if this is a new touch
                if (shouldLatchFinger && (lastFingerId == -1 || lastFingerId != fingerId))
                {

                    // The touch pad also remembers where and when the finger landed, since its
                    // position is measured from that point.
                    if (touchPad)
                    {
                        lastFingerId = fingerId;
                        fingerDownPos = pos;
                        fingerDownTime = Time.time;
                    }

                    lastFingerId = fingerId;

                    // Accumulate taps if it is within the time window
                    if (tapTimeWindow > 0)
                        tapCount++;
                    else
                    {
                        // Example: two latches 0.2 s apart give tapCount 2; a third latch 0.4 s
                        // after the first finds the window expired and starts again at 1 with a
                        // fresh 0.3 s window.
                        tapCount = 1;
                        tapTimeWindow = tapTimeDelta;
                    }
                    // Each other joystick drops this finger if it was holding it.
                    foreach (Joystick2 j in joysticks)
                    {
                        if (j != this)
                            j.LatchedFinger(fingerId);
                    }
                }

                // Runs for the latched finger only, including on the same frame it was latched.
                if (lastFingerId == fingerId)
                {
                    // Override the tap count with what the iOS SDK reports
                    if (Application.platform == RuntimePlatform.IPhonePlayer
                            || Application.platform == RuntimePlatform.Android)
                    {
                        Touch touch = Input.GetTouch(i);
                        // The platform's tap count can only raise the local count, never lower it.
                        if (touch.tapCount > tapCount)
                            tapCount = touch.tapCount;
                    }


                    if (touchPad)
                    {
                        // Example: in a 200 px wide zone, a finger 50 px right of its landing
                        // point gives x 0.5, and 150 px gives 1.5, clamped to 1.
                        position.x = Mathf.Clamp((pos.x - fingerDownPos.x) / (touchZone.width / 2), -1, 1);
                        position.y = Mathf.Clamp((pos.y - fingerDownPos.y) / (touchZone.height / 2), -1, 1);
                    }
                    else
                    {
                        // Stick position is the offset from the texture centre over half the
                        // scaled screen size and is not clamped: with scale 0.2 on a 1000 px wide
                        // screen, 50 px right of centre gives 0.5 and 150 px gives 1.5.
                        position.x = (pos.x - guiCenter.x) / (transform.localScale.x * Screen.width / 2);
                        position.y = (pos.y - guiCenter.y) / (transform.localScale.y * Screen.height / 2);
                    }

                    // Detect the finger leaving the gui area, or its touch ending
                    if (touchEnd(i))
                        ResetJoystick();
                }
            }
        }

        if (!touchPad)
        {
            // Shows the position, the centre and the right edge of the stick's range on the
            // optional GUIText.
            Log("mouseTouch:" + position + " center " + guiCenter +
                " b " + ((transform.localScale.x * Screen.width / 2) + guiCenter.x));
        }

        // Compute input with deadzones factored in - good for going to full speed, or using the position directly
        float absoluteX = Mathf.Abs(position.x);
        float absoluteY = Mathf.Abs(position.y);

        // Inside the dead zone an axis reads 0; with normalize set, the rest is rescaled to start
        // from 0, so with a dead zone of 0.2 an input of 0.6 becomes (0.6 - 0.2) / 0.8 = 0.5.
        if (absoluteX < deadZone.x)
            position.x = 0;
        else if (normalize)
            position.x = Mathf.Sign(position.x) * (absoluteX - deadZone.x) / (1 - deadZone.x);

        if (absoluteY < deadZone.y)
            position.y = 0;
        else if (normalize)
            position.y = Mathf.Sign(position.y) * (absoluteY - deadZone.y) / (1 - deadZone.y);

        // This runs after any ResetJoystick in the loop above, so a release this frame already
        // shows as finger up; each flag therefore lasts exactly one Update.
        if (IsFingerDown() && !fingerWasDown) //primeiro frame
        {
            justReleased = false;
            justPressed = true;
            fingerWasDown = true;
        }
        else if (IsFingerDown() && fingerWasDown) //demais
        {
            justReleased = false;
            justPressed = false;
            fingerWasDown = true;
        }
        else if (!IsFingerDown() && !fingerWasDown)
        {
            justReleased = false;
            justPressed = false;
            fingerWasDown = false;
        }
        else if (!IsFingerDown() && fingerWasDown) //last frame
        {
            justReleased = true;
            justPressed = false;
            fingerWasDown = false;
        }
        



    }

    int getTouchCount()
    {
        touchCount = Input.touchCount;
        int count = touchCount;
        // Real touches are counted as reported; when touch is off and the left mouse button is
        // held, exactly one touch is reported instead.
        if (!useTouch && Input.GetMouseButton(0))
        {
            count = 1;
        }
        return count;
    }

    Vector2 getTouchPosition(int i)
    {
        if (!useTouch)
        {
            // The mouse stands in for touch 0, whatever i is.
            return Input.mousePosition;
        }
        else
        {
            return Input.GetTouch(i).position;
        }
    }

    int getFingerId(int i)
    {
        if (!useTouch)
        {
            // The mouse always uses finger id 1, so a held button stays latched across frames.
            return 1;
        }
        else
        {
            return Input.GetTouch(i).fingerId;
        }
    }
    bool touchEnd(int i)
    {
        if (!useTouch)
        {
            // A mouse touch ends when the left button is no longer held; a real touch ends when
            // its phase is Ended or Canceled.
            return !Input.GetMouseButton(0);
        }
        else
        {
            Touch currTouch = Input.GetTouch(i);
            return currTouch.phase == TouchPhase.Ended || currTouch.phase == TouchPhase.Canceled;
        }
    }

    void Log(string text)
    {
        // Writes only when a GUIText is assigned.
        if (this.text)
        {
            this.text.text = text;
        }
    }
    /// <summary>
    /// Pixel bounds as computed for the stick in Start.
    /// </summary>
    public class Boundary
    {
        public Vector2 min = Vector2.zero;
        public Vector2 max = Vector2.zero;
    }
}
