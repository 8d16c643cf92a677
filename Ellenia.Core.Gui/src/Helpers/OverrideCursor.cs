using System;
using System.Windows.Input;

namespace Ellenia.Core.Gui.Helpers
{
    /// <summary>
    /// Shows the given cursor over the whole application until disposed, then restores the one
    /// shown before.
    /// </summary>
    public class OverrideCursor : IDisposable
    {
        private readonly Cursor _previous;

        public OverrideCursor(Cursor cursor)
        {
            _previous = Mouse.OverrideCursor;
            Mouse.OverrideCursor = cursor;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = _previous;
        }
    }
}
