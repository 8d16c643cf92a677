/*
 * Identity mapping: GetAlpha returns the progress unchanged, so 0.3 yields 0.3.
 */
namespace RalleLio.WPF.Controls
{
    public class LinearInterpolation : Interpolation
    {
        public override double GetAlpha(double progress)
        {
            return progress;
        }
    }
}
