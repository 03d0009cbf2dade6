// Stand-in for the iTween tweening plugin: the calls the game makes (MoveTo, LookTo, ScaleTo,
// PutOnPath, Stop, Hash, EaseType), doing the real work headless, written from the game's calls.
// A tween is an iTween component on the moved object. Each Update it advances by Time.deltaTime
// (or by real frame time with "ignoretimescale"), sets the transform, sends "onupdate", and at the
// end sends "oncomplete" to "oncompletetarget" (or the object itself) and removes itself.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only six of iTween's ease curves are here; iTween also has others, such as easeOutBounce and
    /// spring. A name outside these six, given as a string, fails Enum.TryParse in ParseEase, and
    /// the tween falls back to easeOutExpo, so ("easetype", "spring") eases as easeOutExpo.
    /// </summary>
    public enum EaseType
    {
        linear,
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        easeInCubic,
        easeOutExpo,
    }

    private enum Kind { Move, Look, Scale }

    private Kind kind;
    private Hashtable args;
    private bool started;
    private bool finished;
    private float elapsed;
    private float duration;
    private float lastRealTime;
    private bool isLocal;
    private bool ignoreTimeScale;
    private EaseType ease;
    private Vector3 from;
    private Vector3 to;
    private Vector3[] path;

    // ---------------------------------------------------------------- static API

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        // An odd count of arguments drops the last one without a word here, so Hash("time", 1f,
        // "delay") gives only time; iTween instead logs an error and returns null for an odd
        // count.
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Move, args);
    }

    public static void LookTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Look, args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Scale, args);
    }

    /// <summary>Places the transform at a fraction (0..1) of the way along a smooth path through the points.</summary>
    public static void PutOnPath(Transform target, Vector3[] path, float percent)
    {
        target.position = PointOnPath(path, percent);
    }

    /// <summary>Removes every tween on the object; none of them calls its oncomplete.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
            tween.Kill();
    }

    private static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        // A new tween of the same kind on the same object replaces the old one.
        foreach (iTween old in target.GetComponents<iTween>())
        {
            if (old.kind == kind)
                old.Kill();
        }

        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = new Hashtable();
        foreach (DictionaryEntry entry in args)
        {
            object key = entry.Key is string ? ((string)entry.Key).ToLowerInvariant() : entry.Key;
            tween.args[key] = entry.Value;
        }
        // Only islocal, ignoretimescale and easetype are read here, plus the keys that Begin and
        // Send use. iTween's delay, looptype, onstart and orienttopath are ignored, so a tween
        // here starts at once, runs only once, sends no onstart and never turns to face its path,
        // unlike in iTween.
        tween.isLocal = tween.GetBool("islocal", false);
        tween.ignoreTimeScale = tween.GetBool("ignoretimescale", false);
        tween.ease = ParseEase(tween.args["easetype"]);
        tween.lastRealTime = Time.realtimeSinceStartup;
    }

    // ---------------------------------------------------------------- the running tween

    private void Update()
    {
        if (finished)
            return;

        float now = Time.realtimeSinceStartup;
        float dt = ignoreTimeScale ? now - lastRealTime : Time.deltaTime;
        lastRealTime = now;

        if (!started)
        {
            Begin();
            started = true;
        }

        elapsed += dt;
        float percent = duration <= 0f ? 1f : Math.Min(1f, elapsed / duration);
        Apply(Ease(ease, percent));
        Send("onupdate", "onupdatetarget", "onupdateparams");

        if (percent >= 1f)
        {
            finished = true;
            Send("oncomplete", "oncompletetarget", "oncompleteparams");
            Destroy(this);
        }
    }

    private void Kill()
    {
        if (finished)
            return;
        finished = true;
        Destroy(this);
    }

    // Takes the start values when the tween first runs, as the object is then.
    private void Begin()
    {
        float distance = 0f;
        switch (kind)
        {
            case Kind.Move:
                from = CurrentPosition();
                if (args["path"] is Vector3[])
                {
                    var points = new List<Vector3>((Vector3[])args["path"]);
                    if (GetBool("movetopath", true) && points.Count > 0 && points[0] != from)
                        points.Insert(0, from);
                    path = points.ToArray();
                    distance = PathLength(path);
                }
                else
                {
                    to = WithAxes(args["position"] is Vector3 ? (Vector3)args["position"] : from);
                    distance = (to - from).magnitude;
                }
                break;

            case Kind.Look:
                from = transform.eulerAngles;
                Quaternion saved = transform.rotation;
                object target = args["looktarget"];
                if (target is Transform)
                    transform.LookAt((Transform)target);
                else if (target is Vector3)
                    transform.LookAt((Vector3)target);
                to = transform.eulerAngles;
                transform.rotation = saved;
                if (args["axis"] is string)
                {
                    string axis = (string)args["axis"];
                    if (axis != "x") to.x = from.x;
                    if (axis != "y") to.y = from.y;
                    if (axis != "z") to.z = from.z;
                }
                // Turn the short way round on each axis.
                to = from + new Vector3(ShortAngle(from.x, to.x), ShortAngle(from.y, to.y), ShortAngle(from.z, to.z));
                break;

            case Kind.Scale:
                from = transform.localScale;
                to = WithAxes(args["scale"] is Vector3 ? (Vector3)args["scale"] : from);
                distance = (to - from).magnitude;
                break;
        }

        if (args.ContainsKey("speed") && kind != Kind.Look)
        {
            float speed = Convert.ToSingle(args["speed"]);
            duration = speed > 0f ? distance / speed : 0f;
        }
        else
        {
            duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        }
    }

    private void Apply(float t)
    {
        switch (kind)
        {
            case Kind.Move:
                SetPosition(path != null ? PointOnPath(path, t) : from + (to - from) * t);
                break;
            case Kind.Look:
                transform.eulerAngles = from + (to - from) * t;
                break;
            case Kind.Scale:
                transform.localScale = from + (to - from) * t;
                break;
        }
    }

    private Vector3 CurrentPosition()
    {
        return isLocal ? transform.localPosition : transform.position;
    }

    private void SetPosition(Vector3 position)
    {
        if (isLocal)
            transform.localPosition = position;
        else
            transform.position = position;
    }

    // "x", "y", "z" set single axes of the end value.
    private Vector3 WithAxes(Vector3 value)
    {
        if (args.ContainsKey("x")) value.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) value.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) value.z = Convert.ToSingle(args["z"]);
        return value;
    }

    private bool GetBool(string key, bool fallback)
    {
        return args.ContainsKey(key) ? Convert.ToBoolean(args[key]) : fallback;
    }

    private void Send(string methodKey, string targetKey, string paramsKey)
    {
        string method = args[methodKey] as string;
        if (string.IsNullOrEmpty(method))
            return;
        GameObject receiver = args[targetKey] as GameObject;
        if (receiver == null)
            receiver = gameObject;
        receiver.SendMessage(method, args[paramsKey]);
    }

    // ---------------------------------------------------------------- easing and paths

    private static EaseType ParseEase(object value)
    {
        if (value is EaseType)
            return (EaseType)value;
        EaseType parsed;
        if (value is string && Enum.TryParse((string)value, true, out parsed))
            return parsed;
        return EaseType.easeOutExpo; // iTween's default
    }

    private static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
            default: return t;
        }
    }

    private static float ShortAngle(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f) d -= 360f;
        if (d < -180f) d += 360f;
        return d;
    }

    private static float PathLength(Vector3[] points)
    {
        float length = 0f;
        for (int i = 1; i < points.Length; i++)
            length += (points[i] - points[i - 1]).magnitude;
        return length;
    }

    // A smooth curve through every point (Catmull-Rom), walked at an even pace: the fraction is
    // taken along the point-to-point distances.
    private static Vector3 PointOnPath(Vector3[] points, float percent)
    {
        int n = points.Length;
        if (n == 0)
            return Vector3.zero;
        float total = PathLength(points);
        if (n == 1 || total <= 0f)
            return points[0];

        float along = Mathf.Clamp01(percent) * total;
        for (int i = 0; i < n - 1; i++)
        {
            float segment = (points[i + 1] - points[i]).magnitude;
            if (along <= segment || i == n - 2)
            {
                float t = segment > 0f ? Math.Min(1f, along / segment) : 1f;
                Vector3 p0 = i > 0 ? points[i - 1] : points[0] * 2f - points[1];
                Vector3 p1 = points[i];
                Vector3 p2 = points[i + 1];
                Vector3 p3 = i + 2 < n ? points[i + 2] : points[n - 1] * 2f - points[n - 2];
                return CatmullRom(p0, p1, p2, p3, t);
            }
            along -= segment;
        }
        return points[n - 1];
    }

    private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;
        return (p1 * 2f
              + (p2 - p0) * t
              + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * t2
              + (p1 * 3f - p0 - p2 * 3f + p3) * t3) * 0.5f;
    }
}
