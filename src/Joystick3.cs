using UnityEngine;

/// <summary>
/// Reads a touch or the mouse over a GUITexture and turns it into a stick position and one-frame
/// press and release flags.
/// </summary>
public class Joystick3 : MonoBehaviour {
	public class Boundary {
		public Vector2 min;
		public Vector2 max;

		public Boundary(){
			min = Vector2.zero;
			max = Vector2.zero;
		}
	}

	/// <summary>
	/// Shared by every Joystick3 and filled by whichever one updates first, so a finger latch can
	/// be relayed to the others.
	/// </summary>
	static Joystick3[] joysticks = null;							// A static collection of all joysticks
	static bool enumeratedJoysticks = false;
	float tapTimeDelta = 0.3f;										// Time allowed between taps
	
	public GUIText text;
	public bool touchPad;											// Is this a TouchPad?
	Rect touchZone;
	/// <summary>
	/// Stays false here, so the dead-zone only zeroes small values and larger ones pass through
	/// unscaled.
	/// </summary>
	bool normalize = false;	// Normalize output after the dead-zone?
	[HideInInspector]
	public Vector2 position;										// [-1, 1] in x,y

	int tapCount;                     // Current tap count

	float tapTimeWindow;              // How much time there is left for a tap to occur
	Vector2 fingerDownPos;

	float fingerDownTime;

	public GUITexture gui;
	Rect defaultRect;
	Vector2 guiTouchOffset;
	Vector2 guiCenter;
	Vector2 lastTouchPosition;
	public Rect buttonRect;
	bool useTouch;
	Color initialColor;
	int count;
	bool justReleased;
	bool justPressed;
	bool fingerWasDown;
	int touchCount;

    /// <summary>
    /// -1 means no finger is latched. Mouse input always uses finger id 1.
    /// </summary>
    int lastFingerId = -1;
    Vector2 deadZone = new Vector2((float)0.2, (float)0.2);
    Boundary guiBoundary = new Boundary();

    void Awake()
    {
        Input.multiTouchEnabled = true;

        useTouch = false;
        // Only phones read Input touches. Every other platform treats mouse button 0 as a single
        // finger.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            useTouch = true;
        }


        gui = GetComponent<GUITexture>();
        initialColor = gui.color;

        defaultRect = gui.pixelInset;

        // Turns the inset into absolute screen pixels, since the transform's x,y are screen
        // fractions: x 0.1 on an 800-wide screen adds 80 px. The transform is then moved to the
        // origin so the offset is not applied twice.
        defaultRect.x += transform.position.x * Screen.width;
        defaultRect.y += transform.position.y * Screen.height;

        transform.position = new Vector3(0, 0, transform.position.z);
        gui.pixelInset = defaultRect;

