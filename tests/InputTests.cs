/*
 * Drives the touch and key input layers on a simulated 1000 by 500 screen. Controller builds a
 * prefab of GUITexture buttons and an optional stick. An input controller is given the prefab and
 * enabled. Press, Release, touches or keys then advance one frame before ButtonDown, Button and
 * ButtonUp are read. Button x-ranges follow from the prefab, so a press at x lands on button x /
 * 80. The joystick tests build sticks straight into the scene and read their position and finger
 * flags.
 */
using System.Collections.Generic;
using Nortetec;
using Nortetec.Controller;
using UnityEngine;
using Xunit;

public class InputTests : EngineTest
{
    public InputTests()
    {
        // The pixel positions pressed below are measured against this size.
        Screen.SetResolution(1000, 500, false);
    }

    /// <summary>A controller prefab: buttons at (x, 0), 80 by 100 pixels; a stick scaled 0.2 of the screen.</summary>
    static JoystickController Controller(params string[] names)
    {
        return EngineHost.Asset(() =>
        {
            JoystickController controller = new GameObject("Controller").AddComponent<JoystickController>();
            var entries = new List<ScreenController>();
            for (int i = 0; i < names.Length; i++)
            {
                var go = new GameObject(names[i]);
                go.transform.parent = controller.transform;
                // Only the stick keeps a scale; the buttons are placed by their pixel inset alone.
                go.transform.localScale = names[i] == "joystick" ? new Vector3(0.2f, 0.2f, 0) : Vector3.zero;
                GUITexture texture = go.AddComponent<GUITexture>();
                // Button i covers x from i*80 to i*80+80 and y from 0 to 100. For example, x = 350
                // falls in 320..400, the fifth button.
                texture.pixelInset = names[i] == "joystick" ? new Rect(100, 300, 100, 100) : new Rect(i * 80, 0, 80, 100);
                go.AddComponent<Joystick3>();
                var label = new GameObject("Label");
                label.transform.parent = go.transform;
                // Sharp names are written with S, so CS is labelled C#.
                label.AddComponent<GUIText>().text = names[i].Replace("S", "#");
                entries.Add(new ScreenController { name = names[i], texture = texture });
            }
            controller.controllerPrefabs = entries.ToArray();
            return controller;
        });
    }

    static void Press(float x, float y)
    {
        EngineHost.SetMouse(true, new Vector2(x, y));
        EngineHost.Frame();
    }

    static void Release()
    {
        EngineHost.SetMouse(false, Vector2.zero);
        EngineHost.Frame();
    }

    static ChordsInputController ChordButtons()
    {
        var input = new ChordsInputController();
        // Twelve buttons in chromatic order are read as F1 to F12: C is F1, E (the fifth) is F5, B
        // is F12.
        input.SetControllerPrefab(Controller("C", "CS", "D", "DS", "E", "F", "FS", "G", "GS", "A", "AS", "B"));
        input.enable();
        return input;
    }

    [Fact]
    public void ChordButtonsReadPressesAndShowTranslatedMarkedLabels()
    {
        // Set before the buttons are made, so the B key at index 11 is labelled H.
        ChordsNoteTranslationSetting.SetNoteTranslation(NoteTranslation.German);
        ChordsInputController input = ChordButtons();
        Joystick3[] keys = Object.FindObjectsOfType<Joystick3>();
        Assert.Equal("H", keys[11].GetComponentInChildren<GUIText>().text);
        Assert.Equal("C#", keys[1].GetComponentInChildren<GUIText>().text);
        Assert.Equal(35, keys[11].GetComponentInChildren<GUIText>().fontSize);

        // x = 350 is the fifth button, F5. A press held over a second frame still reads as Button
        // but no longer as ButtonDown, and ButtonUp shows for one frame only.
        Press(350, 50);
        Assert.True(input.ButtonDown(InputProcess.ButtonType.F5));
        Assert.True(input.Button(InputProcess.ButtonType.F5));
        Assert.False(input.Button(InputProcess.ButtonType.F4));
        Press(350, 50);
        Assert.False(input.ButtonDown(InputProcess.ButtonType.F5));
        Assert.True(input.Button(InputProcess.ButtonType.F5));
        Release();
        Assert.True(input.ButtonUp(InputProcess.ButtonType.F5));
        Assert.False(input.Button(InputProcess.ButtonType.F5));
        Release();
        Assert.False(input.ButtonUp(InputProcess.ButtonType.F5));

        // Marks recolour the key's GUITexture, and ResetMarks brings back the colour it had
        // before.
        Color initial = keys[0].gui.color;
        input.MarkRed(InputProcess.ButtonType.F1);
        input.MarkGreen(InputProcess.ButtonType.F12);
        Assert.Equal(new Color(1, 0, 0, 1), keys[0].gui.color);
        Assert.Equal(new Color(0, 1, 0, 1), keys[11].gui.color);
        input.ResetMarks();
        Assert.Equal(initial, keys[0].gui.color);
        // Disabling removes the instantiated controller once a frame has passed.
        input.disable();
        EngineHost.Frame();
        Assert.Empty(Object.FindObjectsOfType<JoystickController>());
    }

