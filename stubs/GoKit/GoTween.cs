// Stand-in for GoKit's GoTween: after the config's delay, blends the target's properties from the
// values they had then to the config's end values over duration, eased, then calls the handlers.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTween
{
    private readonly object target;
    private readonly float duration;
    private readonly GoTweenConfig config;
    private readonly List<Action<float>> setters = new List<Action<float>>();
    private float elapsed;
    private bool started;
    private Action<GoTween> onIterationEnd;

    public GoTween(object target, float duration, GoTweenConfig config)
    {
        this.target = target;
        this.duration = duration;
        this.config = config;
    }

    public void setonIterationEndHandler(Action<GoTween> onIterationEnd)
    {
        this.onIterationEnd = onIterationEnd;
    }

    /// <summary>
    /// Advances by deltaTime; true once the tween is over (or its target destroyed).
    /// </summary>
    internal bool Update(float deltaTime)
    {
        var unityObject = target as UnityEngine.Object;
        if (target == null || (unityObject is UnityEngine.Object && unityObject == null))
            return true;
        elapsed += deltaTime;
        float time = elapsed - config.delay;
        if (time < 0f)
            return false;
        if (!started)
        {
            started = true;
            foreach (var property in config.properties)
                setters.Add(property(target));
        }
        float t = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;
        float eased = Ease(config.easeType, t);
        foreach (var setter in setters)
            setter(eased);
        if (t < 1f)
            return false;
        // Runs a single pass: the iteration-end handler fires once, just before completion,
        // whereas GoKit repeats a tween for its configured number of iterations and fires this
        // handler at the end of each.
        if (onIterationEnd != null)
            onIterationEnd(this);
        if (config.onCompleteHandler != null)
            config.onCompleteHandler(this);
        return true;
    }

    private static float Ease(GoEaseType type, float t)
    {
        switch (type)
        {
            case GoEaseType.SineOut:
                return Mathf.Sin(t * Mathf.PI * 0.5f);
            case GoEaseType.SineInOut:
                return 0.5f * (1f - Mathf.Cos(t * Mathf.PI));
            case GoEaseType.CircInOut:
                return t < 0.5f
                    ? 0.5f * (1f - Mathf.Sqrt(1f - 4f * t * t))
                    : 0.5f * (1f + Mathf.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)));
            default:
                return t;
        }
    }
}
