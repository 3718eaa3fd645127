/*
 * Tests for the streamed world, beat-driven behaviours and mixed audio clips, all stepped through
 * EngineHost frames. World blocks are prefabs registered by name under Blocks/ and placed by
 * PreLoader and BoundLoader. Each loaded block gets edge children whose triggers load the
 * neighbour when a player enters them, and leaving a block unloads it. Beat tests build a
 * BeatSynchronizer at 120 bpm with a one-second start delay and check when observers fire and what
 * behaviours do on each beat type. The audio test adds a clip into one buffer at given times and
 * checks the sample sums.
 */
using System.Collections.Generic;
using System.Linq;
using Nortetec.Audio;
using UnityEngine;
using Xunit;

public class StreamedWorldTests : EngineTest
{
    /// <summary>
    /// Registers a block prefab at worldX, under the name the loaders derive from its coordinates.
    /// </summary>
    static GameObject BlockPrefab(int x, int y, float worldX)
    {
        GameObject block = EngineHost.Asset(() => new GameObject("Block_Scene" + x + "." + y));
        block.transform.position = new Vector3(worldX, 0, 0);
        EngineHost.RegisterResource("Blocks/Block_Scene" + x + "." + y, block);
        return block;
    }

    static GameObject BoundsPrefab()
    {
        return EngineHost.Asset(() =>
        {
            var bounds = new GameObject("Bounds");
            // A 10 by 8 collider gives the block's extent, which the edge children are measured
            // from.
            bounds.AddComponent<BoxCollider2D>().size = new Vector2(10, 8);
            bounds.AddComponent<BoundsEdges>();
            return bounds;
        });
    }

    static BoundsEdges Block(int x, int y)
    {
        // Finds a live block by its coordinate, or returns null once that block has been unloaded.
        return Object.FindObjectsOfType<BoundsEdges>().FirstOrDefault(b => b.coord.x == x && b.coord.y == y);
    }

    [Fact]
    public void BlocksLoadAtTheEdgesAndUnloadWhenLeft()
    {
        // PreLoader.blocks is static and outlives a single test, so it is emptied first.
        PreLoader.blocks.Clear();
        BlockPrefab(40, 0, 100);
        BlockPrefab(41, 0, 110);
        PreLoader preLoader = new GameObject("PreLoader").AddComponent<PreLoader>();
        preLoader.boundsprefab = BoundsPrefab();
        preLoader.initCoords = new BoundCoord(40, 0);
        EngineHost.Frames(8);

        BoundsEdges start = Block(40, 0);
        Assert.Equal(new Vector3(100, 0, 0), start.transform.position);
        Transform right = start.transform.Find(start.name + ".R");
        // The right edge sits half the collider width from the centre, 100 + 10 / 2 = 105, and is
        // scaled to the collider height 8. The bottom edge sits 8 / 2 = 4 below the centre.
        Assert.Equal(new Vector3(105, 0, 0), right.position);
        Assert.Equal(8f, right.localScale.y);
        Assert.Equal(new Vector3(100, -4, 0), start.transform.Find(start.name + ".D").position);
        // The left edge loads coordinate 39, one block to the left.
        Assert.Equal(39, start.transform.Find(start.name + ".L").GetComponent<BoundLoader>().coord.x);
        // The neighbour at 41,0 is in the shared dictionary before any edge has been entered.
        Assert.True(PreLoader.blocks.ContainsKey("Block_Scene41.0"));
        // A second preloader with the same settings meets blocks that are already known, and the
        // log must show no exception.
        PreLoader again = new GameObject("PreLoader").AddComponent<PreLoader>();
        again.boundsprefab = preLoader.boundsprefab;
        again.initCoords = preLoader.initCoords;
        EngineHost.Frames(2);
        Assert.DoesNotContain(EngineHost.log, line => line.Contains("Exception"));

        var player = new GameObject("Player");
        player.AddComponent<BoundsEnter>();
        player.AddComponent<BoundsExit>();
        // Entering the right edge's trigger loads block 41,0.
        player.SendMessage("OnTriggerEnter2D", right.GetComponent<Collider2D>());
        EngineHost.Frames(8);
        Assert.NotNull(Block(41, 0));
        // Moving into block 41 and leaving block 40 unloads block 40 within one frame.
        player.SendMessage("OnTriggerEnter2D", Block(41, 0).collider2D);
        player.SendMessage("OnTriggerExit2D", start.collider2D);
        EngineHost.Frame();
        Assert.Null(Block(40, 0));
        // Clears the last loaded block so nothing from this test stays loaded.
        BoundLoader.Unload(new BoundCoord(41, 0));
    }

