/*
 * Runs the database restore step of a maintenance dialog. The user picks a .bak backup file and/or
 * a .arc archive file through open-file dialogs, and validation requires at least one of them. On
 * saving, after an optional confirmation, a one-shot timer starts a task that calls
 * IMaintenanceService.RestoreDatabase. When the task ends, the UI thread clears the busy flag,
 * shows any failure and restarts the application. The file-picking commands are disabled while the
 * operation runs.
 */
using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Gui.View.Main;
using Ellenia.Pawnshop.Services.Model;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using MessageBox = Ellenia.Core.Gui.Model.Base.MessageBox;
namespace Ellenia.Pawnshop.Gui.Model.Main
{
	public class DatabaseRestoreViewModel : DatabaseTaskViewModel
	{
		private string _backupFile;
		private string _archiveFile;
		/// <summary>
		/// Keeps the one-shot timer referenced until its callback fires.
		/// </summary>
		private Timer _restoreTimer;
		public bool Confirmation
		{
			get;
			set;
		}
		public DelegateCommand BackupFileCommand
		{
			get;
			set;
		}
		public DelegateCommand ArchiveFileCommand
		{
			get;
			set;
		}
		public string BackupFile
		{
			get
			{
				return this._backupFile;
			}
			set
			{
				base.SetProperty<string>(ref this._backupFile, value, () => this.BackupFile);
				// A new file choice can change which commands are enabled, so their CanExecute is
				// queried again.
				this.RaiseCanExecuteCommands();
			}
		}
		public string ArchiveFile
		{
			get
			{
				return this._archiveFile;
			}
			set
			{
				base.SetProperty<string>(ref this._archiveFile, value, () => this.ArchiveFile);
				this.RaiseCanExecuteCommands();
			}
		}
		public DatabaseRestoreViewModel() : base(Resources.DATABASE_RESTORE, Resources.DATABASE_RESTORE_HEADER, Resources.DATABASE_RESTORE_DESCRIPTION, Resources.DATABASE_RESTORE_DESCRIPTION2, Resources.DATABASE_RESTORE_ACTION, new DatabaseRestoreView())
		{
			this.BackupFileCommand = new DelegateCommand(new Action(this.OnBackupFile), new Func<bool>(this.CanBackupFile));
			// Both pickers share CanBackupFile, so both are disabled once OperationStarted is set.
			this.ArchiveFileCommand = new DelegateCommand(new Action(this.OnArchiveFile), new Func<bool>(this.CanBackupFile));
			this.Confirmation = true;
		}
		public bool Show(Window window)
		{
			base.View.Owner = window;
			return base.Show();
		}
		protected override bool OnValidate(int page)
		{
			// The predicate marks BackupFile as invalid only when both file paths are empty.
			base.Validate<string>(() => this.BackupFile, (string x) => string.IsNullOrEmpty(x) && string.IsNullOrEmpty(this.ArchiveFile), "Wskaż plik kopii bazy podstawowej i/lub kapii archiwum!");
			return base.OnValidate(page);
		}
		protected override bool OnSaving()
		{
			if (this.Confirmation && !MessageBox.ShowQuestion(Resources.DATABASE_RESTORE_CONFIRMATION, true, false, base.View))
			{
				return false;
			}
			base.OperationStarted = true;
			// A due time of 1000 ms and a period of -1 (Timeout.Infinite) make the callback run
			// once, one second later, on a thread-pool thread.
			this._restoreTimer = new Timer(delegate(object x)
			{
				Task task = new Task(delegate
				{
					ServiceLocator.GetService<IMaintenanceService>().RestoreDatabase(this.BackupFile, this.ArchiveFile, Folders.BackupsPath);
				});
				// The continuation runs after both success and failure, and it sends its UI work
				// through the view's Dispatcher.
				task.ContinueWith(delegate(Task t)
				{
					base.View.Dispatcher.BeginInvoke(new Action(delegate
					{
						base.OperationStarted = false;
						if (task.Exception != null)
						{
							MessageBox.ShowError(Resources.DATABASE_RESTORE_ERROR, task.Exception, base.View);
						}
						// Starts the executable again from the application base directory, then
						// shuts down the current instance, whether or not the restore failed.
						Process.Start(new ProcessStartInfo
						{
							FileName = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.FriendlyName
						});
						Application.Current.Shutdown();
					}), new object[0]);
				});
				task.Start();
			}, null, 1000, -1);
			// Returns false in both branches; the outcome of the restore shows only through the
			// continuation above.
			return false;
		}
		private void OnBackupFile()
		{
			OpenFileDialog dlg = new OpenFileDialog
			{
				Filter = "Pliki kopii danych (*.bak)|*.bak",
				InitialDirectory = Folders.BackupsPath,
				AddExtension = true
			};
			dlg.FileOk += delegate(object s, CancelEventArgs e)
			{
				// Keeps the dialog open while the chosen name does not end in .bak; the check is
				// case-sensitive.
				e.Cancel = !dlg.FileName.EndsWith(".bak");
			};
			bool? flag = dlg.ShowDialog(base.View);
			if (flag.HasValue && flag.Value)
			{
				this.BackupFile = dlg.FileName;
			}
		}
		private bool CanBackupFile()
		{
			return !base.OperationStarted;
		}
		private void OnArchiveFile()
		{
			OpenFileDialog dlg = new OpenFileDialog
			{
				Filter = "Pliki kopii danych (*.arc)|*.arc",
				InitialDirectory = Folders.BackupsPath,
				AddExtension = true
			};
			dlg.FileOk += delegate(object s, CancelEventArgs e)
			{
				e.Cancel = !dlg.FileName.EndsWith(".arc");
			};
			bool? flag = dlg.ShowDialog(base.View);
			if (flag.HasValue && flag.Value)
			{
				this.ArchiveFile = dlg.FileName;
			}
		}
		protected override void RaiseCanExecuteCommands()
		{
			base.RaiseCanExecuteCommands();
			this.BackupFileCommand.RaiseCanExecuteCommand();
			this.ArchiveFileCommand.RaiseCanExecuteCommand();
		}
	}
}
