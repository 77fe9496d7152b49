// Stand-in for iTween (tweening library): plain replacement so the game runs without it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInOutQuad, easeInCubic, easeOutSine, easeInOutSine, easeInExpo, easeInOutExpo, easeInOutCirc, easeOutElastic }

    public enum LoopType { none, loop, pingPong }

    enum Kind { Value, Move, Scale, Rotate, RotateBy, Punch, Audio }

    // The tweens of each GameObject, so Stop can end all of them (dropped with the GameObject).
    static readonly ConditionalWeakTable<GameObject, List<iTween>> tweensOf = new ConditionalWeakTable<GameObject, List<iTween>>();

    Kind kind;
    Hashtable args;
    float duration, delay;
    EaseType? ease;
    LoopType loopType;
    bool unscaled, begun, finished, forward = true;
    double elapsed;
    Vector3 startVec, endVec;
    float startValue, endValue;
    AudioSource source;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        // An odd argument count drops the last item silently here, whereas iTween logs an error
        // and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i].ToString()] = args[i + 1];
        return table;
    }

    public static void Stop(GameObject target)
    {
        List<iTween> list;
        if (target == null || !tweensOf.TryGetValue(target, out list)) return;
        foreach (iTween tween in list.ToArray())
            tween.Finish();
    }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateBy); }
    public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, Kind.Punch); }
    public static void AudioTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Audio); }

    public static void AudioTo(GameObject target, float volume, float pitch, float time)
    {
        // The engine stand-in's AudioSource has no pitch, so only the volume is tweened.
        AudioTo(target, Hash("volume", volume, "pitch", pitch, "time", time));
    }

    // Moves currentValue toward targetValue by the distance left times speed per second.
    public static float FloatUpdate(float currentValue, float targetValue, float speed)
    {
        return currentValue + (targetValue - currentValue) * speed * Time.deltaTime;
    }

    static void Launch(GameObject target, Hashtable given, Kind kind)
    {
        if (target == null) return;
        Hashtable args = new Hashtable(StringComparer.OrdinalIgnoreCase);
        if (given != null)
            foreach (DictionaryEntry e in given)
                args[e.Key.ToString()] = e.Value;

        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        tween.unscaled = args.ContainsKey("ignoretimescale") && Convert.ToBoolean(args["ignoretimescale"]);
        tween.ease = args.ContainsKey("easetype") ? ToEnum<EaseType>(args["easetype"]) : (EaseType?)null;
        tween.loopType = args.ContainsKey("looptype") ? ToEnum<LoopType>(args["looptype"]) : LoopType.none;
        tweensOf.GetOrCreateValue(target).Add(tween);
    }

    static T ToEnum<T>(object value) where T : struct
    {
        if (value is T) return (T)value;
        return (T)Enum.Parse(typeof(T), value.ToString(), true);
    }

    static Vector3 ToVector3(object value)
    {
        if (value is Vector3) return (Vector3)value;
        if (value is Vector2) return (Vector2)value;
        float f = Convert.ToSingle(value);
        return new Vector3(f, f, f);
    }

    float Number(string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    Vector3 Vector(string key, Vector3 fallback)
    {
        return args.ContainsKey(key) ? ToVector3(args[key]) : fallback;
    }

    void Update()
    {
        if (finished) return;
        float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return;
            dt = -delay;
            delay = 0f;
        }
        if (!begun)
        {
            begun = true;
            Begin();
        }

        elapsed += dt;
        bool done = false;
        float span = Mathf.Max(duration, 0.0001f);
        if (elapsed >= span - 1e-6)
        {
            if (loopType == LoopType.none)
            {
                elapsed = span;
                done = true;
            }
            else
            {
                elapsed = loopType == LoopType.loop ? elapsed % span : elapsed - span;
                if (loopType == LoopType.pingPong) forward = !forward;
                if (elapsed >= span - 1e-6) elapsed = 0;
            }
        }
        float t = (float)(elapsed / span);
        if (done) t = 1f;
        if (!forward) t = 1f - t;

        Apply(t);
        if (done) Finish();

        // Messages go only to the tween's own GameObject; iTween's onupdatetarget,
        // oncompletetarget, onstart and the params keys are ignored here.
        object update = args["onupdate"];
        if (update != null)
        {
            if (kind == Kind.Value) gameObject.SendMessage(update.ToString(), startValue + (endValue - startValue) * Ease(t));
            else gameObject.SendMessage(update.ToString());
        }
        object complete = args["oncomplete"];
        if (done && complete != null)
            gameObject.SendMessage(complete.ToString());
    }

    // Reads the starting values when the tween actually begins (after its delay).
    void Begin()
    {
        Transform tr = transform;
        switch (kind)
        {
            case Kind.Value:
                // Only float from and to values are read; iTween's ValueTo also tweens Vector2,
                // Vector3, Color and Rect, which Convert.ToSingle here cannot take.
                startValue = Number("from", 0f);
                endValue = Number("to", 0f);
                break;
            case Kind.Move:
                startVec = tr.position;
                // Only the position key is read, in world space; iTween's x, y, z, islocal and
                // path keys are ignored here.
                endVec = Vector("position", startVec);
                break;
            case Kind.Scale:
                startVec = tr.localScale;
                endVec = Vector("scale", startVec);
                break;
            case Kind.Rotate:
                startVec = tr.eulerAngles;
                Vector3 goal = Vector("rotation", startVec);
                endVec = new Vector3(startVec.x + DeltaAngle(startVec.x, goal.x), startVec.y + DeltaAngle(startVec.y, goal.y), startVec.z + DeltaAngle(startVec.z, goal.z));
                break;
            case Kind.RotateBy:
                startVec = tr.eulerAngles;
                endVec = startVec + Vector("amount", new Vector3(0f, 0f, 0f)) * 360f;
                break;
            case Kind.Punch:
                startVec = tr.localScale;
                endVec = Vector("amount", new Vector3(0f, 0f, 0f));
                break;
            case Kind.Audio:
                source = gameObject.GetComponent<AudioSource>();
                startValue = source != null ? source.volume : 0f;
                endValue = Number("volume", startValue);
                break;
        }
    }

    void Apply(float t)
    {
        float p = Ease(t);
        switch (kind)
        {
            case Kind.Move: transform.position = Mix(startVec, endVec, p); break;
            case Kind.Scale: transform.localScale = Mix(startVec, endVec, p); break;
            case Kind.Rotate:
            case Kind.RotateBy: transform.eulerAngles = Mix(startVec, endVec, p); break;
            case Kind.Punch: transform.localScale = startVec + endVec * Punch(t); break;
            case Kind.Audio: if (source != null) source.volume = startValue + (endValue - startValue) * p; break;
        }
    }

    void Finish()
    {
        if (finished) return;
        finished = true;
        List<iTween> list;
        if (tweensOf.TryGetValue(gameObject, out list)) list.Remove(this);
        UnityEngine.Object.Destroy(this);
    }

    static Vector3 Mix(Vector3 a, Vector3 b, float p)
    {
        return new Vector3(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p, a.z + (b.z - a.z) * p);
    }

    static float DeltaAngle(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f) d -= 360f;
        if (d < -180f) d += 360f;
        return d;
    }

    // A decaying shake: three swings that die out and end back at 0.
    static float Punch(float t)
    {
        if (t <= 0f || t >= 1f) return 0f;
        return MathF.Pow(2f, -6f * t) * (1f - t) * MathF.Sin(t * 6f * Mathf.PI);
    }

    float Ease(float t)
    {
        const float pi = Mathf.PI;
        switch (ease)
        {
            case EaseType.linear: return t;
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutSine: return MathF.Sin(t * pi / 2f);
            case EaseType.easeInOutSine: return (1f - MathF.Cos(t * pi)) / 2f;
            case EaseType.easeInExpo: return t <= 0f ? 0f : MathF.Pow(2f, 10f * t - 10f);
            case EaseType.easeInOutExpo:
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                return t < 0.5f ? MathF.Pow(2f, 20f * t - 10f) / 2f : (2f - MathF.Pow(2f, 10f - 20f * t)) / 2f;
            case EaseType.easeInOutCirc:
                return t < 0.5f ? (1f - MathF.Sqrt(1f - 4f * t * t)) / 2f : (MathF.Sqrt(MathF.Max(0f, 1f - (2f - 2f * t) * (2f - 2f * t))) + 1f) / 2f;
            case EaseType.easeOutElastic:
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                return MathF.Pow(2f, -10f * t) * MathF.Sin((10f * t - 0.75f) * 2f * pi / 3f) + 1f;
            default:
                // No easetype given: ease out exponentially, as the library does by default.
                return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
        }
    }
}
