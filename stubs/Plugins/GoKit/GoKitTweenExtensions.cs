// Stands in for GoKit's Transform extension methods (positionTo, scaleTo, rotationTo), which
// tween the transform's position, localScale and eulerAngles.
using UnityEngine;

public static class GoKitTweenExtensions
{
    public static GoTween positionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return Go.to(self, duration, new GoTweenConfig()
            .addTweenProperty(new Vector3TweenProperty("position", endValue, isRelative)));
    }

    public static GoTween scaleTo(this Transform self, float duration, float endValue, bool isRelative = false)
    {
        return Go.to(self, duration, new GoTweenConfig()
            .addTweenProperty(new Vector3TweenProperty("localScale", new Vector3(endValue, endValue, endValue), isRelative)));
    }

    public static GoTween rotationTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return Go.to(self, duration, new GoTweenConfig()
            .addTweenProperty(new Vector3TweenProperty("eulerAngles", endValue, isRelative)));
    }
}
