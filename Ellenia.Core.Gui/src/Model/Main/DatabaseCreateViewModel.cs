/*
 * Runs the "create new database" dialog. After a confirmation, the maintenance service drops the
 * database on a background task while OperationStarted locks the dialog. When the task ends, any
 * error is shown. The application then starts a new instance of its own executable and shuts
 * itself down, and it does so even if the drop failed.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Properties;
using Ellenia.Core.Services.Model;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using MessageBox = Ellenia.Core.Gui.Model.Base.MessageBox;

namespace Ellenia.Core.Gui.Model.Main
{
    public class DatabaseCreateViewModel : DatabaseTaskViewModel
    {
        public DatabaseCreateViewModel()
            : base(Resources.DATABASE_CREATE_NEW, Resources.DATABASE_CREATE_NEW_HEADER, Resources.DATABASE_CREATE_NEW_DESCRIPTION, Resources.DATABASE_CREATE_NEW_DESCRIPTION2, Resources.DATABASE_CREATE_NEW_ACTION)
        {
        }

        #region Base methods

        protected override bool OnSaving()
        {
            // Declining returns false before anything starts or gets locked.
            if (!MessageBox.ShowQuestion(Resources.DATABASE_CREATE_NEW_CONFIRMATION, true, false, View))
                return false;
            OperationStarted = true;
            Task task = new Task(() => ServiceLocator.GetService<ICoreMaintenanceService>().DropDatabase());
            task.ContinueWith(t => View.Dispatcher.BeginInvoke((Action)(() =>
            {
                OperationStarted = false;
                if (task.Exception != null)
                    MessageBox.ShowError(Resources.DATABASE_CREATE_NEW_ERROR, task.Exception, View);
                // The path joins the base directory with the domain's friendly name, which for the
                // default domain is the executable's file name.
                Process.Start(new ProcessStartInfo
                {
                    FileName = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.FriendlyName
                });
                // Runs right after the new process is started, failure or not.
                Application.Current.Shutdown();
            })), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
            task.Start();
            return false;
        }

        #endregion
    }
}
