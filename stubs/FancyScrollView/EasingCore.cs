// Stand-in for EasingCore (FancyScrollView's easing functions; not the library's code).
namespace EasingCore
{
    public enum Ease { OutCubic, InOutCubic }

    public delegate float EasingFunction(float t);

    public static class Easing
    {
        public static EasingFunction Get(Ease type) => new EasingFunction(DG.Tweening.EaseMath.Get(type.ToString()));
    }
}
