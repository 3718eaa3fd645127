/*
 * Exercises the platformer components on bare GameObjects by sending them the collision and
 * trigger messages physics would send. Frames are then stepped through EngineHost so timers run
 * and destroyed objects disappear. Health with its damage tint and corpse, projectiles, switches
 * with their doors, and the physics helpers are each checked on their own.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlatformerTests : EngineTest
{
    class DeathWatcher : MonoBehaviour
    {
        /// <summary>
        /// Static so deaths stay visible after the hero is destroyed; the test that reads it clears
        /// it first.
        /// </summary>
        public static List<string> deaths = new List<string>();
        void OnDie() { deaths.Add(name); }
    }

    static GameObject Body(string name, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        // The sprite renderer is what the damage tint recolours.
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    [Fact]
    public void HealthTakesDamageThroughAnInvulnerabilityWindowAndDies()
    {
        DeathWatcher.deaths.Clear();
        GameObject corpse = EngineHost.Asset(() => new GameObject("Corpse"));
        GameObject hero = Body("Hero", new Vector3(3, 1, 0));
        Health health = hero.AddComponent<Health>();
        hero.AddComponent<DamageTakenShow>();
        hero.AddComponent<DeathWatcher>();
        health.health = 10;
        health.timeout = 1;
        health.corpse = corpse;
        EngineHost.Frame();
        Assert.False(health.enabled);

        GameObject spikes = Body("Spikes", Vector3.zero);
        spikes.AddComponent<DamageOn2DCollision>().damage = 3;
        // Spikes deal 3 on contact: 10 becomes 7 and the sprite turns light red.
        spikes.SendMessage("OnCollisionEnter2D", new Collision2D(hero.collider2D));
        Assert.Equal(7, health.health);
        Assert.Equal(new Color(1f, .3f, .3f), hero.GetComponent<SpriteRenderer>().color);
        health.Damage(5);
        Assert.Equal(5, health.health);
        health.Damage(4);
        Assert.Equal(5, health.health);
        // 1.2 simulated seconds pass the one-second timeout, after which Health is disabled again.
        EngineHost.Frames(12, 0.1f);
        Assert.False(health.enabled);
        // Healing is capped at 100.
        health.Heal(200);
        Assert.Equal(100, health.health);

        // A lethal hit sends OnDie and destroys the hero after a frame. A clone of the corpse
        // asset is left at the hero's position.
        health.Damage(100);
        EngineHost.Frame();
        Assert.Equal(new[] { "Hero" }, DeathWatcher.deaths.ToArray());
        Assert.False(hero);
        Assert.Equal(new Vector3(3, 1, 0), Find<Transform>("Corpse(Clone)").position);
    }

    [Fact]
    public void InvulnerableHealthAndSetWindowsStopDamage()
    {
        Health health = new GameObject("Hero").AddComponent<Health>();
        health.health = 10;
        health.destroyObject = false;
        // A two-second window blocks the hit. After three one-second frames the window is over,
        // and the invulnerable flag alone blocks the next one.
        health.SetInvulnerability(2);
        health.Damage(50);
        Assert.Equal(10, health.health);
        health.invulnerable = true;
        EngineHost.Frames(3, 1f);
        health.Damage(50);
        Assert.Equal(10, health.health);
    }

    [Fact]
    public void ProjectilesDieOnContactAndOnTimeOut()
    {
        GameObject shooter = Body("Shooter", Vector3.zero);
        GameObject bullet = Body("Bullet", new Vector3(1, 0, 0));
        bullet.GetComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.1f);
        bullet.AddComponent<DieOnContact>();
        // Attach gives the bullet a trigger child that matches its box, and ignores collisions
        // between shooter and bullet.
        CollisionIgnorer.Attach(shooter, bullet);
        CollisionIgnorer ignorer = bullet.GetComponentInChildren<CollisionIgnorer>();
        Assert.True(ignorer.GetComponent<Collider2D>().isTrigger);
        Assert.Equal(new Vector2(0.2f, 0.1f), ignorer.GetComponent<BoxCollider2D>().size);
        Assert.True(Physics2D.GetIgnoreCollision(shooter.collider2D, bullet.collider2D));
        bullet.SendMessage("OnTriggerEnter2D", shooter.collider2D);
        // When the shooter leaves the child's trigger, collisions between the two are allowed
        // again after a frame.
        ignorer.SendMessage("OnTriggerExit2D", shooter.collider2D);
        EngineHost.Frame();
        Assert.False(Physics2D.GetIgnoreCollision(shooter.collider2D, bullet.collider2D));
        Assert.True(bullet);
        bullet.SendMessage("OnCollisionEnter2D", new Collision2D(Body("Wall", Vector3.zero).collider2D));
        EngineHost.Frame();
        Assert.False(bullet);

        DieOnTimeOut shortLived = new GameObject("Spark").AddComponent<DieOnTimeOut>();
        shortLived.time = 0.5f;
        DieOnTimeOut kept = new GameObject("Ember").AddComponent<DieOnTimeOut>();
        kept.time = 0.5f;
        // At 0.1 s the second object is disabled. After 0.7 s in total, only the one left running
        // has died past its 0.5 s.
        EngineHost.Frame(0.1f);
        kept.disable();
        EngineHost.Frames(6, 0.1f);
        Assert.False(shortLived);
        Assert.True(kept);
    }

    [Fact]
    public void SwitchesOpenEveryDoorOfTheirId()
    {
        var doors = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            GameObject door = new GameObject("Door" + i);
            door.AddComponent<Door>().id = i < 2 ? 7 : 8;
            doors.Add(door);
        }
        Sprite on = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        Switch first = new GameObject("Switch1").AddComponent<Switch>();
        Switch second = new GameObject("Switch2").AddComponent<Switch>();
        first.id = second.id = 7;
        first.switchOnSprite = on;
        EngineHost.Frame();
        GameObject crate = Body("Crate", Vector3.zero);
        // A collider not tagged Player leaves the doors as they are.
        first.SendMessage("OnCollisionEnter2D", new Collision2D(crate.collider2D));
        Assert.True(doors[0].activeSelf);
        crate.tag = "Player";
        // The player's touch deactivates every id-7 door, leaves the id-8 door alone and shows the
        // switch-on sprite.
        first.SendMessage("OnCollisionEnter2D", new Collision2D(crate.collider2D));
        Assert.Equal(new[] { false, false, true }, doors.ConvertAll(d => d.activeSelf).ToArray());
        Assert.Same(on, first.GetComponent<SpriteRenderer>().sprite);
        // A second switch with the same id turns the doors back on, and the first switch's sprite
        // is cleared.
        second.SendMessage("OnCollisionEnter2D", new Collision2D(crate.collider2D));
        Assert.True(doors[0].activeSelf);
        Assert.Null(first.GetComponent<SpriteRenderer>().sprite);

        Door2 gate = new GameObject("Gate").AddComponent<Door2>();
        gate.id = 1;
        Switch2 lever = new GameObject("Lever").AddComponent<Switch2>();
        lever.gameObject.AddComponent<SpriteRenderer>();
        lever.id = 1;
        EngineHost.Frame();
        // A trigger entry hides the gate with the lever's id until deactivate shows it again.
        lever.SendMessage("OnTriggerEnter2D", crate.collider2D);
        Assert.False(gate.gameObject.activeSelf);
        lever.deactivate();
        Assert.True(gate.gameObject.activeSelf);
    }

    [Fact]
    public void PhysicsHelperTellsPushesAndOverlaps()
    {
        GameObject pusher = Body("Pusher", Vector3.zero);
        GameObject box = Body("Box", new Vector3(2, 0.5f, 0));
        // A box ahead along (1, 0) counts as pushed, the (0, 2) vector makes it not count, and
        // once destroyed it never counts.
        Assert.True(PhysicsHelper.IsPushing(pusher.transform, box.transform, new Vector2(1, 0), Vector2.zero));
        Assert.False(PhysicsHelper.IsPushing(pusher.transform, box.transform, new Vector2(1, 0), new Vector2(0, 2)));
        Object.Destroy(box);
        EngineHost.Frame();
        Assert.False(PhysicsHelper.IsPushing(pusher.transform, box.transform, new Vector2(1, 0), Vector2.zero));

        var probe = new GameObject("Probe");
        probe.transform.position = new Vector3(1, 0, 0);
        CircleCollider2D circle = probe.AddComponent<CircleCollider2D>();
        circle.radius = 0.5f;
        var far = Body("Far", new Vector3(5, 0, 0));
        Body("Other layer", new Vector3(1, 0, 0)).layer = 3;
        // Mask 1 selects layer 0 only, so the layer-3 body at the probe is skipped. The pusher and
        // the probe itself are returned.
        Collider2D[] hits = PhysicsHelper.OverlapCollider(circle, 1);
        Assert.Equal(new[] { "Pusher", "Probe" }, System.Array.ConvertAll(hits, h => h.name));
        // A box collider is not handled: the call logs an error and returns null.
        Assert.Null(PhysicsHelper.OverlapCollider(far.collider2D, 1));
        Assert.Contains("Error: OverlapCollider not implemented for this type of collider", EngineHost.log);
    }
}
