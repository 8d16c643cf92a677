/*
 * Maintenance dialog that rebuilds database indexes on a background task. When the task ends, it
 * reports success or failure on the UI thread and closes. OperationStarted keeps Save and Cancel
 * disabled until the rebuild finishes, so the dialog cannot be closed or started twice meanwhile.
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
    public class DatabaseRebuildIndexesViewModel : DatabaseTaskViewModel
    {
        public DatabaseRebuildIndexesViewModel()
            : base(
                Resources.DATABASE_REBUILD_INDEXES,
                Resources.DATABASE_REBUILD_INDEXES_HEADER,
                Resources.DATABASE_REBUILD_INDEXES_DESCRIPTION,
                Resources.DATABASE_REBUILD_INDEXES_DESCRIPTION2,
                Resources.DATABASE_REBUILD_INDEXES_ACTION)
        {

        }

        protected override bool OnSaving()
        {
            OperationStarted = true;
            // Created unstarted so the continuation is attached before the rebuild can run.
            var task = new Task(() =>
            {
                var service = ServiceLocator.GetService<IMaintenanceService>();
                service.RebuildIndexes();
            });
            // Runs after success or failure, and the dispatcher call lets it update the view and
            // buttons.
            task.ContinueWith(t => View.Dispatcher.BeginInvoke(new Action(() =>
            {
                OperationStarted = false;
                if (task.Exception != null)
                {
                    MessageBox.ShowError(Resources.DATABASE_REBUILD_INDEXES_ERROR, task.Exception, View);
                }
                else
                {
                    MessageBox.ShowMessage(Resources.DATABASE_REBUILD_INDEXES_SUCCESS);
                }

                // The view closes after either message.
                View.Close();
            })), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
            task.Start();
            // Returns false, leaving the close to the continuation above.
            return false;
        }
    }
}
