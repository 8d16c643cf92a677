using System;
using System.Windows;
using System.Windows.Threading;

namespace Ellenia.Core.Gui
{
    public static class ActionExtensions
    {
        private static bool _running;

        /// <summary>
        /// Runs the action once on the current thread's dispatcher after the given milliseconds.
        /// </summary>
        public static void StartWithDelay(this Action action, int milliseconds)
        {
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(milliseconds) };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                action();
            };
            timer.Start();
        }

        /// <summary>
        /// Runs the action on the application's dispatcher, unless an earlier one is still
        /// running there; then the call is dropped.
        /// </summary>
        public static void RunOnce(Action action)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                if (_running)
                    return;
                _running = true;
                try
                {
                    action();
                }
                finally
                {
                    _running = false;
                }
            }));
        }
    }
}
