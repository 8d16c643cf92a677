/*
 * Deletes and edits pawnshop records through NHibernate: single positions of internal intake
 * contracts, single items of store receipts, whole receipts and standalone events. Each of these
 * deletions saves an EventsLog row in the same transaction before it commits. The file also reads
 * cash balances, invoices and purchases, and checks whether a number is the newest one issued for
 * a company. Most methods open their own session from SessionFactory, and the write paths run
 * inside HandleException with a Polish error message. When a delete would leave a contract or
 * receipt empty, the work goes to DeleteContract or DeleteStoreReceipt instead, and those open a
 * separate session and transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Services;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;

namespace Ellenia.Pawnshop.Services
{
	public partial class EventsService : BaseManager, IEventsService, IDataLoaderService
	{
		/// <summary>
		/// Removes one thing from an Internal contract. If that thing is the contract's only
		/// position, the whole contract is deleted through DeleteContract, before any transaction
		/// is opened here. Otherwise the thing's auctions are deleted, the thing leaves the
		/// collection, the contract totals are recomputed and a log entry is saved, all in one
		/// transaction.
		/// </summary>
		public void DeleteInternalsThing(int idContract, int idThing, string userSymbol)
		{
			HandleException(() =>
			{
				using (var session = SessionFactory.OpenSession())
				{
					// The Internal is looked up by Id through a criteria query, and UniqueResult
					// expects at most one match.
					ICriteria criteria = session.CreateCriteria(typeof(Internal));
					criteria.Add(Restrictions.Eq("Id", idContract));

					var cInternal = criteria.UniqueResult<Internal>();

					// Jesli jest pozycja jedna - usuwamy cala umowe
					if (cInternal.Things.Count == 1)
					{
						DeleteContract(idContract, userSymbol);
						return;
					}

					using (ITransaction transaction = session.BeginTransaction())
					{
						var thing = cInternal.Things.FirstOrDefault(x => x.Id == idThing);

						// For contracts in the Buffer store, SaveSummary gets the thing while it
						// still has its auctions and is still in the contract.
						if (cInternal.IdStore == Store.Buffer)
							this.SaveSummary(session, thing);

						// Up to three auction records hang off a thing, and each one that is
						// present is deleted on its own before the thing is removed.
						if (thing.Auction1 != null)
							session.Delete(thing.Auction1);

						if (thing.Auction2 != null)
							session.Delete(thing.Auction2);

						if (thing.Auction3 != null)
							session.Delete(thing.Auction3);

						cInternal.Things.Remove(thing);

						// Amount is summed from the remaining things as Quantity ×
						// AlienationValue, and things without a value add zero. Example: things of
						// 2 × 50 and 1 × null give an Amount of 100.
						cInternal.Amount = cInternal.Things.Sum(x => (x.AlienationValue.HasValue ? (x.Quantity * x.AlienationValue.Value) : 0));

						// A nonzero Balance is reset to the negated new Amount, so -100 in the
						// example above. A Balance of zero stays zero.
						if (cInternal.Balance != 0)
							cInternal.Balance = -cInternal.Amount;

						session.Update(cInternal);

						session.Save(new EventsLog(cInternal.IdCompany, userSymbol, string.Format("Usunięcie pozycji z przyjęcia wewnętrznego towaru: {0}, z dnia: {1:d}", cInternal.ContractNo, cInternal.Date)));

						transaction.Commit();
					}
				}
			}, @"Błąd podczas usuwania danych!");
		}

		/// <summary>
		/// Removes one item from a store receipt, using idStoreEvent as the StoreReceiptItem key. A
		/// receipt with a single item is deleted whole through DeleteStoreReceipt. Otherwise the
		/// item's thing goes back from sold, the contract's Sold flag is cleared and the loan
		/// status is recomputed, using the same rules as DeleteStoreReceipt.
		/// </summary>
		public void DeleteRemovingThing(int idStoreEvent, int idThing, string userSymbol)
		{
			HandleException(() =>
			{
				using (var session = SessionFactory.OpenSession())
				{
					var item = session.Get<StoreReceiptItem>(idStoreEvent);
					var receipt = item.StoreReceipt;

					// Jesli jest pozycja jedna - usuwamy cale wydanie
					if (receipt.Items.Count == 1)
					{
						DeleteStoreReceipt(receipt.Id, userSymbol);
						return;
					}

					using (ITransaction transaction = session.BeginTransaction())
					{
						var thing = item.Thing;

						thing.RevertSoldStatus();
						thing.Contract.Sold = false;
						var contract = thing.Contract;

						// The status is recomputed only for loans now in Sold status. If another
						// thing of the loan is still Sold, the loan stays Sold; if not, it becomes
						// Saled.
						if (contract is Loan && contract.Status == ContractStatus.Sold)
						{
							var loan = contract as Loan;
							loan.Status = loan.Things.Any(x => x.Id != thing.Id && x.Status == ThingStatus.Sold) ? ContractStatus.Sold : ContractStatus.Saled;

							if (loan.Status == ContractStatus.Saled)
							{
								// A loan that turns Saled takes its StatusDate from the Alienation
								// event that the returned thing points to.
								loan.StatusDate = session.Get<Alienation>(thing.IdAlienation).Date;
							}
							else if (loan.Status == ContractStatus.Sold)
							{
								// A loan that stays Sold takes the latest Sale date of the loan,
								// leaving out the thing being returned. Example: sales on the 3rd
								// and 9th, with the 9th being this thing, give the 3rd.
								loan.StatusDate = session.Query<Sale>()
									.Where(x => x.IdContract == loan.IdContract && x.Thing.Id != thing.Id)
									.Max(x => x.Date);
							}
						}

						session.Update(thing);

						// The item leaves the receipt's collection before the receipt is updated
						// and the log entry is written.
						receipt.Items.Remove(item);
						session.Update(receipt);

						session.Save(new EventsLog(receipt.IdCompany, userSymbol, string.Format("Usunięcie pozycji z wydania wewnętrznego towaru: {0}, z dnia: {1:d}", receipt.ReceiptNo, receipt.Date)));

						transaction.Commit();
					}
				}
			}, @"Błąd podczas usuwania danych!");
		}

		/// <summary>
		/// Deletes a whole store receipt in one transaction. It deletes the StoreDocument links,
		/// reverts each item's thing and loan status, then deletes the linked Document rows, the
		/// receipt itself, and saves a log entry with the receipt's number, date and total.
		/// </summary>
		public void DeleteStoreReceipt(int receiptId, string userSymbol)
		{
			HandleException(() =>
			{
				using (var session = SessionFactory.OpenSession())
				{
					var receipt = session.Get<StoreReceipt>(receiptId);

					using (ITransaction transaction = session.BeginTransaction())
					{
						// Document ids are collected while their links are deleted, so that each
						// Document row can be removed once, after the loop.
						var documentIds = new List<int>();

						foreach (var item in receipt.Items)
						{
							var storeDocuments = session.CreateCriteria<StoreDocument>();
							// StoreDocument links are matched on the receipt id, not on the item.
							storeDocuments.Add(Restrictions.Eq("IdReceipt", receiptId)); 
							foreach (var storeDocument in storeDocuments.List<StoreDocument>())
							{
								documentIds.Add(storeDocument.IdDocument);
								session.Delete(storeDocument);
							}

							var thing = item.Thing;

							thing.RevertSoldStatus();
							thing.Contract.Sold = false;
							var contract = thing.Contract;

							// Loan status rules match DeleteRemovingThing: Sold stays Sold, dated
							// by the latest other Sale, while another thing is still sold, and
							// otherwise the loan becomes Saled, dated by the thing's Alienation.
							if (contract is Loan && contract.Status == ContractStatus.Sold)
							{
								var loan = contract as Loan;
								loan.Status = loan.Things.Any(x => x.Id != thing.Id && x.Status == ThingStatus.Sold) ? ContractStatus.Sold : ContractStatus.Saled;

								if (loan.Status == ContractStatus.Saled)
								{
									loan.StatusDate = session.Get<Alienation>(thing.IdAlienation).Date;
								}
								else if (loan.Status == ContractStatus.Sold)
								{
									loan.StatusDate = session.Query<Sale>()
										.Where(x => x.IdContract == loan.IdContract && x.Thing.Id != thing.Id)
										.Max(x => x.Date);
								}
							}

							session.Update(thing);
						}

						// Distinct drops repeated ids, and each Document is deleted with an HQL
						// statement that takes the id as a positional Int32 parameter.
						foreach (var docId in documentIds.Distinct())
						{
							session.Delete(@"FROM Document ED WHERE ED.Id = ?", docId, NHibernateUtil.Int32);
						}

						session.Delete(receipt);

						// The log still reads ReceiptNo, Date and Total from the in-memory receipt
						// after session.Delete has been called on it.
						session.Save(new EventsLog(receipt.IdCompany, userSymbol, string.Format("Usunięcie wydania wewnętrznego towaru: {0}, z dnia: {1:d}, na kwotę {2:C}", receipt.ReceiptNo, receipt.Date, receipt.Total)));

						transaction.Commit();
					}
				}
			}, @"Błąd podczas usuwania danych!");
		}

		/// <summary>
		/// Chooses the log text by the event's runtime type, and the first matching branch wins.
		/// Payments, purchase payments and refunds log an amount, prolongations and repurchase
		/// terms log the new due date, and the rest log only the contract number and date. An event
		/// of a type not listed writes no log.
		/// </summary>
		private void SaveDeleteLog(ISession session, Contract contract, Event ev, string userSymbol)
		{
			if (ev is Payment)
			{
				session.Save(new EventsLog(contract.IdCompany, userSymbol, string.Format("Usunięcie spłaty pożyczki: {0}, z dnia: {1:d}, na kwotę: {2:C}",
					contract.ContractNo, ev.Date, (ev as Payment).TotalGross)));
            }
            else if (ev is Prolongate)
			{
				session.Save(new EventsLog(contract.IdCompany, userSymbol, string.Format("Usunięcie prolongaty pożyczki: {0}, z dnia: {1:d}, do daty: {2:d}",
					contract.ContractNo, ev.Date, (ev as Prolongate).DueDate)));
			}
			else if (ev is Alienation)
			{
				session.Save(new EventsLog(contract.IdCompany, userSymbol, string.Format("Usunięcie przewłaszczenia towaru umowy: {0}, z dnia: {1:d}", 
					contract.ContractNo,ev.Date)));
			}
			else if (ev is Contact)
			{
				session.Save(new EventsLog(contract.IdCompany, userSymbol, string.Format("Usunięcie kontaktu z klientem w umowie pożyczki: {0}, z dnia: {1:d}",
					contract.ContractNo, ev.Date)));
			}
			else if (ev is Charge)
			{
				session.Save(new EventsLog(contract.IdCompany, userSymbol, string.Format("Usunięcie opłaty innej w umowie pożyczki: {0}, z dnia: {1:d}",
					contract.ContractNo, ev.Date)));
			}
			else if (ev is RepurchaseTerm)
			{
				session.Save(new EventsLog(contract.IdCompany, userSymbol, string.Format("Usunięcie prolongaty umowy: {0}, z dnia: {1:d}, do daty: {2:d} ",
					contract.ContractNo, ev.Date, (ev as RepurchaseTerm).DueDate)));
			}
			else if (ev is PurchasePayment)
			{
				session.Save(new EventsLog(contract.IdCompany, userSymbol, string.Format("Usunięcie odstąpienia od umowy zakupu: {0}, z dnia: {1:d}, kwota: {2:C}",
					contract.ContractNo, ev.Date, (ev as PurchasePayment).TotalGross)));
            }
            else if (ev is Refund)
            {
                session.Save(new EventsLog(contract.IdCompany, userSymbol, string.Format("Usunięcie zwrotu nadwyżki z umowy: {0}, z dnia: {1:d}, kwota: {2:C}",
                    contract.ContractNo, ev.Date, (ev as Refund).Amount)));
            }
		}

		/// <summary>
		/// Deletes a standalone event by id and throws if it does not exist. Its EventDocument
		/// links are loaded before the transaction begins. Then the links, the distinct linked
		/// Document rows and the event are deleted in that order. A log entry is written only for
		/// Expense, Supplement and Balance events.
		/// </summary>
		public void DeleteEvent(int idEvent, string userSymbol)
		{
			HandleException(() =>
			{
				using (ISession session = SessionFactory.OpenSession())
				{
					Event ev = session.Get<Event>(idEvent);

					if (ev == null)
					{
						throw new Exception("Nieprawidłowy identyfikator operacji!");
					}

					ICriteria criteria = session.CreateCriteria<EventDocument>();
					criteria.Add(Restrictions.Eq("IdEvent", ev.Id));
					var documents = criteria.List<EventDocument>();

					using (ITransaction transaction = session.BeginTransaction())
					{
						foreach (EventDocument eventDocument in documents)
						{
							session.Delete(eventDocument);
						}

						// The ids come from the list already loaded in memory, so they can still
						// be read after the link rows themselves were deleted.
						foreach (int idDocument in documents.Select(x => x.IdDocument).Distinct())
						{
							session.Delete(@"FROM Document ED WHERE ED.Id = ?", idDocument, NHibernateUtil.Int32);
						}

						session.Delete(ev);

						// The log fields are read from ev after session.Delete, because the object
						// stays usable in memory until commit.
						if (ev is Expense)
						{
							var exoense = ev as Expense;
							session.Save(new EventsLog(exoense.IdCompany, userSymbol, string.Format("Usunięcie wydatku: {0}, z dnia: {1:d} na kwotę: {2:C}",
								exoense.DocumentNo, ev.Date, exoense.Amount)));
						}
						else if (ev is Supplement)
						{
							var supplement = ev as Supplement;
							session.Save(new EventsLog(supplement.IdCompany, userSymbol, string.Format("Usunięcie uzupełnienia kasy: {0}, z dnia: {1:d}, na kwotę: {2:C}",
								supplement.DocumentNo, ev.Date, supplement.Amount)));
						}
						else if (ev is Balance)
						{
							var balance = ev as Balance;
							session.Save(new EventsLog(balance.IdCompany, userSymbol, string.Format("Usunięcie salda kasy z dnia: {0:d}. Kwota salda: {1:C}",
								ev.Date, balance.Balance)));
						}
						
						transaction.Commit();

					}
				}
			}, @"Błąd podczas usuwania danych!");
		}

		public IDataViewLoader GetEventsLoader()
		{
			return new EventsViewLoader(SessionFactory);
		}

		/// <summary>
		/// Finds the highest Id among the company's Balance events, then sums the Balance property
		/// over every Event of the company whose Id is at or above it, including that Balance row.
		/// Example: Balance 40 holds 500, and events 41 (+20) and 42 (-5) give 515.
		/// </summary>
		public decimal GetLastBalance(int idCompany)
		{
			using (ISession session = SessionFactory.OpenSession())
			{
				ICriteria criteria = session.CreateCriteria(typeof(Balance));
				criteria.Add(Restrictions.Eq("IdCompany", idCompany));
				criteria.SetProjection(Projections.Max("Id"));

				var balanceId = criteria.UniqueResult<int>();
				
				criteria = session.CreateCriteria(typeof(Event));
				criteria.Add(Restrictions.Eq("IdCompany", idCompany));
				criteria.Add(Restrictions.Ge("Id", balanceId));
				criteria.SetProjection(Projections.Sum("Balance"));

				return criteria.UniqueResult<decimal>();
			}
		}

		/// <summary>
		/// Works like GetLastBalance, but only Balance events dated on or before the given date are
		/// considered, and only events up to that date are summed.
		/// </summary>
		public decimal GetBalance(DateTime date, int idCompany)
		{
			using (ISession session = SessionFactory.OpenSession())
			{
				ICriteria criteria = session.CreateCriteria(typeof(Balance));
				criteria.Add(Restrictions.Eq("IdCompany", idCompany));
				criteria.Add(Restrictions.Le("Date", date));
				criteria.SetProjection(Projections.Max("Id"));

				var balanceId = criteria.UniqueResult<int>();

				criteria = session.CreateCriteria(typeof(Event));
				criteria.Add(Restrictions.Eq("IdCompany", idCompany));
				criteria.Add(Restrictions.Ge("Id", balanceId));
				criteria.Add(Restrictions.Le("Date", date));
				criteria.SetProjection(Projections.Sum("Balance"));

				return criteria.UniqueResult<decimal>();
			}
		}

		/// <summary>
		/// Oznaczenie umowy
		/// </summary>
		public void MarkContract(int contractId, int mark)
		{
			// The change is written by the explicit Flush. No transaction is opened here.
			HandleException(() =>
			{
				using (ISession session = SessionFactory.OpenSession())
				{
					var contract = session.Get<Contract>(contractId);
					contract.Mark = mark;
					session.Update(contract);
					session.Flush();

				}
			}, @"Błąd podczas modyfikacji danych!");
		}

		public Purchase GetPurchase(int idContract)
		{
			using (ISession session = SessionFactory.OpenSession())
			{
				return session.Get<Purchase>(idContract);
			}
		}
		/// <summary>
		/// Loads an invoice by id and throws a Polish message if none exists, which HandleException
		/// then handles.
		/// </summary>
		public Invoice GetInvoice(int idInvoice)
		{
			return HandleException(() =>
			{
				using (ISession session = SessionFactory.OpenSession())
				{
					var invoice = session.Get<Invoice>(idInvoice);

					if (invoice == null)
					{
						throw new Exception("Nieprawidłowy identyfikator dokumentu sprzedaży!");
					}

					return invoice;
				}
			}, @"Błąd podczas pobierania danych dokumentu sprzedaży!");
		}

		/// <summary>
		/// Returns the invoice whose IdParent equals the given id, or null if there is none.
		/// SetMaxResults(1) keeps UniqueResult to at most one row.
		/// </summary>
		public Invoice GetCorrectingInvoice(int idInvoice)
		{
			return HandleException(() =>
			{
				using (ISession session = SessionFactory.OpenSession())
				{
					var criteria = session.CreateCriteria<Invoice>();
					criteria.Add(Expression.Eq("IdParent", idInvoice));
					criteria.SetMaxResults(1);

					return criteria.UniqueResult<Invoice>();
				}
			}, @"Błąd podczas pobierania danych dokumentu sprzedaży!");
		}

		/// <summary>
		/// Uaktualnienie danych dodatkowych
		/// </summary>
		public void UpdateAnnotations(int idContract, string desctiption, string userSymbol)
		{
			HandleException(() =>
			{
				using (ISession session = SessionFactory.OpenSession())
				{
					Contract contract = session.Get<Contract>(idContract);

					// edited records the change as 'old' -> 'new' for the log entry, so the old
					// Description must be captured before it is overwritten.
					var edited = "'" + contract.Description + "' -> '" + desctiption + "'";

					contract.Description = desctiption;

					using (ITransaction transaction = session.BeginTransaction())
					{
						session.Save(contract);
						session.Save(new EventsLog(contract.IdCompany, userSymbol, string.Format("Modyfikacja danych dodatkowych w umowie: {0}\n{1}", contract.ContractNo, edited)));
						transaction.Commit();
					}
				}
			}, @"Błąd podczas zapisu danych umowy pożyczki!");
		}

		public void UpdatePlenipotentiary(int idContract, string plenipotentiary, string userSymbol)
		{
			HandleException(() =>
			{
				using (ISession session = SessionFactory.OpenSession())
				{
					Contract contract = session.Get<Contract>(idContract);

					// The old Plenipotentiary is captured for the log before it is overwritten, in
					// the same 'old' -> 'new' form.
					var edited = "'" + contract.Plenipotentiary + "' -> '" + plenipotentiary + "'";

					contract.Plenipotentiary = plenipotentiary;

					using (ITransaction transaction = session.BeginTransaction())
					{
						session.Save(contract);
						session.Save(new EventsLog(contract.IdCompany, userSymbol, string.Format("Modyfikacja danych pełnomocnika w umowie: {0}\n{1}", contract.ContractNo, edited)));
						transaction.Commit();
					}
				}
			}, @"Błąd podczas zapisu danych umowy!");
		}

		/// <summary>
		/// Delegates to IsLastContract for Loan contracts.
		/// </summary>
		public bool IsLastLoanContract(Number identifier, int idCompany)
		{
			return IsLastContract<Loan>(identifier, idCompany);
		}

		/// <summary>
		/// Delegates to IsLastContract for Purchase contracts.
		/// </summary>
		public bool IsLastPurchaseContract(Number identifier, int idCompany)
		{
			return IsLastContract<Purchase>(identifier, idCompany);
		}
		
		/// <summary>
		/// Takes the company's greatest InvoiceNo through a Max projection and returns true only
		/// when its RawNumber equals the given one.
		/// </summary>
		public bool IsLastInvoice(Number identifier, int idCompany)
		{
			using (ISession session = SessionFactory.OpenSession())
			{
				ICriteria criteria = session.CreateCriteria(typeof(Invoice));
				criteria.Add(Restrictions.Eq("IdCompany", idCompany));
				PropertyProjection rawNumber = Projections.Property<Invoice>((x) => x.InvoiceNo);
				criteria.SetProjection(Projections.Max(rawNumber));

				var lastNumber = criteria.UniqueResult<Number>();
				
				return lastNumber.RawNumber == identifier.RawNumber;
			}
		}

		/// <summary>
		/// Generic form of the same check: the greatest ContractNo among contracts of type T for
		/// the company is compared by RawNumber with the identifier.
		/// </summary>
		public bool IsLastContract<T>(Number identifier, int idCompany) where T : Contract
		{
			using (ISession session = SessionFactory.OpenSession())
			{
				ICriteria criteria = session.CreateCriteria(typeof(T));
				criteria.Add(Restrictions.Eq("IdCompany", idCompany));
				PropertyProjection rawNumber = Projections.Property<T>((x) => x.ContractNo);
				criteria.SetProjection(Projections.Max(rawNumber));

				var lastNumber = criteria.UniqueResult<Number>();
				
				return lastNumber.RawNumber == identifier.RawNumber;
			}
		}

		/// <summary>
		/// Returns the thing's Quantity minus the StoreView Quantity under the same id, with a null
		/// StoreView quantity counted as zero. Example: 5 − 3 gives 2, and 5 − null gives 5.
		/// </summary>
		public decimal GetThingOut(int idThing)
		{
			using (ISession session = SessionFactory.OpenSession())
			{
				var thing = session.Get<Thing>(idThing);
				var storeView = session.Get<StoreView>(idThing);

				return thing.Quantity - (storeView.Quantity ?? 0);
			}
		}
	}
}
