/*
 * Maintenance dialog that archives the database on a background task. When the task ends, the
 * dialog reports the result on the UI thread and closes itself. Setting OperationStarted disables
 * both buttons while the archive runs.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Services.Model;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ellenia.Pawnshop.Gui.Model.Main
{
    public class DatabaseArchiveViewModel : DatabaseTaskViewModel
    {
        public DatabaseArchiveViewModel()
            : base(
                Resources.DATABASE_ARCHIVE,
                Resources.DATABASE_ARCHIVE_HEADER,
                Resources.DATABASE_ARCHIVE_DESCRIPTION,
                Resources.DATABASE_ARCHIVE_DESCRIPTION2,
                Resources.DATABASE_ARCHIVE_ACTION)
        {

        }

        protected override bool OnSaving()
        {
            OperationStarted = true;
            // The task is created unstarted so the continuation can be attached before it runs.
            var task = new Task(() =>
            {
                var service = ServiceLocator.GetService<IMaintenanceService>();
                // Receives the configured backups folder and the default backups folder.
                service.ArchiveDatabase(Core.Gui.Folders.BackupsPath, Core.Gui.Folders.DefaultBackupsPath);
            });
            // The continuation runs whether the task failed or not, and it is marshalled to the
            // dialog's dispatcher, so it can touch the view and OperationStarted.
            task.ContinueWith(t => View.Dispatcher.BeginInvoke(new Action(() =>
            {
                OperationStarted = false;
                if (task.Exception != null)
                {
                    MessageBox.ShowError(Resources.DATABASE_ARCHIVE_ERROR, task.Exception, View);
                }
                else
                {
                    MessageBox.ShowMessage(Resources.DATABASE_ARCHIVE_SUCCESS);
                }

                // The view closes here on both success and failure.
                View.Close();
            })), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
            task.Start();
            // Returns false, so closing is left to the continuation after the task ends.
            return false;
        }
    }
}
