/*
 * Decides whether a customer may be deleted by counting, in one NHibernate session, the contracts
 * and invoices that refer to that customer.
 */
using System;
using System.Linq;
using Ellenia.Core.Services;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using NHibernate;
using NHibernate.Criterion;

namespace Ellenia.Pawnshop.Services
{
    public class CustomerService : CoreCustomerService, ICustomerService
    {
        /// <summary>
        /// A customer is deletable only when no contract and no invoice refers to them.
        /// </summary>
        public override bool CanDeleteCustomer(int customerId)
        {
            // Any error is passed to HandleException together with the message given after the
            // lambda.
            return HandleException(() =>
            {
                using (ISession session = SessionFactory.OpenSession())
                {
                    ICriteria crit = session.CreateCriteria(typeof(Contract));
                    // Contracts are matched through the Customer association's Id, while invoices
                    // use their own IdCustomer property.
                    crit.Add(Restrictions.Eq("Customer.Id", customerId));
                    crit.SetProjection(Projections.Count("Id"));
                    // The Count projection returns a single number, so UniqueResult gives the
                    // contract total directly.
                    int contracts = crit.UniqueResult<int>();

                    crit = session.CreateCriteria(typeof(Invoice));
                    crit.Add(Restrictions.Eq("IdCustomer", customerId));
                    crit.SetProjection(Projections.Count("Id"));
                    // For example, 2 contracts and 0 invoices sum to 2, so the customer is not
                    // deletable.
                    int invoice = crit.UniqueResult<int>();

                    // można usuwać tylko jeżeli klient nie ma żadnych powiązanie z innymi tabelami
                    return contracts + invoice == 0;
                }
            }, "Błąd podczas pobierania danych klienta!");
        }
    }
}
