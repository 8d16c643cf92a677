/*
 * Abstract base for mapping a progress value to an alpha value through GetAlpha.
 */
namespace RalleLio.WPF.Controls
{
    public abstract class Interpolation
    {
        protected Interpolation() { }

        public abstract double GetAlpha(double progress);
    }
}
