/*
 * Runs the index-rebuild dialog on the shared database task dialog with its default view. Saving
 * locks the dialog, rebuilds indexes on a background task, then reports the error or success on
 * the UI thread and closes the view.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Properties;
using Ellenia.Core.Services.Model;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ellenia.Core.Gui.Model.Main
{
    public class DatabaseRebuildIndexesViewModel : DatabaseTaskViewModel
    {
        public DatabaseRebuildIndexesViewModel()
            : base(Resources.DATABASE_REBUILD_INDEXES, Resources.DATABASE_REBUILD_INDEXES_HEADER, Resources.DATABASE_REBUILD_INDEXES_DESCRIPTION, Resources.DATABASE_REBUILD_INDEXES_DESCRIPTION2, Resources.DATABASE_REBUILD_INDEXES_ACTION)
        {
        }

        #region Base methods
        protected override bool OnSaving()
        {
            OperationStarted = true;
            Task task = new Task(() => ServiceLocator.GetService<ICoreMaintenanceService>().RebuildIndexes());
            // Scheduled on the current synchronization context and also dispatched through the
            // view's Dispatcher; it runs for both faulted and successful tasks.
            task.ContinueWith(t => View.Dispatcher.BeginInvoke((Action)(() =>
            {
                OperationStarted = false;
                if (task.Exception != null)
                    MessageBox.ShowError(Resources.DATABASE_REBUILD_INDEXES_ERROR, task.Exception, View);
                else
                    MessageBox.ShowMessage(Resources.DATABASE_REBUILD_INDEXES_SUCCESS, false);
                View.Close();
            })), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
            task.Start();
            // Returns without completing the save; the continuation closes the view.
            return false;
        }

        #endregion
    }
}
