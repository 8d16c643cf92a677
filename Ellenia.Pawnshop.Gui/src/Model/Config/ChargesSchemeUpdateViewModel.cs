/*
 * Edits a ChargesScheme through the SchemeUpdateViewModel base paired with
 * ChargesSchemeUpdateView. The scheme's charge amount, type, overdue days and applicability flags
 * are exposed as bindable properties that write straight through to the item and raise change
 * notifications. An extra view-only flag, SetOverdueDays, decides whether overdue days apply. It
 * is seeded from the item in the constructor, and when it is on, validation requires a positive
 * day count. When it is left off, the item's OverdueDays is nulled just before the base save runs.
 */
using Ellenia.Core.Gui.Model.Config;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    public class ChargesSchemeUpdateViewModel : SchemeUpdateViewModel<ChargesScheme>
    {
        /// <summary>
        /// Backing field for SetOverdueDays; it is not stored on the item, only derived from it at
        /// construction and applied to it at save.
        /// </summary>
        private bool _setOverdueDays;

        public ChargesSchemeUpdateViewModel(ChargesScheme item)
            : base(item, new ChargesSchemeUpdateView())
        {
            // A null or zero day count leaves the flag off, while 5 turns it on.
            SetOverdueDays = item.OverdueDays != null && item.OverdueDays.Value > 0;
        }

        protected override bool OnValidate(int page)
        {
            // The predicate describes the failing case: a null, empty or whitespace prefix records
            // the error message.
            Validate(() => NumberPrefix, x => string.IsNullOrWhiteSpace(x), "Prefiks numeru dokumentu nie może być pusty");

            // Checked only while SetOverdueDays is on, and then null, 0 or negative values fail.
            // With the flag off any value passes, since OnSaving discards it.
            Validate(() => OverdueDays, x => SetOverdueDays && (x == null || x.Value <= 0), "Wprowadź ilość dni przeterminowania pożyczki");

            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            // The value is cleared here rather than in the flag's setter, so turning the flag off
            // and on again while editing keeps the typed day count.
            if (!SetOverdueDays)
            {
                Item.OverdueDays = null;
            }

            // Runs after the clearing, so the base sees the final item state.
            return base.OnSaving();
        }

        public decimal ChargeAmount
        {
            get
            {
                return Item.ChargeAmount;
            }
            set
            {
                Item.ChargeAmount = value;
                OnPropertyChanged(() => ChargeAmount);
            }
        }

        public int ChargeType
        {
            get
            {
                return Item.ChargeType;
            }
            set
            {
                Item.ChargeType = value;
                OnPropertyChanged(() => ChargeType);
            }
        }

        public int? OverdueDays
        {
            get
            {
                return Item.OverdueDays;
            }
            set
            {
                Item.OverdueDays = value;
                OnPropertyChanged(() => OverdueDays);
            }
        }

        /// <summary>
        /// Pure view state raised through SetProperty; changing it never touches Item.
        /// </summary>
        public bool SetOverdueDays
        {
            get
            {
                return _setOverdueDays;
            }
            set
            {
                SetProperty(ref _setOverdueDays, value, () => SetOverdueDays);
            }
        }

        public bool AppliedToPawns
        {
            get
            {
                return Item.AppliedToPawns;
            }
            set
            {
                Item.AppliedToPawns = value;
                OnPropertyChanged(() => AppliedToPawns);
            }
        }

        public bool AppliedToGuarantors
        {
            get
            {
                return Item.AppliedToGuarantors;
            }
            set
            {
                Item.AppliedToGuarantors = value;
                OnPropertyChanged(() => AppliedToGuarantors);
            }
        }

        public bool AppliedBillOfChange
        {
            get
            {
                return Item.AppliedBillOfChange;
            }
            set
            {
                Item.AppliedBillOfChange = value;
                OnPropertyChanged(() => AppliedBillOfChange);
            }
        }

        public bool AppliedToInstallmant
        {
            get
            {
                return Item.AppliedToInstallmant;
            }
            set
            {
                Item.AppliedToInstallmant = value;
                OnPropertyChanged(() => AppliedToInstallmant);
            }
        }
    }
}
