/*
 * Dialog model for editing the plenipotentiary text of one contract.
 */
namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    using Core.Gui.Converters;
    using Core.Gui.Model.Base;

    using View.Contracts;

    public class PlenipotentiaryEditViewModel : DialogModel
    {
        private string _plenipotentiary;

        public PlenipotentiaryEditViewModel()
            : base(new PlenipotentiaryEditView())
        { }

        /// <summary>
        /// The incoming text passes through CharacterCasingConverter.ApplyCharacterCasing first, so
        /// the editor opens with the casing rule already applied. ContractId is set only here and
        /// identifies the contract the edit belongs to.
        /// </summary>
        public bool Show(int contractId, string plenipotentiary)
        {
            ContractId = contractId;
            Plenipotentiary = CharacterCasingConverter.ApplyCharacterCasing(plenipotentiary);

            return Show();
        }

        public int ContractId { get; private set; }

        public string Plenipotentiary
        {
            get { return _plenipotentiary; }
            set { SetProperty(ref _plenipotentiary, value, () => Plenipotentiary); }
        }
    }
}
