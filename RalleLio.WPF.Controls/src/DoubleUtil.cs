using System;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Tolerant comparison of layout doubles, as ScrollablePanel uses it: two values are close when
    /// they differ by no more than a few units in the last place relative to their size.
    /// </summary>
    internal static class DoubleUtil
    {
        internal const double DBL_EPSILON = 2.2204460492503131e-016;

        public static bool AreClose(double value1, double value2)
        {
            if (value1 == value2) return true;
            double eps = (Math.Abs(value1) + Math.Abs(value2) + 10.0) * DBL_EPSILON;
            double delta = value1 - value2;
            return (-eps < delta) && (eps > delta);
        }
    }
}
