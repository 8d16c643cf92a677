/*
 * Bindable row holding a document name, a copy count and a selection flag; each setter goes
 * through SetProperty so that bound views see every change.
 */
using Ellenia.Core.Gui.Model.Base;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    public class DocumentViewModel : ViewModel
    {
        string _documentName;
        int _copies;
        bool _isSelected;

        public string DocumentName { get { return _documentName; } set { SetProperty(ref _documentName, value, () => DocumentName); } }
        public int Copies { get { return _copies; } set { SetProperty(ref _copies, value, () => Copies); } }
        public bool IsSelected { get { return _isSelected; } set { SetProperty(ref _isSelected, value, () => IsSelected); } }
    }
}
