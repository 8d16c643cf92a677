/*
 * Runs the database-archive dialog on top of the shared database task dialog. On initialization
 * the maintenance service first validates the archive database. Saving runs the archive on a
 * background task while OperationStarted locks the dialog. A continuation then unlocks it, shows
 * either the error or a success message, and closes the view.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Properties;
using Ellenia.Core.Services.Model;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ellenia.Core.Gui.Model.Main
{
    public class DatabaseArchiveViewModel : DatabaseTaskViewModel
    {
        public DatabaseArchiveViewModel()
            : base(Resources.DATABASE_ARCHIVE, Resources.DATABASE_ARCHIVE_HEADER, Resources.DATABASE_ARCHIVE_DESCRIPTION, Resources.DATABASE_ARCHIVE_DESCRIPTION2, Resources.DATABASE_ARCHIVE_ACTION)
        {
        }

        #region Base methods

        protected override void OnInitialize()
        {
            // If this throws, base.OnInitialize is not reached.
            ServiceLocator.GetService<ICoreMaintenanceService>().ValidateArchiveDatabase();
            base.OnInitialize();
        }

        protected override bool OnSaving()
        {
            OperationStarted = true;
            Task task = new Task(() => ServiceLocator.GetService<ICoreMaintenanceService>().ArchiveDatabase(Folders.BackupsPath, Folders.DefaultBackupsPath));
            // Runs whether the task faulted or not, and is marshalled to the view's dispatcher
            // before touching the UI.
            task.ContinueWith(t => View.Dispatcher.BeginInvoke((Action)(() =>
            {
                OperationStarted = false;
                if (task.Exception != null)
                    MessageBox.ShowError(Resources.DATABASE_ARCHIVE_ERROR, task.Exception, View);
                else
                    MessageBox.ShowMessage(Resources.DATABASE_ARCHIVE_SUCCESS, false);
                View.Close();
            })), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
            task.Start();
            // The save returns at once without completing; the continuation closes the dialog
            // itself.
            return false;
        }

        #endregion
    }
}
