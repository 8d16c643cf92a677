using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Ellenia.Core.Services;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Helpers;
using Ellenia.Pawnshop.Services.Model.Store;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Criterion.Lambda;
using NHibernate.Dialect.Function;
using NHibernate.Linq;
using NHibernate.SqlCommand;
using NHibernate.Transform; 
using ICriterion = Ellenia.Core.Services.Model.Criteria.ICriterion;
using Order = Ellenia.Core.Services.Model.Criteria.Order;
using Expression = Ellenia.Core.Services.Model.Criteria.Expression;

namespace Ellenia.Pawnshop.Services
{
    /// <summary>
    /// ICriterion, Order and Expression are aliased to the Ellenia Core criteria types, so the
    /// filter and sort lists the callers pass are not NHibernate objects and must go through
    /// CriteriaBuilder.Create first. NHibernate's own Order is therefore always written fully
    /// qualified in this class. SessionFactory is read through the BaseManager base class.
    /// </summary>
    public class StoreService : BaseManager, IStoreService, IDataLoaderService
    {
        /// <summary>
        /// When setCurentState is true, CurrentQuantity is read from the stock view that matches
        /// the thing's store: StoreView for store 1 and PreciousMetalsView for store 2. A missing
        /// view row gives 0. For other stores it is left as loaded. An unknown idThing yields null,
        /// and then dereferencing IdStore throws.
        /// </summary>
        public Thing GetThing(int idThing, bool setCurentState)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                // Get looks up the row by primary key and returns null rather than throwing when
                // it is absent. The whole method runs in one short session, and the object leaves
                // it detached when the using block ends.
                var result = session.Get<Thing>(idThing);
                if (setCurentState)
                {
                    if (result.IdStore == 1)
                    {
                        // The stock views share their key with Thing, so the same idThing is
                        // passed to Get on the view that matches the thing's store.
                        var storeData = session.Get<StoreView>(idThing);
                        // The null-conditional plus GetValueOrDefault also turns a view row whose
                        // Quantity is null into 0, not only a missing row.
                        result.CurrentQuantity = (storeData?.Quantity).GetValueOrDefault();
                    }
                    else if (result.IdStore == 2)
                    {
                        var storeData = session.Get<PreciousMetalsView>(idThing);
                        result.CurrentQuantity = (storeData?.Quantity).GetValueOrDefault();
                    }
                }
                // The returned Thing is detached once the session closes. Edits made to it reach
                // the database only through a method that loads the row again, such as
                // UpdateThing, which copies fields onto a freshly loaded instance.
                return result;
            }
        }
        
        public IList<Thing> GetThings(IList<int> ids)
        {
            using (var session = SessionFactory.OpenSession())
            {
                // The ids are copied into an array for the IN restriction. Ids with no row are
                // simply missing from the result, and the list is not returned in the order of
                // ids.
                return session.QueryOver<Thing>().WhereRestrictionOn(x => x.Id).IsIn(ids.ToArray()).List();
            }
        }

        /// <summary>
        /// When toSale is true, only things in stock with status 1, 3 or 5 are considered. The
        /// lowest id wins and CurrentQuantity comes from the view. When toSale is false, any thing
        /// with the barcode qualifies and the highest id wins. excludeIds lets a caller skip items
        /// it has already picked.
        /// </summary>
        public Thing GetThingByBarcode(string barcode, bool toSale, int[] excludeIds)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                if (toSale)
                {
                    ICriteria crit = session.CreateCriteria<StoreView>();
                    // The status filter applies only to the sale path. The barcode itself is not
                    // unique, and several things in stock can share it.
                    crit.Add(Restrictions.In("Status", new int[] { 1, 3, 5 }));
                    crit.Add(Restrictions.Eq("Barcode", barcode));
                    if (excludeIds != null && excludeIds.Any())
                    {
                        // Excluding already picked ids lets a caller scan the same barcode several
                        // times and get a different copy each time. A null or empty array adds no
                        // restriction at all.
                        crit.Add(Restrictions.Not(Restrictions.In("Id", excludeIds)));
                    }
                    // Worked example: things 10, 11 and 12 are all in stock with this barcode and
                    // excludeIds is {10}. The ascending order returns 11, and a later call with
                    // {10, 11} returns 12.
                    crit.AddOrder(NHibernate.Criterion.Order.Asc("Id"));
                    crit.SetMaxResults(1);
                    // SetMaxResults(1) keeps UniqueResult from throwing when several rows match,
                    // and it returns null when none do.
                    StoreView storeData = crit.UniqueResult<StoreView>();
                    if (storeData != null)
                    {
                        // The view row supplies only the id and the quantity. The full Thing is
                        // then loaded from the same session so its other fields and associations
                        // are available to the caller.
                        var result = session.Get<Thing>(storeData.Id);
                        result.CurrentQuantity = storeData.Quantity;
                        return result;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    // The non-sale path reads the Thing table directly, with no status filter, and
                    // leaves CurrentQuantity as loaded.
                    ICriteria crit = session.CreateCriteria<Thing>();
                    crit.Add(Restrictions.Eq("Barcode", barcode));
                    if (excludeIds != null && excludeIds.Any())
                    {
                        crit.Add(Restrictions.Not(Restrictions.In("Id", excludeIds)));
                    }
                    // Descending order picks the newest thing. With things 10 and 11 carrying the
                    // barcode and no exclusions, 11 is returned.
                    crit.AddOrder(NHibernate.Criterion.Order.Desc("Id"));
                    crit.SetMaxResults(1);
                    return crit.UniqueResult<Thing>();
                }
            }
        }

        /// <summary>
        /// Looks up the stock view by barcode with no status filter and no exclusions. The lowest
        /// id wins, and null means no view row has the barcode.
        /// </summary>
        public StoreView GetStoreItemByBarcode(string barcode)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                ICriteria crit = session.CreateCriteria<StoreView>();
                crit.Add(Restrictions.Eq("Barcode", barcode));
                crit.AddOrder(NHibernate.Criterion.Order.Asc("Id"));
                crit.SetMaxResults(1);
                
                return crit.UniqueResult<StoreView>();
            }
        }

        /// <summary>
        /// Returns every thing of the contract with its current stock quantity. With toSale, only
        /// statuses 1, 3 and 5 are returned. Each thing is loaded separately by id.
        /// </summary>
        public IList<Thing> GetThingsForContract(Number number, bool toSale, int[] excludeIds)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                ICriteria crit = session.CreateCriteria<StoreView>();
                // ContractNo is compared as a Number value, so the caller's Number must equal the
                // stored contract number exactly.
                crit.Add(Restrictions.Eq("ContractNo", number));
                if (toSale)
                {
                    crit.Add(Restrictions.In("Status", new[] { 1, 3, 5 }));
                }
                if (excludeIds != null && excludeIds.Any())
                {
                    // With toSale false and no exclusions, every thing of the contract present in
                    // the view is returned, whatever its status.
                    crit.Add(Restrictions.Not(Restrictions.In("Id", excludeIds)));
                }
                List<Thing> result = new List<Thing>();
                // No order is added, so the list comes in whatever order the database returns. An
                // unknown contract number gives an empty list.
                foreach (var r in crit.List<StoreView>())
                {
                    var thing = session.Get<Thing>(r.Id);
                    // The quantity comes from the view row, so it reflects current stock rather
                    // than the Thing's own Quantity field.
                    thing.CurrentQuantity = r.Quantity;
                    result.Add(thing);
                }
                return result;
            }
        }

        public void SetThingPrice(int idThing, decimal price, bool excludeFromDiscount)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                // The thing is loaded and changed in memory before the transaction begins. Nothing
                // reaches the database until Commit flushes the session.
                Thing record = session.Get<Thing>(idThing);
                // A price of 0 is stored as null, meaning no suggested price.
                record.Price = price != 0 ? price : (decimal?)null;
                record.ExcludeFromDiscount = excludeFromDiscount;
                // Update on a record already persistent in this session only marks it for saving.
                // The SQL is sent by the flush that Commit performs.
                using (var transaction = session.BeginTransaction())
                {
                    session.Update(record);
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Auction ids are kept as one string with each id wrapped in semicolons, for example
        /// ";3;;7;". Removing an id drops its ";id;" token. Only Auction1 is changed here, but the
        /// returned string joins all three auction slots.
        /// </summary>
        public string SetThingAuction(int idThing, int idAuction, bool set)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                // The record stays persistent in this session, so a new Auction1 reference set
                // below is written by the flush at Commit even on the branch without an Update
                // call.
                Thing record = session.Get<Thing>(idThing);
                using (var transaction = session.BeginTransaction())
                {
                    if (record.Auction1 == null)
                    {
                        if (set)
                        {
                            // With no Auction1 yet, a new one is created only when setting.
                            // Clearing an absent auction does nothing.
                            record.Auction1 = new ThingAuction { Auctions = $";{idAuction};" };
                            session.Save(record.Auction1);
                        }
                    }
                    else
                    {
                        if (set)
                            record.Auction1.Auctions += $";{idAuction};";
                        else
                            record.Auction1.Auctions = record.Auction1.Auctions?.Replace($";{idAuction};", "");

                        session.Update(record);
                    }

                    transaction.Commit();
                }
                // String concatenation treats a null slot as empty. With Auction1 ";3;", Auction2
                // null and Auction3 ";9;", the result is ";3;;9;".
                return record.Auction1?.Auctions + record.Auction2?.Auctions + record.Auction3?.Auctions;
            }
        }

        /// <summary>
        /// Copies the editable fields of item onto the persistent thing and logs the differences.
        /// The unit is always reset to the category's default, or to 0 when the category is
        /// missing. The change text is computed before the copy, so it compares the stored state
        /// with the incoming one.
        /// </summary>
        public void UpdateThing(Thing item, string userSymbol)
        {
            using (ISession session = base.SessionFactory.OpenSession())
            {
                // The default unit is read from the incoming category, so changing the category in
                // the same edit also changes the unit written below.
                int defaultUnit = session.Get<ThingCategory>(item.Category)?.DefaultUnit ?? 0;

                // old is the persistent instance. All incoming values are copied onto it rather
                // than saving item directly, which keeps fields not listed below at their stored
                // values.
                var old = session.Get<Thing>(item.Id);
                
                string changes = GetThingChanges(session, old, item);
                // The newline separates the log header from the list of differences. When nothing
                // changed, changes stays empty and the log message ends after the contract date.
                if (!string.IsNullOrEmpty(changes))
                    changes = "\n" + changes;

                old.Description = item.Description;
                old.MoreDescription = item.MoreDescription;
                old.Identifier = item.Identifier;
                old.Category = item.Category;
                if (old.Unit != defaultUnit)
                    old.Unit = defaultUnit;
                old.Type = item.Type;
                old.VatRate = item.VatRate;
                old.NetValue = item.NetValue;
                old.Parameters = item.Parameters;
                old.IdMark = item.IdMark;
                old.Price = item.Price;
                old.ExcludeFromDiscount = item.ExcludeFromDiscount;
                // Quantity is copied as sent and rounded only afterwards, so the rounding check
                // sees the incoming value under the unit just chosen.
                old.Quantity = item.Quantity;
                // Unit 0 is treated as whole pieces. A fractional quantity is rounded away from
                // zero, for example 2.5 becomes 3.
                if (old.Unit == 0 && old.Quantity != Math.Round(old.Quantity, 0, MidpointRounding.AwayFromZero))
                {
                    old.Quantity = Math.Round(old.Quantity, 0, MidpointRounding.AwayFromZero);
                }

                // Auctions, pictures, the thing update and the log row are all committed together.
                // If any step throws, the transaction is disposed without Commit and none of them
                // is kept.
                using (ITransaction tran = session.BeginTransaction())
                {
                    // Each slot ends up referencing the incoming auction object, or null, as
                    // returned by UpdateThingAuction. The old object is only used to choose
                    // between insert, merge and delete.
                    old.Auction1 = UpdateThingAuction(session, old.Auction1, item.Auction1);
                    old.Auction2 = UpdateThingAuction(session, old.Auction2, item.Auction2);
                    old.Auction3 = UpdateThingAuction(session, old.Auction3, item.Auction3);

                    // zdjecia
                    if (item.Picture != null)
                    {
                        if (item.Picture.Body == null && old.IdPicture.HasValue)           // usuniecie zdjecia
                        {
                            // A picture row may be shared by several things. It is deleted only
                            // when no other thing references it, but the link is always dropped.
                            if (!session.Query<Thing>().Where(x => x.Id != item.Id && x.IdPicture == old.IdPicture).Any())
                            {
                                // The HQL delete is executed against the database at once, by id,
                                // without loading the picture entity.
                                session.Delete("FROM ThingPicture TP WHERE TP.Id = ?", old.IdPicture.Value, NHibernateUtil.Int32);
                            }
                            old.IdPicture = null;
                        }
                        else if (item.Picture.Body != null)     // nowe zdjecie/zmiana zdjecia
                        {
                            // A non-null Picture with a body is saved or updated and linked. A
                            // null Picture counts as removal, the same as a Picture with a null
                            // body.
                            session.SaveOrUpdate(item.Picture);
                            // The picture's Id after SaveOrUpdate is what links it to the thing.
                            // An unchanged picture that still has a body is saved again and keeps
                            // its id.
                            old.IdPicture = item.Picture.Id;
                        }
                    }
                    else
                    {
                        if (old.IdPicture.HasValue)
                        {
                            // The query skips the thing being edited because its own row still
                            // points at the picture until the update below is flushed. Without
                            // that exclusion, the picture would always look shared and would never
                            // be deleted.
                            if (!session.Query<Thing>().Where(x => x.Id != item.Id && x.IdPicture == old.IdPicture).Any())
                            {
                                session.Delete("FROM ThingPicture TP WHERE TP.Id = ?", old.IdPicture.Value, NHibernateUtil.Int32);
                            }
                            old.IdPicture = null;
                        }
                    }

                    // Update is issued after the picture handling so the new IdPicture, or null,
                    // is part of the same write.
                    session.Update(old);

                    // The log text says "accepted goods" for Internal contracts and "goods in
                    // contract" for the others. It assumes every contract is an Event.
                    if (old.Contract is Internal)
                        session.Save(new EventsLog(((Event)old.Contract).IdCompany, userSymbol, $"Zmiana danych towaru przyjętego: {old.Contract.ContractNo}, z dnia: {((Event)old.Contract).Date:d}{changes}"));
                    else
                        session.Save(new EventsLog(((Event)old.Contract).IdCompany, userSymbol, $"Zmiana danych towaru w umowie: {old.Contract.ContractNo}, z dnia: {((Event)old.Contract).Date:d}{changes}"));

                    // Commit flushes the thing, the auction inserts, merges and deletes, the
                    // picture changes and the log row in one go.
                    tran.Commit();
                }
            }
        }

        /// <summary>
        /// Builds a human-readable, one-line-per-field list of differences between item1 (stored)
        /// and item2 (incoming). Category, mark and parameter names are looked up from item1's
        /// store only. Parameters and auctions are semicolon-separated id lists matched as ";id;"
        /// tokens.
        /// </summary>
        private string GetThingChanges(ISession session, Thing item1, Thing item2)
        {
            // Category, mark and parameter lists are each loaded once, and the name lookups below
            // are done in memory from these lists.
            var categories = session.Query<ThingCategory>().Where(x => x.Store.Id == item1.IdStore).ToList();
            var marks = session.Query<ThingMark>().Where(x => x.IdStore == item1.IdStore).ToList();
            var parameters = session.Query<ThingParameter>().Where(x => x.IdStore == item1.IdStore).ToList();

            // Auctions are not filtered by store, so any auction id found in a slot string can be
            // named.
            var auctions = session.Query<Auction>().ToList();
            StringBuilder changes = new StringBuilder();

            // Comparison is ordinal string equality, so a null description against an empty one
            // counts as a change and is logged.
            if (item1.Description != item2.Description)
            {
                changes.AppendLine($"Opis towaru: '{item1.Description}' -> '{item2.Description}'");
            }
            if (item1.MoreDescription != item2.MoreDescription)
            {
                changes.AppendLine($"Dodatkowy opis towaru: '{item1.MoreDescription}' -> '{item2.MoreDescription}'");
            }
            if (item1.Identifier != item2.Identifier)
            {
                changes.AppendLine($"Identyfikator: '{item1.Identifier}' -> '{item2.Identifier}'");
            }
            if (item1.Category != item2.Category)
            {
                // A category id missing from the loaded list prints as empty quotes instead of
                // failing.
                changes.AppendLine($"Kategoria: '{categories.FirstOrDefault(x => x.Id == item1.Category)?.Description}' -> '{categories.FirstOrDefault(x => x.Id == item2.Category)?.Description}'");
            }
            if (item1.Unit != item2.Unit)
            {
                changes.AppendLine($"Jednostka: '{item1.UnitDesc}' -> '{item2.UnitDesc}'");
            }
            if (item1.Type != item2.Type)
            {
                changes.AppendLine($"Typ: '{item1.TypeDesc}' -> '{item2.TypeDesc}'");
            }
            if (item1.VatRate != item2.VatRate)
            {
                changes.AppendLine($"Stawka VAT: '{item1.VatRate}' -> '{item2.VatRate}'");
            }
            if (item1.NetValue != item2.NetValue)
            {
                // N2 formats with two decimals in the current culture. A null NetValue prints as
                // empty quotes.
                changes.AppendLine($"Cena nabycia: '{item1.NetValue:N2}' -> '{item2.NetValue:N2}'");
            }
            if (item1.Parameters != item2.Parameters)
            {
                // The stored list is wrapped in semicolons before matching. Parameters "2;5"
                // becomes ";2;5;", which contains ";2;" and ";5;", so both names are listed. A
                // null list becomes ";;" and matches nothing.
                changes.AppendLine(
                    $"Parametry towaru: '{String.Join(", ", parameters.Where(x => (";" + item1.Parameters + ";").Contains($";{x.Id};")).Select(x => x.Description))}' -> '{String.Join(", ", parameters.Where(x => (";" + item2.Parameters + ";").Contains($";{x.Id};")).Select(x => x.Description))}'");
            }
            if (item1.IdMark != item2.IdMark)
            {
                changes.AppendLine($"Dodatkowe oznaczenie towaru: '{marks.FirstOrDefault(x => x.Id == item1.IdMark)?.Description}' -> '{marks.FirstOrDefault(x => x.Id == item2.IdMark)?.Description}'");
            }
            if (item1.Price != item2.Price)
            {
                changes.AppendLine($"Cena sugerowana: '{item1.Price:N2}' -> '{item2.Price:N2}'");
            }
            if (item1.Quantity != item2.Quantity)
            {
                changes.AppendLine($"Ilość: '{item1.Quantity}' -> '{item2.Quantity}'");
            }
            if (item1.IdPicture != item2.IdPicture)
            {
                // A null old id reports an added picture and a null new id a removed one. Two
                // different non-null ids report a changed picture.
                changes.AppendLine($"Zdjęcie: {(item1.IdPicture == null || item2.IdPicture == null ? (item1.IdPicture == null ? "dodano" : "usunięto") : "zmieniono")}");
            }

            // Compares one auction slot field by field. A null slot compares as all-null values.
            Action<ThingAuction, ThingAuction, string> aChage = (a1, a2, desc) =>
                                                                    {
                                                                        // A null slot compares as null Auctions. Clearing a
                                                                        // whole slot therefore logs its old auctions against
                                                                        // an empty list.
                                                                        if (a1?.Auctions != a2?.Auctions)
                                                                        {
                                                                            // Slot strings such as ";3;;7;" are wrapped again as
                                                                            // ";;3;;7;;", and that still contains ";3;" and
                                                                            // ";7;", so both auction descriptions are listed.
                                                                            changes.AppendLine($"Aukcja {desc}: '{String.Join(", ", auctions.Where(x => $";{a1?.Auctions};".Contains($";{x.Id};")).Select(x => x.Description))}' -> '{String.Join(", ", auctions.Where(x => $";{a2?.Auctions};".Contains($";{x.Id};")).Select(x => x.Description))}'");
                                                                        }
                                                                        if (a1?.Identifiers != a2?.Identifiers)
                                                                        {
                                                                            changes.AppendLine($"Aukcja {desc} (identyfikator): '{a1?.Identifiers}' -> '{a2?.Identifiers}'");
                                                                        }
                                                                        if (a1?.StartDate != a2?.StartDate)
                                                                        {
                                                                            changes.AppendLine($"Aukcja {desc} (data rozp.): '{a1?.StartDate}' -> '{a2?.StartDate}'");
                                                                        }
                                                                        if (a1?.EndDate != a2?.EndDate)
                                                                        {
                                                                            changes.AppendLine($"Aukcja {desc} (data zak.): '{a1?.EndDate}' -> '{a2?.EndDate}'");
                                                                        }
                                                                        if (a1?.StartingPrice != a2?.StartingPrice)
                                                                        {
                                                                            changes.AppendLine($"Aukcja {desc} (cena wyw.): '{a1?.StartingPrice}' -> '{a2?.StartingPrice}'");
                                                                        }
                                                                    };
            // The three slots are compared in order and labelled with Roman numerals, so their log
            // lines appear in slot order after the field lines.
            aChage(item1.Auction1, item2.Auction1, "I");
            aChage(item1.Auction2, item2.Auction2, "II");
            aChage(item1.Auction3, item2.Auction3, "III");

            // Each AppendLine ends its entry with a newline, so a non-empty result ends with a
            // line break. The result is empty when nothing differs, and UpdateThing relies on
            // that.
            return changes.ToString();
        }

        /// <summary>
        /// Reconciles one auction slot. If both exist, the new one is merged. If only the new one
        /// exists, it is inserted. If only the old one exists, it is deleted. The new value
        /// (possibly null) becomes the thing's slot.
        /// </summary>
        private ThingAuction UpdateThingAuction(ISession session, ThingAuction oldItem, ThingAuction newItem)
        {
            // When both sides are null, none of the branches runs, and null is returned so the
            // slot stays empty.
            if (newItem != null && oldItem != null)
                session.Merge(newItem);
            else if (newItem != null && oldItem == null)
                session.Save(newItem);
            else if (newItem == null && oldItem != null)
                session.Delete(oldItem);

            // The merged copy that Merge returns is not used. The caller stores the incoming
            // instance itself in the thing's slot.
            return newItem;
        }

        public void MarkThing(int idThing, int mark)
        {
            // The work runs inside HandleException, which receives the message text to use on
            // failure. No transaction is opened here.
            HandleException(() =>
            {
                using (ISession session = base.SessionFactory.OpenSession())
                {
                    var record = session.Get<Thing>(idThing);
                    record.Mark = mark;

                    session.Update(record);
                    // Without a transaction, nothing commits. Flush is what sends the update
                    // before the session is disposed.
                    session.Flush();
                }
            }, "Błąd podczas modyfikacji danych!");
        }

        public void BlockThing(int idThing, bool block)
        {
            HandleException(() =>
            {
                using (ISession session = base.SessionFactory.OpenSession())
                {
                    var record = session.Get<Thing>(idThing);
                    // It is the same pattern as MarkThing: load by id, change one field, Update,
                    // then an explicit Flush.
                    record.Block = block;

                    session.Update(record);
                    session.Flush();
                }
            }, "Błąd podczas modyfikacji danych!");
        }

        public void ClearThingsMarks(IList<int> ids)
        {
            HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    // Only marks equal to 1 are cleared, so other mark values survive. An empty
                    // ids list produces an empty IN clause.
                    session.CreateQuery("UPDATE Thing SET Mark = 0 WHERE Mark = 1 AND Id IN (:ids)")
                        .SetParameterList("ids", ids)
                        .ExecuteUpdate();

                    session.Flush();
                }
            }, "Błąd podczas modyfikacji danych!");
        }

        public ThingPicture LoadThingPicture(int idPicture)
        {
            return HandleException(
                () =>
                    {
                        using (var session = SessionFactory.OpenSession())
                        {
                            // The named query "GetPicture" takes the id as its only parameter.
                            // UniqueResult gives null when no row matches.
                            return session.GetNamedQuery("GetPicture").SetInt32("id", idPicture).UniqueResult<ThingPicture>();
                        }
                    }, "Błąd podczas odczytu zdjęcia!");
        }

        #region Sprzedaż, faktury

        /// <summary>
        /// Manual or missing numbering returns an empty number with only the prefix. Otherwise the
        /// highest invoice number matching this period's pattern is found and incremented. The
        /// first number of the period is used when none exists. Two concurrent callers can receive
        /// the same number, and SaveInvoice rejects the duplicate.
        /// </summary>
        public Number GetNextInvoiceNo(DateTime date, NumberingType? numberingType, string prefix, int idCompany)
        {
            if (numberingType == null || numberingType == NumberingType.Manual)
                return new Number("", prefix);

            using (ISession session = base.SessionFactory.OpenSession())
            {
                // The criteria query runs against the invoice table and is narrowed to one company
                // and the period pattern.
                var crit = session.CreateCriteria(typeof(Invoice));
                var prop = Projections.Property<Invoice>(x => x.InvoiceNo);
                // Number.AllIn builds the LIKE pattern for the numbering type, date and prefix, so
                // only numbers of the same period are compared.
                var pattern = Number.AllIn(numberingType, date, prefix);
                crit.Add(Restrictions.Eq("IdCompany", idCompany));
                crit.Add(Restrictions.Like(prop, pattern));
                // Only the maximum of the matching InvoiceNo values is fetched. It is read back as
                // a Number and then stepped with Next.
                crit.SetProjection(Projections.Max(prop));
                var result = crit.UniqueResult<Number>();

                return result == null ? Number.First(numberingType, date) : result.Next();
            }
        }

        /// <summary>
        /// Same as GetNextInvoiceNo, but numbers the invoices issued to receipts through
        /// RelatedInvoiceNo.
        /// </summary>
        public Number GetNextInvoiceToReceiptNo(DateTime date, NumberingType? numberingType, string prefix, int idCompany)
        {
            if (numberingType == null || numberingType == NumberingType.Manual)
                return new Number("", prefix);

            using (ISession session = base.SessionFactory.OpenSession())
            {
                var crit = session.CreateCriteria(typeof(Invoice));
                // The same search runs on RelatedInvoiceNo. Invoices without a related number
                // never match the LIKE pattern and so never affect the result.
                var prop = Projections.Property<Invoice>(x => x.RelatedInvoiceNo);
                var pattern = Number.AllIn(numberingType, date, prefix);
                crit.Add(Restrictions.Eq("IdCompany", idCompany));
                crit.Add(Restrictions.Like(prop, pattern));
                crit.SetProjection(Projections.Max(prop));
                var result = crit.UniqueResult<Number>();

                return result == null ? Number.First(numberingType, date) : result.Next();
            }
        }

        public bool ExistInvoice(Number invoiceNo, bool receipt, int idCompany)
        {
            using (ISession session = base.SessionFactory.OpenSession())
            {
                try
                {
                    var crit = session.CreateCriteria(typeof(Invoice));
                    crit.Add(Restrictions.Eq("IdCompany", idCompany));
                    // Receipts are invoices without a customer. The number is checked only within
                    // the matching kind.
                    crit.Add(receipt ? Restrictions.IsNull("IdCustomer") : Restrictions.IsNotNull("IdCustomer"));
                    crit.Add(Restrictions.Eq("InvoiceNo", invoiceNo));
                    // Only a row count is fetched. Any positive count means the number is taken
                    // within the chosen kind.
                    crit.SetProjection(Projections.Count("Id"));

                    return crit.UniqueResult<int>() > 0;
                }
                catch (Exception ex)
                {
                    // Unlike ExistStoreReceipt, the failure is wrapped without logging. The
                    // original exception is kept as InnerException.
                    throw new Exception("Błąd podczas pobierania danych faktury!", ex);
                }
            }
        }

        public bool ExistInvoiceToReceipt(Number invoiceNo, int idCompany)
        {
            using (ISession session = base.SessionFactory.OpenSession())
            {
                try
                {
                    var crit = session.CreateCriteria(typeof(Invoice));
                    crit.Add(Restrictions.Eq("IdCompany", idCompany));
                    // No customer restriction is applied here, because a related invoice number
                    // can only sit on a receipt that was later invoiced.
                    crit.Add(Restrictions.Eq("RelatedInvoiceNo", invoiceNo));
                    crit.SetProjection(Projections.Count("Id"));

                    return crit.UniqueResult<int>() > 0;
                }
                catch (Exception ex)
                {
                    throw new Exception("Błąd podczas pobierania danych faktury!", ex);
                }
            }
        }

        public IList<StoreReceiptsToUseView> GetStoreReceiptsToUse(int idCompany, int idStore)
        {
            return HandleException(
                () =>
                    {
                        using (var session = SessionFactory.OpenSession())
                        {
                            // The company is matched against the destination point, so the list
                            // holds issues that were sent to this company from the given store.
                            return session.QueryOver<StoreReceiptsToUseView>().Where(x => x.IdDestinationPoint == idCompany && x.IdStore == idStore).List();
                        }
                    }, "Błąd podczas pobierania danych dokumentów wydania towaru!");
        }

        public StoreReceipt GetStoreReceipt(int id)
        {
            return HandleException(
                () =>
                    {
                        using (var session = SessionFactory.OpenSession())
                        {
                            // Returns null for an unknown id. The receipt comes back detached,
                            // since the session closes before the caller uses it.
                            return session.Get<StoreReceipt>(id);
                        }
                    }, "Błąd podczas pobierania danych wydania towaru!");
        }

        /// <summary>
        /// Saves a sale, correction, redemption or invoice-to-receipt in one transaction. The
        /// checks run before the transaction begins: duplicate number per company, and redemption
        /// of a contract already in status 7. Contract and thing state is updated only when this is
        /// not an invoice to a receipt.
        /// </summary>
        public int SaveInvoice(Invoice item, IList<Document> documents, Schedule schedule, bool redemption, bool invoiceToReceipt)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                try
                {
                    #region Kontrola unikalności numerów faktur

                    // The uniqueness check runs before the transaction and takes no lock. It
                    // checks RelatedInvoiceNo for an invoice to a receipt and InvoiceNo otherwise.
                    var crit = session.CreateCriteria(typeof(Invoice));
                    crit.Add(Restrictions.Eq("IdCompany", item.IdCompany));
                    if (invoiceToReceipt)
                    {
                        crit.Add(Restrictions.Eq("RelatedInvoiceNo", item.RelatedInvoiceNo));
                    }
                    else
                    {
                        crit.Add(Restrictions.Eq("InvoiceNo", item.InvoiceNo));
                    }
                    crit.SetProjection(Projections.Id());

                    // Projections.Id returns the id of a matching invoice, or null when there is
                    // none. An existing duplicate makes HasValue true and stops the save.
                    if (crit.UniqueResult<int?>().HasValue)
                    {
                        throw new Exception($"Dokument sprzedaży o numerze: {(invoiceToReceipt ? item.RelatedInvoiceNo : item.InvoiceNo)} już istnieje");
                    }

                    #endregion

                    #region Kontrola unikalności odkupu towaru

                    if (redemption)
                    {
                        // Status 7 on a contract means it was already redeemed, so a second
                        // redemption is refused.
                        var contract = item.Sales.Select(x => x.Thing.Contract).FirstOrDefault(x => x.Status == ContractStatus.Redeemed);
                        if (contract != null)
                        {
                            throw new Exception($"Umowa: {contract.ContractNo} została już odkupiona. Nie można powtórnie dokonać odkupu towaru.");
                        }
                    }

                    #endregion

                    // Everything from the customer insert to the log row shares this transaction.
                    // A throw anywhere leaves it uncommitted, and the catch below wraps the error.
                    using (var transaction = session.BeginTransaction())
                    {
                        // A new customer (id 0) is saved together with its address before the
                        // invoice, so the invoice gets the generated id.
                        if (item.Customer != null && item.Customer.Id == 0)
                        {
                            // The address is saved before the customer so the customer row can
                            // reference it.
                            session.Save(item.Customer.Address);
                            session.Save(item.Customer);
                            // The generated customer id is copied onto the invoice explicitly,
                            // because the invoice stores IdCustomer alongside the Customer
                            // reference.
                            item.IdCustomer = item.Customer.Id;
                        }

                        // For an invoice to a receipt, no contract, thing or picture state
                        // changes. Only the customer, the invoice, documents, the schedule and the
                        // log are written.
                        if (!invoiceToReceipt)
                        {
                            var pictureToRemoveIds = new List<int>();
                            // Setting 81 controls whether pictures of sold things are removed. It
                            // defaults to off when missing.
                            bool deletePictureAfterSale = new ConfigurationService().GetSetting(81, item.IdCompany)?.BoolValue ?? false;

                            // Several sale lines can come from one contract. Distinct by Id
                            // processes each contract once, even when the lines carry different
                            // instances of it.
                            foreach (Contract c in item.Sales.Select(x => x.Thing.Contract).Distinct(ProjectionEqualityComparer<Contract>.Create(a => a.Id)))
                            {
                                // umowa jest odkupywana lub 
                                // jeżeli towar był zwracany wskazywany jako korekta o wartości zero 
                                // to sprawdzenia czy jest na umowie jakiś towar który był zwracany i teraz jest odkupiony
                                if (redemption || (item.IsCorrection && c.Status == 7 && item.Total == 0))
                                {
                                    // Worked example: a zero-total correction on a contract in
                                    // status 7 sets status 1 dated on the invoice date. A
                                    // redemption instead sets status 7 and also clears the
                                    // contract's Mark.
                                    c.StatusDate = item.Date;
                                    c.Status = redemption ? 7 : 1;
                                    if (redemption) c.Mark = 0;
                                }
                                Loan l = c as Loan;
                                // A loan in status 4 moves to status 11 on the sale date. Its
                                // refund date is 21 days later when Delivery is 1, otherwise 7
                                // days later.
                                if (l != null && c.Status == ContractStatus.Saled)
                                {
                                    l.StatusDate = item.Date;
                                    l.Status = ContractStatus.Sold;
                                    l.RefundDate = item.Date.AddDays(item.Delivery == 1 ? 21 : 7);
                                }

                                // Copies the sale-side values onto the contract's own thing
                                // instances, so the contract update persists them.
                                c.Things.Join(item.Sales.Select(x => x.Thing), o => o.Id, i => i.Id, (i, o) => new { FromContract = i, FromSale = o })
                                	.ToList()
                                	.ForEach(x =>
                                	{
                                        // Values are copied from the sale's thing instances onto
                                        // the contract's own instances. The contract update below
                                        // persists the contract's things, not the sale's.
                                        x.FromContract.AlienationValue = x.FromSale.AlienationValue;

                                        // For a sold thing (status 7), an auction listing with no
                                        // end date is cleared, while listings that have already
                                        // ended are kept.
                                        if (x.FromSale.Status == ThingStatus.Sold)
                                        {
                                            if (!string.IsNullOrEmpty(x.FromSale.Auction1?.Auctions))
                                            {
                                                if (x.FromSale.Auction1?.EndDate == null)
                                                {
                                                    x.FromContract.Auction1.Auctions = null;
                                                }
                                            }
                                            if (!string.IsNullOrEmpty(x.FromSale.Auction2?.Auctions))
                                            {
                                                if (x.FromSale.Auction2?.EndDate == null)
                                                {
                                                    x.FromContract.Auction2.Auctions = null;
                                                }
                                            }
                                            if (!string.IsNullOrEmpty(x.FromSale.Auction3?.Auctions))
                                            {
                                                if (x.FromSale.Auction3?.EndDate == null)
                                                {
                                                    x.FromContract.Auction3.Auctions = null;
                                                }
                                            }

                                            // The check uses the sale thing's picture but removes
                                            // the contract thing's picture id.
                                            if (deletePictureAfterSale && x.FromSale.IdPicture != null)
                                            {
                                                pictureToRemoveIds.Add(x.FromContract.IdPicture.Value);
                                                x.FromContract.IdPicture = null;
                                            }
                                        }

                                        // Price and status are copied for every matched thing,
                                        // sold or not. The sold-specific auction and picture
                                        // handling above reads the sale's status, not the
                                        // contract's.
                                        x.FromContract.Price = x.FromSale.Price;
                                		x.FromContract.Status = x.FromSale.Status;
                                	});

                                // Auction slots created in memory (id 0) must be inserted before
                                // the contract update references them.
                                c.Things.Where(x => x.Auction1 != null || x.Auction2 != null || x.Auction3 != null).Foreach(x =>
                                                                                                                                {
                                                                                                                                    if (x.Auction1?.Id == 0)
                                                                                                                                        session.Save(x.Auction1);
                                                                                                                                    if (x.Auction2?.Id == 0)
                                                                                                                                        session.Save(x.Auction2);
                                                                                                                                    if (x.Auction3?.Id == 0)
                                                                                                                                        session.Save(x.Auction3);
                                                                                                                                });

                                // A contract counts as sold only when every one of its things has
                                // status 7.
                                c.Sold = c.Things.All(x => x.Status == ThingStatus.Sold);
                                // The contract came in with the invoice from outside this session,
                                // so Update attaches it here, and the commit writes it with the
                                // changes made above.
                                session.Update(c);
                            }

                            #region usunięcie zdjecia po sprzedaży

                            // Pictures are deleted only after all contracts are processed, and
                            // only if no thing still references them.
                            if (deletePictureAfterSale)
                            {
                                foreach (int idPicture in pictureToRemoveIds)
                                {
                                    // This runs after every contract has been updated, so the
                                    // cleared picture links are already pending in the session
                                    // when the query checks for other references.
                                    if (!session.Query<Thing>().Any(x => x.IdPicture == idPicture))
                                    {
                                        session.Delete("FROM ThingPicture TP WHERE TP.Id = ?", idPicture, NHibernateUtil.Int32);
                                    }
                                }
                            }

                            #endregion
                        }

#pragma warning disable 612,618
                        // SaveOrUpdate inserts a new invoice and updates an existing one. The
                        // document links below read each sale's Id, so they come after this save.
                        session.SaveOrUpdate(item);
#pragma warning restore 612,618

                        // Each attached document is linked to every sale line of the invoice.
                        foreach (var d in documents)
                        {
                            session.Save(d);
                            foreach (var s in item.Sales)
                            {
                                // One EventDocument row is written per document and sale line. Two
                                // documents on an invoice with three lines give six links.
                                session.Save(new EventDocument { IdDocument = d.Id, IdEvent = s.Id });
                            }
                        }

                        // An optional schedule is saved in the same transaction, so it is
                        // committed or dropped together with the invoice.
                        if (schedule != null)
                            session.Save(schedule);

                        string desc;
                        // The checks are ordered. A correction wins even when invoiceToReceipt or
                        // redemption is also set, and a zero total switches it to the
                        // return-of-goods text with the Correction amount.
                        if (item.IsCorrection)
                            desc = item.Total == 0 ? $"Zwrot towaru: {item.InvoiceNo}, z dnia: {item.Date:d}, na kwotę: {item.Correction:C}\n{item.ThingsDescSales}" : $"Korekta sprzedaży towaru: {item.InvoiceNo}, z dnia: {item.Date:d}, o kwotę: {item.Correction:C}\n{item.ThingsDescSales}";
                        else if (invoiceToReceipt)
                            desc = $"Faktura do paragonu: {item.RelatedInvoiceNo}, z dnia: {item.RelatedDate:d}, na kwotę: {item.Total:C}\n{item.ThingsDescSales}";
                        else if (redemption)
                            desc = $"Odkup towaru: {item.InvoiceNo}, z dnia: {item.Date:d}, na kwotę: {item.Total:C}\n{item.ThingsDescSales}";
                        else
                            desc = $"Sprzedaż towaru: {item.InvoiceNo}, z dnia: {item.Date:d}, na kwotę: {item.Total:C}\n{item.ThingsDescSales}";

                        // The log row carries the invoice company and user symbol, and
                        // ThingsDescSales is appended on a new line after the header.
                        session.Save(new EventsLog(item.IdCompany, item.UserSymbol, desc));
                        transaction.Commit();
                        // The id is read after Commit, when the saved invoice has received its
                        // generated key.
                        return item.Id;
                    }
                }
                catch (Exception ex)
                {
                    // Validation failures such as a duplicate number are also caught here. The
                    // caller therefore gets a generic message, with the specific one as
                    // InnerException, and the uncommitted transaction is rolled back when
                    // disposed.
                    Logger.Error(ex);
                    throw new Exception("Błąd podczas zapisu danych sprzedaży!", ex);
                }
            }
        }

        /// <summary>
        /// Deletes an invoice and undoes its effects: document links and documents, thing sold
        /// status, contract sold flag and loan status. The event log keeps the total of the deleted
        /// sales.
        /// </summary>
        public void DeleteInvoice(int idInvoice, string userSymbol)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                try
                {
                    // The invoice and its sales are loaded in this session, so the thing and
                    // contract changes below are made on persistent objects.
                    Invoice record = session.Get<Invoice>(idInvoice);
                    using (var transaction = session.BeginTransaction())
                    {
                        #region usuwanie dokumentów

                        // Document ids are collected across all sales, and the documents are
                        // deleted only after every link row is gone.
                        var ids = new List<int>();
                        foreach (Sale sale in record.Sales)
                        {
                            var crit = session.CreateCriteria<EventDocument>();
                            crit.Add(Restrictions.Eq("IdEvent", sale.Id));
                            foreach (var doc in crit.List<EventDocument>())
                            {
                                ids.Add(doc.IdDocument);
                                // Each link row is deleted as it is found, so no link still points
                                // at a document when the documents are removed later.
                                session.Delete(doc);
                            }

                            #region ustawianie statusu pozycji sprzedaży

                            // The contract is reached through the sale's thing, which is in the
                            // same session, so its status changes below are flushed with the
                            // thing.
                            var contract = sale.Thing.Contract;

                            if (contract is Loan loan)
                            {
                                // Resetting alienation value and price applies only when the whole
                                // quantity of an alienation-type-1 thing was sold.
                                if (sale.Thing.AlienationType == 1 && sale.Quantity == sale.Thing.Quantity)
                                {
                                    sale.Thing.AlienationValue = null;
                                    sale.Thing.Price = null;
                                }

                                // A loan stays at 11 while another of its things is still sold.
                                // Otherwise it returns to 4, dated by the alienation or by the
                                // latest remaining sale.
                                loan.Status = loan.Things.Any(x => x.Id != sale.Thing.Id && x.Status == ThingStatus.Sold) ? ContractStatus.Sold : ContractStatus.Saled;
                                if (loan.Status == ContractStatus.Saled)
                                {
                                    // When nothing else on the loan stays sold, the status date
                                    // falls back to the date of the alienation that this thing
                                    // belongs to.
                                    loan.StatusDate = session.Get<Alienation>(sale.Thing.IdAlienation).Date;
                                }
                                else if (loan.Status == ContractStatus.Sold)
                                {
                                    // Max is taken over the other things' sales of the same
                                    // contract, read through a query in this session.
                                    loan.StatusDate = session.Query<Sale>().Where(x => x.IdContract == loan.IdContract && x.Thing.Id != sale.Thing.Id).Max(x => x.Date);
                                }
                            }

                            #endregion

                            // RevertSoldStatus is called on the thing for every deleted sale line,
                            // before the thing is updated.
                            sale.Thing.RevertSoldStatus();
                            // The contract's Sold flag is cleared, since at least this thing is no
                            // longer sold.
                            sale.Thing.Contract.Sold = false;
                            session.Update(sale.Thing);
                        }

                        #endregion

                        // A second pass reloads each sale's contract by IdContract and adjusts
                        // purchase contracts after all things have been reverted.
                        foreach (var sale in record.Sales)
                        {
                            // Every iteration reads the contract of the current sale line.
                            var contract = session.Get<Contract>(sale.IdContract);
                            // Only purchase contracts of types 2 and 4 take part, and other
                            // contracts keep the status set in the first pass.
                            if (contract is Purchase && (contract as Purchase).Type.IsOneOf(2, 4))
                            {
                                // Purchase types 2 and 4 toggle between 1 and 7. A standalone
                                // invoice reopens the contract, and a correction (with a parent)
                                // restores status 7.
                                if (contract.Status == 7 && record.IdParent == null)
                                {
                                    contract.Status = 1;
                                    // Both branches date the status with the contract's own Date
                                    // rather than the deletion time.
                                    contract.StatusDate = contract.Date;
                                    session.Update(contract);
                                }
                                else if (contract.Status == 1)
                                {
                                    if (record.IdParent != null)
                                    {
                                        contract.Status = 7;
                                        contract.StatusDate = contract.Date;
                                        session.Update(contract);
                                    }
                                }
                            }
                        }

                        // Documents are deleted after their links, and once each, because several
                        // sales can share a document.
                        foreach (int id in ids.Distinct())
                        {
                            // The HQL delete removes each collected document by id directly in the
                            // database.
                            session.Delete("FROM Document ED WHERE ED.Id = ?", id, NHibernateUtil.Int32);
                        }

                        // The invoice is deleted after its links and documents. Its Sales
                        // collection is still in memory for the total computed next.
                        session.Delete(record);

                        // The total is summed from the in-memory sales, since they are still
                        // available after the delete.
                        var total = record.Sales.Sum(x => x.Amount);

                        // The log records the original invoice number and date along with the
                        // summed amount.
                        session.Save(new EventsLog(record.IdCompany, userSymbol, $"Usunięcie sprzedaży towaru: {record.InvoiceNo}, z dnia: {record.Date:d}, na kwotę {total:C}"));

                        transaction.Commit();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    throw new Exception("Błąd podczas usuwania danych!", ex);
                }
            }
        }

        /// <summary>
        /// Turns an invoice-to-receipt back into a plain receipt by clearing the customer and the
        /// related number and date. The number and date are captured beforehand for the log. For
        /// each sale, only the newest linked document is unlinked, and the last one found is
        /// deleted.
        /// </summary>
        public void DeleteInvoiceToReceipt(int invoiceId, string userSymbol)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                try
                {
                    Invoice record = session.Get<Invoice>(invoiceId);
                    using (var transaction = session.BeginTransaction())
                    {
                        // These values are read before they are cleared, because the log line at
                        // the end needs them.
                        var relatedInvoiceNo = record.RelatedInvoiceNo;
                        var relatedDate = record.RelatedDate;

                        record.Customer = null;
                        record.IdCustomer = null;
                        record.RelatedDate = null;
                        record.RelatedInvoiceNo = null;
                        // Save is called on the already persistent record. The cleared fields are
                        // written by the flush at Commit.
                        session.Save(record);

                        int idReceipt = 0;
                        foreach (Sale sale in record.Sales)
                        {
                            var crit = session.CreateCriteria<EventDocument>();
                            crit.Add(Restrictions.Eq("IdEvent", sale.Id));
                            crit.AddOrder(NHibernate.Criterion.Order.Desc("IdDocument"));
                            crit.SetMaxResults(1);
                            // Only the link with the highest document id is taken for each sale,
                            // so older documents linked to the same sale remain.
                            var saleDocument = crit.UniqueResult<EventDocument>();

                            idReceipt = saleDocument.IdDocument;
                            session.Delete(saleDocument);
                        }
                        // idReceipt stays 0 when the invoice has no sales, and then no document is
                        // deleted.
                        if (idReceipt > 0)
                            session.Delete("FROM Document ED WHERE ED.Id = ?", idReceipt, NHibernateUtil.Int32);

                        // The amount logged is the record's Total, which clearing the related
                        // number and customer leaves unchanged.
                        session.Save(new EventsLog(record.IdCompany, userSymbol, $"Usunięcie faktury do paragonu: {relatedInvoiceNo}, z dnia: {relatedDate:d}, na kwotę: {record.Total:C}"));

                        transaction.Commit();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    throw new Exception("Błąd podczas zapisu danych sprzedaży!", ex);
                }
            }
        }

        #endregion

        #region Rozchody, odkupy towaru, wydania towaru

        /// <summary>
        /// Next store-receipt number within the period pattern. It works the same way as
        /// GetNextInvoiceNo.
        /// </summary>
        public Number GetNextStoreReceiptNo(DateTime date, NumberingType? numberingType, string prefix, int idCompany)
        {
            if (numberingType == null || numberingType == NumberingType.Manual)
                return new Number("", prefix);

            using (ISession session = base.SessionFactory.OpenSession())
            {
                var crit = session.CreateCriteria(typeof(StoreReceipt));
                // The pattern and maximum are computed over ReceiptNo of StoreReceipt, per
                // company.
                var prop = Projections.Property<StoreReceipt>(x => x.ReceiptNo);
                var pattern = Number.AllIn(numberingType, date, prefix);
                crit.Add(Restrictions.Eq("IdCompany", idCompany));
                crit.Add(Restrictions.Like(prop, pattern));
                crit.SetProjection(Projections.Max(prop));
                var result = crit.UniqueResult<Number>();

                return result == null ? Number.First(numberingType, date) : result.Next();
            }
        }

        public bool ExistStoreReceipt(Number receiptNo, int idCompany)
        {
            using (ISession session = base.SessionFactory.OpenSession())
            {
                try
                {
                    var crit = session.CreateCriteria(typeof(StoreReceipt));
                    crit.Add(Restrictions.Eq("IdCompany", idCompany));
                    crit.Add(Restrictions.Eq("ReceiptNo", receiptNo));
                    // Only a count is fetched. Here a failure is logged before being wrapped,
                    // unlike ExistInvoice.
                    crit.SetProjection(Projections.Count("Id"));

                    return crit.UniqueResult<int>() > 0;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    throw new Exception("Błąd podczas pobierania danych dokumentu magazynowego!", ex);
                }
            }
        }

        /// <summary>
        /// Saves a stock issue after checking that its number is unique per company. Except for
        /// store 2, every issued thing must still be in stock for that company with status 1, 3 or
        /// 5, and the distinct ids must all be found.
        /// </summary>
        public int SaveStoreReceipt(StoreReceipt receipt, IList<Document> documents, Schedule schedule)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                try
                {
                    // The uniqueness check for ReceiptNo per company runs before the transaction,
                    // in the same way as in SaveInvoice.
                    var crit = session.CreateCriteria(typeof(StoreReceipt));
                    crit.Add(Restrictions.Eq("ReceiptNo", receipt.ReceiptNo));
                    crit.Add(Restrictions.Eq("IdCompany", receipt.IdCompany));
                    crit.SetProjection(Projections.Id());

                    if (crit.UniqueResult<int?>().HasValue)
                    {
                        throw new Exception($"Dokument o numerze: {receipt.ReceiptNo} już istnieje");
                    }

                    #region Sprawdzenie czy wszystkie rzeczy są na magazynie

                    if (receipt.IdStore != 2)
                    {
                        // Ids are made distinct so a thing issued on two lines is counted once.
                        // Lines for things 5, 5 and 8 give ids {5, 8}, and the stock query must
                        // return exactly 2 rows.
                        var ids = receipt.Items.Select(x => x.Thing.Id).Distinct().ToList();
                        // RowCount compares the number of matching stock rows with the number of
                        // distinct ids. Any thing that is missing, belongs to another company or
                        // has another status makes them differ.
                        if (session.QueryOver<StoreView>().Where(x => x.IdCompany == receipt.IdCompany).AndRestrictionOn(x => x.Id).IsIn(ids).AndRestrictionOn(x => x.Status).IsIn(new[] { 1, 3, 5 }).RowCount() != ids.Count)
                        {
                            throw new Exception("Co najmniej jedna z wydawanych rzeczy nie jest już na magazynie");
                        }
                    }

                    #endregion


                    using (var transaction = session.BeginTransaction())
                    {
                        // The receipt is saved first, so its Id exists for the StoreDocument links
                        // written below.
                        session.Save(receipt);

                        session.Save(new EventsLog(receipt.IdCompany, receipt.UserSymbol, $"Wydanie towaru: {receipt.ReceiptNo}, z dnia: {receipt.Date:d}, na kwotę: {receipt.Total:C}\n{receipt.ThingsDescSales}"));

                        // Contracts are taken from the receipt lines and made distinct by Id, so
                        // each contract is updated once.
                        foreach (Contract contract in receipt.Items.Select(x => x.Thing.Contract).Distinct(ProjectionEqualityComparer<Contract>.Create(a => a.Id)))
                        {
                            contract.Things.Join(receipt.Items.Select(x => x.Thing), o => o.Id, i => i.Id, (i, o) => new { FromContract = i, FromReceipt = o }).ToList().ForEach(x =>
                            {
                                // The issued thing's status is copied onto the contract's own
                                // instance of that thing, which is the instance written by the
                                // contract update.
                                x.FromContract.Status = x.FromReceipt.Status;
                            });

                            // Contract things take the receipt's statuses. A loan in status 4
                            // moves to status 11 on the issue date.
                            contract.Sold = contract.Things.All(x => x.Status == ThingStatus.Sold);
                            if (contract is Loan && contract.Status == ContractStatus.Saled)
                            {
                                ((Loan)contract).StatusDate = receipt.Date;
                                ((Loan)contract).Status = ContractStatus.Sold;
                            }

                            // The contract arrived with the receipt lines from outside this
                            // session, so Update attaches it and the commit writes its things and
                            // status.
                            session.Update(contract);
                        }

                        #region Zapisanie dokumentów

                        foreach (var d in documents)
                        {
                            session.Save(d);
                            // Each document is linked to the receipt as a whole, not to individual
                            // lines as in SaveInvoice.
                            session.Save(new StoreDocument { IdDocument = d.Id, IdReceipt = receipt.Id });
                        }
                        if (schedule != null)
                            session.Save(schedule);

                        #endregion

                        // Commit writes the receipt, the log, the contracts and the documents
                        // together. The receipt id is returned afterwards.
                        transaction.Commit();

                        return receipt.Id;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    throw new Exception("Błąd podczas zapisu danych przyjęcia towaru!", ex);
                }
            }
        }

        public IList<InvoiceItemView> GetInvoiceItems(int invoiceId)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                try
                {
                    var crit = session.CreateCriteria(typeof(InvoiceItemView));
                    // Returns every view row of the invoice, or an empty list for an unknown id.
                    crit.Add(Restrictions.Eq("IdInvoice", invoiceId));

                    return crit.List<InvoiceItemView>();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    throw new Exception("Błąd podczas pobierania danych faktury!", ex);
                }
            }
        }

        #endregion

        public int GetCurrentThingStatus(int id)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                // A new session reads the current row, so the status reflects what other users
                // have committed, not a cached object.
                return session.Get<Thing>(id).Status;
            }
        }

        public ThingSalesView GetThingSalesView(int idThing)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                var crit = session.CreateCriteria(typeof(ThingSalesView));
                crit.Add(Restrictions.Eq("IdThing", idThing));
                // UniqueResult gives null when the thing has no sales row. An empty view carrying
                // only IdThing is then returned, so callers never get null.
                return crit.UniqueResult<ThingSalesView>() ?? new ThingSalesView { IdThing = idThing };
            }
        }

        /// <summary>
        /// Sums value and quantity per unit. With more than one unit, quantity is nulled because it
        /// cannot be added, and value is summed across all units. With no rows, the summary is empty.
        /// </summary>
        public StoreView GetStoreSummary(IList<ICriterion> filter)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(StoreView));
                foreach (var c in filter)
                {
                    // Each Core criterion is converted with CriteriaBuilder.Create and added as an
                    // AND restriction.
                    criteria.Add(CriteriaBuilder.Create(c));
                }

                // The aliases match StoreView property names, so AliasToBean fills Unit,
                // TotalValue and Quantity on one StoreView per unit group.
                var projection = Projections.ProjectionList().Add(Projections.Group<StoreView>(x => x.Unit), "Unit").Add(Projections.Sum("TotalValue"), "TotalValue").Add(Projections.Sum("Quantity"), "Quantity");
                criteria.SetProjection(projection);
                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(StoreView)));

                var totals = criteria.List<StoreView>();
                // The first group's object becomes the summary. With two units whose values are
                // 100 and 50, TotalValue becomes 150, Quantity becomes null, and Unit keeps the
                // first group's value.
                var summary = totals.FirstOrDefault() ?? new StoreView();
                summary.Description = "Ł Ą C Z N I E:";
                if (totals.Count > 1)
                {
                    summary.Quantity = null;
                    summary.TotalValue = totals.Sum(x => x.TotalValue);
                }
                return summary;
            }
        }

        /// <summary>
        /// The upper date is exclusive, so pass the day after the last day to include it.
        /// </summary>
        public IList<StoreHistoryView> GetStoreHistory(int idCompany, DateTime from, DateTime to)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(StoreHistoryView));
                criteria.Add(Restrictions.Eq("IdCompany", idCompany));
                criteria.Add(Restrictions.Ge("SaleDate", from));
                // Ge and Lt make the range half-open. A history from the first to the first of the
                // next month covers exactly that month.
                criteria.Add(Restrictions.Lt("SaleDate", to));

                return criteria.List<StoreHistoryView>();
            }
        }

        public StoreHistoryView GetStoreHistorySummary(IList<ICriterion> filter)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(StoreHistoryView));

                foreach (var c in filter)
                {
                    criteria.Add(CriteriaBuilder.Create(c));
                }

                // The five sums are read back under their own property names through AliasToBean.
                var projection = Projections.ProjectionList().Add(Projections.Sum("SaleValue"), "SaleValue").Add(Projections.Sum("SaleTotalValue"), "SaleTotalValue").Add(Projections.Sum("AlienationValue"), "AlienationValue").Add(Projections.Sum("AlienationTotalValue"), "AlienationTotalValue").Add(Projections.Sum("Profit"), "Profit");
                criteria.SetProjection(projection);
                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(StoreHistoryView)));

                // An aggregate without grouping returns one row even when nothing matches, so
                // summary is an object whose sums may be null.
                var summary = criteria.UniqueResult<StoreHistoryView>();
                summary.Description = "Ł Ą C Z N I E:";
                return summary;
            }
        }

        public AlienationView GetAlienationSummary(IList<ICriterion> filter)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(AlienationView));

                foreach (var c in filter)
                {
                    criteria.Add(CriteriaBuilder.Create(c));
                }

                // Only the two alienation totals are summed, and the other fields of the summary
                // stay at their defaults.
                var projection = Projections.ProjectionList().Add(Projections.Sum("AlienationValue"), "AlienationValue").Add(Projections.Sum("AlienationTotalValue"), "AlienationTotalValue");
                criteria.SetProjection(projection);
                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(AlienationView)));

                var summary = criteria.UniqueResult<AlienationView>();
                summary.Description = "Ł Ą C Z N I E:";
                return summary;
            }
        }

        /// <summary>
        /// Inventory on a given day for one company. A thing counts if it came in before the next
        /// midnight and is not in status 2, 4, 6, 8 or 9. Its out date must be null or before the
        /// next midnight, and its alienation date must be null or on or before date. The result
        /// carries no summary row.
        /// </summary>
        public IList<InventoryView> GetInventoryView(DateTime date, int idCompany)
        {
            // No sort is given, so the rows keep the database order of the grouped query.
            List<Order> sort = new List<Order>();
            // This filter already restricts IdStore to 1, and the overload adds the same
            // restriction again, so the list ends with two equal restrictions.
            List<ICriterion> filter = new List<ICriterion>
                {
                    Expression.Eq("IdCompany", idCompany),
                    Expression.Eq("IdStore", 1),
                    Expression.Lt("InDate", date.AddDays(1)),
                    Expression.Or(Expression.IsNull("OutDate"), Expression.Lt("OutDate", date.AddDays(1))),
                    Expression.Not(Expression.In("Status", new[] { 2, 4, 6, 8, 9 })),
                    Expression.Or(Expression.IsNull("AlienationDate"), Expression.Le("AlienationDate", date))
                };

            // withSummary false means no summary row is appended for this per-company inventory.
            return GetInventoryView(date, filter, sort, false);
        }

        public StoreInputsView GetStoreInputsSummary(IList<ICriterion> filter)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(StoreInputsView));

                foreach (var c in filter)
                {
                    criteria.Add(CriteriaBuilder.Create(c));
                }

                // Only TotalAmount is summed, and the single aggregate row is labelled as the
                // summary.
                var projection = Projections.ProjectionList().Add(Projections.Sum("TotalAmount"), "TotalAmount");
                criteria.SetProjection(projection);
                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(StoreInputsView)));

                var summary = criteria.UniqueResult<StoreInputsView>();
                summary.Description = "Ł Ą C Z N I E:";
                return summary;
            }
        }

        public StoreOutputsView GetStoreOutputsSummary(IList<ICriterion> filter)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(StoreOutputsView));

                foreach (var c in filter)
                {
                    criteria.Add(CriteriaBuilder.Create(c));
                }

                // The same single-sum summary is built as for inputs, over StoreOutputsView.
                var projection = Projections.ProjectionList().Add(Projections.Sum("TotalAmount"), "TotalAmount");
                criteria.SetProjection(projection);
                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(StoreOutputsView)));

                var summary = criteria.UniqueResult<StoreOutputsView>();
                summary.Description = "Ł Ą C Z N I E:";
                return summary;
            }
        }

        public IList<InventoryView> GetInventoryView(DateTime date, IList<ICriterion> filter, IList<Order> sort)
        {
            // This public overload always asks for the summary row.
            return GetInventoryView(date, filter, sort, true);
        }
        /// <summary>
        /// Builds the stock-on-date list for store 1. It appends an IdStore = 1 restriction to the
        /// caller's filter list, so the caller's list is modified and grows on every call with the
        /// same list. Each thing is grouped into one row. OutQuantity is summed over its out-events
        /// and InDate/IdOutEvent take the maximum. The HAVING-style restriction keeps only rows
        /// where summed OutQuantity is less than InQuantity, so fully issued things drop out.
        /// </summary>
        public IList<InventoryView> GetInventoryView(DateTime date, IList<ICriterion> filter, IList<Order> sort, bool withSummary)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                var criteria = session.CreateCriteria(typeof(InventoryView));
                filter.Add(Expression.Eq("IdStore", 1));

                // The caller's criteria and the appended store restriction are all added as AND
                // conditions.
                foreach (var c in filter)
                {
                    criteria.Add(CriteriaBuilder.Create(c));
                }

                // The projection list names "EstimatedValue" twice. The conditional entry uses
                // AlienationValue when EstimatedValue is null, or when the thing was alienated
                // before the day after date and has an alienation value. Otherwise it uses
                // EstimatedValue.
                var projection = Projections.ProjectionList()
                                                .Add(Projections.Group<InventoryView>(x => x.AlienationDate), "AlienationDate")
                                                .Add(Projections.Group<InventoryView>(x => x.Category), "Category")
                                                .Add(Projections.Group<InventoryView>(x => x.CategoryDescription), "CategoryDescription")
                                                .Add(Projections.Group<InventoryView>(x => x.ContractNo), "ContractNo")
                                                .Add(Projections.Group<InventoryView>(x => x.ContractType), "ContractType")
                                                .Add(Projections.Group<InventoryView>(x => x.PurchaseType), "PurchaseType")
                                                .Add(Projections.Group<InventoryView>(x => x.LoanType), "LoanType")
                                                .Add(Projections.Group<InventoryView>(x => x.Customer), "Customer")
                                                .Add(Projections.Group<InventoryView>(x => x.Address), "Address")
                                                .Add(Projections.Group<InventoryView>(x => x.Description), "Description")
                                                .Add(Projections.Group<InventoryView>(x => x.EstimatedValue), "EstimatedValue")
                                                .Add(Projections.Group<InventoryView>(x => x.AlienationValue), "AlienationValue")
                                                .Add(Projections.Group<InventoryView>(x => x.IdContract), "IdContract")
                                                .Add(Projections.Group<InventoryView>(x => x.IdThing), "IdThing")
                                                .Add(Projections.Max<InventoryView>(x => x.InDate), "InDate")
                                                .Add(Projections.Group<InventoryView>(x => x.InQuantity), "InQuantity")
                                                .Add(Projections.Group<InventoryView>(x => x.Status), "Status")
                                                .Add(Projections.Group<InventoryView>(x => x.Type), "Type")
                                                .Add(Projections.Group<InventoryView>(x => x.Unit), "Unit")
                                                .Add(Projections.Group<InventoryView>(x => x.Mark), "Mark")
                                                .Add(Projections.Group<InventoryView>(x => x.IdMark), "IdMark")
                                                .Add(Projections.Group<InventoryView>(x => x.Parameters), "Parameters")
                                                .Add(Projections.Group<InventoryView>(x => x.Barcode), "Barcode")
                                                .Add(Projections.Group<InventoryView>(x => x.UserSymbol), "UserSymbol")
                                                .Add(Projections.Group<InventoryView>(x => x.IdCompany), "IdCompany")
                                                .Add(Projections.Max<InventoryView>(x => x.IdOutEvent), "IdOutEvent")
                                                .Add(Projections.Sum<InventoryView>(x => x.OutQuantity), "OutQuantity")
                                                .Add(Projections.Conditional(Restrictions.Or(Restrictions.IsNull("EstimatedValue"), Restrictions.And(Restrictions.Lt("AlienationDate", date.AddDays(1)), Restrictions.IsNotNull("AlienationValue"))),
                                                                             Projections.Property<InventoryView>(y => y.AlienationValue), Projections.Property<InventoryView>(y => y.EstimatedValue)), "EstimatedValue");
                // Worked example: InQuantity 5 with out events of 2 and 3 sums to 5, which is not
                // less than 5, so the thing is dropped. With only the event of 2, it stays with
                // OutQuantity 2.
                criteria.SetProjection(projection)
                        .Add(new LtPropertyExpression(Projections.Sum<InventoryView>(x => x.OutQuantity), Projections.Property<InventoryView>(x => x.InQuantity)));

                foreach (var s in sort)
                {
                    // Sort entries are applied in list order, each converted by
                    // CriteriaBuilder.Create.
                    criteria.AddOrder(CriteriaBuilder.Create(s));
                }

                criteria.SetResultTransformer(Transformers.AliasToBean(typeof(InventoryView)));
                // The timeout is 90 seconds, since the grouped view query can run longer than the
                // default.
                var result = criteria.SetTimeout(90).List<InventoryView>();

                if (withSummary && result.Any())
                {
                    // The summary row is built per unit first. Each row's EstimatedTotalValue is
                    // rounded to 2 decimals away from zero before summing, so the total equals the
                    // sum of the displayed values. For example, 1.005 + 2.005 gives 1.01 + 2.01 =
                    // 3.02, not 3.01.
                    var sum = result.GroupBy(x => x.Unit).Select(x => new
                                                                          {
                                                                              Unit = x.Key,
                                                                              Value = x.Sum(e => Math.Round(e.EstimatedTotalValue, 2, MidpointRounding.AwayFromZero)),
                                                                              In = x.Sum(e => e.InQuantity),
                                                                              Out = x.Sum(e => e.OutQuantity)
                                                                          }).ToList();
                    // Quantities of different units cannot be added together. When more than one
                    // unit is present, the summary row gets Unit 0 and null In/Out quantities, and
                    // only the value total is meaningful.
                    bool oneunit = sum.Count == 1;
                    // The summary is appended as the last list element and has no IdThing, so
                    // callers that process the rows must recognise it by its description.
                    result.Add(new InventoryView
                                {
                                    Description = "Ł Ą C Z N I E:",
                                    EstimatedTotalValue = sum.Sum(x => x.Value),
                                    Unit = oneunit ? sum.First().Unit : 0,
                                    InQuantity = oneunit ? sum.Sum(x => x.In) : (decimal?)null,
                                    OutQuantity = oneunit ? sum.Sum(x => x.Out) : (decimal?)null,
                                });
                }

                return result;
            }
        }

        /// <summary>
        /// Precious-metals stock as of date, which defaults to today. The first query finds the
        /// Internal contract with number ("", 0, 0, 0) under the same filter. Its Things supply the
        /// id, alienation value and price for each category/trial pair. If no such contract or
        /// matching thing exists, the projection below throws a null reference.
        /// </summary>
        public IList<PreciousMetalsView> GetPreciousMetalsView(DateTime? date, IList<ICriterion> filter, IList<Order> sort)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                // The date defaults to today's midnight when the caller gives none.
                date = date ?? DateTime.Today;

                var crit = session.CreateCriteria<Internal>();
                // The contract with the all-empty number is looked up under the caller's filter as
                // well, so it is found per company when the filter restricts the company.
                crit.Add(Restrictions.Eq("ContractNo", new Number("", 0, 0, 0)));
                foreach (var c in filter)
                {
                    crit.Add(CriteriaBuilder.Create(c));
                }
                crit.SetMaxResults(1);
                // FirstOrDefault gives null when no such contract exists.
                var summary = crit.List<Internal>().FirstOrDefault();

                crit = session.CreateCriteria(typeof(PreciousMetalsItemView));
                // Only movements dated on or before the chosen date are read, so the quantities
                // are the stock as of that date.
                crit.Add(Restrictions.Le("Date", date));
                foreach (var c in filter)
                {
                    crit.Add(CriteriaBuilder.Create(c));
                }
                foreach (var o in sort)
                {
                    crit.AddOrder(CriteriaBuilder.Create(o));
                }

                // GroupBy keeps the order in which each category and trial pair first appears, so
                // the sort list decides the order of the groups and which row comes first in each.
                var result = crit.List<PreciousMetalsItemView>().GroupBy(x => new
                                                                                    {
                                                                                        x.Category,
                                                                                        x.Trial
                                                                                    }, (x, v) =>
                                                                                       {
                                                                                           var thing = ((Contract)summary).Things.FirstOrDefault(t => t.Category == x.Category && t.Trial == x.Trial);
                                                                                           // The first row of each group supplies the
                                                                                           // descriptive fields and the reference trial for the
                                                                                           // whole group.
                                                                                           var listItem = v.First();
                                                                                           // Rows of Type 1 add to the quantity and all other
                                                                                           // types subtract. Groups that net to zero are
                                                                                           // removed after projection.
                                                                                           var qty = v.Sum(y => y.Type == 1 ? y.Quantity : -y.Quantity);
                                                                                           // A ReferenceTrial of zero or less means no
                                                                                           // reference. Both ReferenceTrial and
                                                                                           // ReferenceQuantity then stay null.
                                                                                           int? trial = listItem.ReferenceTrial <= 0 ? (int?)null : listItem.ReferenceTrial;
                                                                                           // Weight converted to the reference fineness is
                                                                                           // trial × qty / referenceTrial, rounded to 2 places.
                                                                                           // For example, 10 g at trial 585 against reference
                                                                                           // 999 gives 5.86. The 0.001 factors cancel out.
                                                                                           decimal? weight = trial == null ? null : (decimal?)(Math.Round(0.001m * listItem.Trial * qty / (0.001m * trial.Value), 2, MidpointRounding.AwayFromZero));
                                                                                           // TotalValue is the thing's AlienationValue times
                                                                                           // the net quantity, and it is null when
                                                                                           // AlienationValue is null.
                                                                                           return new PreciousMetalsView
                                                                                                  {
                                                                                                      Id = thing.Id,
                                                                                                      IdCompany = listItem.IdCompany,
                                                                                                      Description = listItem.Description,
                                                                                                      Category = listItem.Category,
                                                                                                      CategoryDescription = listItem.CategoryDescription,
                                                                                                      Unit = listItem.Unit,
                                                                                                      Trial = listItem.Trial,
                                                                                                      ReferenceTrial = trial,
                                                                                                      ReferenceQuantity = weight,
                                                                                                      Value = thing.AlienationValue,
                                                                                                      Quantity = qty,
                                                                                                      TotalValue = thing.AlienationValue * qty,
                                                                                                      Price = thing.Price,
                                                                                                  };
                                                                                       }).Where(x => x.Quantity != 0).ToList();

                if (result.Any())
                {
                    // The summary row adds quantities across all groups and fixes Unit to 1. This
                    // assumes every metal row shares that unit.
                    result.Add(new PreciousMetalsView
                               {
                                   Unit = 1,
                                   CategoryDescription = "Ł Ą C Z N I E:",
                                   TotalValue = result.Sum(x => x.TotalValue),
                                   Quantity = result.Sum(x => x.Quantity),
                               });
                }

                return result;
            }
        }

        /// <summary>
        /// Builds the stock documents for the tax audit file. Input doc type 3 becomes PZ. Output
        /// type 4 becomes WZ and type 2 becomes RW. Output type 6 and input type 5 together become
        /// MM, with the direction given by the from/to stores. Every row must have a date.
        /// </summary>
        public Ellenia.Pawnshop.Services.Model.Store.StoreJpk GetJpkMag(int idCompany, IList<ICriterion> filter, IList<Order> order)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                // The company list is loaded once and is used only to turn company ids into store
                // symbols.
                IList<Company> companies = new ConfigurationService().GetCompanies(null);
                // Inputs and outputs are read with the same filter and order, through the caller's
                // session.
                var inputs = GetStoreEvents<StoreInputsView>(session, filter, order);
                var outputs = GetStoreEvents<StoreOutputsView>(session, filter, order);

                // The company's own symbol is used as the store. When the company is not in the
                // list, it is null.
                string store = GetStore(companies, idCompany, null);

                // PZ documents take the contract number as the document number and the external
                // number as the source document. The MM list places all outputs before all inputs,
                // whatever the order argument says.
                return new StoreJpk
                       {
                           StoreSymbol = store,
                           PZ = inputs.Where(x => x.DocType == InternalsScheme.IN_EXTERNAL).Select(x => new StoreJpkDocument
                                                                               {
                                                                                   ThingId = x.Id,
                                                                                   Description = x.Description,
                                                                                   Unit = x.Unit,
                                                                                   Quantity = x.Quantity.GetValueOrDefault(),
                                                                                   Price = x.Amount.GetValueOrDefault(),
                                                                                   Date = x.Date.Value,
                                                                                   DocumentNo = x.ContractNo.ToString(),
                                                                                   Customer = x.Customer,
                                                                                   SourceDocDate = x.Date,
                                                                                   SourceDocNumber = x.ExternalNo
                                                                               }).ToList(),
                           WZ = outputs.Where(x => x.DocType == InternalsScheme.OUT_EXTERNAL).Select(x => new StoreJpkDocument
                                                                               {
                                                                                   ThingId = x.Id,
                                                                                   Description = x.Description,
                                                                                   Unit = x.Unit,
                                                                                   Quantity = x.Quantity.GetValueOrDefault(),
                                                                                   Price = x.Amount.GetValueOrDefault(),
                                                                                   Date = x.Date.Value,
                                                                                   DocumentNo = x.DocumentNo.ToString(),
                                                                                   Customer = x.Customer
                                                                               }).ToList(),
                           RW = outputs.Where(x => x.DocType == InternalsScheme.OUT_INTERNAL).Select(x => new StoreJpkDocument
                                                                               {
                                                                                   ThingId = x.Id,
                                                                                   Description = x.Description,
                                                                                   Unit = x.Unit,
                                                                                   Quantity = x.Quantity.GetValueOrDefault(),
                                                                                   Price = x.Amount.GetValueOrDefault(),
                                                                                   Date = x.Date.Value,
                                                                                   DocumentNo = x.DocumentNo.ToString(),
                                                                                   FromStore = store,
                                                                                   ToStore = GetStore(companies, x.IdDestinationPoint, x.ToPoint)
                                                                               }).ToList(),
                           MM = outputs.Where(x => x.DocType == InternalsScheme.OUT_SHIFT).Select(x => new StoreJpkDocument
                                                                               {
                                                                                   ThingId = x.Id,
                                                                                   Description = x.Description,
                                                                                   Unit = x.Unit,
                                                                                   Quantity = x.Quantity.GetValueOrDefault(),
                                                                                   Price = x.Amount.GetValueOrDefault(),
                                                                                   Date = x.Date.Value,
                                                                                   DocumentNo = x.DocumentNo.ToString(),
                                                                                   FromStore = store,
                                                                                   ToStore = GetStore(companies, x.IdDestinationPoint, x.ToPoint)
                                                                               })
                                                 .Concat(inputs.Where(x => x.DocType == InternalsScheme.IN_SHIFT).Select(x => new StoreJpkDocument
                                                                                                    {
                                                                                                        ThingId = x.Id,
                                                                                                        Description = x.Description,
                                                                                                        Unit = x.Unit,
                                                                                                        Quantity = x.Quantity.GetValueOrDefault(),
                                                                                                        Price = x.Amount.GetValueOrDefault(),
                                                                                                        Date = x.Date.Value,
                                                                                                        DocumentNo = x.ContractNo.ToString(),
                                                                                                        FromStore = GetStore(companies, x.IdSourcePoint, x.FromPoint),
                                                                                                        ToStore = store
                                                                                                    })).ToList()
                       };
            }
        }

        /// <summary>
        /// Prefers the configured company symbol. A free-text point name is used when the id
        /// matches no company.
        /// </summary>
        private string GetStore(IList<Company> companies, int? idCompany, string store)
        {
            // A null or unmatched id returns the free-text store. For example, id 3 with no
            // company 3 returns the text passed in, which can itself be null.
            return companies.FirstOrDefault(x => x.Id == idCompany)?.Symbol ?? store;
        }

        private IList<T> GetStoreEvents<T>(ISession session, IList<ICriterion> filter, IList<Order> order)
        {
            // The generic type selects the view to query, and the caller's session is reused, so
            // no session is opened here.
            var crit = session.CreateCriteria(typeof(T));
            foreach (var c in filter)
            {
                crit.Add(CriteriaBuilder.Create(c));
            }
            foreach (var o in order)
            {
                crit.AddOrder(CriteriaBuilder.Create(o));
            }

            // Every filter and order entry is applied through CriteriaBuilder.Create. The list
            // comes back in the requested order.
            return crit.List<T>();
        }

        public List<int> GetContractIdsForThing(ContractType type, string thing)
        {
            using (var session = base.SessionFactory.OpenSession())
            {
                // Contains becomes a LIKE match on the description. A contract id appears once for
                // each matching thing, so the list may hold duplicates.
                return session.Query<Thing>().Where(x => x.Contract.ContractType == type && x.Description.Contains(thing)).Select(x => x.Contract.Id).ToList();
            }
        }

        /// <summary>
        /// An equality-property criterion with its operator replaced by "&lt;&gt;".
        /// </summary>
        public class NonEqPropertyExpression : EqPropertyExpression
        {
            public NonEqPropertyExpression(IProjection lhsProjection, IProjection rhsProjection) : base(lhsProjection , rhsProjection)
            {
                
            }

            protected override string Op
            {
                // The base property expression renders "left Op right", so replacing Op is all it
                // takes to turn equality into inequality.
                get { return "<>"; }
            }
        }
    }
}
