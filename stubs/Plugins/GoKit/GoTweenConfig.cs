// Stands in for GoKit's GoTweenConfig and tween properties (AbstractTweenProperty,
// FloatTweenProperty, and the Vector3 and Color properties behind positionTo/scaleTo/rotationTo
// and colorProp). A property is a public property of the target found by name.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class GoTweenConfig
{
    public GoEaseType easeType = GoEaseType.Linear;
    public float delay;

    private readonly List<AbstractTweenProperty> m_properties = new List<AbstractTweenProperty>();
    private Action<AbstractGoTween> m_onComplete;

    internal List<AbstractTweenProperty> Properties {
        get { return m_properties; }
    }

    internal Action<AbstractGoTween> OnCompleteHandler {
        get { return m_onComplete; }
    }

    public GoTweenConfig addTweenProperty(AbstractTweenProperty tweenProp)
    {
        m_properties.Add(tweenProp);
        return this;
    }

    public GoTweenConfig colorProp(string propertyName, Color endValue)
    {
        m_properties.Add(new TweenProperty<Color>(propertyName, endValue, (a, b, t) =>
            new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t)));
        return this;
    }

    public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
    {
        m_onComplete = onComplete;
        return this;
    }
}

public abstract class AbstractTweenProperty
{
    /// <summary>
    /// Reads the start value; called when the tween's delay is over.
    /// </summary>
    internal abstract void Prepare(object target);

    internal abstract void Apply(object target, float t);
}

/// <summary>
/// A named property of the target, moved from its value when the tween starts to the end value;
/// lerp gives the value a fraction t of the way.
/// </summary>
public class TweenProperty<T> : AbstractTweenProperty
{
    private readonly string m_propertyName;
    private readonly T m_end;
    private readonly Func<T, T, float, T> m_lerp;
    private PropertyInfo m_property;
    private T m_start;

    internal TweenProperty(string propertyName, T endValue, Func<T, T, float, T> lerp)
    {
        m_propertyName = propertyName;
        m_end = endValue;
        m_lerp = lerp;
    }

    internal override void Prepare(object target)
    {
        m_property = target.GetType().GetProperty(m_propertyName);
        m_start = (T) m_property.GetValue(target, null);
    }

    internal override void Apply(object target, float t)
    {
        m_property.SetValue(target, m_lerp(m_start, m_end, t), null);
    }
}

public class FloatTweenProperty : TweenProperty<float>
{
    /// <summary>
    /// isRelative is GoKit's parameter; the game passes false, and relative tweens are not kept.
    /// </summary>
    public FloatTweenProperty(string propertyName, float endValue, bool isRelative)
        : base(propertyName, endValue, (a, b, t) => a + (b - a) * t)
    {
    }
}
