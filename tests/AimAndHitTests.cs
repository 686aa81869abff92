/*
 * Checks the ray receivers, the raycast helper and the hit-tracking scripts by building bare
 * objects in the host and stepping frames by hand. Each test clears the host first, because all
 * tests share its static scene, and for the same reason parallel test runs are turned off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Aim and hit tracking, on objects set up as a scene would hold them and run by the frame.</summary>
public class AimAndHitTests
{
    static GameObject At(string name, float x, float y, float z)
    {
        var g = new GameObject(name);
        g.transform.position = new Vector3(x, y, z);
        return g;
    }

    /// <summary>
    /// Places a receiver z units straight ahead of a camera at the origin; each of its three events
    /// appends to the shared log, so the test can check their order.
    /// </summary>
    static PlayerRayReciever Receiver(float z, List<string> log, string name)
    {
        var g = At(name, 0, 0, z);
        g.AddComponent<Collider>();
        var r = g.AddComponent<PlayerRayReciever>();
        r.StartEvent += () => log.Add(name + " start");
        r.UpdateEvent += () => log.Add(name + " update");
        r.EndEvent += () => log.Add(name + " end");
        return r;
    }

    [Fact]
    public void AimedReceiverGetsStartUpdatesThenEndAndOneOutOfReachNothing()
    {
        Host.Clear();
        var log = new List<string>();
        var eye = At("camera", 0, 0, 0);
        eye.AddComponent<Camera>();
        eye.AddComponent<PlayerRaySender>();
        Receiver(3, log, "near");
        // Far sits 5 units out on the same line of sight, and it must log nothing at all.
        Receiver(5, log, "far");
        Host.Frame();
        Host.Frame();
        // Turning by 90 degrees points the camera along +x, away from both receivers, so the third
        // frame must log near's end.
        eye.transform.rotation = Quaternion.Euler(0, 90, 0);
        Host.Frame();
        Assert.Equal(new[] { "near start", "near update", "near update", "near end" }, log);
    }

    [Fact]
    public void RaycastManagerGivesHitsNearestFirst()
    {
        Host.Clear();
        foreach (float z in new[] { 9f, 3f, 6f })
        {
            At("box", 0, 0, z).AddComponent<Collider>();
        }
        // Boxes of the default radius 0.5 at z 9, 3 and 6 are entered at 8.5, 2.5 and 5.5;
        // RaycastAll returns them unsorted, so the ascending order is the manager's doing.
        var hits = RaycastManager.GetHitObjets(new Ray(new Vector3(0, 0, 0), new Vector3(0, 0, 1)));
        Assert.Equal(new[] { 2.5f, 5.5f, 8.5f }, hits.ConvertAll(h => h.distance));
    }

    // A target with two colliders on one object, so a mover inside both enters twice.
    static (T hit, GameObject mover) Rig<T>(float y, bool trigger, bool flat) where T : MonoBehaviour, new()
    {
        var target = At("target", 0, y, 0);
        // The mover starts 10 away, outside both radii (2 + 0.5 = 2.5); the rigs sit at heights 0,
        // 100, 200 and 300, so they never touch each other.
        var mover = At("mover", 10, y, 0);
        foreach (float r in new[] { 1f, 2f })
        {
            if (flat)
            {
                var c = target.AddComponent<Collider2D>();
                c.radius = r;
                c.isTrigger = trigger;
            }
            else
            {
                var c = target.AddComponent<Collider>();
                c.radius = r;
                c.isTrigger = trigger;
            }
        }
        if (flat)
        {
            mover.AddComponent<Collider2D>();
        }
        else
        {
            mover.AddComponent<Collider>();
            // In 3D the host pairs colliders only when one of them has a body, so the mover needs
            // this Rigidbody; in 2D no body is needed.
            mover.AddComponent<Rigidbody>();
        }
        return (target.AddComponent<T>(), mover);
    }

    [Fact]
    public void HitComponentsCountEntersPerColliderAndDropDestroyedColliders()
    {
        Host.Clear();
        var trigger = Rig<HitTrigger>(0, true, false);
        var collider = Rig<HitCollider>(100, false, false);
        var trigger2 = Rig<Test2_HitTrigger>(200, true, true);
        var collider2 = Rig<Test2_HitCollider>(300, false, true);
        var movers = new[] { trigger.mover, collider.mover, trigger2.mover, collider2.mover };
        var hits = new Func<bool>[] { () => trigger.hit.IsHit, () => collider.hit.IsHit, () => trigger2.hit.IsHit, () => collider2.hit.IsHit };

        // In the outer collider, in both, out of the inner one only, out of both.
        foreach (var (x, expected) in new[] { (2f, true), (1f, true), (2f, true), (10f, false), (1f, true) })
        {
            foreach (var m in movers)
            {
                m.transform.position = new Vector3(x, m.transform.position.y, 0);
            }
            Host.Frame();
            Assert.Equal(new[] { expected, expected, expected, expected }, System.Array.ConvertAll(hits, h => h()));
        }
        Assert.Same(trigger.mover.GetComponent<Collider>(), trigger.hit.HitCollider);
        Assert.Same(collider2.mover.GetComponent<Collider2D>(), collider2.hit.HitCollision.collider);

        // The host sends no Exit for a destroyed collider, so a false IsHit after this frame has
        // to come from the hit scripts themselves.
        UnityEngine.Object.Destroy(collider.mover.GetComponent<Collider>());
        UnityEngine.Object.Destroy(collider2.mover.GetComponent<Collider2D>());
        Host.Frame();
        Assert.False(collider.hit.IsHit);
        Assert.False(collider2.hit.IsHit);
    }
}
