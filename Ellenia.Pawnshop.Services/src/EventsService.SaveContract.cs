/*
 * Saves a new contract and everything attached to it in one NHibernate transaction, keeps a
 * per-company summary contract for internal contracts in store 2, and checks whether a
 * precious-metal thing has a later sale. SaveContract rejects duplicate numbers, saves dependent
 * rows, saves the contract, writes documents, schedule and a log entry, then commits. Both
 * SaveSummary overloads work inside the caller's session. One adds quantity and recomputes a
 * weighted average value per category and trial; the other subtracts. ExistsSaleOfPreciousMetals
 * opens its own session and only reads.
 */
using System;
using System.Collections.Generic;
using Ellenia.Core.Services;
using Ellenia.Pawnshop.Services.Model;
using NHibernate;
using NHibernate.Criterion;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Config;
using Contracts = Ellenia.Pawnshop.Services.Model.Contracts;
using Events = Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Core.Services.Model.Extensions;
using System.Linq;
using log4net;

namespace Ellenia.Pawnshop.Services
{
    public partial class EventsService : BaseManager, IEventsService, Core.Services.Model.IDataLoaderService
    {

        public int SaveContract(Contracts.Contract item, IList<Core.Services.Model.Config.Document> documents, Schedule schedule)
        {
            using (ISession session = SessionFactory.OpenSession())
            {
                try
                {
                    // The duplicate check projects only the id for the same ContractNo and
                    // IdCompany, so a match anywhere in that company throws before any transaction
                    // starts.
                    var c = session.CreateCriteria(typeof(Contracts.Contract));
                    c.Add(Restrictions.Eq("ContractNo", item.ContractNo));
                    c.Add(Restrictions.Eq("IdCompany", item.IdCompany));
                    c.SetProjection(Projections.Id());
                    if (c.UniqueResult<int?>() != null)
                        throw new Exception(string.Format("Umowa o numerze: {0} już istnieje", item.ContractNo));
                    // Leaving this using block without reaching Commit discards the transaction's
                    // work, so any exception below saves nothing.
                    using (ITransaction tran = session.BeginTransaction())
                    {
                        // A customer whose Id is 0 counts as new: its address is saved first, then
                        // the customer, and the returned key goes into IdCustomer. Existing
                        // customers are left untouched.
                        if (item.Customer != null && item.Customer.Id == 0)
                        {
                            session.Save(item.Customer.Address);

                            item.IdCustomer = (int)session.Save(item.Customer);
                        }

                        // Auction rows are saved before the contract. Each non-null Auction1..3 is
                        // saved separately.
                        item.Things.Where(x => x.Auction1 != null || x.Auction2 != null || x.Auction3 != null).Foreach(x =>
                        {
                            if (x.Auction1 != null)
                                session.Save(x.Auction1);
                            if (x.Auction2 != null)
                                session.Save(x.Auction2);
                            if (x.Auction3 != null)
                                session.Save(x.Auction3);
                        });

                        // A picture is saved only when it has a Body and is not already linked,
                        // meaning its Id is 0 or differs from IdPicture; the new key is copied
                        // into IdPicture.
                        item.Things.Where(x => !(x.Picture?.Id != 0 && x.IdPicture == x.Picture?.Id) && x.Picture?.Body != null).Foreach(x =>
                        {
                            x.IdPicture = (int)session.Save(x.Picture);
                        });

                        session.Save(item);

                        // This runs after the first save so the Id assigned by it can be copied.
                        // Things without an origin take their own Id as IdOriginThing, and missing
                        // barcodes are generated per company.
                        item.IdContract = item.Id;

                        item.Things.Foreach(t =>
                        {
                            if (t.IdOriginThing == 0)
                                t.IdOriginThing = t.Id;
                            if (String.IsNullOrEmpty(t.Barcode))
                                t.SetBarcodeCode(item.IdCompany);
                        });

                        // Save is called again after these changes so the updated contract and
                        // things are part of the commit.
                        session.Save(item);

                        // Only Internal contracts with IdStore 2 feed the per-company summary.
                        if (item is Contracts.Internal && (item as Contracts.Internal).IdStore == 2)
                            SaveSummary(session, item as Contracts.Internal);

                        // documents must be non-null; an empty list links nothing. Each document
                        // is saved first so its Id can be used in the EventDocument row that ties
                        // it to the contract.
                        foreach (var d in documents)
                        {
                            session.Save(d);
                            var eventDocument = new Events.EventDocument
                            {
                                IdDocument = d.Id,
                                IdEvent = item.Id
                            };
                            session.Save(eventDocument);
                        }

                        // The schedule is optional; when present it is tied to the contract by
                        // IdContract.
                        if (schedule != null)
                        {
                            schedule.IdContract = item.Id;
                            session.Save(schedule);
                        }

                        // The log text differs by contract type. Loan appends TypeMoreInfo,
                        // Purchase appends ThingsDescEstimated, and Internal has no customer line.
                        // Date and amount use the current culture's short-date and currency
                        // formats.
                        if (item is Contracts.Loan)
                        {
                            var s = string.Format("Zawarcie umowy pożyczki: {0}, w dniu: {1:d}, na kwotę: {2:C}\n", item.ContractNo, item.Date, (item as Contracts.Loan).Amount);
                            var customer = string.Format("Pożyczkobiorca: {0}, zam. {1}\n", item.Customer.Name, item.Customer.Address);
                            var t = string.Format("{0}", (item as Contracts.Loan).TypeMoreInfo);
                            session.Save(new EventsLog(item.IdCompany, item.UserSymbol, s + customer + t));
                        }
                        else if (item is Contracts.Purchase)
                        {
                            var s = string.Format("Zawarcie umowy kupna-sprzedaży: {0}, w dniu: {1:d}, na kwotę: {2:C}\n", item.ContractNo, item.Date, (item as Contracts.Purchase).Amount);
                            var customer = string.Format("Sprzedający: {0}, zam. {1}\n", item.Customer.Name, item.Customer.Address);
                            var t = string.Format("{0}", item.ThingsDescEstimated);
                            session.Save(new EventsLog(item.IdCompany, item.UserSymbol, s + customer + t));
                        }
                        else if (item is Contracts.Internal)
                        {
                            var s = string.Format("Przyjęcie wewnętrzne towaru: {0}, w dniu: {1:d}, na kwotę: {2:C}\n", item.ContractNo, item.Date, (item as Contracts.Internal).Amount);
                            var t = string.Format("{0}", item.ThingsDescEstimated);
                            session.Save(new EventsLog(item.IdCompany, item.UserSymbol, s + t));
                        }


                        tran.Commit();
                    }

                    // The contract key is returned only after a successful commit.
                    return item.Id;
                }
                catch (Exception ex)
                {
                    // Every failure, including the duplicate-number exception, is logged and
                    // rethrown wrapped, with the original kept as InnerException.
                    Logger.Error(ex);

                    throw new Exception("Błąd podczas zapisu danych umowy pożyczki!", ex);
                }
            }
        }

