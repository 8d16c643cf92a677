/*
 * Provides customer data access over NHibernate, plus a lookup that builds customer data from a
 * remote registry service by tax number. Every public operation opens its own session from
 * SessionFactory and disposes it before returning, so no session or tracked entity is shared
 * between calls. Each operation runs inside HandleException together with an error message. Writes
 * wrap their changes in one transaction that is committed at the end of the using block. The
 * registry lookup builds a Customer from XML replies but does not persist it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ellenia.Core.Services.BIRService;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Customers;
using NHibernate;
using NHibernate.Criterion;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Ellenia.Core.Services
{
    /// <summary>
    /// Implements customer operations for ICoreCustomerService and bulk import for
    /// IDataLoaderService; CanDeleteCustomer and DeleteUnusedCustomers are virtual so derived
    /// managers can supply their own rules.
    /// </summary>
    public class CoreCustomerService : BaseManager, ICoreCustomerService, IDataLoaderService
    {

        #region ICustomerService members

        /// <summary>
        /// Returns the mapped Customer, or null when no row has that id.
        /// </summary>
        public Customer GetCustomer(int customerId)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    return session.Get<Customer>(customerId);
                }
            }, "Błąd podczas pobierania danych klienta!");
        }

        /// <summary>
        /// Builds a criteria query with one LIKE filter per non-empty argument, joined with AND,
        /// and projects only the ids. Arguments are used as patterns exactly as given, so without %
        /// wildcards each acts as an exact match. With all three arguments empty the query has no
        /// filter and returns every customer id.
        /// </summary>
        public IList<int> GetCustomerIds(string name, string pesel, string docNumber)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    var crit = session.CreateCriteria<Customer>();

                    if (!string.IsNullOrEmpty(name))
                        crit.Add(Restrictions.Like("Name", name));

                    if (!string.IsNullOrEmpty(pesel))
                        crit.Add(Restrictions.Like("Pesel", pesel));

                    if (!string.IsNullOrEmpty(docNumber))
                        crit.Add(Restrictions.Like("DocNumber", docNumber));

                    return crit.SetProjection(Projections.Id()).List<int>();
                }
            }, "Błąd podczas pobierania danych klienta!");
        }

        /// <summary>
        /// Works like the three-argument overload, but a single identifier is matched against
        /// either Pesel or DocNumber. For example, name "Kow%" and identifier "123" return ids
        /// whose Name starts with Kow and whose Pesel or DocNumber is 123.
        /// </summary>
        public IList<int> GetCustomerIds(string name, string identifier)
        {
            return HandleException(() =>
                {
                    using (var session = SessionFactory.OpenSession())
                    {
                        var crit = session.CreateCriteria<Customer>();

                        if (!string.IsNullOrEmpty(name))
                            crit.Add(Restrictions.Like("Name", name));

                        if (!string.IsNullOrEmpty(identifier))
                            crit.Add(Restrictions.Or(Restrictions.Like("Pesel", identifier),
                                Restrictions.Like("DocNumber", identifier)));

                        return crit.SetProjection(Projections.Id()).List<int>();
                    }
                }, "Błąd podczas pobierania danych klienta!");
        }

        /// <summary>
        /// Saves the customer and its addresses in one transaction and returns its id, which
        /// NHibernate fills in during SaveOrUpdate for a new entity.
        /// </summary>
        public int UpdateCustomer(Customer item)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    using (var transaction = session.BeginTransaction())
                    {
                        // The mailing address is optional and is skipped when null, while the main
                        // Address is always saved; both are saved before the customer itself.
                        if (item.MailingAddress != null) session.SaveOrUpdate(item.MailingAddress);
                        session.SaveOrUpdate(item.Address);
                        session.SaveOrUpdate(item);

                        transaction.Commit();
                        return item.Id;
                    }
                }

            }, "Błąd podczas zapisu danych klienta!");
        }

        /// <summary>
        /// Reports whether a customer other than customerId already carries the given numbers.
        /// </summary>
        public bool ExistAnotherCustomerWithNumber(int customerId, string nip, string pesel)
        {
            return HandleException(() => 
                {
                    using (var session = SessionFactory.OpenSession())
                    {
                        // With neither number given there is nothing to compare, so no query is
                        // run.
                        if (string.IsNullOrEmpty(nip) && string.IsNullOrEmpty(pesel))
                            return false;

                        var test = session.CreateCriteria(typeof(Customer));
                        // Excluding the caller's own id lets an existing customer be saved again
                        // with its unchanged numbers.
                        test.Add(Restrictions.Not(Restrictions.Eq("Id", customerId)));

                        if (!string.IsNullOrEmpty(nip))
                            test.Add(Restrictions.Eq("Nip", nip));

                        // When both numbers are given, both must match the same row because
                        // criteria restrictions are joined with AND; nip "A" and pesel "B" find
                        // only rows having both values.
                        if (!string.IsNullOrEmpty(pesel))
                            test.Add(Restrictions.Eq("Pesel", pesel));

                        // Counts matching rows instead of loading entities, and any count above
                        // zero means another customer holds the numbers.
                        test.SetProjection(Projections.RowCount());

                        return test.UniqueResult<int>() > 0;
                    }
                }, "Błąd podczas zapisu danych klienta!");
        }

        /// <summary>
        /// Returns the id of the customer's Giodo object, or 0 when either the customer or its
        /// Giodo is missing.
        /// </summary>
        public int GetGiodoId(int customerId)
        {
            return HandleException(() =>
                {
                    using (var session = SessionFactory.OpenSession())
                    {
                        var customer = session.Get<Customer>(customerId);

                        return customer != null && customer.Giodo != null ? customer.Giodo.Id : 0;
                    }
                }, "Błąd podczas pobierania danych klienta!");
        }

        /// <summary>
        /// Masks the customer's data by calling Anonimize with "***" and persists the change,
        /// leaving the row in place. DeleteCustomer removes the row instead.
        /// </summary>
        public void AnonimizeCustomer(int customerId)
        {
            HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    var customer = session.Get<Customer>(customerId);

                    // An unknown id raises an exception instead of returning silently.
                    if (customer == null) throw new Exception("Nieprawidłowy identyfikator klienta");

                    using (var transaction = session.BeginTransaction())
                    {
                        customer.Anonimize("***");
                        session.Update(customer);
                        transaction.Commit();
                    }
                }
            }, "Błąd podczas usuwania danych klienta!");
        }

        /// <summary>
        /// Loads the entity first because session.Delete takes an object, and raises an exception
        /// for an unknown id.
        /// </summary>
        public void DeleteCustomer(int customerId)
        {
            HandleException(() =>
                {
                    using (var session = SessionFactory.OpenSession())
                    {
                        var customer = session.Get<Customer>(customerId);

                        if (customer == null) throw new Exception("Nieprawidłowy identyfikator klienta");
                        
                        using (var transaction = session.BeginTransaction())
                        {
                            session.Delete(customer);
                            transaction.Commit();
                        }
                    }
                }, "Błąd podczas usuwania danych klienta!");
        }

        /// <summary>
        /// The base rule allows no deletion; derived classes can override it.
        /// </summary>
        public virtual bool CanDeleteCustomer(int customerId)
        {
            return false;
        }

        /// <summary>
        /// Does nothing in this class and stays virtual for derived classes.
        /// </summary>
        public virtual void DeleteUnusedCustomers() { }

        /// <summary>
        /// Stores status as given, with no check of its value, and commits the update in its own
        /// transaction.
        /// </summary>
        public void ChangeCustomerState(int customerId, int status)
        {
            HandleException(() =>
                {
                    using (var session = SessionFactory.OpenSession())
                    {
                        var customer = session.Get<Customer>(customerId);
                        customer.Status = status;

                        using (var transaction = session.BeginTransaction())
                        {
                            session.Update(customer);
                            transaction.Commit();
                        }
                    }

                }, "Błąd podczas modyfikacji danych klienta!");
        }

        #endregion

        #region IDataLoaderService members

        /// <summary>
        /// Saves every imported customer and its addresses in a single transaction. An exception on
        /// any item ends the block before Commit, so none of the batch is committed. An empty list
        /// commits nothing.
        /// </summary>
        public void ImportData(IList<Customer> data)
        {
            HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    using (var transaction = session.BeginTransaction())
                    {
                        foreach (var item in data)
                        {
                            // Sets the back-reference from the Giodo object to its customer before
                            // saving, so both sides of the association point at each other.
                            item.Giodo.Customer = item;
                            // Uses the same order as UpdateCustomer: optional mailing address,
                            // then main address, then the customer.
                            if (item.MailingAddress != null) session.SaveOrUpdate(item.MailingAddress);
                            session.SaveOrUpdate(item.Address);
                            session.SaveOrUpdate(item);
                        }

                        transaction.Commit();
                    }
                }
            }, "Błąd podczas zapisu danych klienta!");
        }

        #endregion

        /// <summary>
        /// Looks up a business by nip on the remote registry service and maps the reply into a new,
        /// unsaved Customer. Returns null when the search finds nothing. Phone, email and the full
        /// address come from a second report call.
        /// </summary>
        public Customer BIRSearchCustomer(string nip)
        {
            return HandleException(() =>
                {
                    // Uses transport security with no client credentials and MTOM message
                    // encoding; the client is built from this binding and the fixed service
                    // endpoint.
                    WSHttpBinding binding = new WSHttpBinding();
                    binding.Security.Mode = SecurityMode.Transport;
                    binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                    binding.MessageEncoding = WSMessageEncoding.Mtom;
                    
					EndpointAddress address = new EndpointAddress("https://wyszukiwarkaregon.stat.gov.pl/wsBIR/UslugaBIRzewnPubl.svc");
                     
                    using (UslugaBIRzewnPublClient client = new UslugaBIRzewnPublClient(binding, address))
                    {
                        client.Open();
                        // The value returned by Zaloguj is sent with each later call and handed
                        // back to Wyloguj at the end.
                        ZalogujResponse sidRet = client.Zaloguj(new ZalogujRequest("YOUR_BIR_API_KEY"));

                        // The scope makes the outgoing message properties set below apply to calls
                        // on this client's channel until the scope is disposed.
                        using (new OperationContextScope(client.InnerChannel))
                        {
                            Customer resultCustomer = null;

                            HttpRequestMessageProperty httpRequestProperty = new HttpRequestMessageProperty();
                            // The session value travels to the service as the sid HTTP header.
                            httpRequestProperty.Headers.Add("sid", sidRet.ZalogujResult);
                            OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = httpRequestProperty;
                            DaneSzukajResponse response = client.DaneSzukaj(new DaneSzukajRequest(new ParametryWyszukiwania { Nip = nip }));

                            // An empty search result skips all parsing and yields null.
                            if (!string.IsNullOrEmpty(response.DaneSzukajResult))
                            {

                                XmlDocument doc = new XmlDocument();
                                // With no resolver set, LoadXml does not fetch external DTDs or
                                // entities referenced by the reply.
                                doc.XmlResolver = null;
                                doc.LoadXml(response.DaneSzukajResult);

                                // The .// path searches the whole document, so the first Regon
                                // element is taken wherever it sits; without one, no customer is
                                // built.
                                var regonNode = doc.SelectSingleNode(".//Regon");
                                var regon = regonNode != null ? regonNode.InnerText : null;

                                if (regon != null)
                                {
                                    // Typ "P" maps to type 2 and anything else to type 1. For type
                                    // 2 the regon value is also stored in Pesel.
                                    var type = doc.SelectSingleNode(".//Typ").InnerText == "P" ? 2 : 1;

                                    resultCustomer = new Customer
                                    {
                                        Type = type,
                                        Nip = nip,
                                        Pesel = type == 2 ? regon : null,
                                        Name = doc.SelectSingleNode(".//Nazwa").InnerText,
                                        Address = new Address
                                        {
                                            City = doc.SelectSingleNode(".//Miejscowosc").InnerText,
                                            Street = doc.SelectSingleNode(".//Ulica").InnerText,
                                            PostCode = doc.SelectSingleNode(".//KodPocztowy").InnerText,
                                        }
                                    };

                                    // Each type requests a different report, read with fiz_
                                    // prefixed fields for type 1 and praw_ fields for type 2.
                                    // Values from the report overwrite the name and address taken
                                    // from the search.
                                    if (type == 1)
                                    {
                                        var addressTypeResponse = client.DanePobierzPelnyRaport(new DanePobierzPelnyRaportRequest(regon, "PublDaneRaportDzialalnoscFizycznejCeidg"));
                                        if (!string.IsNullOrEmpty(addressTypeResponse.DanePobierzPelnyRaportResult))
                                        {
                                            // LoadXml replaces the search reply in the same
                                            // document, so the lookups below see only the report.
                                            doc.LoadXml(addressTypeResponse.DanePobierzPelnyRaportResult);

                                            resultCustomer.Name = doc.SelectSingleNode(".//fiz_nazwa").InnerText;
                                            resultCustomer.Phone = doc.SelectSingleNode(".//fiz_numerTelefonu").InnerText;
                                            resultCustomer.Email = doc.SelectSingleNode(".//fiz_adresEmail").InnerText;
                                            resultCustomer.Address.City = doc.SelectSingleNode(".//fiz_adSiedzMiejscowosc_Nazwa").InnerText;
                                            resultCustomer.Address.Street = doc.SelectSingleNode(".//fiz_adSiedzUlica_Nazwa").InnerText;
                                            resultCustomer.Address.Number = doc.SelectSingleNode(".//fiz_adSiedzNumerNieruchomosci").InnerText;
                                            var apartamentNumber = doc.SelectSingleNode(".//fiz_adSiedzNumerLokalu").InnerText; ;
                                            // A non-empty unit number is appended after a slash:
                                            // Number "12" and unit "3" give "12/3", and an empty
                                            // unit leaves "12".
                                            if (!string.IsNullOrEmpty(apartamentNumber))
                                                resultCustomer.Address.Number += "/" + apartamentNumber;
                                            resultCustomer.Address.PostCode = doc.SelectSingleNode(".//fiz_adSiedzKodPocztowy").InnerText;
                                        }
                                    }
                                    else
                                    {
                                        var addressTypeResponse = client.DanePobierzPelnyRaport(new DanePobierzPelnyRaportRequest(regon, "PublDaneRaportPrawna"));
                                        if (!string.IsNullOrEmpty(addressTypeResponse.DanePobierzPelnyRaportResult))
                                        {
                                            doc.LoadXml(addressTypeResponse.DanePobierzPelnyRaportResult);

                                            resultCustomer.Name = doc.SelectSingleNode(".//praw_nazwa").InnerText;
                                            resultCustomer.Phone = doc.SelectSingleNode(".//praw_numerTelefonu").InnerText;
                                            resultCustomer.Email = doc.SelectSingleNode(".//praw_adresEmail").InnerText;
                                            resultCustomer.Address.City = doc.SelectSingleNode(".//praw_adSiedzMiejscowosc_Nazwa").InnerText;
                                            resultCustomer.Address.Street = doc.SelectSingleNode(".//praw_adSiedzUlica_Nazwa").InnerText;
                                            resultCustomer.Address.Number = doc.SelectSingleNode(".//praw_adSiedzNumerNieruchomosci").InnerText;
                                            var apartamentNumber = doc.SelectSingleNode(".//praw_adSiedzNumerLokalu").InnerText; ;
                                            if (!string.IsNullOrEmpty(apartamentNumber))
                                                resultCustomer.Address.Number += "/" + apartamentNumber;
                                            resultCustomer.Address.PostCode = doc.SelectSingleNode(".//praw_adSiedzKodPocztowy").InnerText;
                                        }
                                    }
                                }
                            }

                            // Logout and close run on both the found and the not-found paths.
                            client.Wyloguj(new WylogujRequest(sidRet.ZalogujResult));
                            client.Close();

                            return resultCustomer;
                        }
                    }
                }, "Błąd podczas zapisu danych klienta!");
        }
    }
}
