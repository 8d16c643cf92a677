/*
 * Checks for a program update in a dialog and then either installs it or opens an ordering page.
 * The constructor records the running version and starts a background task that asks the
 * maintenance service for an update matching that version and the license. The continuation sets
 * the status text and buttons for three cases: a failed check, no update, or an update that the
 * license may not cover. _update is shared by the task, the continuation and OnSaving. A non-null
 * value at save time means downloading and silently running the installer; null means opening the
 * ordering page.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Gui.View;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Linq.Expressions;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class UpdatesViewModel : DialogModel<object>
    {
        #region Constructors
        public UpdatesViewModel()
            : base(new UpdatesView())
        {
            // Assigned before OnStart, because the background task calls this service.
            _maintenanceService = ServiceLocator.GetService<IMaintenanceService>();

            CurrentVersion = Assembly.GetEntryAssembly().GetName().Version.ToString(4);

            OnStart();
        }
        #endregion
        #region Methods
        protected override bool OnSaving()
        {
            if (_update != null)
            {
                // Only the file name part of the update's path is kept and placed in the temp
                // folder; FileMode.Create overwrites any earlier download there.
                var fileName     = Path.Combine(Path.GetTempPath(), Path.GetFileName(_update.FileName));
                using(var stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                using(var writer = new BinaryWriter(stream))
                {
                    // The data is written inside the using blocks, so the file is flushed and
                    // closed before it is started below.
                    var data     = _maintenanceService.GetUpdate(_update);
                    writer.Write(data);
                }
                Process.Start(new ProcessStartInfo()
		        {
			        FileName  = fileName,
			        Arguments = "/SILENT"
		        });
                // Shutting down right after launch leaves the installer to replace the running
                // program.
                Application.Current.Shutdown();
            }
            else
            {
                // Reached when no installable update is held, including after the license check
                // cleared _update, and opens the ordering page with the default handler.
                Process.Start("http://www.shop-vendor.example/zamowienie.html");
            }
            return base.OnSaving();
        }

        private void OnStart()
        {
            // The save button stays hidden until the check finds a newer version.
            SaveVisible = false;
            OperationStarted = true;
            Info = "Proszę czekać, trwa wyszukiwanie aktualizacji";

            var task = new Task(() =>
            {
                _update = null;
                _update = _maintenanceService.CheckUpdates(Assembly.GetEntryAssembly().GetName().Version, App.License);
            });
            task.ContinueWith(t =>
            {
                View.Dispatcher.BeginInvoke(new Action(() =>
                {
                    OperationStarted = false;
                    CancelText = "Zamknij";
                    // Exception is set when CheckUpdates threw; that case is handled before the
                    // null test.
                    if (task.Exception != null)
                    {
                        Info = "Błąd sprawdzania aktualizacji programu";
                        Ellenia.Core.Gui.Model.Base.MessageBox.ShowError("Wystąpił błąd podczas operacji sprawdzania aktualizacji programu.", task.Exception);
                    }
                    else if (_update == null)
                    {
                        Info = "Posiadasz aktualną wersję programu";
                    }
                    else
                    {
                        SaveVisible = true;
                        try
                        {
                            // A License carrying only UpdatesTo is used to test whether the found
                            // version is covered; any exception counts as not covered.
                            new Services.Model.Config.License { UpdatesTo = App.License.UpdatesTo }.VerifyVersion(_update.Version);
                            Info = string.Format("Dostępna jest nowa wersja programu: {0}", _update.Version.ToString(4));
                            SaveText = "Aktualizuj program";
                        }
                        catch (Exception)
                        {
                            Info = string.Format("Dostępna jest nowa wersja programu: {0}{1}jednak, aby ją zainstalować musisz wykupić pakiet aktualizacji", _update.Version.ToString(4), Environment.NewLine);
                            SaveText = "Zamów aktualizacje programu";
                            // Clearing the update sends a later save to the ordering branch.
                            _update = null;
                        }
                    }
                }));
            }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
            // The task starts only after the continuation is attached.
            task.Start();
        }

        private void RaiseCanExecuteCommands()
        {
            SaveCommand.RaiseCanExecuteCommand();
        }
        #endregion
        #region OperationStarted
        private bool _operationStarted;
        public bool OperationStarted
        {
            get
            {
                return _operationStarted;
            }
            set
            {
                SetProperty(ref _operationStarted, value, () => OperationStarted);
                // Runs after every set, so SaveCommand re-queries whether it can run each time the
                // busy flag changes.
                RaiseCanExecuteCommands();
            }
        }
        #endregion
        #region CurrentVersion
        private string _currentVersion;
        public string CurrentVersion
        {
            get
            {
                return _currentVersion;
            }
            set
            {
                SetProperty(ref _currentVersion, value, () => CurrentVersion);
            }
        }
        #endregion
        #region Info
        private string _info;
        public string Info
        {
            get
            {
                return _info;
            }
            set
            {
                SetProperty(ref _info, value, () => Info);
            }
        }
        #endregion
        #region Imports/Fields
        private IMaintenanceService _maintenanceService;
        /// <summary>
        /// Holds the update found by the check; null when none was found, the check failed, or the
        /// license does not cover it.
        /// </summary>
        private Update _update;
        #endregion
    }
}
