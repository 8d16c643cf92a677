/*
 * Edits a PurchaseEventScheme using three view-only flags that say whether the optional limits
 * MaxDays, MaxCount and ProfitDailyRate apply. Each flag starts on when the item already has a
 * value, and at save any flag left off nulls its field before the base save runs. The number
 * prefix is required only when ShowNumbering is on, and ShowNumbering is taken from
 * PaymentAvailable. Payment forms for the view come from Global.
 */
using System.Collections.Generic;

using Ellenia.Core.Gui.Model.Config;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    public class PurchaseEventSchemeUpdateViewModel : SchemeUpdateViewModel<PurchaseEventScheme>
    {
        private bool _setMaxDays;
        private bool _setMaxCount;
        private bool _setDailyRate;

        /// <summary>The numbering fields are shown (schemes with a payment).</summary>
        public bool ShowNumbering { get; set; }

        public PurchaseEventSchemeUpdateViewModel(PurchaseEventScheme item)
            : base(item, new PurchaseEventSchemeUpdateView())
        {
            // Uses the list from Global as it stands, assigned once at construction.
            PaymentForms = Global.PaymentForms;

            ShowNumbering = item.PaymentAvailable;
            // Any non-null value, including 0, turns the flag on, unlike the overdue-days flag of
            // the charges scheme, which needs a value above zero.
            SetMaxDays = item.MaxDays != null;
            SetMaxCount = item.MaxCount != null;
            SetDailyRate = item.ProfitDailyRate != null;
        }

        protected override bool OnValidate(int page)
        {
            // Schemes with ShowNumbering off skip the prefix check entirely.
            Validate(() => NumberPrefix, x => ShowNumbering && string.IsNullOrWhiteSpace(x), "Prefiks numeru opłaty nie może być pusty");

            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            // Values entered while a flag is off stay on the item until this point and are
            // discarded only here.
            if (!SetMaxDays)
            {
                Item.MaxDays = null;
            }

            if (!SetMaxCount)
            {
                Item.MaxCount = null;
            }

            if (!SetDailyRate)
            {
                Item.ProfitDailyRate = null;
            }

            return base.OnSaving();
        }

        public bool SetMaxDays
        {
            get
            {
                return _setMaxDays;
            }
            set
            {
                SetProperty(ref _setMaxDays, value, () => SetMaxDays);
            }
        }

        public bool SetMaxCount
        {
            get
            {
                return _setMaxCount;
            }
            set
            {
                SetProperty(ref _setMaxCount, value, () => SetMaxCount);
            }
        }

        public bool SetDailyRate
        {
            get
            {
                return _setDailyRate;
            }
            set
            {
                SetProperty(ref _setDailyRate, value, () => SetDailyRate);
            }
        }

        public IList<PaymentForm> PaymentForms { get; set; }
    }
}
