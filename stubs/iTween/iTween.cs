// A small replacement for the iTween tweening library, written from the game's calls (MoveTo, ScaleTo,
// RotateTo, RotateBy, ColorTo, PunchScale, Stop, Hash, EaseType). As in iTween, each call adds an iTween
// component to the target GameObject; it waits `delay`, then takes its start values, tweens the real value
// (position, scale, rotation, renderer material colour) over `time` seconds (scaled time, or real time with
// `ignoretimescale`) along its `easetype`, sends its oncomplete message, and destroys itself when done.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear, spring, easeInSine, easeInOutSine, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuint, easeOutQuint, easeOutExpo, easeInOutCirc
    }

    enum Kind { MoveTo, ScaleTo, RotateTo, RotateBy, ColorTo, PunchScale }

    // Every tween not yet finished or stopped, for Stop and for replacing a conflicting tween.
    static readonly List<iTween> live = new List<iTween>();

    Kind kind;
    Hashtable args;
    float time, delay, elapsed, lastReal, createdReal;
    EaseType ease;
    bool local, realTime, begun, done;

    Vector3 from, to;             // move, scale, rotate (euler degrees), punch (start scale / amount)
    Vector3[] path;               // MoveTo with "path": the points the move goes through
    Renderer[] renderers;         // ColorTo: the object's and its children's renderers
    Color[] fromColors, toColors;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveTo); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleTo); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateTo); }
    // Values are turns: each is multiplied by 360 degrees.
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateBy); }
    public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ColorTo); }
    // Jolts the scale by x/y/z and wobbles back to the scale it started from (no easetype).
    public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, Kind.PunchScale); }

    // Stops and removes every tween on the object (running or still waiting for its delay).
    public static void Stop(GameObject target)
    {
        if (target == null) return;
        foreach (iTween t in live.ToArray())
            if (t.gameObject == target) t.Kill();
    }

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        if (target == null || args == null) return;
        live.RemoveAll(x => x == null);   // tweens whose object went away without OnDestroy
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = args;
        t.time = t.Float("time", 1f);
        t.delay = t.Float("delay", 0f);
        t.ease = args["easetype"] != null ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
        t.local = t.Bool("islocal", false);
        t.realTime = t.Bool("ignoretimescale", false);
        t.createdReal = t.lastReal = Time.realtimeSinceStartup;
        live.Add(t);
    }

    float Float(string key, float def) { return args[key] != null ? Convert.ToSingle(args[key]) : def; }
    bool Bool(string key, bool def) { return args[key] != null ? Convert.ToBoolean(args[key]) : def; }

    // Target from x/y/z, each axis not given keeps `current`.
    Vector3 XYZ(Vector3 current)
    {
        return new Vector3(Float("x", current.x), Float("y", current.y), Float("z", current.z));
    }

    // An undelayed tween begins as its component starts, so it replaces a conflicting tween before that one's
    // next step (e.g. a window's unfinished close slide, resumed with the window's reopening).
    void Start()
    {
        if (delay <= 0f && !begun && !done) Begin();
    }

    void Update()
    {
        if (done) return;
        float now = Time.realtimeSinceStartup;
        // Like a component added during a frame, the first step is in the next frame.
        if (now == createdReal) return;
        float dt = realTime ? now - lastReal : Time.deltaTime;
        lastReal = now;
        elapsed += dt;
        if (!begun)
        {
            if (elapsed < delay) return;
            elapsed -= delay;
            Begin();
            if (done) return;
        }
        Step();
    }

    void Begin()
    {
        begun = true;
        // A newer tween of the same kind replaces one already running on the object.
        foreach (iTween t in live.ToArray())
            if (t != this && t.begun && !t.done && t.gameObject == gameObject && Group(t.kind) == Group(kind))
                t.Kill();

        Transform tr = transform;
        switch (kind)
        {
            case Kind.MoveTo:
                from = local ? tr.localPosition : tr.position;
                to = XYZ(from);
                if (args["path"] is Vector3[] pts && pts.Length > 0)
                {
                    // The move goes from the current position through every path point.
                    var list = new List<Vector3>(pts);
                    if (list[0] != from) list.Insert(0, from);
                    if (list.Count == 1) list.Insert(0, from);
                    path = list.ToArray();
                    to = path[path.Length - 1];
                }
                break;
            case Kind.ScaleTo:
                from = tr.localScale;
                to = XYZ(from);
                break;
            case Kind.RotateTo:
                from = local ? tr.localEulerAngles : tr.eulerAngles;
                Vector3 end = XYZ(from);
                // The shortest way round on each axis.
                to = from + new Vector3(Turn(end.x - from.x), Turn(end.y - from.y), Turn(end.z - from.z));
                break;
            case Kind.RotateBy:
                // Space.Self: added to the local Euler angles (exact for the game's single-axis turns).
                from = tr.localEulerAngles;
                to = from + XYZ(Vector3.zero) * 360f;
                break;
            case Kind.PunchScale:
                from = tr.localScale;
                to = XYZ(Vector3.zero);
                break;
            case Kind.ColorTo:
                renderers = gameObject.GetComponentsInChildren<Renderer>();
                fromColors = new Color[renderers.Length];
                toColors = new Color[renderers.Length];
                for (int i = 0; i < renderers.Length; i++)
                {
                    Color c = renderers[i].material.color;
                    fromColors[i] = c;
                    toColors[i] = new Color(Float("r", c.r), Float("g", c.g), Float("b", c.b), Float("a", c.a));
                }
                break;
        }
    }

    // An angle difference brought into [-180, 180).
    static float Turn(float d) { return ((d % 360f) + 540f) % 360f - 180f; }

    static Kind Group(Kind k) { return k == Kind.RotateBy ? Kind.RotateTo : k; }

    void Step()
    {
        float p = time > 0f ? elapsed / time : 1f;
        if (p >= 1f - 1e-5f)
        {
            Apply(1f);
            done = true;
            live.Remove(this);
            Send("oncomplete");
            Destroy(this);
            return;
        }
        Apply(p);
    }

    // Sets the tweened value for raw progress t in [0, 1].
    void Apply(float t)
    {
        Transform tr = transform;
        if (kind == Kind.PunchScale)
        {
            tr.localScale = from + to * Punch(t);
            return;
        }
        float e = t >= 1f ? 1f : Ease(ease, t);
        switch (kind)
        {
            case Kind.MoveTo:
                Vector3 pos = path != null ? PathPoint(path, e) : from + (to - from) * e;
                if (t >= 1f) pos = to;
                if (local) tr.localPosition = pos; else tr.position = pos;
                break;
            case Kind.ScaleTo:
                tr.localScale = from + (to - from) * e;
                break;
            case Kind.RotateTo:
                if (local) tr.localEulerAngles = from + (to - from) * e; else tr.eulerAngles = from + (to - from) * e;
                break;
            case Kind.RotateBy:
                tr.localEulerAngles = from + (to - from) * e;
                break;
            case Kind.ColorTo:
                for (int i = 0; i < renderers.Length; i++)
                {
                    if (renderers[i] == null) continue;
                    Color a = fromColors[i], b = toColors[i];
                    renderers[i].material.color = new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e,
                                                            a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e);
                }
                break;
        }
    }

    // Sends the message named by args[key] to args[key + "target"] (default: this object) with args[key + "params"].
    void Send(string key)
    {
        string method = args[key] as string;
        if (string.IsNullOrEmpty(method)) return;
        GameObject target = args[key + "target"] as GameObject;
        if (args[key + "target"] == null) target = gameObject;
        if (target == null) return;
        object param = args[key + "params"];
        if (param != null) target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
        else target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
    }

    void Kill()
    {
        done = true;
        live.Remove(this);
        Destroy(this);
    }

    void OnDestroy()
    {
        live.Remove(this);
    }

    // Damped wobble: 0 at both ends, first swing to +1 at 10% of the time.
    static float Punch(float t)
    {
        if (t <= 0f || t >= 1f) return 0f;
        float d = 1f - t;
        return MathF.Sin(t * MathF.PI * 5f) * d * d * d / 0.729f;
    }

    // Catmull-Rom curve through the points; the ends are extended by mirroring their neighbours.
    static Vector3 PathPoint(Vector3[] p, float t)
    {
        int n = p.Length, segs = n - 1;
        float u = t * segs;
        int i = Math.Clamp((int)MathF.Floor(u), 0, segs - 1);
        u -= i;
        Vector3 p0 = i > 0 ? p[i - 1] : p[0] * 2f - p[1];
        Vector3 p1 = p[i], p2 = p[i + 1];
        Vector3 p3 = i + 2 < n ? p[i + 2] : p[n - 1] * 2f - p[n - 2];
        return (p1 * 2f + (p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (u * u)
                       + (p1 * 3f - p0 - p2 * 3f + p3) * (u * u * u)) * 0.5f;
    }

    // Standard easing curves for progress t in [0, 1]; 0 at 0 and 1 at 1.
    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeInSine: return 1f - MathF.Cos(t * MathF.PI / 2f);
            case EaseType.easeInOutSine: return -(MathF.Cos(MathF.PI * t) - 1f) / 2f;
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - Pow(-2f * t + 2f, 2) / 2f;
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return 1f - Pow(1f - t, 3);
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Pow(-2f * t + 2f, 3) / 2f;
            case EaseType.easeInQuint: return Pow(t, 5);
            case EaseType.easeOutQuint: return 1f - Pow(1f - t, 5);
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
            case EaseType.easeInOutCirc:
                return t < 0.5f ? (1f - MathF.Sqrt(1f - Pow(2f * t, 2))) / 2f
                                : (MathF.Sqrt(1f - Pow(-2f * t + 2f, 2)) + 1f) / 2f;
            case EaseType.spring:
                // Reaches the target at 20%, overshoots by about 22% at 40%, and settles.
                return 1f - MathF.Cos(t * MathF.PI * 2.5f) * Pow(1f - t, 3);
            default: return t;
        }
    }

    static float Pow(float x, int n)
    {
        float r = 1f;
        for (int i = 0; i < n; i++) r *= x;
        return r;
    }
}
