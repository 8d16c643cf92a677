/*
 * Builds SMS reminders for pawn contracts per company and sends them through a configured gateway.
 * Generate reads each company's schedule settings and collects contacts from loans and purchases
 * whose term or redemption date falls in the window since the last run. It saves those contacts
 * with event log entries and the new run date in one transaction. Send picks up contacts still
 * waiting, passes each to the sender from GetSmsSender and records the result. GetCompanies
 * decides which companies the scheduler processes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Services;
using Ellenia.Pawnshop.Services.Helpers;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Pawnshop.Services.Model;
using NHibernate.Criterion;
using NHibernate;
using NHibernate.Linq;
using Ellenia.Core.Services.Helpers;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Services
{
    public class SmsService : BaseManager
    {
        public void Generate(int idCompany)
        {
            HandleException
                (
                    () =>
                    {
                        ConfigurationService configurationService = new ConfigurationService();
                        // Only the two schedule entries and the last run date are loaded here;
                        // GetPurchaseContacts builds its message codes from this same reduced set.
                        Settings settings = configurationService.GetSettings
                            (
                                idCompany,
                                (int)DictionaryEnum.SmsLoansDays,
                                (int)DictionaryEnum.SmsPurchaseDays,
                                (int)DictionaryEnum.SmsExecutionDate
                            );

                        using (var session = SessionFactory.OpenSession())
                        {
                            // The window starts the day after the stored run date, so no day is
                            // covered twice; with no stored run date it starts today.
                            DateTime lastDate = settings.SmsExecutionDate?.AddDays(1) ?? DateTime.Today;
                            // Both helpers are iterators, so their queries run here during ToList,
                            // while the session is open and before the transaction begins.
                            List<Contact> contacts = GetLoanContacts(session, settings, idCompany, lastDate).Concat(GetPurchaseContacts(session, settings, idCompany, lastDate)).ToList();

                            using (ITransaction tr = session.BeginTransaction())
                            {
                                foreach (Contact contact in contacts)
                                {
                                    // Each contact is paired with an event log entry naming its
                                    // contract number and date; UserSymbol is empty for these
                                    // automatic contacts.
                                    session.Save(contact);
                                    session.Save(new EventsLog(idCompany, contact.UserSymbol, String.Format("Kontakt z klientem w umowie: {0}, z dnia {1:d} (auto)", contact.ContractNo, contact.Date)));
                                }

                                // The run date is stored per company; when the company has no row
                                // of its own, the company-0 row is copied and rebound to it, so
                                // the shared default row is not overwritten.
                                Setting logSetting = session.Get<Setting>(new Setting() { Id = (int)DictionaryEnum.SmsExecutionDate, IdCompany = idCompany });
                                if (logSetting == null)
                                {
                                    logSetting = session.Get<Setting>(new Setting() { Id = (int)DictionaryEnum.SmsExecutionDate, IdCompany = 0}).DeepCopy();
                                    logSetting.IdCompany = idCompany;
                                }

                                // Today is recorded even when no contacts were found, so the next
                                // window begins the following day.
                                logSetting.Value = DateTime.Today.ToString();
                                session.SaveOrUpdate(logSetting);

                                // Contacts and the run date commit together: if saving fails, the
                                // stored date is unchanged and the next run covers the same window
                                // again.
                                tr.Commit();
                            }
                        }
                    },
                    "Błąd podczas generowania wiadomości SMS!"
                );
        }

        public void Send(int idCompany)
        {
            HandleException
                (
                    () =>
                    {
                        using (var session = SessionFactory.OpenSession())
                        {
                            // Contacts left in ToSend by earlier runs are picked up again here,
                            // which is how failed sends get retried on later runs.
                            ICriteria ic = session.CreateCriteria<Contact>();
                            ic.Add(Restrictions.Eq("SmsInfo.Status", SmsStatus.ToSend));
                            ic.Add(Restrictions.Eq("IdCompany", idCompany));
                            IList<Contact> contats = ic.List<Contact>();

                            ISmsSender sender = GetSmsSender(idCompany);

                            // Without gateway credentials nothing is sent, and the contacts stay
                            // ToSend for a later run.
                            if (sender == null)
                                return;

                            foreach (Contact contact in contats)
                            {
                                SmsResult result = sender.Send(contact.SmsInfo.PhoneNo, contact.RegDescription);
                                contact.SmsInfo.Id = result.Id;
                                // Each send uses up one attempt, and a failure leaves the status
                                // ToSend until attempts reach zero. With Attempts at 2, a first
                                // failure leaves 1 and a retry on the next run; a second failure
                                // gives 0 and Failed.
                                contact.SmsInfo.Attempts--;

                                if (result.Success)
                                    contact.SmsInfo.Status = SmsStatus.Sent;
                                else if (contact.SmsInfo.Attempts == 0)
                                    contact.SmsInfo.Status = SmsStatus.Failed;

                                contact.SmsInfo.StatusDate = DateTime.Now;
                                // The gateway's status text is cut to its first 200 characters
                                // before it is stored.
                                contact.SmsInfo.StatusInfo = result.Status != null ? result.Status.Substring(0, Math.Min(200, result.Status.Length)) : null;

                                session.Update(contact);
                                // Flushing after each contact writes that result at once, so
                                // results of messages already sent are kept if a later send
                                // throws.
                                session.Flush();
                            }
                        }
                    },
                    "Błąd podczas wysyłania wiadomości SMS!"
                );
        }

        /// <summary>
        /// Returns companies with a loan or purchase SMS schedule whose stored value is not "0".
        /// The company-0 default rows are left out, and a company with both schedules appears once.
        /// </summary>
        public IList<int> GetCompanies()
        {
            using (var session = SessionFactory.OpenSession())
            {
                ICriteria ic = session.CreateCriteria<Setting>();
                ic.Add(Restrictions.In("Id", new int[] { (int)DictionaryEnum.SmsLoansDays, (int)DictionaryEnum.SmsPurchaseDays }));
                ic.Add(Restrictions.Not(Restrictions.Eq("Value", "0")));

                return ic.List<Setting>().Select(x => x.IdCompany).Where(x => x != 0).Distinct().ToList();
            }
        }

        private IEnumerable<Contact> GetLoanContacts(ISession session, Settings settings, int idCompany, DateTime lastDate)
        {
            // None turns loan reminders off for this company.
            if (settings.SmsLoansDays != ScheduleDays.None)
            {
                // The window runs from the first day not yet covered to today, both shifted by
                // the same schedule, so days missed between runs are still covered.
                DateTime dateFrom = lastDate.GetDate(settings.SmsLoansDays);
                DateTime dateTo = DateTime.Today.GetDate(settings.SmsLoansDays);

                ICriteria ic = session.CreateCriteria<LoanView>();
                // Only loans whose status value is below Redeemed are considered.
                ic.Add(Restrictions.Lt("Status", LoanStatus.Redeemed));
                ic.Add(Restrictions.Le("TermDate", dateTo));
                ic.Add(Restrictions.Ge("TermDate", dateFrom));
                ic.Add(Restrictions.Eq("IdCompany", idCompany));
                IList<LoanView> loans = ic.List<LoanView>();

                ContactScheme schema = session.Query<ContactScheme>().Where(x => x.SubType == (int)ContactSubType.Loan && x.ContactType == (int)ContactType.Sms && x.Auto == true).FirstOrDefault();
                // Without an automatic SMS scheme that has a default note, no loan message can be
                // built, so a warning is logged and no loan contacts are produced; purchase
                // contacts are still produced.
                if (string.IsNullOrEmpty(schema?.DefaultNote))
                {
                    Logger.Warn("Wprowadź domyślną treść wiadomości SMS dla umów pożyczek");
                    yield break;
                }

                foreach (var l in loans)
                {
                    // Full history is loaded for each loan, one call per loan, to reach the
                    // customer and the existing contacts.
                    LoanHistory result = new EventsService().GetLoanHistory(l.Id);
                    Customer p = result.Contract.Customer;
                    // Customers without SMS consent or a phone number are skipped. So is a loan
                    // already contacted today with this scheme, so repeated runs on one day do not
                    // queue a second message.
                    if (!p.SmsConsent || string.IsNullOrEmpty(p.Phone) || result.Events.OfType<Contact>().Any(x => x.Date.Date == DateTime.Today && x.IdSchema == schema.Id))
                    {
                        continue;
                    }

                    // Codes fill placeholders in the scheme note to build the message text; they read the
                    // point's whole settings (overdue levels among them), not only the SMS ones.
                    var codes = new Model.Reports.LoanCodes(new ConfigurationService().GetSettings(idCompany)).GetItemCodes(result);

                    // The contact is queued as ToSend; its text is the scheme note with the codes
                    // filled in, and the phone number is copied from the customer at this moment.
                    yield return new Contact()
                                {
                                    IdContract = l.Id,
                                    ContractNo = l.ContractNo,
                                    IdCompany = l.IdCompany,
                                    UserSymbol = "",
                                    Date = DateTime.Today,
                                    Time = DateTime.Now.ToLocalTime(),
                                    Schema = schema,
                                    RegDescription = schema.GetNoteValue(codes),
                                    Type = schema.ContactType,
                                    Auto = true,
                                    SmsInfo = new SmsInfo
                                    {
                                        PhoneNo = result.Contract.Customer.Phone,
                                        Status = SmsStatus.ToSend,
                                        StatusDate = DateTime.Now
                                    }
                                };
                }
            }
        }

        private IEnumerable<Contact> GetPurchaseContacts(ISession session, Settings settings, int idCompany, DateTime lastDate)
        {
            // None turns purchase reminders off for this company.
            if (settings.SmsPurchaseDays != ScheduleDays.None)
            {
                DateTime dateFrom = lastDate.GetDate(settings.SmsPurchaseDays);
                DateTime dateTo = DateTime.Today.GetDate(settings.SmsPurchaseDays);

                ICriteria ic = session.CreateCriteria<PurchaseView>();
                // Purchases that are redeemed, sold, claimed or depreciated get no reminder; every
                // other status does.
                ic.Add(Restrictions.Not(Restrictions.In("Status", new int[] { PurchaseStatus.Redeemed, PurchaseStatus.Sold, PurchaseStatus.Claimed, PurchaseStatus.Depreciated })));
                ic.Add(Restrictions.Le("RedemptionDate", dateTo));
                ic.Add(Restrictions.Ge("RedemptionDate", dateFrom));
                ic.Add(Restrictions.Eq("IdCompany", idCompany));
                IList<PurchaseView> purchases = ic.List<PurchaseView>();

                // The first matching scheme is taken, as on the loan path.
                var schema = session.QueryOver<ContactScheme>()
                    .Where(x => x.SubType == (int)ContactSubType.Purchase && x.ContactType == (int)ContactType.Sms && x.Auto == true)
                    .Take(1).SingleOrDefault();
                if (string.IsNullOrEmpty(schema?.DefaultNote))
                {
                    Logger.Warn("Wprowadź domyślną treść wiadomości SMS dla umów kupna-sprzedaży");
                    yield break;
                }

                foreach (var p in purchases)
                {
                    PurchaseHistory result = new EventsService().GetPurchaseHistory(p.Id);
                    Customer cust = result.Contract.Customer;
                    // The same skip rules apply as for loans: consent, phone number and a same-day
                    // contact with this scheme.
                    if (!cust.SmsConsent || string.IsNullOrEmpty(cust.Phone) || result.Events.OfType<Contact>().Any(x => x.Date.Date == DateTime.Today && x.IdSchema == schema.Id))
                    {
                        continue;
                    }

                    // Unlike the loan path, codes here come from the reduced SMS settings loaded
                    // in Generate.
                    var codes = new Model.Reports.PurchaseCodes(settings).GetItemCodes(result);

                    yield return new Contact()
                                {
                                    IdContract = p.Id,
                                    ContractNo = p.ContractNo,
                                    IdCompany = p.IdCompany,
                                    UserSymbol = "",
                                    Date = DateTime.Today,
                                    Time = DateTime.Now.ToLocalTime(),
                                    Schema = schema,
                                    RegDescription = schema.GetNoteValue(codes),
                                    Type = schema.ContactType,
                                    Auto = true,
                                    SmsInfo = new SmsInfo
                                    {
                                        PhoneNo = cust.Phone,
                                        Status = SmsStatus.ToSend,
                                        StatusDate = DateTime.Now
                                    }
                                };
                }
            }
        }

        private ISmsSender GetSmsSender(int idCompany)
        {
            ConfigurationService configurationService = new ConfigurationService();
            // The gateway choice and two login parameters are read for the company.
            Settings settings = configurationService.GetSettings
                (
                    idCompany,
                    (int)DictionaryEnum.SmsGateway,
                    (int)DictionaryEnum.SmsParameter1,
                    (int)DictionaryEnum.SmsParameter2
                );

            // Both parameters must be set; returning null makes Send leave all waiting contacts
            // untouched.
            if (String.IsNullOrEmpty(settings.SmsParameter1) || String.IsNullOrEmpty(settings.SmsParameter2))
            {
                Logger.Warn("Ustaw Parametry logowania dla bramki SMS");
                return null;
            }

            // SmsSenderManager picks the sender from these three settings.
            return SmsSenderManager.GetSender
                (
                    new SmsSettings
                    {
                        SmsGateway = settings.SmsGateway,
                        SmsParameter1 = settings.SmsParameter1,
                        SmsParameter2 = settings.SmsParameter2
                    }
                );
        }
    }
}
