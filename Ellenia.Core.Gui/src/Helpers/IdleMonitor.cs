/*
 * Raises Idle after a set number of minutes with no mouse, keyboard, text or stylus input. The
 * singleton hooks WPF's input pipeline once, when it is built, and each such input calls Reset to
 * restart the countdown. Start creates the timer and Stop discards it, so Reset does nothing
 * before Start or after Stop.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Ellenia.Core.Gui.Helpers
{
    public class IdleMonitor
    {
        public static IdleMonitor Instance = new IdleMonitor();
        public event EventHandler Idle;

        private DispatcherTimer _idleTimer;
        private static readonly object _sync = new object();

        private IdleMonitor()
        {
            InputManager.Current.PreNotifyInput += (s, e) =>
            {
                // Only these four input kinds count as activity. Other staged input leaves the
                // countdown running.
                if (e.StagingItem.Input is MouseEventArgs ||
                    e.StagingItem.Input is KeyboardEventArgs ||
                    e.StagingItem.Input is TextCompositionEventArgs ||
                    e.StagingItem.Input is StylusEventArgs)
                    Reset();
            };
        }

        public void Reset()
        {
            lock (_sync)
            {
                // Stopping and then starting a DispatcherTimer makes it count its full interval
                // again. For example, with Start(10), Idle fires ten minutes after the last Reset.
                _idleTimer?.Stop();
                _idleTimer?.Start();
            }
        }

        public void Start(int time)
        {
            if (time > 0)
                _idleTimer = new DispatcherTimer(TimeSpan.FromMinutes(time),
                    DispatcherPriority.ApplicationIdle, (s, e) => Idle?.Invoke(s, e), Application.Current.Dispatcher);
        }

        public void Stop()
        {
            _idleTimer?.Stop();
            _idleTimer = null;
        }
    }
}
