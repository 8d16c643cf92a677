/*
 * Holds refund search filters on top of the period filter: a text matched against the customer or
 * the contract number, and a payment-form choice. BuildCriterions turns both into query criteria
 * and appends matching text to CriterionDescription, and ClearCriterions resets them.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Gui.Extensions;
using Ellenia.Core.Services.Model.Criteria;

namespace Ellenia.Pawnshop.Gui.Model.Events
{
    public class RefundsFilterModel : PeriodFilterModel
    {
        private string _description;
        private int _paymentForm;

        public RefundsFilterModel()
        {
            // -1 means no payment-form filter, so BuildCriterions skips it and ClearCriterions
            // restores it.
            PaymentForm = -1;
        }

        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value, () => Description); }
        }

        public int PaymentForm
        {
            get { return _paymentForm; }
            set { SetProperty(ref _paymentForm, value, () => PaymentForm); }
        }

        public IDictionary<int, string> PaymentForms
        {
            get
            {
                // Rebuilt on each read. It holds only the forms whose Return is 1, keyed by Id,
                // plus extra negative keys for a blank row and the all-cash and all-non-cash
                // groups.
                var dic = Global.PaymentForms.Where(x => x.Return == 1).ToDictionary(x => x.Id, x => x.Description).WithEmpty();
                dic.Add(-10, string.Empty);
                dic.Add(-11, "Wszystkie gotówkowe");
                dic.Add(-12, "Wszystkie bezgotówkowe");
                return dic;
            }
        }

        public override IList<ICriterion> BuildCriterions()
        {
            var criterions = base.BuildCriterions();

            if (!string.IsNullOrEmpty(Description))
            {
                criterions.Add(Expression.Or(Expression.MultiLike("Customer", Description), DocNumberCriterion("ContractNo", Description)));
                CriterionDescription += string.Format("  Pożyczkobiorca/Nr umowy: {0}", Description);
            }

            if (PaymentForm != -1) {
                // The group keys filter on Balance rather than on the form id: -12 needs a zero
                // balance and -11 a nonzero one. Any other value, including -10, is compared with
                // the PaymentForm column.
                switch (PaymentForm) {
                    case -12:
                        criterions.Add(Expression.Eq("Balance", 0m));
                        break;
                    case -11:
                        criterions.Add(Expression.Not(Expression.Eq("Balance", 0m)));
                        break;
                    default:
                        criterions.Add(Expression.Eq("PaymentForm", PaymentForm));
                        break;
                }
                CriterionDescription += string.Format("  Forma płatności: {0}", PaymentForms[PaymentForm]);
            }

            return criterions;
        }

        public override void ClearCriterions()
        {
            base.ClearCriterions();

            Description = null;
            PaymentForm = -1;
        }
    }
}
