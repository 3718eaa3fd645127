/*
 * Drives GUI widgets and scene components on a 1000×500 screen through EngineHost, which feeds
 * mouse, keys and typed characters and advances frames by given time steps. Each test builds
 * GameObjects with components, steps frames, then checks the result. Buttons and text fields
 * report to a Listener that implements both delegate interfaces, and labels and aligners place
 * themselves. Escape actions load scenes, run a listener coroutine or request quit. Timed
 * components such as the frame-rate display, rotation and action chains react to elapsed frames.
 * The last two tests cover note durations and the JsonStack type.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Nortetec;
using UnityEngine;
using Xunit;

public class WidgetTests : EngineTest
{
    /// <summary>
    /// Clicks and expected rectangles in these tests are in pixels of this fixed 1000×500 screen.
    /// </summary>
    public WidgetTests()
    {
        Screen.SetResolution(1000, 500, false);
    }

    /// <summary>
    /// Serves as both button and text-field listener. CheckText upper-cases whatever it is given.
    /// Greet is private and is reached only by its method name.
    /// </summary>
    class Listener : MonoBehaviour, ButtonDelegate, CheckTextDelegate
    {
        public List<string> pressed = new List<string>();
        public List<string> invoked = new List<string>();
        public void Pressed(GUIButton button) { pressed.Add(button.text); }
        public string CheckText(string text) { return text.ToUpper(); }
        IEnumerator Greet(string who) { invoked.Add("hello " + who); yield break; }
    }

    /// <summary>A click at a point given in GUI coordinates (origin top left).</summary>
    static void Click(float x, float y)
    {
        // Mouse positions count from the bottom, so y is flipped: a GUI y of 120 becomes 500 − 120
        // = 380.
        EngineHost.SetMouse(true, new Vector2(x, Screen.height - y));
        EngineHost.Frame();
        // A second frame with the button up ends the press, so the next Click starts a fresh one.
        EngineHost.SetMouse(false, Vector2.zero);
        EngineHost.Frame();
    }

    static void Type(string text)
    {
        foreach (char c in text)
        {
            // One frame per character, so each key reaches the widget as its own event.
            EngineHost.TypeCharacter(c);
            EngineHost.Frame();
        }
    }

    [Fact]
    public void ButtonsCallTheirListenerAndTextFieldsKeepTwelveCheckedCharacters()
    {
        Listener listener = new GameObject("Listener").AddComponent<Listener>();
        GUIButton button = new GameObject("Ok").AddComponent<GUIButton>();
        button.box = new Rect(0, 0.2f, 0.2f, 0.1f);
        button.defaultStyle = true;
        button.fontSize = 10;
        button.listener = listener;
        // Only the click at x 550 lands inside the button's box. The click at 450 misses, so one
        // press is recorded.
        Click(550, 120);
        Click(450, 120);
        Assert.Equal(new[] { "OK" }, listener.pressed.ToArray());
        // The fontSize field is copied into the style the button draws with.
        Assert.Equal(10, button.mStyle.fontSize);
        // With no listener set, a click only logs an error line.
        button.listener = null;
        Click(550, 120);
        Assert.Contains("Error: listener does not implemenent ButtonDelegate", EngineHost.log);

        GUITextField field = new GameObject("Name").AddComponent<GUITextField>();
        field.defaultStyle = true;
        field.listener = listener;
        // The expected text shows the field already holds six characters that upper-case to
        // PLAYER. Under the twelve-character limit only six of the eight typed letters are kept,
        // each passed through CheckText.
        Type("abcdefgh");
        Assert.Equal("PLAYERABCDEF", field.text);
        // A backspace character removes the last character.
        Type("\b");
        Assert.Equal("PLAYERABCDE", field.text);
    }

    class FloatNear : IEqualityComparer<float>
    {
        /// <summary>
        /// Values count as equal within 0.001, which absorbs float rounding in computed rectangles.
        /// </summary>
        public bool Equals(float a, float b) { return System.Math.Abs(a - b) < 1e-3f; }
        /// <summary>
        /// A constant hash is the only one consistent with a tolerance-based Equals, since values
        /// within 0.001 of each other must hash alike.
        /// </summary>
        public int GetHashCode(float f) { return 0; }
    }

    static void AssertNear(Rect expected, Rect actual)
    {
        // Compares the four fields one by one with the tolerance, rather than comparing Rect
        // values directly.
        Assert.Equal(new[] { expected.x, expected.y, expected.width, expected.height },
            new[] { actual.x, actual.y, actual.width, actual.height }, new FloatNear());
    }

    [Fact]
    public void LabelsImagesAndAlignersPlaceThemselves()
    {
        GUILabel label = new GameObject("Label").AddComponent<GUILabel>();
        label.defaultStyle = true;
        label.allign = UtilAllign.Left;
        label.size = UtilSize.Relative;
        label.box = new Rect(0.1f, 0.2f, 0.5f, 0.6f);
        GUIImage image = new GameObject("Image").AddComponent<GUIImage>();
        image.defaultStyle = true;
        image.allign = UtilAllign.Right;
        image.box = new Rect(-0.4f, 0.1f, 0.2f, 0.2f);
        EngineHost.Frame();
        AssertNear(new Rect(50, 100, 200, 200), label.AdjustBounds());
        // Each expected number for the image is a box value times the 500-pixel height, with x
        // measured back from the right edge: 1000 − 0.4 × 500 = 800, y 0.1 × 500 = 50, size 0.2 ×
        // 500 = 100.
        AssertNear(new Rect(800, 50, 100, 100), image.AdjustBounds());

        // A camera at z −10 is present for the aligners and the icon, whose expected results are
        // world coordinates.
        new GameObject("Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        GUIAlligner left = new GameObject("Left").AddComponent<GUIAlligner>();
        left.allign = UtilAllign.Left;
        left.position = new Vector2(0.2f, 0.5f);
        GUIAlligner right = new GameObject("Right").AddComponent<GUIAlligner>();
        right.allign = UtilAllign.Right;
        right.position = new Vector2(0.2f, 0.75f);
        GUIObject icon = new GameObject("Icon").AddComponent<GUIObject>();
        icon.transform.localScale = new Vector3(0.1f, 0, 1);
        icon.allign = GUIAllign.Right | GUIAllign.Bottom;
        icon.mSeparation = new Vector2(0.05f, 0.1f);
        EngineHost.Frame();
        // Left and right aligners at the same 0.2 land at x −8 and +8, mirrored about the centre.
        // A vertical 0.5 maps to y 0 and 0.75 maps to y 2.5.
        Assert.True(new Vector3(-8, 0, 0) == left.transform.position);
        Assert.True(new Vector3(8, 2.5f, 0) == right.transform.position);
        Assert.True(new Vector3(0.1f, 0.2f, 1) == icon.transform.localScale);
        Assert.True(new Vector3(0.9f, 0.2f, 0) == icon.transform.position);
    }

    [Fact]
    public void EscapeExitsLoadsAScenesOrRunsItsListener()
    {
        GUIActionBack back = new GameObject("Back").AddComponent<GUIActionBack>();
        back.nextLevel = "settings";
        // With nextLevel set, an Escape press loads that scene.
        EngineHost.SetKeys(KeyCode.Escape);
        EngineHost.Frame();
        Assert.Equal("settings", EngineHost.loadedScene);
        // Releasing Escape for a frame makes the next press a new one.
        EngineHost.SetKeys();
        EngineHost.Frame();

        Listener listener = new GameObject("Listener").AddComponent<Listener>();
        // Marked to survive scene loads, so the later change to select_user does not destroy it.
        Object.DontDestroyOnLoad(listener);
        GUIAction3Back action = new GameObject("Escape").AddComponent<GUIAction3Back>();
        GUIAction3ListenerInvoke invoke = action.gameObject.AddComponent<GUIAction3ListenerInvoke>();
        invoke.methodName = "Greet";
        // Setting name on a component renames its GameObject. The expected greeting shows that
        // this name is the argument passed to the named method.
        invoke.name = "Ann";
        invoke.listener = listener;
        action.listener = invoke;
        EngineHost.SetKeys(KeyCode.Escape);
        EngineHost.Frame();
        Assert.Equal(new[] { "hello Ann" }, listener.invoked.ToArray());
        GUIAction3ListenerChangeScene change = action.gameObject.AddComponent<GUIAction3ListenerChangeScene>();
        change.nextScene = "select_user";
        // Swapping the listener on the same action changes what Escape does. Keys are released
        // first so that the next press registers.
        action.listener = change;
        EngineHost.SetKeys();
        EngineHost.Frame();
        EngineHost.SetKeys(KeyCode.Escape);
        EngineHost.Frame();
        Assert.Equal("select_user", EngineHost.loadedScene);

        // New objects after the scene change: a back action with no nextLevel, and an Escape
        // action whose listener quits.
        back = new GameObject("Back").AddComponent<GUIActionBack>();
        action = new GameObject("Escape").AddComponent<GUIAction3Back>();
        action.listener = action.gameObject.AddComponent<GUIAction3ListenerExit>();
        EngineHost.SetKeys();
        EngineHost.Frame();
        EngineHost.SetKeys(KeyCode.Escape);
        EngineHost.Frame();
        // Quit is requested and the scene stays select_user, so the back action without nextLevel
        // loads nothing.
        Assert.True(EngineHost.quitRequested);
        Assert.Equal("select_user", EngineHost.loadedScene);
    }

    [Fact]
    public void FrameRateShowsPerIntervalInItsColour()
    {
        FpsDisplay fps = new GameObject("Fps").AddComponent<FpsDisplay>();
        // Six frames of 0.1 s give 10 fps, shown with two decimals in yellow. Frames of 0.25 s
        // drop the rate to 4 fps and turn it red. Frames of 0.02 s reach 50 fps and turn it green.
        EngineHost.Frames(6, 0.1f);
        Assert.Equal("Current framerate: 10.00", fps.guiText.text);
        Assert.Equal(Color.yellow, fps.guiText.material.color);
        EngineHost.Frames(2, 0.25f);
        Assert.Equal(Color.red, fps.guiText.material.color);
        EngineHost.Frames(30, 0.02f);
        Assert.Equal("Current framerate: 50.00", fps.guiText.text);
        Assert.Equal(Color.green, fps.guiText.material.color);
    }

    [Fact]
    public void BackgroundColoursNeverRepeatTwiceInARow()
    {
        // Starts at clear, so the first colour only has to differ from clear.
        Color last = Color.clear;
        for (int i = 0; i < 30; i++)
        {
            // Each pass adds a new randomizer on a new object. A colour that differs from the
            // previous object's every time means the choice depends on more than one instance's
            // own state.
            Camera camera = new GameObject("Camera").AddComponent<BgColorRandomizer>().GetComponent<Camera>();
            EngineHost.Frame();
            Assert.NotEqual(last, camera.backgroundColor);
            last = camera.backgroundColor;
        }
    }

    static Sprite Named(string name)
    {
        // The sprites differ only by name, which is what the reskin lookups are expected to match
        // on.
        Sprite sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    [Fact]
    public void SkinsAndMarksFollowTheirObjects()
    {
        var hero = new GameObject("Hero");
        hero.AddComponent<Animator>();
        SpriteRenderer body = new GameObject("Body").AddComponent<SpriteRenderer>();
        body.transform.parent = hero.transform;
        body.sprite = Named("walk_1");
        Sprite red = Named("walk_1");
        // The resource path joins the sheet name with the current sprite's name, walk_1.
        EngineHost.RegisterResource("Animations/sprites/red/walk_1", red);
        ReSkinAnimation skin = hero.AddComponent<ReSkinAnimation>();
        skin.spriteSheetName = "red";
        skin.speed = 2;
        EngineHost.Frame();
        // The child's sprite is swapped for the registered one, and the animator's speed is taken
        // from speed.
        Assert.Same(red, body.sprite);
        Assert.Equal(2f, hero.GetComponent<Animator>().speed);

        SpriteRenderer other = new GameObject("Other").AddComponent<SpriteRenderer>();
        Sprite walk1 = Named("walk_1"), run1 = Named("run_1"), walk2 = Named("walk_2");
        other.sprite = walk1;
        ReSkinAnimationAtlas atlas = other.gameObject.AddComponent<ReSkinAnimationAtlas>();
        atlas.sprites = new[] { walk1, run1, walk2 };
        atlas.oldName = "walk";
        atlas.newName = "run";
        // walk_1 becomes run_1: oldName is replaced by newName in the sprite name, and that name
        // is found among sprites.
        EngineHost.Frame();
        Assert.Same(run1, other.sprite);
        // run_2 is not in the atlas, so walk_2 is kept.
        other.sprite = walk2;
        EngineHost.Frame();
        Assert.Same(walk2, other.sprite);

        var spinner = new GameObject("Spinner");
        spinner.AddComponent<RotateObject>().rotation = new Vector3(0, 0, 90);
        ChangeMark mark = spinner.AddComponent<ChangeMark>();
        mark.texture = new GameObject("Texture").AddComponent<UITexture>();
        // Ten frames of 0.1 s make one second, and a rotation of 90 gives 90 degrees, so the
        // rotation is applied per second. The mark changes once per frame.
        EngineHost.Frames(10, 0.1f);
        Assert.Equal(90f, spinner.transform.eulerAngles.z, 3);
        Assert.Equal(10, mark.texture.changeCount);

        new GameObject("Closing").AddComponent<ClosingScreen>();
        // Five frames of 0.2 s make one second, which does not lead to a quit request.
        EngineHost.Frames(5, 0.2f);
        Assert.False(EngineHost.quitRequested);
    }

    [Fact]
    public void MouseDownsAreLoggedAndPlayTheLiveSound()
    {
        TestGUIEvents events = new GameObject("Events").AddComponent<TestGUIEvents>();
        events.soundPlayer = new GameObject("Sound").AddComponent<LiveSoundPlayer>();
        events.debugLabel = new GameObject("Log").AddComponent<UILabel>();
        EngineHost.Frame();
        // Before any mouse press nothing is logged and no sound plays.
        Assert.Equal("", events.debugLabel.text);
        Assert.False(events.soundPlayer.audio.isPlaying);
        // A click in the top-left corner is enough to be logged and to start the sound.
        Click(10, 10);
        Assert.StartsWith("OnGUI mousedown:", events.debugLabel.text);
        Assert.True(events.soundPlayer.audio.isPlaying);
    }

    class Step : GActions.Action
    {
        public List<string> log;
        /// <summary>
        /// Logs its name, waits one frame, then calls End, which the test expects to start the next
        /// step.
        /// </summary>
        public override IEnumerator Run()
        {
            log.Add(name);
            yield return null;
            End();
        }
    }

    [Fact]
    public void ActionsRunTheNextWhenTheyEnd()
    {
        var log = new List<string>();
        var steps = new List<Step>();
        foreach (string name in new[] { "a", "b", "c" })
        {
            Step step = new GameObject(name).AddComponent<Step>();
            step.log = log;
            if (steps.Count > 0) steps[steps.Count - 1].next = step;
            steps.Add(step);
        }
        // Starting a coroutine runs it up to its first yield at once, so a is logged before any
        // frame passes.
        steps[0].StartCoroutine(steps[0].Run());
        Assert.Equal(new[] { "a" }, log.ToArray());
        // Each step waits a frame before ending, so three frames carry b and c.
        EngineHost.Frames(3);
        Assert.Equal(new[] { "a", "b", "c" }, log.ToArray());
    }

    [Fact]
    public void NoteDurationsFollowTempoDotsAndTuplets()
    {
        var quarter = new Symbol(ESymbol.Note, 4);
        // At 120 beats per minute a quarter note lasts 60 / 120 = 0.5 s. Dotting adds half, giving
        // 0.75 s.
        Assert.Equal(0.5f, quarter.getTime(120, 4));
        Assert.True(quarter.hasSound());
        quarter.SetDotted();
        Assert.Equal(0.75f, quarter.getTime(120, 4), 5);
        // A tied note no longer sounds, and a rest never does.
        quarter.SetHasTie();
        Assert.False(quarter.hasSound());
        Assert.False(new Symbol(ESymbol.Silence, 4).hasSound());

        var eighth = new Symbol(ESymbol.Note, 8);
        eighth.SetTuplet(3, 2);
        // A 3:2 tuplet scales the eighth's duration to 8 × 3 / 2 = 12, while noteTypeDuration
        // stays 8.
        Assert.Equal(12f, eighth.RealDuration);
        Assert.Equal(8, eighth.noteTypeDuration);

        var triplet = new SymbolTuplet(3, 8);
        Assert.True(triplet.isTuplet());
        Assert.Equal(3, triplet.GetNumNotes());
        Assert.Equal(8, triplet.GetNotesDuration());
        // For a meter symbol, the numerator is stored in noteTypeDuration and the denominator in
        // note.
        var meter = new SymbolMeter(ESymbol.Meter, 3, 4);
        Assert.True(meter.isMeter());
        Assert.Equal(3, meter.noteTypeDuration);
        Assert.Equal(4, meter.note);
    }

    [Fact]
    public void JsonStackPushesPeeksAndPops()
    {
        var stack = new JsonStack<string>();
        // Popping an empty stack of references returns null.
        Assert.Null(stack.Pop());
        stack.Push("a");
        stack.Push("b");
        Assert.Equal("b", stack.Peek());
        Assert.Equal("b", stack.Pop());
        Assert.Equal("a", stack.Pop());
        Assert.Equal(0, stack.Count);

        var numbers = new JsonStack<int>();
        numbers.Push(5);
        // A zero in the middle is pushed and popped like any other value, in last-in, first-out
        // order.
        numbers.Push(0);
        numbers.Push(7);
        Assert.Equal(new[] { 7, 0, 5 }, new[] { numbers.Pop(), numbers.Pop(), numbers.Pop() });
        Assert.Equal(0, numbers.Count);
    }
}
