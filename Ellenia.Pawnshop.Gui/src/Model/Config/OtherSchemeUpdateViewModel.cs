/*
 * Edits an OtherScheme, mapping two of its boolean flags to 0/1 integer states for the view and
 * back. The constructor converts CashOperation, and SkipInSettlement inverted, into CashState and
 * SettlementState. OnSaving writes them back before the base save, so changes to these states
 * reach the item only on save. A fixed subtype-to-label map and the label for the item's SubType
 * are also provided.
 */
using System.Collections.Generic;

using Ellenia.Core.Gui.Model.Config;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    public class OtherSchemeUpdateViewModel : SchemeUpdateViewModel<OtherScheme>
    {
        private int _cashState;
        private int _settlementState;

        public OtherSchemeUpdateViewModel(OtherScheme item)
            : base(item, new OtherSchemeUpdateView())
        {
            CashState = item.CashOperation ? 1 : 0;
            // Inverted: 1 means the scheme takes part in settlement, that is, SkipInSettlement is
            // false.
            SettlementState = !item.SkipInSettlement ? 1 : 0;
        }

        protected override bool OnValidate(int page)
        {
            Validate(() => NumberPrefix, x => string.IsNullOrWhiteSpace(x), "Prefiks numeru dokumentu nie może być pusty");

            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            // Only 1 sets CashOperation and only 0 sets SkipInSettlement, so an unexpected 2 would
            // count as no cash operation and not skipped.
            Item.CashOperation = CashState == 1;
            Item.SkipInSettlement = SettlementState == 0;

            return base.OnSaving();
        }

        public IDictionary<int, string> SubTypes
        {
            get
            {
                // A new dictionary with keys 0 and 1 only is built on every read.
                IDictionary<int, string> subTypesDescritpions = new Dictionary<int, string>
                {
                    { 0, "wydatków" },
                    { 1, "uzupełnień" },
                   
                };

                return (subTypesDescritpions);
            }
        }

        public string SubTypeDesc
        {
            get
            {
                // The dictionary indexer throws KeyNotFoundException if SubType is anything other
                // than 0 or 1.
                return SubTypes[Item.SubType];
            }
        }

        public int CashState
        {
            get
            {
                return _cashState;
            }
            set
            {
                SetProperty(ref _cashState, value, () => CashState);
            }
        }

        public int SettlementState
        {
            get
            {
                return _settlementState;
            }
            set
            {
                SetProperty(ref _settlementState, value, () => SettlementState);
            }
        }
    }
}