    [Fact]
    public void AMissingBlockIsTriedAgainLater()
    {
        BoundLoader.Init(BoundsPrefab());
        // No Blocks/Block_Scene50.3 resource is registered yet, so this first load only logs its
        // attempt.
        BoundLoader.Load(new BoundCoord(50, 3));
        EngineHost.Frames(5);
        Assert.Contains("Loading Block:Scene50.3", EngineHost.log);
        BlockPrefab(50, 3, 0);
        // Once the prefab is registered, loading the same coordinate again succeeds.
        BoundLoader.Load(new BoundCoord(50, 3));
        EngineHost.Frames(5);
        Assert.NotNull(Block(50, 3));
        BoundLoader.Unload(new BoundCoord(50, 3));
    }

    [Fact]
    public void BlockSaveLaysTilesAndItsBackground()
    {
        Transform tile = EngineHost.Asset(() => new GameObject("Grass").transform);
        TileSet tiles = ScriptableObject.CreateInstance<TileSet>();
        tiles.prefabs = new[] { tile, tile };
        TileMap map = new GameObject("Map").AddComponent<TileMap>();
        map.xSize = 4;
        map.ySize = 2;
        map.Reset();
        // Cells are indexed row by row: in the 4-wide map, index 1 is column 1, row 0, and index 6
        // is column 2, row 1. After Reset the other cells lay nothing, so two tiles appear.
        map.tiles[1] = 0;
        map.tiles[6] = 1;
        map.usedTiles = 2;
        map.tileSize = 0.5f;
        map.tileSet = tiles;
        // A 2×2 RGBA PNG registered as bgs/forest is what spritename refers to.
        byte[] png = PngWriter.RgbaPng(2, 2);
        EngineHost.RegisterResource("bgs/forest", new TextAsset("forest", png));

        var block = new GameObject("Block");
        block.transform.position = new Vector3(10, 0, 0);
        BlockSave save = block.AddComponent<BlockSave>();
        save.spritename = "forest";
        save.SetTilemap(map);
        EngineHost.Frames(12);

        Transform laid = block.transform.Find("Tiles");
        Assert.Equal(2, laid.childCount);
        // Each tile sits at its cell centre, offset by the block position. The first is at 10 + 1
        // × 0.5 + 0.25 = 10.75 and 0 + 0.25 = 0.25. The second is at 10 + 2 × 0.5 + 0.25 = 11.25
        // and 0.5 + 0.25 = 0.75.
        Assert.Equal(new Vector3(10.75f, 0.25f, 0), laid.GetChild(0).position);
        Assert.Equal(new Vector3(11.25f, 0.75f, 0), laid.GetChild(1).position);
        // The background's bytes reach the block's PngImage unchanged.
        Assert.Equal(png, block.GetComponent<PngImage>().data.bytes);
    }
}

public class BeatTests : EngineTest
{
    /// <summary>
    /// At 120 bpm, beats fall every 0.5 s.
    /// </summary>
    static BeatSynchronizer Synchronizer()
    {
        BeatSynchronizer sync = new GameObject("Music").AddComponent<BeatSynchronizer>();
        sync.bpm = 120;
        sync.startDelay = 1;
        return sync;
    }

    static GameObject Observed(SynchronizerData.BeatType type)
    {
        var go = new GameObject("Observer");
        go.AddComponent<BeatObserver>().beatType = type;
        return go;
    }

