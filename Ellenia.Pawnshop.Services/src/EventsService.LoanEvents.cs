/*
 * Records events on pawnshop contracts: taking over or alienating pledged things, settling a sold
 * loan, payments with prolongations, customer contacts and extra charges. Each method opens its
 * own NHibernate session and loads the contract. It throws before any transaction opens if the
 * contract is missing, has the wrong status or a document number is already used. Inside a single
 * transaction it saves the event, an EventsLog entry, each attached Document linked by an
 * EventDocument row and an optional Schedule bound to the contract, then updates the contract and
 * commits. Failures inside the try are logged and rethrown wrapped in a generic message.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;

using Ellenia.Core.Services;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Helpers;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Core.Services.Model.Extensions;

#endregion

namespace Ellenia.Pawnshop.Services {

	public partial class EventsService : BaseManager, IEventsService, IDataLoaderService {


		#region IEventsService Members

		/// <summary>
		/// Makes the contract's thing list match alienation.Things: contract things missing from it
		/// are dropped, things with Id 0 are attached as new, and the rest are overwritten from the
		/// incoming copy. Status checks throw before the try, so those exceptions reach the caller
		/// unlogged and unwrapped.
		/// </summary>
		public void AddAlienations(Alienation alienation, IList<Document> documents, Schedule schedule) {
			using (var session = SessionFactory.OpenSession()) {
				var contract = session.Get<Contract>(alienation.IdContract);
				if (contract == null) {
					throw new Exception("Brak umowy o podanym numerze");
				}
				if (contract.Status == ContractStatus.Archived) {
					throw new Exception("Umowa została już spłacona");
				}
				if (contract.Status == ContractStatus.Canceled) {
					throw new Exception("Umowa została już anulowana");
				}
				try {
					using (var tx = session.BeginTransaction()) {
						// The alienation is saved first so that the IdAlienation values and
						// EventDocument rows below can reference alienation.Id.
						session.Save(alienation);

                        var removedThings = new List<Thing>();
                        // Usuwanie przedmiotów z umowy
                        for (var i = contract.Things.Count - 1; i >= 0; i--) {
                            if (!alienation.Things.Any(x => x.Id == contract.Things[i].Id)) {
                                removedThings.Add(contract.Things[i]);
                                contract.Things.RemoveAt(i);
                            }
                        }

						foreach (var thing in alienation.Things) {
                            // Depends only on the contract type, so every thing gets the same
                            // status: Alienated for a Loan, Stored otherwise.
                            var st = contract is Loan ? ThingStatus.Alienated : ThingStatus.Stored;
							// An Id of 0 marks a thing not yet persisted; it is added to the
							// contract and gets a barcode only if it has none.
							if (thing.Id == 0) {
                                thing.Status = st;
								thing.IdAlienation = alienation.Id;
                                thing.Contract = contract;
                                
                                contract.Things.Add(thing);

                                UpdateThingAuction(session, null, thing.Auction1);
                                UpdateThingAuction(session, null, thing.Auction2);
                                UpdateThingAuction(session, null, thing.Auction3);

                                if (string.IsNullOrEmpty(thing.Barcode)) {
                                    thing.SetBarcodeCode(contract.IdCompany);
                                }
                            } else {
                                // First throws if the alienation carries a nonzero Id that is not
                                // on the contract; the catch below then wraps it and the
                                // transaction is not committed.
                                var t = contract.Things.First(x => x.Id == thing.Id);

                                t.Description = thing.Description;
								t.Category = thing.Category;
								t.Unit = thing.Unit;
								t.Quantity = thing.Quantity;
                                // Keeps the value being replaced before AlienationValue is
                                // overwritten.
                                t.PrevAlienationValue = t.AlienationValue;
								t.AlienationValue = thing.AlienationValue;
								t.EstimatedValue = thing.EstimatedValue;
								t.Price = thing.Price;
								t.IdAlienation = alienation.Id;

								t.AlienationType = thing.AlienationType;
                                t.Status = st;
                                t.Auction1 = UpdateThingAuction(session, thing.Auction1, t.Auction1);
                                t.Auction2 = UpdateThingAuction(session, thing.Auction2, t.Auction2);
                                t.Auction3 = UpdateThingAuction(session, thing.Auction3, t.Auction3);
                            }
                        }

                        foreach (var doc in documents) {
							session.Save(doc);
							session.Save(new EventDocument { IdDocument = doc.Id, IdEvent = alienation.Id });
						}

						if (schedule != null) {
							schedule.IdContract = contract.Id;
							session.Save(schedule);
						}

						if (contract is Loan) {
							// Recomputes the loan's pledged estimate from the things left after
							// removal, e.g. things worth 100 and 250 give 350.
							var sum = contract.Things.Sum(x => x.EstimatedTotalValue) ?? 0;
							if (sum != (contract as Loan).PawnsEstimatedValue) {
								(contract as Loan).PawnsEstimatedValue = sum;
							}
							contract.Status = ContractStatus.Saled;
							session.Save(new EventsLog(alienation.IdCompany, alienation.UserSymbol, string.Format("Przewłaszczenie towaru umowy: {0}, z dnia: {1:d}\n{2}", contract.ContractNo, contract.Date, alienation.ThingsDescAlienation)));
						} else if (contract is Purchase) {
                            (contract as Purchase).FinalPayment = alienation.FinalPayment;
                            contract.Status = ContractStatus.Saled;
							session.Save(new EventsLog(alienation.IdCompany, alienation.UserSymbol, string.Format("Przejęcie towaru umowy: {0} z dnia: {1:d}\n{2}", contract.ContractNo, contract.Date, alienation.ThingsDescAlienation)));
						}
						contract.StatusDate = alienation.Date;
						session.Update(contract);

                        // A removed thing's picture is deleted only when no other thing row shares
                        // its IdPicture, because pictures can be shared between things.
                        foreach (var thing in removedThings) {
                            if (thing.IdPicture.HasValue) {
                                var any = session.Query<Thing>().Where(x => x.Id != thing.Id && x.IdPicture == thing.IdPicture).Any();
                                if (!any) {
                                    session.Delete("FROM ThingPicture TP WHERE TP.Id = ?", thing.IdPicture.Value, NHibernateUtil.Int32);
                                }
                            }
                        }

                        // Things still without a barcode get one, and each thing with
                        // IdOriginThing 0 takes its own Id as its origin.
                        contract.Things.Foreach(x => {
                            if (string.IsNullOrEmpty(x.Barcode)) {
                                x.SetBarcodeCode(contract.IdCompany);
                            }
                            if (x.IdOriginThing == 0) {
                                x.IdOriginThing = x.Id;
                            }
                        });
                        session.Update(contract);

                        // Repeats the origin assignment for any thing whose IdOriginThing is still
                        // 0 after the first pass, then updates the contract again.
                        if (contract.Things.Any(x => x.IdOriginThing == 0)) {
                            contract.Things.Foreach(x => {
                                if (x.IdOriginThing == 0) {
                                    x.IdOriginThing = x.Id;
                                }
                            });


                            session.Update(contract);
                        }

						// Everything above commits together; if an exception skips Commit,
						// disposing the transaction rolls it back.
						tx.Commit();
					}
					return;
				} catch (Exception ex) {
					Logger.Error(ex);
					throw new Exception("Błąd podczas zapisu danych umowy pożyczki!", ex);
				}
			}
		}

		/// <summary>
		/// Settles a loan that is in status Sold, which is a different constant from the Saled set
		/// by AddAlienations. Payment and refund are both optional, and status is the target
		/// contract status.
		/// </summary>
		public void AddSaleSettlement(int idContract, Payment payment, Refund refund, int status, IList<Document> documents, Schedule schedule, string userSymbol) {
			using (var session = SessionFactory.OpenSession()) {
				var contract = session.Get<Loan>(idContract);
				if (contract == null) {
					throw new Exception("Brak umowy o podanym numerze");
				}
				if (contract.Status != ContractStatus.Sold) {
					throw new Exception("Operacja rozliczenia dostępna jest tylko dla umów nierozliczonych");
				}

				if (payment != null) {
					var crit = session.CreateCriteria(typeof(Payment));
					crit.Add(Restrictions.Eq("PaymentNo", payment.PaymentNo));
					crit.Add(Restrictions.Eq("IdCompany", payment.IdCompany));
					crit.SetProjection(Projections.Id());
					// Projecting only the Id makes this an existence check for the number within
					// the company; UniqueResult gives null when nothing matches.
					int? id = crit.UniqueResult<int?>();
					if (id.HasValue) {
						throw new Exception(string.Format("Spłata o numerze: {0} już istnieje", payment.PaymentNo));
					}
				}

				if (refund != null) {
					var crit = session.CreateCriteria(typeof(Refund));
					crit.Add(Restrictions.Eq("RefundNo", refund.RefundNo));
					crit.Add(Restrictions.Eq("IdCompany", refund.IdCompany));
					crit.SetProjection(Projections.Id());
					int? id = crit.UniqueResult<int?>();
					if (id.HasValue) {
						throw new Exception(string.Format("Zwrot o numerze: {0} już istnieje", refund.RefundNo));
					}
				}

				try {
					using (var tx = session.BeginTransaction()) {
						if (payment != null) {
							session.Save(payment);
							session.Save(new EventsLog(payment.IdCompany, payment.UserSymbol, string.Format("Spłata pożyczki: {0}, z dnia: {1:d}, na kwotę: {2:C}", contract.ContractNo, payment.Date, payment.TotalGross)));
						}

						if (refund != null) {
							if (payment != null) {
								// Links the refund to the payment saved just above, so the payment
								// must be saved first for its Id to be available.
								refund.IdRelatedPayment = payment.Id;
							}
							session.Save(refund);
							session.Save(new EventsLog(refund.IdCompany, refund.UserSymbol, string.Format("Zwrot nadwyżki: {0}, z dnia: {1:d}, na kwotę: {2:C}", contract.ContractNo, refund.Date, refund.Amount)));
						}

						// With both a payment and a refund, each document is saved once but linked
						// twice, e.g. one document gives one Document and two EventDocument rows.
						foreach (var doc in documents) {
							session.Save(doc);
							if (payment != null) {
								session.Save(new EventDocument { IdDocument = doc.Id, IdEvent = payment.Id });
							}
							if (refund != null) {
								session.Save(new EventDocument { IdDocument = doc.Id, IdEvent = refund.Id });
							}
						}

						if (schedule != null) {
							schedule.IdContract = contract.Id;
							session.Save(schedule);
						}

						if (contract.Status != status) {
							contract.Status = status;
							// The status date prefers the payment date, then the refund date, then
							// today.
							contract.StatusDate = payment?.Date ?? refund?.Date ?? DateTime.Today;

							// Payments and refunds already wrote their own log entries, so a
							// separate status-change entry is written only when neither was given.
							if (payment == null && refund == null) {
								session.Save(new EventsLog(contract.IdCompany, userSymbol, "Zmiana statusu umowy na 'Rozliczona"));
							}
						}

						session.Save(contract);
						tx.Commit();
					}
					return;
				} catch (Exception ex) {
					Logger.Error(ex);
					throw new Exception("Błąd podczas zapisu danych umowy pożyczki!", ex);
				}
			}
		}

		/// <summary>
		/// Either payment or prolongate must be non-null; the contract Id comes from the payment
		/// when present, otherwise from the prolongation. The contract is saved with the target
		/// status and with its installments up to installmentNo marked paid.
		/// </summary>
		public void AddPayment(Payment payment, Prolongate prolongate, int status, int? installmentNo, IList<Document> documents, Schedule schedule) {
			using (var session = SessionFactory.OpenSession()) {
				int? idContract = payment != null ? payment.IdContract : prolongate.IdContract;
				var contract = session.Get<Loan>(idContract);
				if (contract == null) {
					throw new Exception("Brak umowy o podanym numerze");
				}
				if (contract.Status == ContractStatus.Saled) {
					throw new Exception("Umowa została przejęta");
				}
				if (payment != null) {
					var crit = session.CreateCriteria(typeof(Payment));
					crit.Add(Restrictions.Eq("PaymentNo", payment.PaymentNo));
					crit.Add(Restrictions.Eq("IdCompany", payment.IdCompany));
					crit.SetProjection(Projections.Id());
					int? idPayment = crit.UniqueResult<int?>();
					if (idPayment.HasValue) {
						throw new Exception(string.Format("Spłata o numerze: {0} już istnieje", payment.PaymentNo));
					}
				}

				try {
					using (var tx = session.BeginTransaction()) {
						if (payment != null) {
							// Records the due date that applied before the installment loop below
							// may move NextInstallmentDate.
							payment.PrevInstallmentDate = contract.NextInstallmentDate;
							session.Save(payment);
							session.Save(new EventsLog(payment.IdCompany, payment.UserSymbol, string.Format("Spłata pożyczki: {0}, z dnia: {1:d}, na kwotę: {2:C}", contract.ContractNo, payment.Date, payment.TotalGross)));
						}

						if (prolongate != null) {
							if (payment != null) {
								prolongate.IdRelatedPayment = payment.Id;
							}
							// A prolongation moves the loan's due date to the new date.
							contract.DueDate = prolongate.DueDate;
							session.Save(prolongate);
							session.Save(new EventsLog(prolongate.IdCompany, prolongate.UserSymbol, string.Format("Przedłużenie pożyczki: {0}, z dnia: {1:d}, do dnia: {2:d}", contract.ContractNo, prolongate.Date, prolongate.DueDate)));
						}

						foreach (var doc in documents) {
							session.Save(doc);
							if (payment != null) {
								session.Save(new EventDocument { IdDocument = doc.Id, IdEvent = payment.Id });
							}
							if (prolongate != null) {
								session.Save(new EventDocument { IdDocument = doc.Id, IdEvent = prolongate.Id });
							}
						}

						if (schedule != null) {
							schedule.IdContract = contract.Id;
							session.Save(schedule);
						}

						if (contract.Status != status) {
							// This runs while contract.Status still holds the old value, so
							// closing a loan as Canceled or Archived marks all its things Returned
							// and clears Mark before the status changes below.
							if (status == ContractStatus.Canceled || status == ContractStatus.Archived) {
								foreach (var thg in contract.Things) {
									thg.Status = ThingStatus.Returned;
								}
                                contract.Mark = LoanMark.None;
							}
						}

						// Installments are walked in collection order: each with Number up to
						// installmentNo is marked Paid, and the first higher one supplies
						// NextInstallmentDate. For example, with 1,2,3 and installmentNo 2,
						// installments 1 and 2 become Paid and the date comes from 3. If none is
						// higher, NextInstallmentDate stays as it was.
						if (installmentNo.HasValue) {
							foreach (var inst in contract.Installments) {
								if (inst.Number > installmentNo) {
									contract.NextInstallmentDate = inst.Date;
									break;
								} else {
									inst.Status = InstallmentStatus.Paid;
								}
							}
						}

						if (contract.Status != status) {
							contract.Status = status;
							// Without a payment, the date comes from the prolongation, which must
							// then exist.
							contract.StatusDate = payment?.Date ?? prolongate.Date;
						}

						session.Save(contract);
						tx.Commit();
					}
					return;
				} catch (Exception ex) {
					Logger.Error(ex);
					throw new Exception("Błąd podczas zapisu danych umowy pożyczki!", ex);
				}
			}
		}

		/// <summary>
		/// Saves a customer contact on any contract type; the optional SMS is sent before the
		/// transaction opens, so a failed save does not undo a message already sent.
		/// </summary>
		public void AddContact(Contact contact, List<Document> documents, Schedule schedule) {
			using (var session = SessionFactory.OpenSession()) {
				var contract = session.Get<Contract>(contact.IdContract);
				if (contract == null) {
					throw new Exception("Brak umowy o podanym numerze!");
				}

				try {
					if (contact.SmsInfo != null) {
                        // The sender's Id and status text are stored whatever the outcome. A
                        // failure with Attempts already 0 is marked TransmissionError; otherwise
                        // Attempts drops by one, e.g. from 2 to 1, and the status is left
                        // unchanged.
                        var result = GetSmsSender(contact.IdCompany).Send(contract.Customer.Phone, contact.RegDescription);
                        contact.SmsInfo.Id = result.Id;
                        if (result.Success) {
                            contact.SmsInfo.Status = SmsStatus.Delivered;
                        } else if (contact.SmsInfo.Attempts == 0) {
                            contact.SmsInfo.Status = SmsStatus.TransmissionError;
                        } else {
                            contact.SmsInfo.Attempts--;
                        }
                        contact.SmsInfo.StatusDate = DateTime.Now;
                        contact.SmsInfo.StatusInfo = result.Status;
					}

					using (var tx = session.BeginTransaction()) {
						session.Save(contact);
						session.Save(new EventsLog(contact.IdCompany, contact.UserSymbol, string.Format("Kontakt z klientem w umowie: {0}, z dnia {1:d}", contract.ContractNo, contact.Date)));
						foreach (var doc in documents) {
							session.Save(doc);
							session.Save(new EventDocument { IdDocument = doc.Id, IdEvent = contact.Id });
						}

						if (schedule != null) {
							schedule.IdContract = contract.Id;
							session.Save(schedule);
						}

						tx.Commit();
					}
					return;
				} catch (Exception ex) {
					Logger.Error(ex);
					throw new Exception("Błąd podczas zapisu danych kontaktu z klientem!", ex);
				}
			}
		}

		/// <summary>
		/// Adds a charge to a Loan only, rejecting a DocumentNo already used within the same
		/// company.
		/// </summary>
		public void AddCharge(Charge charge, List<Document> documents, Schedule schedule) {
			using (var session = SessionFactory.OpenSession()) {
				var contract = session.Get<Loan>(charge.IdContract);
				if (contract == null) {
					throw new Exception("Brak umowy o podanym numerze");
				}

				var crit = session.CreateCriteria(typeof(Charge));
				crit.Add(Restrictions.Eq("DocumentNo", charge.DocumentNo));
				crit.Add(Restrictions.Eq("IdCompany", charge.IdCompany));
				crit.SetProjection(Projections.Id());
				int? idCharge = crit.UniqueResult<int?>();
				if (idCharge.HasValue) {
					throw new Exception(string.Format("Opłata o numerze: {0} już istnieje", charge.DocumentNo));
				}

				try {
					using (var tx = session.BeginTransaction()) {
						session.Save(charge);
						session.Save(new EventsLog(contract.IdCompany, charge.UserSymbol, string.Format("Dodanie opłaty w umowie pożyczki: {0}, z dnia {1:d}", contract.ContractNo, charge.Date)));
						foreach (var doc in documents) {
							session.Save(doc);
							session.Save(new EventDocument { IdDocument = doc.Id, IdEvent = charge.Id });
						}

						if (schedule != null) {
							schedule.IdContract = contract.Id;
							session.Save(schedule);
						}

						// The contract keeps the overdue day count of its latest charge.
						contract.LastMonitDays = charge.OverdueDays;
						session.Save(contract);

						tx.Commit();
					}
					return;
				} catch (Exception ex) {
					Logger.Error(ex);
					throw new Exception("Błąd podczas zapisu danych opłaty innej!", ex);
				}
			}
		}

		#endregion
	}

}
