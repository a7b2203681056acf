using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The physics Unity would run for this game, and no more. The ninja stands on the stair at its
// place when its collider is solid and gets OnCollisionEnter with that stair's Cube; otherwise it
// falls, as do bodies whose gravity is on, and bodies spin about z. A trigger at the ninja's place
// and the ninja get OnTriggerEnter with each other. Whatever goes below, left or right of the three
// triggers kept around the standing ninja gets to TriggerBottom, TriggerLeft or TriggerRight.
public static class HostPhysics
{
    const float Gravity = 9.81f;
    static GameObject player;
    static Collider standingOn;
    static readonly HashSet<(Collider, Collider)> inside = new HashSet<(Collider, Collider)>();

    public static bool Near(Vector3 a, Vector3 b)
    {
        return System.Math.Abs(a.x - b.x) < 0.5f && System.Math.Abs(a.y - b.y) < 0.5f;
    }

    public static void Step(float dt)
    {
        GameObject current = GameObject.Find("Player");
        if (current != player)
        {
            player = current;
            standingOn = null;
            inside.Clear();
        }
        BoxCollider body = player.GetComponent<BoxCollider>();
        Rigidbody rigidbody = player.GetComponent<Rigidbody>();
        Collider[] colliders = Host.Objects().SelectMany(go => go.GetComponents<Collider>()).Where(c => c.enabled).ToArray();

        Collider cube = body.isTrigger ? null : colliders.FirstOrDefault(c => c.gameObject.name == "Cube" && !c.isTrigger
            && Near(c.transform.position + Vector3.up * 0.2f, player.transform.position));
        if (cube != null)
        {
            rigidbody.velocity = Vector3.zero;
            GameObject.Find("Triggers").transform.position = player.transform.position;
            if (cube != standingOn) player.SendMessage("OnCollisionEnter", new Collision(cube));
        }
        standingOn = cube;
        foreach (Rigidbody falling in Host.Objects().Select(go => go.GetComponent<Rigidbody>()).Where(r => r != null && r.useGravity && (r != rigidbody || cube == null)).ToArray())
        {
            falling.velocity = falling.velocity - Vector3.up * Gravity * dt;
            falling.transform.position = falling.transform.position + falling.velocity * dt;
        }
        foreach (Rigidbody spinning in Host.Objects().Select(go => go.GetComponent<Rigidbody>()).Where(r => r != null && r.angularVelocity.z != 0))
        {
            Quaternion q = spinning.transform.localRotation;
            double angle = 2 * System.Math.Atan2(q.z, q.w) + spinning.angularVelocity.z * dt;
            spinning.transform.localRotation = new Quaternion { z = (float)System.Math.Sin(angle / 2), w = (float)System.Math.Cos(angle / 2) };
        }

        Collider[] zones = { Zone("TriggerBottom"), Zone("TriggerLeft"), Zone("TriggerRight") };
        foreach (Collider trigger in colliders.Except(zones).Where(c => c.isTrigger && c != body))
        {
            if (Enter(trigger, body, Near(trigger.transform.position, player.transform.position))) player.SendMessage("OnTriggerEnter", trigger);
        }
        foreach (Collider other in colliders.Except(zones))
        {
            Vector3 at = other.transform.position;
            Enter(zones[0], other, at.y < zones[0].transform.position.y);
            Enter(zones[1], other, at.x < zones[1].transform.position.x);
            Enter(zones[2], other, at.x > zones[2].transform.position.x);
        }
    }

    static Collider Zone(string name)
    {
        return GameObject.Find(name).GetComponent<Collider>();
    }

    // The trigger gets OnTriggerEnter when the other collider comes in, once until it leaves.
    static bool Enter(Collider trigger, Collider other, bool isInside)
    {
        if (!isInside || !inside.Add((trigger, other)))
        {
            if (!isInside) inside.Remove((trigger, other));
            return false;
        }
        trigger.gameObject.SendMessage("OnTriggerEnter", other);
        return true;
    }
}
