/*
 * Answers lookup questions about a pawnshop's contracts, payments, refunds and cash documents
 * through NHibernate criteria queries: whether a document number is already used within a company,
 * which contract id a number belongs to, which number comes next in a series, and what events and
 * computed state a contract has. Each method opens its own session from SessionFactory and
 * disposes it before returning, so calls share no session or cached entities. Most bodies run
 * inside HandleException with an error message, GetPurchaseHistory logs and wraps errors itself,
 * and the numbering and GetContractNumber methods let exceptions propagate unchanged. Every number
 * generator returns a prefix-only Number for line numbering; otherwise it continues the highest
 * stored number matching the series pattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Services;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Contracts;
using NHibernate.Criterion;

// ReSharper disable once CheckNamespace
namespace Ellenia.Pawnshop.Services
{
    public partial class EventsService : BaseManager, IEventsService, IDataLoaderService
    {
        /// <summary>
        /// Relies on GetContractId returning 0 when nothing matches, so any positive id counts as
        /// existing.
        /// </summary>
        public bool Exist(Number contractNo, int idCompany)
        {
            return GetContractId(contractNo, idCompany) > 0;
        }

        /// <summary>
        /// Looks up a contract by its number inside one company, so the same number in another
        /// company is never matched; returns 0 rather than null when there is no match.
        /// </summary>
        public int GetContractId(Number contractNo, int idCompany)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {    
                    var criteria = session.CreateCriteria(typeof(Model.Contracts.Contract));
                    criteria.Add(Restrictions.Eq("IdCompany", idCompany));
                    criteria.Add(Restrictions.Eq("ContractNo", contractNo));
                    // Projecting the id means only the key column is read instead of a whole
                    // Contract entity. NHibernate's UniqueResult throws when more than one row
                    // comes back, so two contracts with the same number in one company end up in
                    // HandleException rather than one being picked.
                    criteria.SetProjection(Projections.Id());
                    var id = criteria.UniqueResult<int?>();
                    return id ?? 0;
                }
            }, "Błąd podczas pobierania danych umowy");
        }

        /// <summary>
        /// Same query shape as GetContractId but on Payment, reporting only whether a row exists.
        /// PaymentNo is named through a typed lambda, so a property rename is caught at compile
        /// time, while IdCompany stays a string name.
        /// </summary>
        public bool ExistPaymentNo(Number paymentNo, int idCompany)
        {
            return HandleException<bool>(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    var criteria = session.CreateCriteria(typeof(Payment));
                    criteria.Add(Restrictions.Eq("IdCompany", idCompany));
                    var property = Projections.Property<Payment>(x => x.PaymentNo);
                    criteria.Add(Restrictions.Eq(property, paymentNo));
                    criteria.SetProjection(Projections.Id());
                    var id = criteria.UniqueResult<int?>();
                    return id != null;
                }
            }, "Błąd podczas pobierania danych wpłaty");
        }

        /// <summary>
        /// Checks refund numbers the same way, scoped to one company.
        /// </summary>
        public bool ExistRefundNo(Number refundNo, int idCompany)
        {
            return HandleException<bool>(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    var criteria = session.CreateCriteria(typeof(Refund));
                    criteria.Add(Restrictions.Eq("IdCompany", idCompany));
                    var property = Projections.Property<Refund>(x => x.RefundNo);
                    criteria.Add(Restrictions.Eq(property, refundNo));
                    criteria.SetProjection(Projections.Id());
                    var id = criteria.UniqueResult<int?>();
                    return id != null;
                }
            }, "Błąd podczas pobierania danych zwrotu");
        }

        /// <summary>
        /// Purchase payments are a separate entity from Payment, so a number taken in one set is
        /// not seen by the other check.
        /// </summary>
        public bool ExistPurchasePaymentNo(Number paymentNo, int idCompany)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    var criteria = session.CreateCriteria(typeof(PurchasePayment));
                    criteria.Add(Restrictions.Eq("IdCompany", idCompany));
                    var property = Projections.Property<PurchasePayment>(x => x.PaymentNo);
                    criteria.Add(Restrictions.Eq(property, paymentNo));
                    criteria.SetProjection(Projections.Id());
                    var id = criteria.UniqueResult<int?>();
                    return id != null;
                }
            }, "Błąd podczas pobierania danych wpłaty");
        }

        /// <summary>
        /// Checks Expense.DocumentNo within the company, with the same existence test as the other
        /// Exist methods.
        /// </summary>
        public bool ExistExpenseNo(Number documentNo, int idCompany)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    var criteria = session.CreateCriteria(typeof(Expense));
                    criteria.Add(Restrictions.Eq("IdCompany", idCompany));
                    var property = Projections.Property<Expense>(x => x.DocumentNo);
                    criteria.Add(Restrictions.Eq(property, documentNo));
                    criteria.SetProjection(Projections.Id());
                    var id = criteria.UniqueResult<int?>();
                    return id != null;
                }
            }, "Błąd podczas pobierania danych operacji kasowej");
        }

        /// <summary>
        /// Checks Supplement.DocumentNo; it shares its error message with ExistExpenseNo, so the
        /// message alone does not tell which check failed.
        /// </summary>
        public bool ExistSupplementNo(Number documentNo, int idCompany)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    var criteria = session.CreateCriteria(typeof(Supplement));
                    criteria.Add(Restrictions.Eq("IdCompany", idCompany));
                    var property = Projections.Property<Supplement>(x => x.DocumentNo);
                    criteria.Add(Restrictions.Eq(property, documentNo));
                    criteria.SetProjection(Projections.Id());
                    var id = criteria.UniqueResult<int?>();
                    return id != null;
                }
            }, "Błąd podczas pobierania danych operacji kasowej");
        }

        /// <summary>
        /// Checks Charge.DocumentNo within the company.
        /// </summary>
        public bool ExistChargeNo(Number documentNo, int idCompany)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    var criteria = session.CreateCriteria(typeof(Charge));
                    criteria.Add(Restrictions.Eq("IdCompany", idCompany));
                    var property = Projections.Property<Charge>(x => x.DocumentNo);
                    criteria.Add(Restrictions.Eq(property, documentNo));
                    criteria.SetProjection(Projections.Id());
                    var id = criteria.UniqueResult<int?>();
                    return id != null;
                }
            }, "Błąd podczas pobierania danych opłat innych");
        }


        /// <summary>
        /// Finds both sides of a relation: rows whose own Id is the contract and rows that point to
        /// it through IdRelatedContract, newest Date first. List materialises the rows before the
        /// session is disposed, so the returned objects are detached.
        /// </summary>
        public IList<RelatedContractView> GetRelatedContracts(int idContract, int idCompany)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    var criteria = session.CreateCriteria(typeof(Model.Contracts.RelatedContractView));
                    criteria.Add(Restrictions.Eq("IdCompany", idCompany));
                    criteria.Add(Restrictions.Or(Restrictions.Eq("Id", idContract), Restrictions.Eq("IdRelatedContract", idContract)));
                    criteria.AddOrder(Order.Desc("Date"));
                    return criteria.List<Model.Contracts.RelatedContractView>();
                }
            }, "Błąd podczas pobierania danych umowy");
        }

        /// <summary>
        /// Reads only the ContractNo column through HQL by contract id, with no company filter.
        /// UniqueResult gives the default value when no contract has that id, and errors reach the
        /// caller without HandleException.
        /// </summary>
        public Number GetContractNumber(int id)
        {
            using (var session = SessionFactory.OpenSession())
            {
                var hql = "SELECT C.ContractNo FROM Contract C WHERE C.IdContract = :id";
                var query = session.CreateQuery(hql);
                query.SetInt32("id", id);
                return query.UniqueResult<Number>();
            }
        }

        /// <summary>
        /// The three contract wrappers differ only in the entity type passed on, which decides
        /// which contract subclass is searched for the current highest number.
        /// </summary>
        public Number GetNextLoanNumber(DateTime date, NumberingType? numberingType, string prefix, int idCompany)
        {
            return GetNextContractNumber<Model.Contracts.Loan>(date, numberingType, prefix, idCompany);
        }

        public Number GetNextPurchaseNumber(DateTime date, NumberingType? numberingType, string prefix, int idCompany)
        {
            return GetNextContractNumber<Model.Contracts.Purchase>(date, numberingType, prefix, idCompany);
        }

        public Number GetNextInternalNumber(DateTime date, NumberingType? numberingType, string prefix, int idCompany)
        {
            return GetNextContractNumber<Model.Contracts.Internal>(date, numberingType, prefix, idCompany);
        }

        /// <summary>
        /// Builds the next contract number in a series. The LIKE pattern from Number.AllIn narrows
        /// candidates to one series for the numbering type, date and prefix. Max picks the highest
        /// stored number, and Next continues from it. When no number matches, Number.First starts
        /// the series from the type and date.
        /// </summary>
        private Number GetNextContractNumber<T>(DateTime date, NumberingType? numberingType, string prefix, int idCompany) where T : Model.Contracts.Contract
        {
            // Null and Line numbering skip the database entirely: the result carries an empty
            // first part and the prefix, so nothing is read or counted for them.
            if (numberingType == null || numberingType == NumberingType.Line)
                return new Number("", prefix);

            using (var session = SessionFactory.OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(T));
                criteria.Add(Restrictions.Eq("IdCompany", idCompany));
                // The constraint T : Contract is what lets this lambda name ContractNo for any of
                // the three subclasses.
                var property = Projections.Property<T>(x => x.ContractNo);
                var allIn = Number.AllIn(numberingType, date, prefix);
                criteria.Add(Restrictions.Like(property, allIn));
                // The Max projection makes the query return one value or null, so UniqueResult
                // here cannot hit the duplicate-row error seen in the existence checks.
                criteria.SetProjection(Projections.Max(property));
                var number = criteria.UniqueResult<Number>();
                // Example: if the highest matching stored number is N, the result is N.Next().
                // With no match, it is Number.First for the same type and date.
                return number == null ? Number.First(numberingType, date) : number.Next();
            }
        }

        /// <summary>
        /// Repeats the contract numbering steps on Refund.RefundNo, so refund series are counted
        /// separately from contract series.
        /// </summary>
        public Number GetNextRefundNumber(DateTime date, NumberingType? numberingType, string prefix, int idCompany)
        {
            if (numberingType == null || numberingType == NumberingType.Line)
                return new Number("", prefix);

            using (var session = SessionFactory.OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(Refund));
                criteria.Add(Restrictions.Eq("IdCompany", idCompany));
                var property = Projections.Property<Refund>(x => x.RefundNo);
                var allIn = Number.AllIn(numberingType, date, prefix);
                criteria.Add(Restrictions.Like(property, allIn));
                criteria.SetProjection(Projections.Max(property));
                var number = criteria.UniqueResult<Number>();
                return number == null ? Number.First(numberingType, date) : number.Next();
            }
        }

        /// <summary>
        /// Payment numbers follow the same steps on Payment.PaymentNo. Purchase payments are not
        /// included in the Max, so they keep their own series.
        /// </summary>
        public Number GetNextPaymentNumber(DateTime date, NumberingType? numberingType, string prefix, int idCompany)
        {
            if (numberingType == null || numberingType == NumberingType.Line)
                return new Number("", prefix);

            using (var session = SessionFactory.OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(Payment));
                criteria.Add(Restrictions.Eq("IdCompany", idCompany));
                var property = Projections.Property<Payment>(x => x.PaymentNo);
                var allIn = Number.AllIn(numberingType, date, prefix);
                criteria.Add(Restrictions.Like(property, allIn));
                criteria.SetProjection(Projections.Max(property));
                var number = criteria.UniqueResult<Number>();
                return number == null ? Number.First(numberingType, date) : number.Next();
            }
        }

        /// <summary>
        /// Numbers purchase payments from PurchasePayment.PaymentNo only, independently of ordinary
        /// payments.
        /// </summary>
        public Number GetNextPurchasePaymentNumber(DateTime date, NumberingType? numberingType, string prefix, int idCompany)
        {
            if (numberingType == null || numberingType == NumberingType.Line)
                return new Number("", prefix);

            using (var session = SessionFactory.OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(PurchasePayment));
                criteria.Add(Restrictions.Eq("IdCompany", idCompany));
                var property = Projections.Property<PurchasePayment>(x => x.PaymentNo);
                var allIn = Number.AllIn(numberingType, date, prefix);
                criteria.Add(Restrictions.Like(property, allIn));
                criteria.SetProjection(Projections.Max(property));
                var number = criteria.UniqueResult<Number>();
                return number == null ? Number.First(numberingType, date) : number.Next();
            }
        }

        /// <summary>
        /// Expense documents are numbered from Expense.DocumentNo, in a series separate from
        /// supplements and charges even though the column name matches.
        /// </summary>
        public Number GetNextExpenseNumber(DateTime date, NumberingType? numberingType, string prefix, int idCompany)
        {
            if (numberingType == null || numberingType == NumberingType.Line)
                return new Number("", prefix);

            using (var session = SessionFactory.OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(Expense));
                criteria.Add(Restrictions.Eq("IdCompany", idCompany));
                var property = Projections.Property<Expense>(x => x.DocumentNo);
                var allIn = Number.AllIn(numberingType, date, prefix);
                criteria.Add(Restrictions.Like(property, allIn));
                criteria.SetProjection(Projections.Max(property));
                var number = criteria.UniqueResult<Number>();
                return number == null ? Number.First(numberingType, date) : number.Next();
            }
        }

        /// <summary>
        /// Supplement numbers come from Supplement.DocumentNo using the same pattern and Max steps.
        /// </summary>
        public Number GetNextSupplementNumber(DateTime date, NumberingType? numberingType, string prefix, int idCompany)
        {
            if (numberingType == null || numberingType == NumberingType.Line)
                return new Number("", prefix);

            using (var session = SessionFactory.OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(Supplement));
                criteria.Add(Restrictions.Eq("IdCompany", idCompany));
                var property = Projections.Property<Supplement>(x => x.DocumentNo);
                var allIn = Number.AllIn(numberingType, date, prefix);
                criteria.Add(Restrictions.Like(property, allIn));
                criteria.SetProjection(Projections.Max(property));
                var number = criteria.UniqueResult<Number>();
                return number == null ? Number.First(numberingType, date) : number.Next();
            }
        }

        /// <summary>
        /// Charge numbers come from Charge.DocumentNo; the method name is plural, unlike
        /// ExistChargeNo.
        /// </summary>
        public Number GetNextChargesNumber(DateTime date, NumberingType? numberingType, string prefix, int idCompany)
        {
            if (numberingType == null || numberingType == NumberingType.Line)
                return new Number("", prefix);

            using (var session = SessionFactory.OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(Charge));
                criteria.Add(Restrictions.Eq("IdCompany", idCompany));
                var property = Projections.Property<Charge>(x => x.DocumentNo);
                var allIn = Number.AllIn(numberingType, date, prefix);
                criteria.Add(Restrictions.Like(property, allIn));
                criteria.SetProjection(Projections.Max(property));
                var number = criteria.UniqueResult<Number>();
                return number == null ? Number.First(numberingType, date) : number.Next();
            }
        }

        /// <summary>
        /// Takes the event with the highest Id as the last one, so insertion order decides rather
        /// than the event Date. SetMaxResults(1) keeps UniqueResult valid for contracts with many
        /// events, and a contract with no events yields null.
        /// </summary>
        public Event GetLastContractEvent(int contractId)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    var criteria = session.CreateCriteria(typeof(Event));
                    criteria.Add(Restrictions.Eq("IdContract", contractId));
                    criteria.AddOrder(Order.Desc("Id"));
                    criteria.SetMaxResults(1);
                    return criteria.UniqueResult<Event>();
                }
            }, "Błąd podczas pobierania danych umowy!");
        }

        /// <summary>
        /// Uses the current moment as the state date and applies no event date filter, so every
        /// event is returned.
        /// </summary>
        public LoanHistory GetLoanHistory(int contractId)
        {
            return GetLoanHistory(contractId, DateTime.Now);
        }

        /// <summary>
        /// Loads all events of the contract in Id order and returns null when there are none. The
        /// state is computed at stateDate from the full list, and only afterwards is the list cut
        /// by eventDate. Example: with three events and an eventDate between the second and third
        /// event dates, the state still reflects all three events while the history lists two.
        /// </summary>
        public LoanHistory GetLoanHistory(int contractId, DateTime stateDate, DateTime? eventDate = null)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    var criteria = session.CreateCriteria(typeof(Event));
                    criteria.Add(Restrictions.Eq("IdContract", contractId));
                    criteria.AddOrder(Order.Asc("Id"));

                    var events = criteria.List<Event>();
                    if (events.Count == 0)
                        return null;

                    // A new ConfigurationService is created and the listed settings are read on
                    // every call. The calculator depends on them, so they must be fetched before
                    // Calculate runs.
                    var stateCalculator = new LoanStateCalculator(new ConfigurationService().GetSettings(0, new []
                    {
                        20, 18,
                        55, 21,
                        40, 77, 78
                    }));

                    var state = stateCalculator.Calculate(stateDate, events);
                    
                    // The comparison with the nullable eventDate includes events dated exactly at
                    // eventDate. ToList builds a new list that replaces the loaded one in the
                    // history.
                    if (eventDate.HasValue)
                        events = events.Where(x => x.Date <= eventDate).ToList();

                    return new LoanHistory(events, state);
                }
            }, "Błąd podczas pobierania danych umowy pożyczki!");
        }

        /// <summary>
        /// Purchase counterpart of the GetLoanHistory overload: the state date is now and no event
        /// filter is applied.
        /// </summary>
        public PurchaseHistory GetPurchaseHistory(int contractId)
        {
            return GetPurchaseHistory(contractId, DateTime.Now);
        }

        /// <summary>
        /// Same flow as GetLoanHistory, but PurchaseStateCalculator is built without configuration
        /// settings. Errors are handled by its own try/catch instead of HandleException. The
        /// session is opened outside the try, so a failure in OpenSession is not logged here.
        /// </summary>
        public PurchaseHistory GetPurchaseHistory(int contractId, DateTime stateDate, DateTime? eventDate = null)
        {
            using (var session = SessionFactory.OpenSession())
            {
                try
                {
                    var criteria = session.CreateCriteria(typeof(Event));
                    criteria.Add(Restrictions.Eq("IdContract", contractId));
                    criteria.AddOrder(Order.Asc("Id"));

                    var events = criteria.List<Event>();
                    if (events.Count == 0)
                        return null;

                    var stateCalculator = new PurchaseStateCalculator();

                    var state = stateCalculator.Calculate(stateDate, events);

                    if (eventDate.HasValue)
                        events = events.Where(x => x.Date <= eventDate).ToList();

                    return new PurchaseHistory(events, state);
                }
                catch (Exception exc)
                {
                    // The original exception is logged first and then kept as the inner exception,
                    // so callers see the purchase-specific message and can still reach the cause.
                    Logger.Error(exc);
                    throw new Exception("Błąd podczas pobierania danych umowy kupna-sprzedaży!", exc);
                }
            }
        }        
    }
}
