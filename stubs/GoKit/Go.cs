// Replacement for the GoKit tween library: tweens that move named float and Color properties of an
// object, found by reflection, from the value they hold when the tween starts to an end value, over
// a duration with a delay, an ease curve and iterations; chains that run tweens one after another.
// Go puts its own behaviour into the scene to advance them each frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum EaseType
{
    Linear,
    ElasticIn,
    ElasticOut,
    BackIn,
    BackOut,
    BounceIn,
    BounceOut,
}

public enum LoopType
{
    RestartFromBeginning,
    PingPong,
}

public class Go : MonoBehaviour
{
    private static Go _instance;
    private static readonly List<AbstractTween> _tweens = new List<AbstractTween>();

    /// <summary>Starts a tween at once.</summary>
    public static Tween to(object target, float duration, TweenConfig config)
    {
        Tween tween = new Tween(target, duration, config);
        tween.play();
        return tween;
    }

    public static bool removeTween(AbstractTween tween)
    {
        return _tweens.Remove(tween);
    }

    /// <summary>The running tweens with the id, or null when there are none.</summary>
    public static List<AbstractTween> tweensWithId(int id)
    {
        List<AbstractTween> found = _tweens.FindAll(t => t.id == id);
        return found.Count > 0 ? found : null;
    }

    internal static void addTween(AbstractTween tween)
    {
        if (_instance == null)
        {
            _instance = new GameObject("GoKit").AddComponent<Go>();
        }
        if (!_tweens.Contains(tween))
        {
            _tweens.Add(tween);
        }
    }

    private void Update()
    {
        foreach (AbstractTween tween in _tweens.ToArray())
        {
            if (tween.isComplete || !_tweens.Contains(tween))
            {
                continue;
            }
            if (tween.Advance(Time.deltaTime))
            {
                if (tween.autoRemoveOnComplete)
                {
                    _tweens.Remove(tween);
                }
                tween.onCompleteAction?.Invoke(tween);
            }
        }
    }

    private void OnDestroy()
    {
        _instance = null;
        _tweens.Clear();
    }
}

public class TweenConfig
{
    internal readonly List<TweenProperty> properties = new List<TweenProperty>();
    internal float delay;
    internal int iterations = 1;
    internal LoopType loopType = LoopType.RestartFromBeginning;
    internal EaseType easeType = EaseType.Linear;
    internal int id;
    internal Action<AbstractTween> onCompleteAction;

    public TweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
    {
        properties.Add(new TweenProperty { name = propertyName, endFloat = endValue, isRelative = isRelative });
        return this;
    }

    public TweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
    {
        properties.Add(new TweenProperty { name = propertyName, isColor = true, endColor = endValue, isRelative = isRelative });
        return this;
    }

    public TweenConfig setDelay(float seconds)
    {
        delay = seconds;
        return this;
    }

    /// <summary>-1 repeats forever.</summary>
    public TweenConfig setIterations(int iterations)
    {
        this.iterations = iterations;
        return this;
    }

    /// <summary>With PingPong every other iteration goes back.</summary>
    public TweenConfig setIterations(int iterations, LoopType loopType)
    {
        this.iterations = iterations;
        this.loopType = loopType;
        return this;
    }

    public TweenConfig setEaseType(EaseType easeType)
    {
        this.easeType = easeType;
        return this;
    }

    public TweenConfig onComplete(Action<AbstractTween> onComplete)
    {
        onCompleteAction = onComplete;
        return this;
    }

    public TweenConfig setId(int id)
    {
        this.id = id;
        return this;
    }
}

internal class TweenProperty
{
    public string name;
    public bool isRelative;
    public bool isColor;
    public float endFloat;
    public Color endColor;
    public PropertyInfo info;
    public float startFloat;
    public Color startColor;
}

public abstract class AbstractTween
{
    public int id;
    internal Action<AbstractTween> onCompleteAction;

    public bool autoRemoveOnComplete { get; set; } = true;

    public bool isComplete { get; protected set; }

    public void play()
    {
        Go.addTween(this);
    }

    /// <summary>Moves the tween on by the time given; true once it has ended.</summary>
    internal abstract bool Advance(float deltaTime);
}

public class Tween : AbstractTween
{
    private readonly float _duration;
    private readonly TweenConfig _config;
    private float _elapsed;
    private bool _started;

