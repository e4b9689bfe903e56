// Stands in for GoKit's GoTweenConfig and tween properties (AbstractTweenProperty,
// FloatTweenProperty, and the Vector3 and Color properties behind positionTo/scaleTo/rotationTo
// and colorProp). A property is a field or property of the target found by name.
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

    public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
    {
        m_properties.Add(new ColorTweenProperty(propertyName, endValue, isRelative));
        return this;
    }

    public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
    {
        m_onComplete = onComplete;
        return this;
    }
}

/// <summary>
/// A named member of the target, moved from its start value to its end value. isRelative makes
/// the end value an offset from the start value.
/// </summary>
public abstract class AbstractTweenProperty
{
    private readonly string m_propertyName;
    private readonly bool m_isRelative;
    private PropertyInfo m_property;
    private FieldInfo m_field;

    protected AbstractTweenProperty(string propertyName, bool isRelative)
    {
        m_propertyName = propertyName;
        m_isRelative = isRelative;
    }

    protected bool IsRelative {
        get { return m_isRelative; }
    }

    /// <summary>
    /// Finds the member and reads the start value; called when the tween's delay is over.
    /// </summary>
    internal void Prepare(object target)
    {
        m_property = null;
        m_field = null;
        for (Type type = target.GetType(); type != null && m_property == null && m_field == null; type = type.BaseType) {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            PropertyInfo property = type.GetProperty(m_propertyName, flags);
            if (property != null && property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0) {
                m_property = property;
            }
            else {
                m_field = type.GetField(m_propertyName, flags);
            }
        }
        if (m_property == null && m_field == null) {
            Debug.LogError("GoKit: " + target.GetType().Name + " has no property or field named " + m_propertyName);
            return;
        }
        SetStart(Read(target));
    }

    internal void Apply(object target, float t)
    {
        if (m_property == null && m_field == null) {
            return;
        }
        object value = ValueAt(t);
        if (m_property != null) {
            m_property.SetValue(target, value, null);
        }
        else {
            m_field.SetValue(target, value);
        }
    }

    private object Read(object target)
    {
        return m_property != null ? m_property.GetValue(target, null) : m_field.GetValue(target);
    }

    protected abstract void SetStart(object startValue);

    protected abstract object ValueAt(float t);
}

public class FloatTweenProperty : AbstractTweenProperty
{
    private readonly float m_endValue;
    private float m_start;
    private float m_end;

    public FloatTweenProperty(string propertyName, float endValue, bool isRelative)
        : base(propertyName, isRelative)
    {
        m_endValue = endValue;
    }

    protected override void SetStart(object startValue)
    {
        m_start = (float) startValue;
        m_end = IsRelative ? m_start + m_endValue : m_endValue;
    }

    protected override object ValueAt(float t)
    {
        return m_start + (m_end - m_start) * t;
    }
}

internal sealed class Vector3TweenProperty : AbstractTweenProperty
{
    private readonly Vector3 m_endValue;
    private Vector3 m_start;
    private Vector3 m_end;

    internal Vector3TweenProperty(string propertyName, Vector3 endValue, bool isRelative)
        : base(propertyName, isRelative)
    {
        m_endValue = endValue;
    }

    protected override void SetStart(object startValue)
    {
        m_start = (Vector3) startValue;
        m_end = IsRelative
            ? new Vector3(m_start.x + m_endValue.x, m_start.y + m_endValue.y, m_start.z + m_endValue.z)
            : m_endValue;
    }

    protected override object ValueAt(float t)
    {
        return new Vector3(m_start.x + (m_end.x - m_start.x) * t,
                           m_start.y + (m_end.y - m_start.y) * t,
                           m_start.z + (m_end.z - m_start.z) * t);
    }
}

internal sealed class ColorTweenProperty : AbstractTweenProperty
{
    private readonly Color m_endValue;
    private Color m_start;
    private Color m_end;

    internal ColorTweenProperty(string propertyName, Color endValue, bool isRelative)
        : base(propertyName, isRelative)
    {
        m_endValue = endValue;
    }

    protected override void SetStart(object startValue)
    {
        m_start = (Color) startValue;
        m_end = IsRelative
            ? new Color(m_start.r + m_endValue.r, m_start.g + m_endValue.g, m_start.b + m_endValue.b, m_start.a + m_endValue.a)
            : m_endValue;
    }

    protected override object ValueAt(float t)
    {
        return new Color(m_start.r + (m_end.r - m_start.r) * t,
                         m_start.g + (m_end.g - m_start.g) * t,
                         m_start.b + (m_end.b - m_start.b) * t,
                         m_start.a + (m_end.a - m_start.a) * t);
    }
}
