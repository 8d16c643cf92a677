using System;
using System.IO;
using System.Linq;
using Ellenia.Core.Services.Helpers;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Maintenance;
using Ellenia.Core.Services.Model.Security;
using NHibernate.Criterion;

namespace Ellenia.Core.Services
{
    /// <summary>
    /// Maintenance service: the database through DatabaseManager, updates, authentication, SMS and
    /// the start of the services. The program's services supply the database scripts, the
    /// permission list and the update source by overriding the virtual members.
    /// </summary>
    public class CoreMaintenanceService : BaseManager, ICoreMaintenanceService
    {
        private readonly CoreConfigurationService _configuration = new CoreConfigurationService();

        /// <summary>
        /// The core has no database scripts of its own.
        /// </summary>
        public virtual IDatabaseUpdatesProvider GetDatabaseUpdatesProvider()
        {
            return null;
        }

        /// <summary>
        /// All permissions joined, given to a new administrator; the core defines none.
        /// </summary>
        public virtual string JoinPermissions()
        {
            return string.Empty;
        }

        private DatabaseManager CreateDatabaseManager()
        {
            return new DatabaseManager(GetConnectionString(), GetDatabaseUpdatesProvider(), Logger);
        }

        protected Setting GetSetting(int id, int idCompany)
        {
            return _configuration.GetSetting(id, idCompany);
        }

        protected void UpdateSetting(Setting setting, int idCompany, string userSymbol)
        {
            _configuration.UpdateSetting(setting, idCompany, userSymbol);
        }

        #region ICoreMaintenanceService members

        /// <summary>
        /// Creates or updates the database at the server's start. The licence is the client's, so
        /// here the database is checked as a demo's; one that rule refuses is left as it is, and
        /// false returned: the client checks it again with its licence at its start.
        /// </summary>
        public virtual bool Start(Version version)
        {
            try
            {
                CheckDatabase(version, true);
                return true;
            }
            catch (LicenceException ex)
            {
                Logger.Warn(ex.Message + " " + ex.Details);
                return false;
            }
        }

        /// <summary>
        /// Actions run when a company starts work; the core has none.
        /// </summary>
        public virtual void StartingActions(int idCompany)
        {
        }

        public Company GetCompany(int id)
        {
            return _configuration.GetCompany(id, false);
        }

        #endregion

        #region IDatabaseService members

        /// <summary>
        /// Without force a backup is made only when automatic backups are on and none was made
        /// today. The backup goes to path, or to defaultPath when path does not exist; the oldest
        /// backups beyond the configured maximum are deleted.
        /// </summary>
        public void BackupData(bool force, string path, string defaultPath)
        {
            HandleException(() =>
            {
                if (!force && !(GetSetting(CoreSettings.CoreIdentifiers.AutoBackups, 0)?.BoolValue ?? false))
                    return;

                var backupPath = GetBackupPath(path, defaultPath);
                if (!force && Directory.GetFiles(backupPath, DateTime.Today.ToString("yyyyMMdd") + "_??????.bak").Any())
                    return;

                CreateDatabaseManager().CreateBackup(backupPath);

                var maxBackups = GetSetting(CoreSettings.CoreIdentifiers.MaxBackups, 0)?.IntValue ?? 0;
                if (maxBackups > 0)
                {
                    foreach (var file in Directory.GetFiles(backupPath, "????????_??????.bak").OrderByDescending(x => x).Skip(maxBackups))
                        File.Delete(file);
                }
            }, "Błąd podczas tworzenia kopii bazy danych!");
        }

        private string GetBackupPath(string path, string defaultPath)
        {
            var backupPath = !string.IsNullOrEmpty(path) && Directory.Exists(path) ? path : defaultPath;
            Directory.CreateDirectory(backupPath);
            return backupPath;
        }

        /// <summary>
        /// The files come with their full paths.
        /// </summary>
        public void RestoreDatabase(string backupFile, string[] archiveFiles, string path)
        {
            HandleException(() => CreateDatabaseManager().RestoreBackup(backupFile, archiveFiles ?? new string[0]),
                "Błąd podczas odtwarzania bazy danych!");
        }

        /// <summary>
        /// Drops the main database and its archives; the client's next start (its database step,
        /// CheckDatabase) creates a new one.
        /// </summary>
        public void DropDatabase()
        {
            HandleException(() => CreateDatabaseManager().DropDatabase(true, true), "Błąd podczas usuwania bazy danych!");
        }

        public virtual void RepairDatabaseConnection()
        {
            throw new NotSupportedException("Naprawa połączenia z bazą danych nie jest dostępna");
        }

        /// <summary>
        /// The version of the last database update script.
        /// </summary>
        public string GetDatabaseVersion()
        {
            return HandleException(() => GetDatabaseUpdatesProvider().GetLastVersion(), "Błąd podczas odczytu wersji bazy danych!");
        }

        public DatabaseInfo CheckDatabase(Version version, bool isDemo)
        {
            return HandleException(() =>
            {
                var manager = CreateDatabaseManager();
                return new DatabaseInfo { Created = manager.Update(version, isDemo), Size = manager.DatabaseSize() };
            }, "Błąd podczas aktualizacji bazy danych!");
        }

