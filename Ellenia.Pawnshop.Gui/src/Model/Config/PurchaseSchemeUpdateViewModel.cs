using System.Collections.Generic;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    /// <summary>
    /// Edits a scheme of purchase (buy-sell) contracts: numbering, templates, the purchase type,
    /// the profit rates and the minimal profit, the default and the longest term, the advance, the
    /// way charges run and the withdrawal rates, as the purchase wizard copies them onto the
    /// contract. Saved through IConfigurationService.UpdateScheme.
    /// </summary>
    public class PurchaseSchemeUpdateViewModel : SchemeUpdateViewModel<PurchaseScheme>
    {
        public PurchaseSchemeUpdateViewModel()
            : this(new PurchaseScheme())
        {
        }

        public PurchaseSchemeUpdateViewModel(PurchaseScheme item)
            : base(item, new PurchaseSchemeUpdateView())
        {
            if (item.WithdrawalRates == null)
                item.WithdrawalRates = new WithdrawalRates();
        }

        /// <summary>The purchase types of SubType, named as the scheme names them.</summary>
        public IDictionary<int, string> SubTypes => new Dictionary<int, string>
        {
            { PurchaseScheme.STANDARD, "Standardowa" }, { PurchaseScheme.REDEMPTION, "Z prawem odkupu" },
            { PurchaseScheme.PRELIMINARY, "Przedwstępna" }, { PurchaseScheme.RESERVATION, "Z rezerwacją" }
        };

        /// <summary>ChargeKind: charges by the daily rate, or the fixed withdrawal rates.</summary>
        public IDictionary<int, string> ChargeKinds => new Dictionary<int, string>
        {
            { WithdrawalChargeKind.Regular, "według marży dziennej" }, { WithdrawalChargeKind.Fix, "według stawek odstępnego" }
        };

        /// <summary>The four tiers of the withdrawal rates; a tier of 0 days is unused.</summary>
        public IList<WithdrawalItem> Withdrawals => new[] { Item.WithdrawalRates.Withdrawal0, Item.WithdrawalRates.Withdrawal1, Item.WithdrawalRates.Withdrawal2, Item.WithdrawalRates.Withdrawal3 };

        protected override bool OnValidate(int page)
        {
            Validate(() => NumberPrefix, x => string.IsNullOrWhiteSpace(x), "Prefiks numeru umowy nie może być pusty");
            return base.OnValidate(page);
        }

        /// <summary>The tiers edited in the grid are stored as the rates' text.</summary>
        protected override bool OnSaving()
        {
            Item.WithdrawalRates.SetRawData();
            return base.OnSaving();
        }
    }
}
