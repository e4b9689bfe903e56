// Stands in for GoKit (prime31's tween library): Go.to, killAllTweensWithTarget and the tween
// runner. Tweens are advanced every frame by a hidden MonoBehaviour kept with DontDestroyOnLoad.
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
    private static GoKitRunner s_runner;

    /// <summary>
    /// Starts a tween of the config's properties on target. It waits config.delay seconds, then
    /// moves each property from its value at that moment to the end value over duration seconds.
    /// </summary>
    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        GoTween tween = new GoTween(target, duration, config);
        Runner.m_tweens.Add(tween);
        return tween;
    }

    /// <summary>
    /// Stops every tween on target where it is, without calling onComplete.
    /// </summary>
    public static void killAllTweensWithTarget(object target)
    {
        if (s_runner == null) {
            return;
        }
        List<GoTween> tweens = s_runner.m_tweens;
        for (int i = tweens.Count - 1; i >= 0; i--) {
            if (ReferenceEquals(tweens[i].Target, target)) {
                tweens[i].Kill();
                tweens.RemoveAt(i);
            }
        }
    }

    private static GoKitRunner Runner {
        get {
            // A destroyed runner (the engine was reset) compares equal to null and is replaced,
            // dropping its tweens with it.
            if (s_runner == null) {
                GameObject runnerObject = new GameObject("GoKit");
                Object.DontDestroyOnLoad(runnerObject);
                s_runner = runnerObject.AddComponent<GoKitRunner>();
            }
            return s_runner;
        }
    }
}

/// <summary>
/// Advances the running tweens by Time.deltaTime each frame.
/// </summary>
internal sealed class GoKitRunner : MonoBehaviour
{
    internal readonly List<GoTween> m_tweens = new List<GoTween>();

    void Update()
    {
        float deltaTime = Time.deltaTime;
        // A snapshot, because onComplete may start or kill tweens.
        GoTween[] tweens = m_tweens.ToArray();
        for (int i = 0; i < tweens.Length; i++) {
            GoTween tween = tweens[i];
            if (tween.IsDone) {
                continue;
            }
            tween.Advance(deltaTime);
            if (tween.IsDone) {
                m_tweens.Remove(tween);
            }
        }
    }
}
