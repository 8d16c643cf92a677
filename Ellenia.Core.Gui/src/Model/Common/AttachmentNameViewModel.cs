/*
 * Dialog model that asks for a document title. Save closes the window only once Title is not
 * blank, after which the caller reads Title.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.Common;

namespace Ellenia.Core.Gui.Model.Common
{
    public class AttachmentNameViewModel : DialogModel
    {
        private string _title;

        public AttachmentNameViewModel()
            : base(new AttachmentNameView())
        { }

        protected override bool OnValidate(int page)
        {
            // The predicate marks the error case, so a null, empty or whitespace title blocks
            // Save.
            Validate(() => Title, x => string.IsNullOrWhiteSpace(x), "Wprowadź nazwę dokumentu");

            return base.OnValidate(page);
        }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value, () => Title); }
        }
    }
}
