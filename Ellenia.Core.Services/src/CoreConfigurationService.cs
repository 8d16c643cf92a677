using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using ICriterion = Ellenia.Core.Services.Model.Criteria.ICriterion;

namespace Ellenia.Core.Services
{
    /// <summary>
    /// Configuration service: companies and points, users and permission profiles, schemes,
    /// settings and the event log. Every change that carries a company and a user symbol is written
    /// to the event log in the same transaction.
    /// </summary>
    public class CoreConfigurationService : BaseManager, ICoreConfigurationService
    {
        #region ICoreConfigurationService members

        /// <summary>
        /// Configuration is required until a main company has been saved.
        /// </summary>
        public bool ConfigurationRequired()
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    // Counts instead of loading, so several rows flagged as main still give one
                    // answer.
                    return session.CreateCriteria<Company>()
                        .Add(Restrictions.Eq("IsMain", true))
                        .SetProjection(Projections.RowCount())
                        .UniqueResult<int>() == 0;
                }
            }, "Błąd podczas pobierania danych firmy!");
        }

        /// <summary>
        /// One row per user and operation type; Id holds the number of entries and Date the latest
        /// one.
        /// </summary>
        public IList<EventsLog> GetLogsSummary(IList<ICriterion> filter)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    var criteria = session.CreateCriteria<EventsLog>();
                    // Each criterion narrows the rows before grouping; an empty filter summarises
                    // the whole log.
                    foreach (var criterion in filter)
                    {
                        criteria.Add(CriteriaBuilder.Create(criterion));
                    }
                    // The aliases must match EventsLog property names for AliasToBean to fill
                    // them. Id is reused for the count, so five entries of one user and type give
                    // Id 5.
                    criteria.SetProjection(Projections.ProjectionList()
                        .Add(Projections.GroupProperty("UserSymbol"), "UserSymbol")
                        .Add(Projections.GroupProperty("Type"), "Type")
                        .Add(Projections.RowCount(), "Id")
                        .Add(Projections.Max("Date"), "Date"));
                    criteria.AddOrder(Order.Asc("UserSymbol"));
                    criteria.AddOrder(Order.Asc("Type"));
                    criteria.SetResultTransformer(Transformers.AliasToBean<EventsLog>());
                    return criteria.List<EventsLog>();
                }
            }, "Błąd podczas pobierania historii operacji!");
        }

        public void ClearEventLog()
        {
            HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    using (var transaction = session.BeginTransaction())
                    {
                        // An HQL bulk delete of every row; no log entry records the clearing
                        // itself.
                        session.CreateQuery("delete from EventsLog").ExecuteUpdate();
                        transaction.Commit();
                    }
                }
            }, "Błąd podczas usuwania historii operacji!");
        }

        #endregion

        #region ICompanyService members

        /// <summary>
        /// Returns the main company; before the first configuration an unsaved main company.
        /// </summary>
        public Company GetCompany(bool withUsers = false)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    // SetMaxResults(1) keeps UniqueResult from throwing when more than one company
                    // is flagged as main.
                    var company = session.CreateCriteria<Company>()
                        .Add(Restrictions.Eq("IsMain", true))
                        .SetMaxResults(1)
                        .UniqueResult<Company>() ?? new Company { IsMain = true };
                    // An unsaved company has Id 0 and no users to load.
                    if (withUsers && company.Id != 0)
                        company.Users = GetCompanyUsers(session, company.Id);
                    return company;
                }
            }, "Błąd podczas pobierania danych firmy!");
        }

        public Company GetCompany(int id, bool withUsers = false)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    // An unknown id gives null, not an exception.
                    var company = session.Get<Company>(id);
                    if (withUsers && company != null)
                        company.Users = GetCompanyUsers(session, company.Id);
                    return company;
                }
            }, "Błąd podczas pobierania danych firmy!");
        }

        /// <summary>
        /// Null points give every company and point.
        /// </summary>
        public IList<Company> GetCompanies(int[] points = null)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    var criteria = session.CreateCriteria<Company>();
                    // Only a null array skips the filter; the values are matched against company
                    // ids.
                    if (points != null)
                        criteria.Add(Restrictions.In("Id", points));
                    criteria.AddOrder(Order.Asc("Id"));
                    return criteria.List<Company>();
                }
            }, "Błąd podczas pobierania danych firmy!");
        }

        /// <summary>
        /// Saves the addresses before the company that references them, in one transaction.
        /// </summary>
        public int UpdateCompany(Company item, int idCompany, string userSymbol)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    using (var transaction = session.BeginTransaction())
                    {
                        // The addresses are saved first so the company row can refer to their ids;
                        // a null address is skipped.
                        if (item.Address != null) session.SaveOrUpdate(item.Address);
                        if (item.OwnerAddress != null) session.SaveOrUpdate(item.OwnerAddress);
                        if (item.MainAddress != null) session.SaveOrUpdate(item.MainAddress);
                        session.SaveOrUpdate(item);
                        // The log names the symbol, or the name when the symbol is null.
                        session.Save(new EventsLog(idCompany, userSymbol, string.Format("Zmiana danych firmy/punktu: {0}", item.Symbol ?? item.Name)));
                        transaction.Commit();
                        // For a new company this is the id assigned by the save.
                        return item.Id;
                    }
                }
            }, "Błąd podczas zapisu danych firmy!");
        }

        public void DeleteCompany(int id, int idCompany, string userSymbol)
        {
            HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    // Loaded before the transaction, so an unknown id throws before anything is
                    // written.
                    var company = session.Get<Company>(id);
                    if (company == null) throw new Exception("Nieprawidłowy identyfikator punktu");

                    using (var transaction = session.BeginTransaction())
                    {
                        session.Delete(company);
                        session.Save(new EventsLog(idCompany, userSymbol, string.Format("Usunięcie punktu: {0}", company.Symbol)));
                        transaction.Commit();
                    }
                }
            }, "Błąd podczas usuwania danych punktu!");
        }

        /// <summary>
        /// Active users allowed at the point: Points null (all, switchable), empty (all) or
        /// holding ";id;".
        /// </summary>
        private IList<User> GetCompanyUsers(ISession session, int idCompany)
        {
            // Points lists ids between semicolons, as in ";1;12;". The pattern matches one whole
            // id, so company 1 matches ";1;12;" but not ";12;".
            return session.CreateCriteria<User>()
                .Add(Restrictions.Eq("IsActive", true))
                .Add(Restrictions.Or(Restrictions.IsNull("Points"),
                    Restrictions.Or(Restrictions.Eq("Points", string.Empty),
                        Restrictions.Like("Points", string.Format("%;{0};%", idCompany)))))
                .AddOrder(Order.Asc("Symbol"))
                .List<User>();
        }

        #endregion

        #region IUserService members

        public User GetUser(string symbol)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    // Inactive users are never found. UniqueResult throws if two active users
                    // share the symbol.
                    return session.CreateCriteria<User>()
                        .Add(Restrictions.Eq("Symbol", symbol))
                        .Add(Restrictions.Eq("IsActive", true))
                        .UniqueResult<User>();
                }
            }, "Błąd podczas pobierania danych użytkownika!");
        }

        /// <summary>
        /// Maps each active user's symbol to its Points text.
        /// </summary>
        public IDictionary<string, string> GetUserWithPoints()
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    // ToDictionary throws if two active users share a symbol.
                    return session.CreateCriteria<User>()
                        .Add(Restrictions.Eq("IsActive", true))
                        .List<User>()
                        .ToDictionary(x => x.Symbol, x => x.Points);
                }
            }, "Błąd podczas pobierania danych użytkowników!");
        }

        /// <summary>
        /// Symbols of all users, deleted ones included, since they still appear in the history.
        /// </summary>
        public IList<string> GetUserSymbols()
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    return session.CreateCriteria<User>()
                        .SetProjection(Projections.Property("Symbol"))
                        .AddOrder(Order.Asc("Symbol"))
                        .List<string>();
                }
            }, "Błąd podczas pobierania danych użytkowników!");
        }

        public IList<User> GetUsers(int type = 0)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    // Type defaults to 0; only active users of exactly that type are returned.
                    return session.CreateCriteria<User>()
                        .Add(Restrictions.Eq("IsActive", true))
                        .Add(Restrictions.Eq("Type", type))
                        .AddOrder(Order.Asc("Symbol"))
                        .List<User>();
                }
            }, "Błąd podczas pobierania danych użytkowników!");
        }

        /// <summary>
        /// With setPassword the user's Password holds the new plain password, which is stored
        /// hashed; otherwise it holds the stored hash unchanged.
        /// </summary>
        public int UpdateUser(User user, bool setPassword, int IdCompany, string userSymbol)
        {
            return HandleException(() =>
            {
                // The passed user object holds the hash from here on, even if the save below
                // fails.
                if (setPassword)
                {
                    user.Password = HashPassword(user.Password);
                    user.PasswordChanged = DateTime.Now;
                }

                using (var session = SessionFactory.OpenSession())
                {
                    using (var transaction = session.BeginTransaction())
                    {
                        session.SaveOrUpdate(user);
                        session.Save(new EventsLog(IdCompany, userSymbol, string.Format("Zmiana danych użytkownika: {0}", user.Symbol)));
                        transaction.Commit();
                        return user.Id;
                    }
                }
            }, "Błąd podczas zapisu danych użytkownika!");
        }

        /// <summary>
        /// The user is deactivated, not removed, so its symbol stays in the history.
        /// </summary>
        public void DeleteUser(int id, int IdCompany, string userSymbol)
        {
            ChangeUser(id, x => x.IsActive = false, IdCompany, userSymbol, "Usunięcie użytkownika: {0}", "Błąd podczas usuwania danych użytkownika!");
        }

        public void BlockUser(int id, bool block, int IdCompany, string userSymbol)
        {
            // The log wording follows the block flag.
            ChangeUser(id, x => x.IsBlocked = block, IdCompany, userSymbol, block ? "Zablokowanie użytkownika: {0}" : "Odblokowanie użytkownika: {0}", "Błąd podczas zapisu danych użytkownika!");
        }

        /// <summary>
        /// Shared by delete and block: loads the user, applies the change and logs it in one
        /// transaction. An unknown id throws before the transaction starts.
        /// </summary>
        private void ChangeUser(int id, Action<User> change, int idCompany, string userSymbol, string description, string exceptionMessage)
        {
            HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    var user = session.Get<User>(id);
                    if (user == null) throw new Exception("Nieprawidłowy identyfikator użytkownika");

                    using (var transaction = session.BeginTransaction())
                    {
                        change(user);
                        session.Update(user);
                        // The description must contain {0}, which receives the user's symbol.
                        session.Save(new EventsLog(idCompany, userSymbol, string.Format(description, user.Symbol)));
                        transaction.Commit();
                    }
                }
            }, exceptionMessage);
        }

        public IList<PermissionProfile> GetPermissionProfiles()
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    return session.CreateCriteria<PermissionProfile>()
                        .AddOrder(Order.Asc("Name"))
                        .List<PermissionProfile>();
                }
            }, "Błąd podczas pobierania profili uprawnień!");
        }

        /// <summary>
        /// Replaces the permissions of a profile with the same name, or adds a new profile.
        /// </summary>
        public void SavePermissionProfile(string name, string permissions)
        {
            HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    using (var transaction = session.BeginTransaction())
                    {
                        // The profile is keyed by its name.
                        var profile = session.Get<PermissionProfile>(name);
                        if (profile == null)
                            session.Save(new PermissionProfile { Name = name, Permissions = permissions });
                        else
                            profile.Permissions = permissions;
                        transaction.Commit();
                    }
                }
            }, "Błąd podczas zapisu profilu uprawnień!");
        }

        public void DeletePermissionProfile(string name)
        {
            HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    using (var transaction = session.BeginTransaction())
                    {
                        var profile = session.Get<PermissionProfile>(name);
                        // An unknown name is ignored without an error.
                        if (profile != null)
                            session.Delete(profile);
                        transaction.Commit();
                    }
                }
            }, "Błąd podczas usuwania profilu uprawnień!");
        }

        /// <summary>
        /// Salted PBKDF2: "salt:hash", both Base64.
        /// </summary>
        internal static string HashPassword(string password)
        {
            // Passing a salt size makes a new random 16-byte salt on every call. The 10000
            // iterations and the 32-byte length must match VerifyPassword. Result length: 24
            // Base64 characters for the salt, one colon and 44 for the hash, 69 in all.
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, 16, 10000))
            {
                return Convert.ToBase64String(pbkdf2.Salt) + ":" + Convert.ToBase64String(pbkdf2.GetBytes(32));
            }
        }

        internal static bool VerifyPassword(string password, string stored)
        {
            // Null stored text, or text without exactly one colon, returns false instead of
            // throwing.
            var parts = (stored ?? string.Empty).Split(':');
            if (password == null || parts.Length != 2)
                return false;

            byte[] hash;
            // The stored salt is reused so that the same password gives the same hash.
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, Convert.FromBase64String(parts[0]), 10000))
            {
                hash = pbkdf2.GetBytes(32);
            }
            var expected = Convert.FromBase64String(parts[1]);
            // Compares every byte, so the time taken does not tell how much matched.
            int diff = hash.Length ^ expected.Length;
            // Starting from the length XOR makes hashes of different lengths fail even when their
            // common bytes match.
            for (int i = 0; i < hash.Length && i < expected.Length; i++)
                diff |= hash[i] ^ expected[i];
            return diff == 0;
        }

        #endregion

        #region ISchemeService members

        public Scheme GetScheme(int schemeId)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    return session.Get<Scheme>(schemeId);
                }
            }, "Błąd podczas pobierania schematu!");
        }

        /// <summary>
        /// A duplicate is saved as a new scheme of the given company.
        /// </summary>
        public int UpdateScheme(Scheme Item, bool duplicate, int companyId, string userSymbol)
        {
            return HandleException(() =>
            {
                if (duplicate)
                {
                    // The copy belongs to the given company, whichever company the source belonged
                    // to.
                    Item.IdCompany = companyId;
                    // A copy carries the original's template list; it gets a list of its own.
                    Item.Templates = new List<Template>(Item.Templates);
                }

                using (var session = SessionFactory.OpenSession())
                {
                    using (var transaction = session.BeginTransaction())
                    {
                        session.SaveOrUpdate(Item);
                        session.Save(new EventsLog(companyId, userSymbol, string.Format("Zmiana schematu: {0}", Item.Name)));
                        transaction.Commit();
                        // For a newly inserted scheme this is the id assigned by the save.
                        return Item.Id;
                    }
                }
            }, "Błąd podczas zapisu schematu!");
        }

        /// <summary>
        /// The scheme is marked deleted, not removed, since documents refer to it.
        /// </summary>
        public void DeleteScheme(int id, int companyId, string userSymbol)
        {
            ChangeScheme(id, x => x.IsDeleted = true, companyId, userSymbol, "Usunięcie schematu: {0}", "Błąd podczas usuwania schematu!");
        }

        public void SetSchemeActivation(int schemeId, bool isActive, int companyId, string userSymbol)
        {
            ChangeScheme(schemeId, x => x.IsActive = isActive, companyId, userSymbol, isActive ? "Włączenie schematu: {0}" : "Wyłączenie schematu: {0}", "Błąd podczas zapisu schematu!");
        }

        /// <summary>
        /// Shared by delete and activation: loads the scheme, applies the change and logs it with
        /// the scheme's name in one transaction. An unknown id throws before the transaction
        /// starts.
        /// </summary>
        private void ChangeScheme(int id, Action<Scheme> change, int companyId, string userSymbol, string description, string exceptionMessage)
        {
            HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    var scheme = session.Get<Scheme>(id);
                    if (scheme == null) throw new Exception("Nieprawidłowy identyfikator schematu");

                    using (var transaction = session.BeginTransaction())
                    {
                        change(scheme);
                        session.Update(scheme);
                        // The description must contain {0}, which receives the scheme's name.
                        session.Save(new EventsLog(companyId, userSymbol, string.Format(description, scheme.Name)));
                        transaction.Commit();
                    }
                }
            }, exceptionMessage);
        }

        /// <summary>
        /// Makes the scheme the default of its type for the company and the global schemes, and
        /// clears the flag on the others of that type.
        /// </summary>
        public virtual void SetAsDafaultScheme(int schemeId, int companyId)
        {
            HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    var scheme = session.Get<Scheme>(schemeId);
                    if (scheme == null) throw new Exception("Nieprawidłowy identyfikator schematu");

                    // Searching by the scheme's own type keeps the defaults of other scheme types.
                    // Company 0 holds the global schemes, so a global default of this type is
                    // cleared too.
                    var defaults = session.CreateCriteria(scheme.GetType())
                        .Add(Restrictions.Eq("IsDefault", true))
                        .Add(Restrictions.In("IdCompany", new[] { 0, companyId }))
                        .List<Scheme>();

                    using (var transaction = session.BeginTransaction())
                    {
                        // Loaded schemes are tracked by the session, so the commit writes the
                        // cleared flags and the new flag without Update calls. No event log entry
                        // is written here.
                        foreach (var item in defaults.Where(x => x.Id != scheme.Id))
                        {
                            item.IsDefault = false;
                        }
                        scheme.IsDefault = true;
                        transaction.Commit();
                    }
                }
            }, "Błąd podczas zapisu schematu!");
        }

        /// <summary>
        /// Active, not deleted schemes of the type, global ones with the company's own.
        /// </summary>
        protected IList<T> GetSchemes<T>(int idCompany) where T : Scheme
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    return SchemesCriteria<T>(session, idCompany)
                        .AddOrder(Order.Asc("SortBy"))
                        .List<T>();
                }
            }, "Błąd podczas pobierania schematów!");
        }

        /// <summary>
        /// The company's own default wins over a global one; null when there is none.
        /// </summary>
        protected T GetDefaultScheme<T>(int idCompany) where T : Scheme
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    return SchemesCriteria<T>(session, idCompany)
                        .Add(Restrictions.Eq("IsDefault", true))
                        .AddOrder(Order.Desc("IdCompany"))
                        .SetMaxResults(1)
                        .UniqueResult<T>();
                }
            }, "Błąd podczas pobierania schematów!");
        }

        private ICriteria SchemesCriteria<T>(ISession session, int idCompany) where T : Scheme
        {
            // IdCompany 0 marks global schemes shared by every company.
            return session.CreateCriteria<T>()
                .Add(Restrictions.In("IdCompany", new[] { 0, idCompany }))
                .Add(Restrictions.Eq("IsDeleted", false))
                .Add(Restrictions.Eq("IsActive", true));
        }

        #endregion

        #region ISettingsService members

        /// <summary>
        /// The company's own row wins; without one the global row (company 0) is returned.
        /// </summary>
        public Setting GetSetting(int id, int idCompany = 0)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    return FindSetting(session, id, idCompany);
                }
            }, "Błąd podczas odczytu ustawień programu!");
        }

        /// <summary>
        /// Stores the value as the company's own row, or as the global row for settings that are
        /// global only.
        /// </summary>
        public virtual void UpdateSetting(Setting setting, int idCompany, string userSymbol)
        {
            HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    using (var transaction = session.BeginTransaction())
                    {
                        // A global-only setting always goes to row 0, whichever company saves it.
                        setting.IdCompany = setting.GlobalOnly ? 0 : idCompany;
                        // Merge writes to the row with the same Id and IdCompany. A global row
                        // read through GetSetting is therefore stored again as a new company row,
                        // and the global row stays unchanged.
                        session.Merge(setting);
                        session.Save(new EventsLog(idCompany, userSymbol, string.Format("Zmiana ustawienia: {0}", setting.Name)));
                        transaction.Commit();
                    }
                }
            }, "Błąd podczas zapisu ustawień programu!");
        }

        public void UpdateSetting(int id, string value, int idCompany, string userSymbol)
        {
            // Reads the effective row first. A company without its own row gets one, built from
            // the global row but with the new value.
            var setting = GetSetting(id, idCompany);
            // Null means the setting has neither a company row nor a global row.
            if (setting == null) throw new Exception("Nieprawidłowy identyfikator ustawienia");
            setting.Value = value;
            UpdateSetting(setting, idCompany, userSymbol);
        }

        /// <summary>
        /// The visible settings, each as GetSetting gives it, in their display order.
        /// </summary>
        public IList<Setting> GetSettingList(int idCompany)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    // Rows are sorted by IdCompany, so for each id Last() takes the company's own
                    // row over the global one. Rows (7, 0) and (7, 3) give (7, 3) for company 3.
                    return session.CreateCriteria<Setting>()
                        .Add(Restrictions.In("IdCompany", new[] { 0, idCompany }))
                        .Add(Restrictions.Eq("Visible", true))
                        .AddOrder(Order.Asc("IdCompany"))
                        .List<Setting>()
                        .GroupBy(x => x.Id)
                        .Select(x => x.Last())
                        .OrderBy(x => x.SortBy)
                        .ThenBy(x => x.Id)
                        .ToList();
                }
            }, "Błąd podczas odczytu ustawień programu!");
        }

        /// <summary>
        /// Takes only the values of the imported settings, in one transaction; ids unknown here
        /// are skipped.
        /// </summary>
        public void ImportData(IList<Setting> data, int idCompany, string userSymbol)
        {
            HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    using (var transaction = session.BeginTransaction())
                    {
                        foreach (var item in data)
                        {
                            var setting = FindSetting(session, item.Id, idCompany);
                            // Only the Value of each imported item is used; the other fields come
                            // from the stored row.
                            if (setting == null) continue;

                            // Detached first, so that a global row can be stored again under the
                            // company.
                            session.Evict(setting);
                            setting.Value = item.Value;
                            setting.IdCompany = setting.GlobalOnly ? 0 : idCompany;
                            session.Merge(setting);
                        }
                        // The whole import writes one log entry, after all values have been
                        // merged.
                        session.Save(new EventsLog(idCompany, userSymbol, "Import ustawień programu"));
                        transaction.Commit();
                    }
                }
            }, "Błąd podczas importu ustawień programu!");
        }

        private Setting FindSetting(ISession session, int id, int idCompany)
        {
            // Setting has a key made of Id and IdCompany, so a Setting instance serves as the key.
            // Company 0 looks up only the global row. Other companies try their own row first.
            var setting = idCompany != 0 ? session.Get<Setting>(new Setting { Id = id, IdCompany = idCompany }) : null;
            return setting ?? session.Get<Setting>(new Setting { Id = id, IdCompany = 0 });
        }

        #endregion
    }
}
