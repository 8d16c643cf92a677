/*
 * Describes one context-menu entry: a caption, a default flag, optional nested entries of the same
 * type, and a command wrapping the given action. All values are fixed at construction, since the
 * setters are private.
 */
using System;
using System.Collections.Generic;

namespace Ellenia.Core.Gui.Model.Base
{
    public class ContextMenuButonItem : ViewModel
    {
        public ContextMenuButonItem(string caption, Action action, bool isDefault = false, IList<ContextMenuButonItem> subItems = null)
        {
            Caption = caption;
            IsDefault = isDefault;
            SubItems = subItems;
            
            // A null action leaves Command null.
            if (action != null)
                Command = new DelegateCommand(action);
        }

        public IList<ContextMenuButonItem> SubItems
        {
            get;
            private set;
        }

        public string Caption
        {
            get;
            private set;
        }

        public bool IsDefault
        {
            get;
            private set;
        }

        public DelegateCommand Command
        {
            get;
            private set;
        }
    }
}
