using System;
using System.ComponentModel;

namespace RalleLio.WPF.Controls
{
    /// <summary>Arguments of an editor's ValueChanged event: the new value.</summary>
    public class ValueChangedEditorEventArgs : EventArgs
    {
        public ValueChangedEditorEventArgs(decimal value)
        {
            Value = value;
        }

        /// <summary>Gets the value after the change.</summary>
        public decimal Value { get; private set; }
    }

    /// <summary>Arguments of an editor's ValueChanging event: a handler may cancel the change.</summary>
    public class ValueChangingEditorEventArgs : CancelEventArgs
    {
        public ValueChangingEditorEventArgs(decimal value)
        {
            Value = value;
        }

        /// <summary>Gets the proposed value.</summary>
        public decimal Value { get; private set; }
    }
}
