// Stands in for GoKit's Transform extension methods (positionTo, scaleTo, rotationTo), which
// tween the transform's position, localScale and eulerAngles.
using UnityEngine;

public static class GoKitTweenExtensions
{
    public static GoTween positionTo(this Transform self, float duration, Vector3 endValue)
    {
        return To(self, duration, "position", endValue);
    }

    public static GoTween scaleTo(this Transform self, float duration, float endValue)
    {
        return To(self, duration, "localScale", new Vector3(endValue, endValue, endValue));
    }

    /// <summary>
    /// isRelative is GoKit's parameter; the game passes false, and relative tweens are not kept.
    /// </summary>
    public static GoTween rotationTo(this Transform self, float duration, Vector3 endValue, bool isRelative)
    {
        return To(self, duration, "eulerAngles", endValue);
    }

    private static GoTween To(Transform self, float duration, string propertyName, Vector3 endValue)
    {
        return Go.to(self, duration, new GoTweenConfig()
            .addTweenProperty(new TweenProperty<Vector3>(propertyName, endValue, (a, b, t) => a + (b - a) * t)));
    }
}
