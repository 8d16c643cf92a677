/*
 * Maintenance dialog that drops the database on a background task and then restarts the
 * application. The user must confirm first; declining leaves everything untouched. After the task
 * ends, the dialog restarts on both success and failure, showing an error message first if the
 * drop failed. It starts a new process of the program and shuts the current one down.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Services.Model;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using MessageBox = Ellenia.Core.Gui.Model.Base.MessageBox;

namespace Ellenia.Pawnshop.Gui.Model.Main
{
    public class DatabaseCreateViewModel : DatabaseTaskViewModel
    {
        public DatabaseCreateViewModel()
            : base(
                Resources.DATABASE_CREATE_NEW, 
                Resources.DATABASE_CREATE_NEW_HEADER, 
                Resources.DATABASE_CREATE_NEW_DESCRIPTION, 
                Resources.DATABASE_CREATE_NEW_DESCRIPTION2, 
                Resources.DATABASE_CREATE_NEW_ACTION)
        {

        }

		protected override bool OnSaving()
		{
            // Declining the confirmation returns false before OperationStarted is set, so the
            // buttons stay enabled and nothing is dropped.
            if (!MessageBox.ShowQuestion(Resources.DATABASE_CREATE_NEW_CONFIRMATION, true, false, View))
            {
                return false;
            }

			OperationStarted = true;
            var task = new Task(() =>
            {
                var service = ServiceLocator.GetService<IMaintenanceService>();
                service.DropDatabase();
            });
			// Runs on the dialog's dispatcher whether or not DropDatabase threw.
			task.ContinueWith(t => View.Dispatcher.BeginInvoke(new Action(() =>
			{
				OperationStarted = false;
				// No success message is shown; a failure is reported, and the restart below
				// follows in both cases.
				if (task.Exception != null)
				{
					MessageBox.ShowError(Resources.DATABASE_CREATE_NEW_ERROR, task.Exception, View);
				}

				// Joins the AppDomain's base directory and friendly name to name the program to
				// start again.
				var app = new ProcessStartInfo
					          {
						          FileName = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.FriendlyName
					          };
				Process.Start(app);
				// The current instance shuts down right after the new process is launched.
				Application.Current.Shutdown();
			})), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
			task.Start();
			// Returns false; the restart and shutdown in the continuation end the dialog instead.
			return false;
		}
    }
}
