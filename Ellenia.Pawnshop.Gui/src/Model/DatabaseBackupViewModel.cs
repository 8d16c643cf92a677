/*
 * Dialog model that runs a database backup on a background task and shows when the newest backup
 * file was created. Saving sets OperationStarted, starts the backup and returns at once. The
 * continuation clears the flag, reports success or the error, and reads the backup folder again
 * for the newest creation time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.Model.Main;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Gui.View;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Core.Gui;

namespace Ellenia.Pawnshop.Gui.Model
{
	public class DatabaseBackupViewModel : DatabaseTaskViewModel
	{
        public DatabaseBackupViewModel() : base (Resources.DATABASE_BACKUP, Resources.DATABASE_BACKUP_HEADER, Resources.DATABASE_BACKUP_DESCRIPTION, Resources.DATABASE_BACKUP_DESCRIPTION2, Resources.DATABASE_BACKUP_ACTION, new DatabaseBackupView())
        {
            BackupPath = Folders.BackupsPath;
            BackupPathCommand = new DelegateCommand(OnBackupPath);
            SetLastBackupDate();
        }

        /// <summary>
        /// Returns false straight away. The outcome is shown later by the continuation, not through
        /// the return value.
        /// </summary>
        protected override bool OnSaving()
        {
            OperationStarted = true;
            var task = new Task(() => 
            {
                var maintenanceService = ServiceLocator.GetService<IMaintenanceService>();
                maintenanceService.BackupData(true, Folders.BackupsPath, Folders.DefaultBackupsPath);
            });

            // Runs whether the backup succeeded or threw, and task.Exception is set only on
            // failure, which selects the message. The continuation is scheduled on the calling
            // context and its body goes through the view's dispatcher, so OperationStarted and
            // BackupDate change on the UI thread.
            task.ContinueWith(t => 
            {
                View.Dispatcher.BeginInvoke(new Action(() =>
                {
                    OperationStarted = false;
                    if (task.Exception != null)
                    {
                        MessageBox.ShowError(Resources.DATABASE_BACKUP_ERROR, task.Exception);
                    }
                    else
                    {
                        MessageBox.ShowMessage(Resources.DATABASE_BACKUP_SUCCESS, false);
                    }

                    SetLastBackupDate();
                }));
            }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
            task.Start();

            return false;
        }

        public DelegateCommand BackupPathCommand { get; set; }

        private void OnBackupPath()
        {
            Process.Start(BackupPath);
        }

        public bool AutoBackup { get; set; }
        public string BackupPath { get; set; }

        private string _backupDate;
        public string BackupDate
        {
            get { return _backupDate; }
            set { SetProperty(ref _backupDate, value, () => BackupDate); }
        }

        /// <summary>
        /// Takes the latest creation time among all files in the backup folder, whatever their
        /// names, written in the current culture's format. An empty folder gives an empty string.
        /// </summary>
        private void SetLastBackupDate()
        {
            var files = Directory.GetFiles(Folders.BackupsPath);

            if (files.Length > 0)
            {
                BackupDate = files.Select(x => new FileInfo(x).CreationTime).Max().ToString();
            }
            else
            {
                BackupDate = "";
            }
        }
    }
}
