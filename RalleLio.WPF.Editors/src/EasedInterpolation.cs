using System;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Base of the eased curves: a subclass gives the ease-in curve and the ease-out curve, and
    /// <see cref="EdgeBehavior"/> chooses which one maps progress (0..1) to alpha, or both: the
    /// first half eased in and the second half eased out.
    /// </summary>
    public abstract class EasedInterpolation : Interpolation
    {
        protected EasedInterpolation(EdgeBehaviorEnum edgeBehavior)
        {
            EdgeBehavior = edgeBehavior;
        }

        public EdgeBehaviorEnum EdgeBehavior { get; set; }

        public override double GetAlpha(double progress)
        {
            progress = Math.Max(0.0, Math.Min(1.0, progress));
            switch (EdgeBehavior)
            {
                case EdgeBehaviorEnum.EaseOut:
                    return GetEaseOutAlpha(progress);
                case EdgeBehaviorEnum.EaseInOut:
                    return progress < 0.5
                        ? GetEaseInAlpha(progress * 2) / 2
                        : 0.5 + GetEaseOutAlpha(progress * 2 - 1) / 2;
                default:
                    return GetEaseInAlpha(progress);
            }
        }

        protected abstract double GetEaseInAlpha(double timeFraction);

        protected abstract double GetEaseOutAlpha(double timeFraction);
    }
}
