/*
 * Runs a database backup from a task view and shows when the newest backup was made. The
 * constructor fills BackupPath and the newest backup time. OnSaving starts the maintenance
 * service's BackupData on a worker task and returns at once. A continuation on the UI thread then
 * clears the busy flag, reports success or the error, and reads the newest backup time again. The
 * backup time comes from the creation times of the files in Folders.BackupsPath, so it reflects
 * whatever files are in that folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ellenia.Core.Gui.Helpers;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Model.Main;
using Ellenia.Core.Gui.Properties;
using Ellenia.Core.Gui.View;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Gui.Model
{
    public class DatabaseBackupViewModel : DatabaseTaskViewModel
    {
        #region Fields

        private string _backupDate;

        #endregion

        #region Constructors

        public DatabaseBackupViewModel()
            : base(Resources.DATABASE_BACKUP,
                    Resources.DATABASE_BACKUP_HEADER,
                    Resources.DATABASE_BACKUP_DESCRIPTION,
                    Resources.DATABASE_BACKUP_DESCRIPTION2,
                    Resources.DATABASE_BACKUP_ACTION,
                    new DatabaseBackupView())
        {
            // Read once here and not updated afterwards, so the folder command opens the path that
            // was current when the view model was built.
            this.BackupPath = Folders.BackupsPath;
            this.BackupPathCommand = new DelegateCommand(OnBackupPath);
            // Called before the view is shown, so BackupDate is filled on first display.
            // Directory.GetFiles throws if the backup folder does not exist, and that exception
            // leaves the constructor.
            this.SetLastBackupDate();
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Returns false before the backup has finished. OperationStarted stays true until the
        /// continuation resets it, whatever the outcome.
        /// </summary>
        protected override bool OnSaving()
        {
            this.OperationStarted = true;

            // Created unstarted, so the continuation is attached before any work runs.
            var saveTask = new Task(() =>
            {
                  ServiceLocator.GetService<ICoreMaintenanceService>().BackupData(true, Folders.BackupsPath, Folders.DefaultBackupsPath);
            });

            // TaskContinuationOptions.None runs the continuation after success and after failure.
            // FromCurrentSynchronizationContext captures the caller's context, so OnSaving must be
            // called on the UI thread or it throws InvalidOperationException. The body also goes
            // through the view's dispatcher, so bound properties and message boxes are touched on
            // the UI thread.
            saveTask.ContinueWith(t => this.View.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.OperationStarted = false;

                // A faulted task exposes an AggregateException that wraps whatever BackupData
                // threw. Reading it here also marks it as observed.
                if (saveTask.Exception != null)
                {
                    MessageBox.ShowError(Resources.DATABASE_BACKUP_ERROR, saveTask.Exception);
                }
                else
                {
                    MessageBox.ShowMessage(Resources.DATABASE_BACKUP_SUCCESS, false);
                }

                // Runs after both outcomes, so the displayed date always matches the folder
                // contents.
                this.SetLastBackupDate();

            })), CancellationToken.None, TaskContinuationOptions.None,
                   TaskScheduler.FromCurrentSynchronizationContext());

            saveTask.Start();

            return false;
        }

        #endregion

        #region BackupPath

        public DelegateCommand BackupPathCommand { get; set; }

        private void OnBackupPath()
        {
            // Passing a folder path to Process.Start opens that folder in the Windows shell.
            System.Diagnostics.Process.Start(this.BackupPath);
        }

        #endregion

        #region AutoBackup

        public bool AutoBackup { get; set; }

        #endregion

        #region BackupPath
        //Sciezka kopii

        public string BackupPath { get; set; }
        #endregion

        #region BackupDate
        //Data ostatniej kopii

        public string BackupDate
        {
            get { return _backupDate; }
            set { SetProperty(ref _backupDate, value, () => BackupDate); }
        }

        private void SetLastBackupDate()
        {
            var list = Directory.GetFiles(Folders.BackupsPath);

            // Picks the latest creation time among the files directly in the folder; subfolders
            // are not searched. The time is formatted with the current culture. For example, files
            // created at 10:00 and 12:30 give the 12:30 value. An empty folder gives an empty
            // string, so Max is never called on an empty sequence.
            this.BackupDate = list.Length > 0 ? list.Select(x => new FileInfo(x).CreationTime).Max().ToString() : "";
        }

        #endregion
    }
}
