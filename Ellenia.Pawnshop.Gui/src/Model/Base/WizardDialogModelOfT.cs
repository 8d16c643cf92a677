/*
 * Adds to the paged wizard dialog model one typed item, whose setter raises change notification
 * through the base SetProperty.
 */
using System.Linq.Expressions;
using System.Windows;

namespace Ellenia.Pawnshop.Gui.Model.Base
{
    public class WizardDialogModel<T> : WizardDialogModel
    {
        private T _item;

        public WizardDialogModel(Window view, int pages) : base(view, pages)
        {
        }

        public T Item
        {
            get { return _item; }
            set { SetProperty(ref _item, value, () => Item); }
        }
    }
}