    static Touch Finger(int id, float x, TouchPhase phase)
    {
        // Every finger is at y = 50, inside the button row, so only x picks the button.
        return new Touch { fingerId = id, position = new Vector2(x, 50), phase = phase };
    }

    [Fact]
    public void OnAPhoneEachFingerPressesAndLiftsItsOwnChordButton()
    {
        EngineHost.SetPlatform(RuntimePlatform.Android);
        ChordsInputController input = ChordButtons();
        // Finger 0 at x = 40 hits C (F1) and finger 1 at x = 350 hits E (F5), each tracked by its
        // fingerId.
        EngineHost.SetTouches(Finger(0, 40, TouchPhase.Began), Finger(1, 350, TouchPhase.Began));
        EngineHost.Frame();
        Assert.True(input.ButtonDown(InputProcess.ButtonType.F1));
        Assert.True(input.ButtonDown(InputProcess.ButtonType.F5));
        Assert.False(input.Button(InputProcess.ButtonType.F2));
        // Ending one finger releases only its own button. The stationary finger keeps F5 held
        // without a new down.
        EngineHost.SetTouches(Finger(0, 40, TouchPhase.Ended), Finger(1, 350, TouchPhase.Stationary));
        EngineHost.Frame();
        Assert.True(input.ButtonUp(InputProcess.ButtonType.F1));
        Assert.True(input.Button(InputProcess.ButtonType.F5));
        Assert.False(input.ButtonDown(InputProcess.ButtonType.F5));
    }

    [Fact]
    public void RhythmTapButtonsReadOnlyLeftAndRight()
    {
        var input = new RythmInputController();
        input.SetControllerPrefab(Controller("LeftButton", "RightButton"));
        input.enable();
        // x = 120 is the second button, RightButton. The rhythm controller answers only Left and
        // Right, so Up reads false.
        Press(120, 50);
        Assert.True(input.ButtonDown(InputProcess.ButtonType.Right));
        Assert.False(input.Button(InputProcess.ButtonType.Left));
        Assert.False(input.Button(InputProcess.ButtonType.Up));
        Release();
        Assert.True(input.ButtonUp(InputProcess.ButtonType.Right));
    }

    [Fact]
    public void PlatformerInputFromTheStickButtonsAndKeys()
    {
        // For a prefab holding two fire buttons and a stick, getInputProcess returns the touch
        // processor.
        InputProcess touch = InputProcess.getInputProcess(Controller("fire1", "fire2", "joystick"));
        Assert.IsType<TouchInputProcess>(touch);
        touch.enable();
        // The stick's inset is x 100..200, y 300..400, and a press to the right of it reads as
        // Right.
        Press(250, 360);
        Assert.True(touch.ButtonDown(InputProcess.ButtonType.Right));
        Assert.False(touch.Button(InputProcess.ButtonType.Up));
        // Moving the held pointer above the inset gives Up, held but, per the asserts, not newly
        // down.
        Press(160, 440);
        Assert.True(touch.Button(InputProcess.ButtonType.Up));
        Assert.False(touch.ButtonDown(InputProcess.ButtonType.Up));
        // x = 40 falls on fire1, the first button, which reads as Fire.
        Press(40, 50);
        Assert.True(touch.ButtonDown(InputProcess.ButtonType.Fire));
        Assert.False(touch.Button(InputProcess.ButtonType.Left));
        Release();
        Assert.True(touch.ButtonUp(InputProcess.ButtonType.Fire));

        var keys = new KeyInputProcess();
        // A reads as Left and Space as Fire. Dropping A on the next frame gives ButtonUp for Left.
        EngineHost.SetKeys(KeyCode.A, KeyCode.Space);
        EngineHost.Frame();
        Assert.True(keys.ButtonDown(InputProcess.ButtonType.Left));
        Assert.True(keys.Button(InputProcess.ButtonType.Fire));
        Assert.False(keys.Button(InputProcess.ButtonType.Alt));
        EngineHost.SetKeys(KeyCode.Space);
        EngineHost.Frame();
        Assert.True(keys.ButtonUp(InputProcess.ButtonType.Left));
        // F3 is not a platformer button, so the key processor logs an error for it.
        keys.Button(InputProcess.ButtonType.F3);
        Assert.Contains("Error: ButtonType not valid: F3", EngineHost.log);
    }

