// Stand-in for iTween: Hash and MoveTo ("x", "y", "z", "time", "delay", "islocal", "easetype"),
// moving the object over game time. A move that starts stops the one already running on the object.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from, to;
    float time, delay, elapsed;
    bool isLocal, running;
    string easeType;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        // A missing axis becomes 0 here, since Convert.ToSingle of null gives 0, whereas iTween
        // keeps the object's current value on that axis.
        tween.to = new Vector3(Convert.ToSingle(args["x"]), Convert.ToSingle(args["y"]), Convert.ToSingle(args["z"]));
        tween.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        tween.isLocal = args.Contains("islocal") && (bool)args["islocal"];
        tween.easeType = args.Contains("easetype") ? (string)args["easetype"] : "easeOutExpo";
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        if (!running)
        {
            running = true;
            from = isLocal ? transform.localPosition : transform.position;
            foreach (iTween other in gameObject.components.OfType<iTween>().Where(t => t != this && t.running).ToArray()) Destroy(other);
        }
        float t = Math.Min(1f, (elapsed - delay) / time);
        Vector3 position = Vector3.Lerp(from, to, Ease(t));
        if (isLocal) transform.localPosition = position;
        else transform.position = position;
        if (t >= 1f) Destroy(this);
    }

    float Ease(float t)
    {
        switch (easeType)
        {
            case "easeInOutQuad": return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case "easeInOutQuint": return t < 0.5f ? 16f * (float)Math.Pow(t, 5) : 1f - 16f * (float)Math.Pow(1f - t, 5);
            // Other ease names fall back to this curve here, unlike iTween, which has its own
            // curve for each name.
            default: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
        }
    }
}
