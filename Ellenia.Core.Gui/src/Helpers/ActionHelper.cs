namespace Ellenia.Core.Gui.Helpers
{
    public class ActionHelper
    {
        private void Run(System.Action doAction, int repeat = 1)
        {
            // Zero or negative repeat runs nothing.
            while (repeat > 0)
            {
                try
                {
                    doAction();
                    // Skipped when doAction throws, so only successful calls count toward repeat.
                    repeat--;
                }
                catch { }
            }
        }
    }
}
