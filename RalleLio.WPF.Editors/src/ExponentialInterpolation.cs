/*
 * Supplies power-curve easing: the ease-in curve raises the time fraction to Power and the
 * ease-out curve raises it to 1/Power, and the edge behavior is passed on to the base class.
 */
using System;

namespace RalleLio.WPF.Controls
{
    public class ExponentialInterpolation : EasedInterpolation
    {
        /// <summary>
        /// The defaults are Power 2 and EdgeBehaviorEnum.EaseIn.
        /// </summary>
        public ExponentialInterpolation() : this(2, EdgeBehaviorEnum.EaseIn) { }

        public ExponentialInterpolation(double power, EdgeBehaviorEnum edgeBehavior) : base(edgeBehavior)
        {
            this.Power = power;
        }

        public double Power { get; set; }

        protected override double GetEaseInAlpha(double timeFraction)
        {
            double factor = 0.0;
            // With Power 2, a fraction of 0.5 gives 0.25, so the curve starts slowly.
            factor = Math.Pow(timeFraction, Power);

            return factor;
        }

        protected override double GetEaseOutAlpha(double timeFraction)
        {
            double factor = 0.0;
            // The inverse exponent mirrors the ease-in curve: with Power 2, 0.5 gives about 0.707,
            // so the curve starts fast.
            factor = Math.Pow(timeFraction, 1 / Power);

            return factor;
        }
    }
}
