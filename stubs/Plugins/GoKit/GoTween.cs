// Stands in for GoKit's tween types (AbstractGoTween, GoTween, GoEaseType): one tween of a
// target's properties with a delay, a duration, an ease and an onComplete callback.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GoEaseType
{
    Linear,
    QuintOut
}

public abstract class AbstractGoTween
{
}

public class GoTween : AbstractGoTween
{
    private readonly object m_target;
    private readonly float m_duration;
    private readonly List<AbstractTweenProperty> m_properties;
    private readonly Action<AbstractGoTween> m_onComplete;
    private float m_delayLeft;
    private float m_elapsed;
    private bool m_started;
    private bool m_done;

    internal GoTween(object target, float duration, GoTweenConfig config)
    {
        m_target = target;
        m_duration = duration;
        m_delayLeft = config.delay;
        m_properties = new List<AbstractTweenProperty>(config.Properties);
        m_onComplete = config.OnCompleteHandler;
        easeType = config.easeType;
    }

    public GoEaseType easeType { get; set; }

    internal object Target {
        get { return m_target; }
    }

    internal bool IsDone {
        get { return m_done; }
    }

    internal void Kill()
    {
        m_done = true;
    }

    /// <summary>
    /// One frame: the delay runs out first; the start values are read when it has; the end
    /// values are set exactly on the last frame, before onComplete.
    /// </summary>
    internal void Advance(float deltaTime)
    {
        // A destroyed engine object compares equal to null: its tweens end quietly.
        if ((m_target as UnityEngine.Object) == null) {
            m_done = true;
            return;
        }
        if (m_delayLeft > 0f) {
            m_delayLeft -= deltaTime;
            if (m_delayLeft > 0f) {
                return;
            }
            deltaTime = -m_delayLeft;
            m_delayLeft = 0f;
        }
        if (!m_started) {
            m_started = true;
            for (int i = 0; i < m_properties.Count; i++) {
                m_properties[i].Prepare(m_target);
            }
        }
        m_elapsed += deltaTime;
        float t = m_duration <= 0f ? 1f : Mathf.Clamp(m_elapsed / m_duration, 0f, 1f);
        float eased = Ease(t);
        for (int i = 0; i < m_properties.Count; i++) {
            m_properties[i].Apply(m_target, eased);
        }
        if (t >= 1f) {
            m_done = true;
            if (m_onComplete != null) {
                m_onComplete(this);
            }
        }
    }

    private float Ease(float t)
    {
        switch (easeType) {
            case GoEaseType.QuintOut:
                float u = t - 1f;
                return u * u * u * u * u + 1f;
            default:
                return t;
        }
    }
}