        public void RebuildIndexes()
        {
            HandleException(() => CreateDatabaseManager().RebuildIndexes(), "Błąd podczas przebudowy indeksów bazy danych!");
        }

        /// <summary>
        /// Moves old data to the archive database and backs the archive up like BackupData.
        /// </summary>
        public void ArchiveDatabase(string path, string defaultPath)
        {
            HandleException(() =>
            {
                var manager = CreateDatabaseManager();
                var archiveName = manager.ArchiveData();
                if (archiveName != null)
                    manager.CreateArchiveBackup(GetBackupPath(path, defaultPath), archiveName);
            }, "Błąd podczas archiwizacji bazy danych!");
        }

        public void ValidateArchiveDatabase()
        {
            HandleException(() => CreateDatabaseManager().ValidateArchiveData(), "Błąd podczas sprawdzania bazy archiwum!");
        }

        #endregion

        #region IUpdatesService members

        /// <summary>
        /// The core has no update source; the program's services override this.
        /// </summary>
        public virtual Update CheckUpdates(Version current, License license)
        {
            return null;
        }

        /// <summary>
        /// Checks only when the updates setting is on.
        /// </summary>
        public virtual Update StartupCheckUpdates(Version current, License license)
        {
            var setting = GetSetting(CoreSettings.CoreIdentifiers.GetUpdates, 0);
            return setting != null && setting.BoolValue ? CheckUpdates(current, license) : null;
        }

        /// <summary>
        /// The installer of an update found by CheckUpdates; the core has none.
        /// </summary>
        public virtual byte[] GetUpdate(Update update)
        {
            return null;
        }

        public void ChangeLogRead(int companyId, string version)
        {
            _configuration.UpdateSetting(CoreSettings.CoreIdentifiers.LastViewedChangelog, version, companyId, null);
        }

        #endregion

        #region ISecurityService members

        /// <summary>
        /// The internal user; before the first configuration a new one with every permission.
        /// </summary>
        public User GetAdmin()
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    return session.CreateCriteria<User>()
                        .Add(Restrictions.Eq("Internal", true))
                        .AddOrder(Order.Asc("Id"))
                        .SetMaxResults(1)
                        .UniqueResult<User>()
                        ?? new User { Internal = true, IsActive = true, Symbol = "Administrator", Name = "Administrator", Permissions = JoinPermissions() };
                }
            }, "Błąd podczas pobierania danych użytkownika!");
        }

        /// <summary>
        /// An unknown, deleted or blocked user, a wrong password or a point the user is not given
        /// gives a context that is not authenticated. Users with all points (Points null) or chosen
        /// points may switch points.
        /// </summary>
        public SecurityContext Authenticate(string login, string password, int IdCompany)
        {
            return HandleException(() =>
            {
                using (var session = SessionFactory.OpenSession())
                {
                    var user = session.CreateCriteria<User>()
                        .Add(Restrictions.Eq("Symbol", login))
                        .Add(Restrictions.Eq("IsActive", true))
                        .UniqueResult<User>();

                    if (user == null || user.IsBlocked || !CoreConfigurationService.VerifyPassword(password, user.Password))
                        return new SecurityContext();

                    // A user given chosen points logs in only at one of them.
                    var points = string.IsNullOrEmpty(user.Points) ? null : user.Points.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
                    if (points != null && !points.Contains(IdCompany))
                        return new SecurityContext();

                    var permissions = (user.Permissions ?? string.Empty).Split(new[] { CorePermissions.SEPARATOR }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    if (user.Points != string.Empty)
                        permissions.Add(CorePermissions.USER_CHANGE_POINTS);

                    return new SecurityContext
                    {
                        IsAuthenticated = true,
                        IsInternal = user.Internal,
                        Id = user.Id,
                        Symbol = user.Symbol,
                        Name = user.Name,
                        Permissions = permissions.ToArray(),
                        Points = points,
                        Signature = user.Signature,
                        PasswordChanged = user.PasswordChanged
                    };
                }
            }, "Błąd podczas logowania użytkownika!");
        }

        #endregion

        #region ISmsService members

        /// <summary>
        /// Returns the status the gateway gave.
        /// </summary>
        public string SendSms(SmsSettings settings, string phoneNo, string message)
        {
            return HandleException(() => SmsSenderManager.GetSender(settings).Send(phoneNo, message).Status,
                "Błąd podczas wysyłania wiadomości SMS!");
        }

        /// <summary>
        /// Sends through the gateway set in the global settings.
        /// </summary>
        public string SendSms(string phoneNo, string message)
        {
            var settings = new SmsSettings
            {
                SmsGateway = GetSetting(CoreSettings.CoreIdentifiers.SmsGateway, 0)?.IntValue ?? 0,
                SmsParameter1 = GetSetting(CoreSettings.CoreIdentifiers.SmsParameter1, 0)?.Value,
                SmsParameter2 = GetSetting(CoreSettings.CoreIdentifiers.SmsParameter2, 0)?.Value
            };
            if (string.IsNullOrEmpty(settings.SmsParameter1) || string.IsNullOrEmpty(settings.SmsParameter2))
                throw new Exception("Ustaw parametry logowania dla bramki SMS");

            return SendSms(settings, phoneNo, message);
        }

        #endregion
    }
}