    /// <summary>Built as a scene holds it: its fields are set before Awake.</summary>
    static Joystick3 Stick(string name, Rect inset, bool touchPad, float x = 0, float y = 0)
    {
        Joystick3 stick = null;
        EngineHost.Build(() =>
        {
            var go = new GameObject(name);
            go.transform.position = new Vector3(x, y, 0);
            go.transform.localScale = new Vector3(0.2f, 0.2f, 0);
            GUITexture texture = go.AddComponent<GUITexture>();
            texture.pixelInset = inset;
            texture.texture = new Texture2D(1, 1);
            stick = go.AddComponent<Joystick3>();
            stick.touchPad = touchPad;
        });
        return stick;
    }

    [Fact]
    public void Joystick3GivesStickPositionsWithADeadZoneAndPadOffsets()
    {
        Stick("Old", new Rect(0, 0, 10, 10), false).SendMessage("Disable");
        Joystick3 stick = Stick("Stick", new Rect(0, 50, 100, 100), false, 0.1f, 0.1f);
        Joystick3 pad = Stick("Pad", new Rect(600, 100, 200, 200), true);
        // A press far right of the stick gives the full (1, 0), and the small vertical offset is
        // dropped by the dead zone.
        Press(250, 165);
        Assert.Equal(new Vector2(1, 0), stick.position);
        Assert.True(stick.IsFingerJustDown());
        Press(180, 230);
        Assert.Equal(new Vector2(0.3f, 0.8f), stick.position);
        Release();
        Assert.Equal(Vector2.zero, stick.position);
        Assert.True(stick.IsFingerJustUp());

        // The pad reads zero where the finger lands and offsets from there. 50 right and 70 lower,
        // over half of the 200-pixel pad, give (0.5, -0.7).
        Press(700, 200);
        Assert.Equal(Vector2.zero, pad.position);
        Press(750, 130);
        Assert.Equal(new Vector2(0.5f, -0.7f), pad.position);
        // The pad's finger does not register on the stick.
        Assert.False(stick.IsFingerDown());
    }

    [Fact]
    public void AFingerLatchedByOneJoystickIsReleasedByTheOthers()
    {
        Stick("Old", new Rect(0, 0, 10, 10), false).SendMessage("Disable");
        Joystick3 first = Stick("First", new Rect(100, 100, 100, 100), false);
        // The two insets overlap at x 120..200. A press at 160 lands in both, and only the second
        // stick keeps the finger.
        Joystick3 second = Stick("Second", new Rect(120, 100, 100, 100), false);
        Press(160, 150);
        Assert.False(first.IsFingerDown());
        Assert.True(second.IsFingerDown());

        // With the first pair destroyed and the pointer released, a fresh overlapping pair splits
        // the finger the same way.
        Object.Destroy(first.gameObject);
        Object.Destroy(second.gameObject);
        Release();
        Joystick3 third = Stick("Third", new Rect(100, 100, 100, 100), false);
        Joystick3 fourth = Stick("Fourth", new Rect(120, 100, 100, 100), false);
        Press(160, 150);
        Assert.False(third.IsFingerDown());
        Assert.True(fourth.IsFingerDown());
    }

    [Fact]
    public void Joystick2MovesWithTheMouseAndFlagsPressAndRelease()
    {
        new GameObject("Camera").AddComponent<Camera>();
        var go = new GameObject("Stick2");
        go.transform.position = new Vector3(0.1f, 0.2f, 0);
        go.AddComponent<GUITexture>().pixelInset = new Rect(0, 0, 100, 100);
        Joystick2 stick = go.AddComponent<Joystick2>();
        // After one frame the inset sits at the transform's screen position: 0.1 × 1000 and 0.2 ×
        // 500 give (100, 100).
        EngineHost.Frame();
        Assert.Equal(new Rect(100, 100, 100, 100), go.guiTexture.pixelInset);
        Press(250, 170);
        Assert.Equal(new Vector2(1, 0.2f), stick.position);
        Assert.True(stick.IsFingerJustDown());
        Release();
        Assert.True(stick.IsFingerJustUp());
        Assert.Equal(Vector2.zero, stick.position);
        Assert.Equal(new Vector3(0.2f, 0.4f, 0), go.transform.localScale);
    }
}
