// Stand-in for EasingCore (FancyScrollView's easing functions; not the library's code).
namespace EasingCore
{
    public enum Ease
    {
        Linear, InBack, InBounce, InCirc, InCubic, InElastic, InExpo, InQuad, InQuart, InQuint, InSine,
        OutBack, OutBounce, OutCirc, OutCubic, OutElastic, OutExpo, OutQuad, OutQuart, OutQuint, OutSine,
        InOutBack, InOutBounce, InOutCirc, InOutCubic, InOutElastic, InOutExpo, InOutQuad, InOutQuart, InOutQuint, InOutSine
    }

    public delegate float EasingFunction(float t);

    public static class Easing
    {
        public static EasingFunction Get(Ease type) => new EasingFunction(DG.Tweening.EaseMath.Get(type.ToString()));
    }
}
