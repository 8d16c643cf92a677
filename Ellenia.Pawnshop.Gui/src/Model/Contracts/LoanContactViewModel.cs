/*
 * Dialog model that shows a Contact through a LoanContactView and adds nothing to the base dialog
 * behavior.
 */
namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    using Core.Gui.Model.Base;
    using Ellenia.Pawnshop.Gui.Properties;
    using Pawnshop.Services.Model.Events;
    using View.Contracts;

    public class LoanContactViewModel : DialogModel<Contact>
    {
        public LoanContactViewModel()
            : base(new LoanContactView())
        { }
    }
}
