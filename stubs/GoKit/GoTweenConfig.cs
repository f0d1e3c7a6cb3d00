// Stand-in for GoKit's GoTweenConfig: collects the properties to tween (each read at the start of
// the tween, by reflection where named), the delay, the ease and the completion handler.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class GoTweenConfig
{
    /// <summary>
    /// Each entry reads the start value from the target and returns the setter for eased progress.
    /// </summary>
    internal readonly List<Func<object, Action<float>>> properties = new List<Func<object, Action<float>>>();
    internal float delay;
    internal GoEaseType easeType = GoEaseType.Linear;
    internal Action<GoTween> onCompleteHandler;

    public GoTweenConfig setEaseType(GoEaseType easeType)
    {
        this.easeType = easeType;
        return this;
    }

    public GoTweenConfig setDelay(float seconds)
    {
        delay = seconds;
        return this;
    }

    public GoTweenConfig onComplete(Action<GoTween> onComplete)
    {
        onCompleteHandler = onComplete;
        return this;
    }

    public GoTweenConfig floatProp(string propertyName, float endValue)
    {
        properties.Add(target =>
        {
            PropertyInfo property = target.GetType().GetProperty(propertyName);
            float start = (float)property.GetValue(target, null);
            return t => property.SetValue(target, Mathf.Lerp(start, endValue, t), null);
        });
        return this;
    }

    public GoTweenConfig colorProp(string propertyName, Color endValue)
    {
        properties.Add(target =>
        {
            PropertyInfo property = target.GetType().GetProperty(propertyName);
            if (property == null)
            {
                // The engine stand-in keeps some of Unity's properties (a Graphic's color) as fields.
                FieldInfo field = target.GetType().GetField(propertyName);
                Color from = (Color)field.GetValue(target);
                return t => field.SetValue(target, Color.Lerp(from, endValue, t));
            }
            Color start = (Color)property.GetValue(target, null);
            return t => property.SetValue(target, Color.Lerp(start, endValue, t), null);
        });
        return this;
    }

    public GoTweenConfig materialColor(Color endValue, string propertyName = "_Color")
    {
        properties.Add(target =>
        {
            var material = (Material)target;
            Color start = material.GetColor(propertyName);
            return t => material.SetColor(propertyName, Color.Lerp(start, endValue, t));
        });
        return this;
    }

    public GoTweenConfig scale(float endValue)
    {
        properties.Add(target =>
        {
            var transform = (Transform)target;
            Vector3 start = transform.localScale;
            return t => transform.localScale = Vector3.Lerp(start, Vector3.one * endValue, t);
        });
        return this;
    }

    /// <summary>
    /// Here the flag chooses local or world position; in GoKit this argument makes the end value
    /// relative instead, and local position has its own localPosition method.
    /// </summary>
    public GoTweenConfig position(Vector3 endValue, bool isLocal = false)
    {
        properties.Add(target =>
        {
            var transform = (Transform)target;
            Vector3 start = isLocal ? transform.localPosition : transform.position;
            return t =>
            {
                if (isLocal)
                    transform.localPosition = Vector3.Lerp(start, endValue, t);
                else
                    transform.position = Vector3.Lerp(start, endValue, t);
            };
        });
        return this;
    }

    public GoTweenConfig rotation(Vector3 endEulers, bool isLocal = false)
    {
        return rotation(Quaternion.Euler(endEulers), isLocal);
    }

    /// <summary>
    /// As with position, the flag here means local rotation, where GoKit's means a relative end
    /// value.
    /// </summary>
    public GoTweenConfig rotation(Quaternion endValue, bool isLocal = false)
    {
        properties.Add(target =>
        {
            var transform = (Transform)target;
            Quaternion start = isLocal ? transform.localRotation : transform.rotation;
            return t =>
            {
                if (isLocal)
                    transform.localRotation = Quaternion.Slerp(start, endValue, t);
                else
                    transform.rotation = Quaternion.Slerp(start, endValue, t);
            };
        });
        return this;
    }
}
