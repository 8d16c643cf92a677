/*
 * Dialog model that binds a single Description string: the setter raises change notification
 * through SetProperty, and the constructor creates its own AnnotationView for the base dialog.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.View.Contracts;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    public class AnnotationViewModel : DialogModel
    {
        private string _description;

        public AnnotationViewModel()
            : base(new AnnotationView())
        {
        }

        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value, () => Description); }
        }
    }
}
