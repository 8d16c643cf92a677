/*
 * Extends the core maintenance service for the pawnshop. It supplies the database update provider
 * and the permission list, and runs start-up work: an optional background refresh of the interest
 * rate setting from a remote XML file, and an optional SMS scheduler start. Program updates come
 * first from a local folder and otherwise from the update server; a downloaded installer is saved
 * locally, and GetUpdate reads it back from that folder. Company start-up runs the base actions
 * and then generates automatic tasks.
 */
using Ellenia.Core.Services;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Config;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Utils;
using NHibernate;
using NHibernate.Criterion;
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Xml;

namespace Ellenia.Pawnshop.Services
{
    public class MaintenanceService : CoreMaintenanceService, IMaintenanceService
    {
        /// <summary>
        /// Setting ids passed to GetSetting and UpdateSetting.
        /// </summary>
        private const int ActualizeInterestRateSetting = 210;
        private const int InterestRateSetting = 5;
        private const int SmsActiveSetting = 410;

        public override IDatabaseUpdatesProvider GetDatabaseUpdatesProvider()
        {
            return new DatabaseUpdateProvider(Assembly.GetExecutingAssembly());
        }

        public override string JoinPermissions()
        {
            return Permissions.JoinPermissions();
        }

        /// <summary>
        /// The base start runs first; a failure in rate loading or SMS setup is passed to TryRun
        /// and does not undo it. Returns whether the base start found the database ready.
        /// </summary>
        public override bool Start(Version version)
        {
            var database = base.Start(version);
            TryRun(() =>
            {
                StartLoadInterestRate();
                StartSmsSchedule();
                return true;
            });
            return database;
        }
        private void StartLoadInterestRate()
        {
            // The refresh runs only when the setting exists and is on.
            Setting setting = GetSetting(ActualizeInterestRateSetting, 0);
            if (setting == null || !setting.BoolValue) return;
            // Runs on the thread pool, so Start does not wait for the download. Any exception in
            // the worker ends it without changing the setting.
            ThreadPool.QueueUserWorkItem(x =>
            {
                try
                {
                    decimal? value = LoadInterestRate();
                    if (value.HasValue)
                    {
                        Setting s = GetSetting(InterestRateSetting, 0);
                        // The setting is written only when the downloaded rate differs from the
                        // stored one.
                        if (value.Value != s.DecimalValue)
                        {
                            s.DecimalValue = value.Value;
                            UpdateSetting(s, 0, null);
                        }
                    }
                }
                catch (Exception)
                {
                
                }
            }, this);
        }

        /// <summary>
        /// Returns the rate from the first entry with id "ref", but only if its effective date is
        /// not in the future. Otherwise it returns null. Failures are logged and rethrown wrapped
        /// with a fixed message.
        /// </summary>
        private decimal? LoadInterestRate()
        {
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    // This assignment is process-wide and applies to every later connection made
                    // through ServicePointManager.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    // The address comes from the "nbp_url" app setting, with a built-in default.
                    string data = webClient.DownloadString(AppSetting.Get("nbp_url", "https://www.nbp.pl/xml/stopy_procentowe.xml"));

                    XmlDocument doc = new XmlDocument();
                    // With no resolver, external resources named in the XML are not fetched.
                    doc.XmlResolver = null;
                    doc.LoadXml(data);

                    XmlNodeList nodes = doc.SelectNodes("/stopy_procentowe/tabela/pozycja");
                    foreach (XmlElement node in nodes)
                    {
                        if (node.Attributes["id"].Value == "ref")
                        {
                            // The date comes in ISO form and the rate with a decimal comma.
                            DateTime obowiazuje = DateTime.Parse(node.Attributes["obowiazuje_od"].Value, CultureInfo.InvariantCulture);
                            if (obowiazuje <= DateTime.Now)
                            {
                                return decimal.Parse(node.Attributes["oprocentowanie"].Value, CultureInfo.GetCultureInfo("pl-PL"));
                            }
                            // Only the first "ref" entry is checked; if it is not yet in force,
                            // the result is null.
                            break;
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw new Exception("Błąd podczas próby połaczenia z serwerem", ex);
            }
        }

        private void StartSmsSchedule()
        {
            Setting setting = GetSetting(SmsActiveSetting, 0);
            // A missing setting counts as off.
            if (setting?.BoolValue ?? false)
            {
                SmsScheduler.Start();
            }
        }

        /// <summary>
        /// An update in the local updates folder wins; otherwise the update server is asked, and
        /// the installer it gives is kept in the local folder, from which GetUpdate reads it.
        /// </summary>
        public override Core.Services.Model.Update CheckUpdates(Version current, Core.Services.Model.License license)
        {
            return HandleException(() =>
            {
                var manager = new UpdateManager();
                var update = manager.CheckLocalUpdates(current);
                if (update == null)
                {
                    // The core license is copied field by field into the pawnshop license type for
                    // the remote request.
                    update = manager.CheckRemoteUpdates(current, new Model.Config.License
                    {
                        Name = license.Name,
                        Address = license.Address,
                        Nip = license.Nip,
                        LicenseNo = license.LicenseNo,
                        UpdatesTo = license.UpdatesTo,
                        DatabaseCreated = license.DatabaseCreated
                    }, false);
                    if (update != null)
                        manager.SaveLocal(update);
                }
                // Only the version and file name are passed back to the caller.
                return update == null ? null : new Core.Services.Model.Update { Version = update.Version, FileName = update.FileName };
            }, "Błąd podczas sprawdzania aktualizacji programu!");
        }

        public override byte[] GetUpdate(Core.Services.Model.Update update)
        {
            // The folder is UpdatesPath with the version text appended directly. This is the
            // folder that CheckUpdates keeps the installer in.
            return HandleException(() => File.ReadAllBytes(Path.Combine(Folders.UpdatesPath + update.Version, update.FileName)),
                "Błąd podczas pobierania aktualizacji programu!");
        }

        public override void StartingActions(int idCompany)
        {
            // Base start-up actions run before automatic tasks are generated for the company.
            base.StartingActions(idCompany);
            new ScheduleService().GenerateAutoTasks(idCompany);
        }
    }
}