        public void SaveSummary(ISession session, Contracts.Internal item)
        {
            // Looks up the company's single summary contract by the fixed number built here;
            // SingleOrDefault expects at most one.
            Contracts.Internal summary = session.QueryOver<Contracts.Internal>()
                    .Where(x => x.IdCompany == item.IdCompany && x.ContractNo == new Number("", 0, 0, 0)).SingleOrDefault();

            if (summary == null)
            {
                // The first internal contract for a company creates the summary, copying its date,
                // status, user, store and document type.
                summary = new Contracts.Internal()
                {
                    Date = item.Date,
                    ContractNo = new Number("", 0, 0, 0),
                    Status = item.Status,
                    StatusDate = item.StatusDate,
                    IdCompany = item.IdCompany,
                    UserSymbol = item.UserSymbol,
                    IdStore = item.IdStore,
                    DocType = item.DocType
                };

                session.Save(summary);

                summary.IdContract = summary.Id;
            }

            foreach (var thing in item.Things)
            {
                // Summary lines are keyed by Category and Trial. An unmatched pair gets a new line
                // carrying the incoming quantity and alienation value.
                Contracts.Thing t = summary.Things.FirstOrDefault(x => x.Category == thing.Category && x.Trial == thing.Trial);

                if (t == null)
                {
                    t = summary.NewThing(thing.Description, thing.MoreDescription, thing.Category, thing.Type, thing.Quantity, thing.Unit, null, thing.AlienationValue,
                        null, null, thing.Status, null, null, null, null, null, null, thing.IdStore, thing.Trial, thing.VatRate, thing.Identifier, thing.Parameters);
                    summary.Things.Add(t);
                }
                else
                {
                    // A matched line gets a weighted average. Example: the view holds 10 units
                    // worth 1000, and an incoming 5 units is worth 600. Then r = 15, av = 1600,
                    // and AlienationValue = 106.67, rounded away from zero.
                    decimal r = ((session.QueryOver<PreciousMetalsView>().Where(x => x.IdCompany == thing.Contract.IdCompany && x.Category == thing.Category && x.Trial == thing.Trial)
                        .SingleOrDefault())?.Quantity ?? 0) + thing.Quantity;


                    decimal? av = ((session.QueryOver<PreciousMetalsView>().Where(x => x.IdCompany == thing.Contract.IdCompany 
                        && x.Category == thing.Category && x.Trial == thing.Trial).SingleOrDefault())?.TotalValue ?? 0)
                        + thing.AlienationTotalValue;

                    t.AlienationValue = Math.Round(av / r ?? 0, 2, MidpointRounding.AwayFromZero);

                    t.Quantity += thing.Quantity;
                }
                // The description is overwritten with the latest incoming thing's description in
                // both branches.
                t.Description = thing.Description;
            }

            // The summary date follows the most recent internal contract added.
            summary.Date = item.Date;

            session.Save(summary);
        }