    [Fact]
    public void BeatsFollowTheScheduledMusicAndTurnSubscribers()
    {
        BeatSynchronizer sync = Synchronizer();
        GameObject observer = Observed(SynchronizerData.BeatType.OnBeat);
        observer.tag = "Beat";
        observer.AddComponent<RotateBehavior>();
        var dancer = new GameObject("Dancer");
        dancer.AddComponent<BeatSubscriber>().subscriptor_tag = "Beat";
        var beats = new List<double>();
        // Records the DSP clock at each OnBeat event.
        observer.GetComponent<BeatObserver>().OnBeat += () => beats.Add(AudioSettings.dspTime);

        EngineHost.Frames(16, 0.1f);
        // The music is scheduled at 1.1 s, the one-second delay after the first 0.1 s frame. Beats
        // follow at 1.1 and 1.6, half a second apart.
        Assert.Equal(1.1, sync.audio.scheduledTime, 6);
        // DSP times are rounded to one decimal, since beats are only seen at 0.1 s frame steps.
        Assert.Equal(new[] { 1.1, 1.6 }, beats.Select(b => System.Math.Round(b, 1)).ToArray());
        // The subscriber, found through the Beat tag, has turned 90 degrees after the two beats.
        Assert.Equal(90f, dancer.transform.eulerAngles.z, 3);
        Assert.Equal(3f, SynchronizerData.BeatDecimalValues.values[4]);
    }

    [Fact]
    public void ColourAndScaleBehavioursFadeAndPulse()
    {
        Synchronizer();
        // The subscriber comes first, so its Start inserts it before the scale behaviour's Start.
        var dancer = new GameObject("Dancer");
        dancer.transform.localScale = new Vector3(3, 3, 1);
        dancer.AddComponent<BeatSubscriber>().subscriptor_tag = "Beat";
        var pad = new GameObject("Pad");
        pad.transform.localScale = new Vector3(1, 2, 1);
        GameObject observer = null;
        BeatColorBehavior colour = null;
        EngineHost.Build(() =>
        {
            observer = Observed(SynchronizerData.BeatType.OnBeat);
            observer.tag = "Beat";
            // The scale behaviour acts on pad directly and, through the Beat tag, on the dancer.
            observer.AddComponent<BeatScaleBehavior>().objectsAffected.Add(pad.transform);
            colour = observer.AddComponent<BeatColorBehavior>();
        });
        colour.colors = new[] { Color.red, Color.blue };
        SpriteRenderer sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
        // Insert adds the sprite to the objects whose colour follows the beats.
        colour.Insert(sprite.gameObject);

        EngineHost.Frames(11, 0.1f);
        // At 1.1 s the first beat has turned the sprite red and doubled both scales, z included:
        // pad goes from 1,2,1 to 2,4,2 and the dancer from 3,3,1 to 6,6,2.
        Assert.Equal(new Color(1, 0, 0), sprite.color);
        Assert.Equal(new Vector3(2, 4, 2), pad.transform.localScale);
        Assert.Equal(new Vector3(6, 6, 2), dancer.transform.localScale);
        // One frame later both scales are back to their starting values.
        EngineHost.Frame(0.1f);
        Assert.Equal(new Vector3(1, 2, 1), pad.transform.localScale);
        Assert.Equal(new Vector3(3, 3, 1), dancer.transform.localScale);
        // By 1.6 s the second beat has moved on to the next colour, blue.
        EngineHost.Frames(4, 0.1f);
        Assert.Equal(new Color(0, 0, 1), sprite.color);
        // Destroying the observer must not raise an exception in the next frame.
        Object.Destroy(observer);
        EngineHost.Frame();
        Assert.DoesNotContain(EngineHost.log, line => line.Contains("Exception"));
    }

