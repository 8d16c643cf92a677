/*
 * View model for the annotation dialog, holding one description string that raises change
 * notification through SetProperty when assigned.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View;

namespace Ellenia.Core.Gui.Model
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