        public void SaveSummary(ISession session, Contracts.Thing item)
        {
            // Mirrors the adding overload by removing one thing's quantity and value from its
            // Category and Trial line in the summary.
            Contracts.Internal summary = session.QueryOver<Contracts.Internal>()
                    .Where(x => x.IdCompany == item.Contract.IdCompany && x.ContractNo == new Number("", 0, 0, 0)).SingleOrDefault();

            Contracts.Thing thing = summary.Things.FirstOrDefault(x => x.Category == item.Category && x.Trial == item.Trial);

            decimal r = ((session.QueryOver<PreciousMetalsView>().Where(x => x.IdCompany == item.Contract.IdCompany 
                && x.Category == item.Category && x.Trial == item.Trial).SingleOrDefault())?.Quantity ?? 0) - item.Quantity;

            decimal? av = ((session.QueryOver<PreciousMetalsView>().Where(x => x.IdCompany == item.Contract.IdCompany && x.Category == item.Category
                && x.Trial == item.Trial).SingleOrDefault())?.TotalValue ?? 0) - item.AlienationTotalValue;

            // Example: the view holds 15 units worth 1600, and the removed thing is 5 units worth
            // 600. Then r = 10, av = 1000, giving 100.00. If nothing remains, the value is 0
            // instead of a division.
            thing.AlienationValue = r != 0 ? Math.Round(av / r ?? 0, 2, MidpointRounding.AwayFromZero) : 0;

            thing.Quantity -= item.Quantity;

            session.Save(summary);
        }

        public bool ExistsSaleOfPreciousMetals(int idThing)
        {
            return HandleException(() =>
                   {
                       using (ISession session = SessionFactory.OpenSession())
                       {
                           var thing = session.Get<Contracts.Thing>(idThing);

                           // Looks for a StoreHistoryView row in store 2 for the same company,
                           // category and trial. The row must have a SaleDate on or after the
                           // thing's contract date and an Id greater than that contract's Id.
                           var c = session.CreateCriteria(typeof(StoreHistoryView));
                           c.Add(Restrictions.Eq("IdCompany", thing.Contract.IdCompany));
                           c.Add(Restrictions.Eq("IdStore", 2));
                           c.Add(Restrictions.Eq("Category", thing.Category));
                           c.Add(Restrictions.Eq("Trial", thing.Trial));
                           c.Add(Restrictions.Ge("SaleDate", thing.Contract.Date));
                           c.Add(Restrictions.Gt("Id", thing.Contract.Id));
                           c.SetProjection(Projections.Id());
                           // One row is enough to answer yes, so the query stops at the first
                           // match and returns true when any id comes back.
                           c.SetMaxResults(1);

                           return c.UniqueResult<int?>() != null;
                       }
                   }, "Błąd podczas pobierania danych sprzedaży"
            );
        }
    }
}