    [Fact]
    public void SceneBehavioursReactToTheBeatsTheyWatch()
    {
        Synchronizer();
        GameObject cube = Observed(SynchronizerData.BeatType.UpBeat);
        cube.AddComponent<CubeBehavior>();
        GameObject blink = Observed(SynchronizerData.BeatType.OffBeat);
        blink.AddComponent<Light>();
        blink.AddComponent<LightBehavior>().blinkDuration = 150;
        GameObject colours = Observed(SynchronizerData.BeatType.OnBeat);
        colours.AddComponent<Light>();
        colours.AddComponent<LightBehavior1>().colorSequence = new[] { Color.red, Color.green };
        GameObject burst = Observed(SynchronizerData.BeatType.DownBeat);
        burst.AddComponent<ParticleSystem>();
        burst.AddComponent<ParticlesBehavior>();
        GameObject sphere = Observed(SynchronizerData.BeatType.OnBeat);
        sphere.AddComponent<SphereBehavior>().beatPositions = new[] { new Vector3(1, 0, 0), new Vector3(2, 0, 0) };

        // At 1.1 s each observer has seen its beat type once. The cube has turned 45 degrees, the
        // light is on, the first colour is set, the particles have played once and the sphere is
        // at the first position.
        EngineHost.Frames(11, 0.1f);
        Assert.Equal(45f, cube.transform.eulerAngles.z, 3);
        Assert.True(blink.light.enabled);
        Assert.Equal(Color.red, colours.light.color);
        Assert.Equal(1, burst.GetComponent<ParticleSystem>().playCount);
        Assert.Equal(new Vector3(1, 0, 0), sphere.transform.position);
        EngineHost.Frames(3, 0.1f);
        // Three frames later the blink has ended.
        Assert.False(blink.light.enabled);
        EngineHost.Frames(2, 0.1f);
        // By 1.6 s the next OnBeat gives the second colour and the second position.
        Assert.Equal(Color.green, colours.light.color);
        Assert.Equal(new Vector3(2, 0, 0), sphere.transform.position);
    }
}

public class GeneratedAudioTests : EngineTest
{
    [Fact]
    public void ClipsAreMixedAtTheirTimesAndScheduledOnce()
    {
        // Five mono samples at 10 samples per second, so a time of 0.2 s is sample 2 and 1.0 s is
        // sample 10.
        AudioClip tick = AudioClip.Create("tick", 5, 1, 10, false, false);
        tick.SetData(new float[] { 1, 2, 3, 4, 5 }, 0);
        AudioClipGenerator generator = new GameObject("Generator").AddComponent<AudioClipGenerator>();
        generator.GenerateClip(tick, new List<double> { 0, 0.2, 1.0 });
        var mixed = new float[15];
        generator.source.clip.GetData(mixed, 0);
        // Copies at samples 0, 2 and 10 add where they overlap: 3 + 1 = 4, 4 + 2 = 6, 5 + 3 = 8.
        // Samples 7 to 9 are silent, and the clip ends at 10 + 5 = 15 samples.
        Assert.Equal(new float[] { 1, 2, 4, 6, 8, 4, 5, 0, 0, 0, 1, 2, 3, 4, 5 }, mixed);
        Assert.False(generator.source.playOnAwake);

        generator.GenerateClip(tick, new List<double> { 0 }, 0.1);
        generator.source.clip.GetData(mixed, 0);
        // The first seven samples equal the tick added at offsets 0, 1 and 2: 1, 2 + 1, 3 + 2 + 1,
        // 4 + 3 + 2, 5 + 4 + 3, 5 + 4, 5.
        Assert.Equal(new float[] { 1, 3, 6, 9, 12, 9, 5 }, mixed.Take(7).ToArray());

        generator.PlayClip(2.5);
        generator.PlayClip(4);
        // Only the first PlayClip schedules the source. The second call leaves the time at 2.5.
        Assert.Equal(2.5, generator.source.scheduledTime);

        AudioClip stereo = AudioClip.Create("stereo", 2, 2, 10, false, false);
        stereo.SetData(new float[] { 1, 3, 5, 7 }, 0);
        generator = new GameObject("Stereo").AddComponent<AudioClipGenerator>();
        generator.GenerateClip(stereo, new List<double> { 0.1 });
        generator.source.clip.GetData(mixed, 0);
        // The stereo frames 1,3 and 5,7 come out as their averages, 2 and 6. They start at sample
        // 1, for 0.1 s, with silence before.
        Assert.Equal(new float[] { 0, 2, 6 }, mixed.Take(3).ToArray());
    }
}