        if (touchPad)
        {
            // If a texture has been assigned, then use the rect ferom the gui as our touchZone
            if (gui.texture)
            {
                // Without a texture the touchZone stays an empty rect and no touch ever hits it.
                touchZone = defaultRect;
            }
        }
        else
        {


            guiTouchOffset.x = defaultRect.width * 0.5f;
            guiTouchOffset.y = defaultRect.height * 0.5f;

            // Cache the center of the GUI, since it doesn't change
            guiCenter.x = defaultRect.x + guiTouchOffset.x;
            guiCenter.y = defaultRect.y + guiTouchOffset.y;


            // The button will follow our finger with the given offset
            buttonRect.position = guiCenter;
            buttonRect.size = defaultRect.size;

            // Let's build the GUI boundary, so we can clamp our finger movements to a rect
            guiBoundary.min.x = defaultRect.x - guiTouchOffset.x;
            guiBoundary.max.x = defaultRect.x + guiTouchOffset.x;
            guiBoundary.min.y = defaultRect.y - guiTouchOffset.y;
            guiBoundary.max.y = defaultRect.y + guiTouchOffset.y;
        }
    }
    public void ResetColor()
    {
        gui.color = initialColor;
    }
    /// <summary>
    /// Clearing the flag makes the next Update rebuild the shared list without this now inactive
    /// joystick.
    /// </summary>
    void Disable()
    {
        gameObject.SetActive(false);
        enumeratedJoysticks = false;
    }
    /// <summary>
    /// The next Update collects the joysticks again, so the list holds no destroyed one.
    /// </summary>
    void OnDestroy()
    {
        enumeratedJoysticks = false;
    }
    void ResetJoystick()
    {
        // Release the finger control and set the joystick back to the default position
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
        return IsFingerDown() && justPressed;
    }

    public bool IsFingerJustUp()
    {
        return !IsFingerDown() && justReleased;
    }

    /// <summary>
    /// Called by the joystick that just latched fingerId, so one finger drives only one control at
    /// a time.
    /// </summary>
    void LatchedFinger(int fingerId)
    {
        // If another joystick has latched this finger, then we must release it
        if (lastFingerId == fingerId) {
            ResetJoystick();
        }
    }



    void Update()
    {
        if (!enumeratedJoysticks)
        {
            // Collect all joysticks in the game, so we can relay finger latching messages
            joysticks = FindObjectsOfType<Joystick3>();
            enumeratedJoysticks = true;
        }

        count = getTouchCount();

        // Adjust the tap time window while it still available
        if (tapTimeWindow > 0)
        {
            tapTimeWindow -= Time.deltaTime;
        }
        else {
            tapCount = 0;
        }

        // With no touches and no mouse press, this control is released.
        if (count == 0)
        {
            ResetJoystick();
        }
        else {
            for (int i = 0; i < count; i++) {
                Vector2 p = getTouchPosition(i);

                int fingerId = getFingerId(i);
                bool hit = false;


                // Latch the finger if this is a new touch
                if (touchPad)
                {
                    if (touchZone.Contains(p))
                    {
                        hit = true;
                    }
                }
                else
                {
                    if (gui.HitTest(p))
                    {
                        hit = true;
                    }
                }

                if (hit)
                {
                    // Only a finger not already latched here starts a new press. A held finger
                    // skips this block.
                    if (lastFingerId == -1 || lastFingerId != fingerId)
                    {
                        // Only the touch pad measures from where the finger landed. The stick
                        // measures from its fixed centre.
                        if (touchPad)
                        {
                            lastFingerId = fingerId;
                            fingerDownPos = p;
                            fingerDownTime = Time.time;
                        }

                        lastFingerId = fingerId;

                        // Accumulate taps if it is within the time window
                        if (tapTimeWindow > 0)
                        {
                            tapCount++;
                        }
                        else {
                            tapCount = 1;
                            tapTimeWindow = tapTimeDelta;
                        }

                        foreach (Joystick3 j in joysticks)
                        {
                            if (j != this)
                            {
                                j.LatchedFinger(fingerId);
                            }
                        }
                    }
                }

                if (lastFingerId == fingerId)
                {
                    if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
                    {
                        var touch = Input.GetTouch(i);

                        // Override the tap count with what the iOS SDK reports
                        if (touch.tapCount > tapCount)
                        {
                            tapCount = touch.tapCount;
                        }
                    }


                    lastTouchPosition = p;

                    // Change the location of the joystick graphic to match where the touch is
                    if (touchPad)
                    {
                        // Offset from the landing point over half the zone, clamped: in a zone 200
                        // wide, a finger moved 50 px right gives 0.5.
                        position.x = Mathf.Clamp((p.x - fingerDownPos.x) / (touchZone.width / 2), -1, 1);
                        position.y = Mathf.Clamp((p.y - fingerDownPos.y) / (touchZone.height / 2), -1, 1);
                    }
                    else {
                        // Both axes scale by localScale.x times half the screen width and are not
                        // clamped: localScale.x 0.2 on an 800-wide screen gives 80 px per unit.
                        position.x = (p.x - guiCenter.x) / (transform.localScale.x * Screen.width / 2);
                        position.y = (p.y - guiCenter.y) / (transform.localScale.x * Screen.width / 2);


                    }

                    // Detect a touch lifting
                    if (touchEnd(i))
                    {
                        ResetJoystick();
                    }
                }
            }
        }

        if (!touchPad)
        {
            Log("mouseTouch:" + position + " center " + guiCenter + " p " + lastTouchPosition + " b " + buttonRect);
        }

        float mag_x = Mathf.Abs(position.x);
        // Values under 0.2 become 0. With normalize on, 0.6 would map to (0.6-0.2)/0.8 = 0.5.
        if (mag_x < deadZone.x)
        {
            position.x = 0;
        }
        else if (normalize) {
            position.x = Mathf.Sign(position.x) * (mag_x - deadZone.x) / (1 - deadZone.x);
        }

        float mag_y = Mathf.Abs(position.y);
        if (mag_y < deadZone.y)
        {
            position.y = 0;
        }
        else if (normalize) {
            position.y = Mathf.Sign(position.y) * (mag_y - deadZone.y) / (1 - deadZone.y);
        }

        Log("mouseTouch:" + position + " center " + guiCenter + " p " + lastTouchPosition + " b " + buttonRect);
        // Button down
        if (IsFingerDown() && !fingerWasDown)
        {
            justReleased = false;
            justPressed = true;
            fingerWasDown = true;
        }
        else
            if (IsFingerDown() && fingerWasDown)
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
            else if (!IsFingerDown() && fingerWasDown)
            {
                justReleased = true;
                justPressed = false;
                fingerWasDown = false;
            }
    }

    private int getTouchCount()
    {
        touchCount = Input.touchCount;
        var count = touchCount;
        // Without touch input, a held left mouse button counts as one touch.
        if (!useTouch && (Input.GetMouseButton(0)))
        {
            count = 1;
        }
        return count;
    }
    private Vector2 getTouchPosition(int i)
    {
        if (!useTouch)
        {
            return Input.mousePosition;
        }
        else {
            return Input.GetTouch(i).position;
        }
    }
    private int getFingerId(int i)
    {
        if (!useTouch)
        {
            return 1;
        }
        else {
            return Input.GetTouch(i).fingerId;
        }
    }
    bool touchEnd(int i)
    {
        if (!useTouch)
        {
            // For the mouse, any frame where button 0 is not held ends the touch.
            return Input.GetMouseButton(0) == false;
        }
        else {
            Touch touch = Input.GetTouch(i);
            return touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
        }
    }

    private void Log(string text)
    {
        if (this.text)
        {
            this.text.text = text;
        }
    }
}
