// Stand-in for iTween, the tweening script: value, move, scale, punch and rotate tweens that run on
// the engine stand-in's clock and report through SendMessage.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One running tween. Each static call adds one to the target object; it counts frame time, sends
/// onupdate while it runs, and once delay plus time have passed applies the end value and sends
/// oncomplete. Looping tweens run until stopped.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInSine,
        easeOutSine,
        easeInOutSine,
        easeOutQuad,
        easeOutQuart,
        easeInOutCubic,
        easeOutExpo,
        easeInOutExpo,
        easeOutBack
    }

    public enum LoopType
    {
        none,
        pingPong
    }

    private Hashtable _args;
    private string _type;
    private string _method;
    private float _time;
    private float _delay;
    private float _elapsed;
    private EaseType _ease;
    private LoopType _loop;
    private bool _local;
    private bool _begun;
    private bool _halted;
    private bool[] _axes;
    private Vector3 _amount;
    private Vector3 _start;
    private Vector3 _end;
    private Quaternion _startRotation;
    private Vector3[] _path;

    /// <summary>Arguments from name/value pairs; names match in any case.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, "value", "to");
    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, "move", "to");
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, "scale", "to");
    public static void ScaleFrom(GameObject target, Hashtable args) => Launch(target, args, "scale", "from");
    public static void PunchScale(GameObject target, Hashtable args) => Launch(target, args, "punch", "scale");
    public static void PunchScale(GameObject target, Vector3 amount, float time) => PunchScale(target, Hash("amount", amount, "time", time));
    public static void PunchPosition(GameObject target, Hashtable args) => Launch(target, args, "punch", "position");
    public static void RotateAdd(GameObject target, Vector3 amount, float time) => Launch(target, Hash("amount", amount, "time", time), "rotate", "add");

    /// <summary>Removes the object's tweens; nothing more is applied or sent for them.</summary>
    public static void Stop(GameObject target)
    {
        Stop(target, "");
    }

    public static void Stop(GameObject target, bool includechildren)
    {
        Stop(target);
        if (includechildren && target)
            foreach (Transform child in target.transform)
                Stop(child.gameObject, true);
    }

    /// <summary>Removes the object's tweens of one type, e.g. "punch" or "scale".</summary>
    public static void Stop(GameObject target, string type)
    {
        if (!target)
            return;
        foreach (iTween tween in target.GetComponents<iTween>())
            if ((tween._type + tween._method).StartsWith(type, StringComparison.OrdinalIgnoreCase))
                tween.Halt();
    }

    private static void Launch(GameObject target, Hashtable args, string type, string method)
    {
        if (!target)
            return;
        // A new transform tween replaces a running one of the same kind; value tweens run side by side.
        if (type != "value")
            Stop(target, type == "punch" ? type + method : type);
        target.AddComponent<iTween>().Setup(new Hashtable(args, StringComparer.OrdinalIgnoreCase), type, method);
    }

    private void Setup(Hashtable args, string type, string method)
    {
        _args = args;
        _type = type;
        _method = method;
        _time = Number("time", 1f);
        _delay = Number("delay", 0f);
        _ease = args["easetype"] is EaseType ease ? ease : EaseType.easeOutExpo;
        _loop = args["looptype"] is LoopType loop ? loop : LoopType.none;
        _local = args["islocal"] is bool local && local;
        _path = args["path"] as Vector3[];
        bool whole = args["amount"] is Vector3 || _path != null;
        _amount = args["amount"] is Vector3 amount ? amount : new Vector3(Number("x", 0f), Number("y", 0f), Number("z", 0f));
        _axes = new[] { whole || args.ContainsKey("x"), whole || args.ContainsKey("y"), whole || args.ContainsKey("z") };
        if (method == "from")
        {
            _end = Read();
            _start = _amount;
            Write(_start);
            _begun = true;
        }
    }

    private float Number(string key, float fallback)
    {
        return _args[key] == null ? fallback : Convert.ToSingle(_args[key]);
    }

    private void Halt()
    {
        _halted = true;
        Destroy(this);
    }

    private void Update()
    {
        // A copy made by Instantiate has no arguments: it stops, as the copied tween is not its own.
        if (_args == null)
            Halt();
        if (_halted)
            return;
        _elapsed += Time.deltaTime;
        if (_elapsed < _delay)
            return;
        if (!_begun)
            Begin();
        float run = _elapsed - _delay;
        bool done = _loop == LoopType.none && run >= _time;
        float t = done || _time <= 0f ? 1f : run / _time;
        if (_loop == LoopType.pingPong)
            t = t % 2f <= 1f ? t % 2f : 2f - t % 2f;
        Apply(t, done);
        if (!done || _halted)
            return;
        Halt();
        Send("oncomplete", _args["oncompleteparams"]);
    }

    /// <summary>Takes the start values when the delay is over, as the object is then.</summary>
    private void Begin()
    {
        _begun = true;
        _startRotation = transform.localRotation;
        _start = Read();
        _end = _type == "punch" ? _start + _amount : _amount;
    }

    private void Apply(float t, bool done)
    {
        float e = _type == "punch" ? (float)(Math.Sin(t * Math.PI * 4) * (1 - t)) : Ease(_ease, t);
        if (_type == "value")
            Send("onupdate", done ? Lerp(_args["to"], _args["to"], 1f) : Lerp(_args["from"], _args["to"], e));
        else if (_type == "rotate")
            transform.localRotation = _startRotation * Quaternion.Euler(_amount * e);
        else if (_path != null)
            Write(PathPoint(e));
        else
            Write(_start + (_end - _start) * e);
    }

    private static object Lerp(object from, object to, float e)
    {
        if (from is Vector3 a)
            return a + ((Vector3)to - a) * e;
        if (from is Vector2 b)
            return b + ((Vector2)to - b) * e;
        double start = Convert.ToDouble(from);
        return start + (Convert.ToDouble(to) - start) * e;
    }

    /// <summary>The point at this share of the way along the path, from where the tween began.</summary>
    private Vector3 PathPoint(float e)
    {
        float length = 0f;
        Vector3 previous = _start;
        foreach (Vector3 point in _path)
        {
            length += Vector3.Distance(previous, point);
            previous = point;
        }
        float left = Mathf.Clamp(e, 0f, 1f) * length;
        previous = _start;
        foreach (Vector3 point in _path)
        {
            float step = Vector3.Distance(previous, point);
            if (step > 0f && left <= step)
                return previous + (point - previous) * (left / step);
            left -= step;
            previous = point;
        }
        return previous;
    }

    private bool scales => _type == "scale" || _method == "scale";

    private Vector3 Read()
    {
        return scales ? transform.localScale : _local ? transform.localPosition : transform.position;
    }

    /// <summary>Sets the axes the tween names; the others keep what the object has.</summary>
    private void Write(Vector3 value)
    {
        Vector3 now = Read();
        value = new Vector3(_axes[0] ? value.x : now.x, _axes[1] ? value.y : now.y, _axes[2] ? value.z : now.z);
        if (scales)
            transform.localScale = value;
        else if (_local)
            transform.localPosition = value;
        else
            transform.position = value;
    }

    private static float Ease(EaseType ease, float t)
    {
        switch (ease)
        {
            case EaseType.easeInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
            case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
            case EaseType.easeInOutSine: return (1f - (float)Math.Cos(t * Math.PI)) / 2f;
            case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case EaseType.easeOutQuart: return 1f - (float)Math.Pow(1f - t, 4);
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(2f - 2f * t, 3) / 2f;
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
            case EaseType.easeInOutExpo:
                if (t <= 0f || t >= 1f)
                    return t <= 0f ? 0f : 1f;
                return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : 1f - (float)Math.Pow(2, 10 - 20 * t) / 2f;
            case EaseType.easeOutBack:
                float u = t - 1f;
                return 1f + 2.70158f * u * u * u + 1.70158f * u * u;
            default: return t;
        }
    }

    /// <summary>
    /// Sends the callback named under key to key + "target", or to this object. A tweened number
    /// goes as the receiving method's parameter type (int, long, double), otherwise as a float.
    /// </summary>
    private void Send(string key, object value)
    {
        GameObject target = _args[key + "target"] as GameObject ?? gameObject;
        if (!(_args[key] is string method) || !target)
            return;
        if (value is double number)
            value = AsParameter(target, method, number);
        target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
    }

    private static object AsParameter(GameObject target, string method, double value)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != method || m.GetParameters().Length != 1)
                        continue;
                    Type p = m.GetParameters()[0].ParameterType;
                    if (p == typeof(int) || p == typeof(long))
                        return Convert.ChangeType(Math.Round(value), p);
                    if (p == typeof(double))
                        return value;
                }
        return (float)value;
    }
}