    public Tween(object target, float duration, TweenConfig config, Action<AbstractTween> onComplete = null)
    {
        this.target = target;
        _duration = duration;
        _config = config;
        id = config.id;
        onCompleteAction = onComplete ?? config.onCompleteAction;
        foreach (TweenProperty property in config.properties)
        {
            property.info = target.GetType().GetProperty(property.name) ?? throw new ArgumentException("No property " + property.name + " on " + target.GetType());
        }
    }

    public object target { get; private set; }

    internal override bool Advance(float deltaTime)
    {
        _elapsed += deltaTime;
        float time = _elapsed - _config.delay;
        if (time < 0f)
        {
            return false;
        }
        if (!_started)
        {
            _started = true;
            foreach (TweenProperty property in _config.properties)
            {
                object start = property.info.GetValue(target);
                if (property.isColor)
                {
                    property.startColor = (Color)start;
                }
                else
                {
                    property.startFloat = (float)start;
                }
            }
        }
        int iterations = _config.iterations;
        isComplete = iterations >= 0 && time >= _duration * iterations;
        int iteration;
        float progress;
        if (isComplete)
        {
            iteration = Math.Max(iterations - 1, 0);
            progress = 1f;
        }
        else
        {
            iteration = (int)(time / _duration);
            progress = time / _duration - iteration;
        }
        if (_config.loopType == LoopType.PingPong && iteration % 2 == 1)
        {
            progress = 1f - progress;
        }
        Apply(Ease.Apply(_config.easeType, progress));
        return isComplete;
    }

    private void Apply(float t)
    {
        foreach (TweenProperty property in _config.properties)
        {
            if (property.isColor)
            {
                Color end = property.endColor;
                if (property.isRelative)
                {
                    end = new Color(property.startColor.r + end.r, property.startColor.g + end.g, property.startColor.b + end.b, property.startColor.a + end.a);
                }
                property.info.SetValue(target, Color.Lerp(property.startColor, end, t));
            }
            else
            {
                float end = property.isRelative ? property.startFloat + property.endFloat : property.endFloat;
                property.info.SetValue(target, property.startFloat + (end - property.startFloat) * t);
            }
        }
    }
}

public class AbstractTweenCollection : AbstractTween
{
    protected readonly List<AbstractTween> _items = new List<AbstractTween>();
    private int _current;

    /// <summary>Runs the items one after another.</summary>
    internal override bool Advance(float deltaTime)
    {
        while (_current < _items.Count)
        {
            AbstractTween item = _items[_current];
            if (!item.Advance(deltaTime))
            {
                return false;
            }
            item.onCompleteAction?.Invoke(item);
            _current++;
            deltaTime = 0f;
        }
        isComplete = true;
        return true;
    }

    private class Delay : AbstractTween
    {
        private float _remaining;

        public Delay(float seconds)
        {
            _remaining = seconds;
        }

        internal override bool Advance(float deltaTime)
        {
            _remaining -= deltaTime;
            return _remaining <= 0f;
        }
    }

    protected void AppendDelay(float delay)
    {
        _items.Add(new Delay(delay));
    }
}

public class TweenChain : AbstractTweenCollection
{
    public TweenChain() : base()
    {
    }

    public TweenChain append(AbstractTween tween)
    {
        _items.Add(tween);
        return this;
    }

    public TweenChain appendDelay(float delay)
    {
        AppendDelay(delay);
        return this;
    }
}

/// <summary>The ease curves: progress 0 to 1 in, eased progress out.</summary>
internal static class Ease
{
    public static float Apply(EaseType easeType, float t)
    {
        switch (easeType)
        {
            case EaseType.BackIn:
                return t * t * (2.70158f * t - 1.70158f);
            case EaseType.BackOut:
                t -= 1f;
                return t * t * (2.70158f * t + 1.70158f) + 1f;
            case EaseType.BounceIn:
                return 1f - BounceOut(1f - t);
            case EaseType.BounceOut:
                return BounceOut(t);
            case EaseType.ElasticIn:
                return t <= 0f || t >= 1f ? t : -MathF.Pow(2f, 10f * (t - 1f)) * MathF.Sin((t - 1.075f) * 2f * MathF.PI / 0.3f);
            case EaseType.ElasticOut:
                return t <= 0f || t >= 1f ? t : MathF.Pow(2f, -10f * t) * MathF.Sin((t - 0.075f) * 2f * MathF.PI / 0.3f) + 1f;
            default:
                return t;
        }
    }

    private static float BounceOut(float t)
    {
        if (t < 1f / 2.75f)
        {
            return 7.5625f * t * t;
        }
        if (t < 2f / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return 7.5625f * t * t + 0.75f;
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return 7.5625f * t * t + 0.9375f;
        }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
