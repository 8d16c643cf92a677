/*
 * Event data listing the items added to and removed from a selection, as untyped lists stored as
 * passed in, with no null checks; only this assembly's code can reassign them.
 */
namespace RalleLio.WPF.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Collections;

    public class DateTimePickerSelectionChangedEventArgs : EventArgs
    {
        public DateTimePickerSelectionChangedEventArgs(IList addedItems, IList removedItems)
        {
            AddedItems = addedItems;
            RemovedItems = removedItems;
        }

        public IList AddedItems { get; internal set; }

        public IList RemovedItems { get; internal set; }

    }
}
