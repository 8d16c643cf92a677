/*
 * Runs a database-restore dialog with its own view. The user picks one .bak backup file and any
 * number of archive files. The archive list starts with one empty slot; filling a slot appends
 * another empty one while fewer than five entries exist. Every file command is disabled while
 * OperationStarted is true, through the RaiseCanExecuteCommands override. Saving confirms (unless
 * Confirmation is off), then starts RestoreDatabase through a delayed action. When it ends, the
 * app relaunches itself and shuts down, even after a failure.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.Main;
using System.Diagnostics;
using System.Windows;
using MessageBox = Ellenia.Core.Gui.Model.Base.MessageBox;
using System.Threading.Tasks;
using System;
using System.Linq;
using Ellenia.Core.Gui.Properties;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Gui.Model.Main
{
    public class DatabaseRestoreViewModel : DatabaseTaskViewModel
    {
        private string _backupFile;

        public DatabaseRestoreViewModel()
            : base(Resources.DATABASE_RESTORE, Resources.DATABASE_RESTORE_HEADER, Resources.DATABASE_RESTORE_DESCRIPTION, Resources.DATABASE_RESTORE_DESCRIPTION2, Resources.DATABASE_RESTORE_ACTION, new DatabaseRestoreView())
        {
            BackupFileCommand = new DelegateCommand(OnBackupFile, CanBackupFile);
            ArchiveFileCommand = new DelegateCommand<ArchiveFile>(OnArchiveFile, CanArchiveFile);
            DeleteArchiveFileCommand = new DelegateCommand<ArchiveFile>(OnDeleteArchiveFile, CanDeleteArchiveFile);
            // Defaults to asking before restoring; callers may turn it off.
            Confirmation = true;
            // The single empty slot gives the view something to bind the first file pick to.
            ArchiveFiles = new ObservableCollection<ArchiveFile>()
            {
                new ArchiveFile()
            };
            
        }

        public bool Show(Window window)
        {
            // Makes the dialog a WPF owned window of the caller before the base Show.
            View.Owner = window;
            return Show();
        }

        #region Base methods
        protected override bool OnValidate(int page)
        {
            // This fails only when neither a backup file nor any archive file is given.
            this.Validate(() => BackupFile, x => string.IsNullOrEmpty(x) && ArchiveFiles.All(y => string.IsNullOrEmpty(y.FilePath)), "Wskaż plik kopii bazy podstawowej i/lub kapii archiwum!");
            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            // Declining leaves OperationStarted false and the dialog usable.
            if (Confirmation && !MessageBox.ShowQuestion(Resources.DATABASE_RESTORE_CONFIRMATION, true, false, View))
                return false;
            
            OperationStarted = true;
            new Action(() =>
            {
                // Empty slots are dropped here, so a backup-only restore passes an empty array.
                // BackupFile may be null when only archives were chosen, which validation allows.
                string[] archiveFiles = ArchiveFiles.Where(x => !string.IsNullOrEmpty(x.FilePath)).Select(x => x.FilePath).ToArray();
                var task = new Task(() => ServiceLocator.GetService<ICoreMaintenanceService>().RestoreDatabase(BackupFile, archiveFiles, Folders.BackupsPath));
                // This continuation is given no scheduler, so it is BeginInvoke on the view's
                // Dispatcher that moves the UI work onto the view's thread.
                task.ContinueWith(t => View.Dispatcher.BeginInvoke((Action)(() =>
                {
                    OperationStarted = false;
                    if (task.Exception != null)
                        MessageBox.ShowError(Resources.DATABASE_RESTORE_ERROR, task.Exception, View);
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.FriendlyName
                    });
                    Application.Current.Shutdown();
                })));
                task.Start();
            }).StartWithDelay(1000);

            return false;
        }
        #endregion

        #region File paths

        public DelegateCommand BackupFileCommand
        { get; set; }

        private void OnBackupFile()
        {
            OpenFileDialog dlg = new OpenFileDialog()
            {
                Filter = "Pliki kopii danych (*.bak)|*.bak",
                InitialDirectory = Folders.BackupsPath,
                AddExtension = true
            };
            // EndsWith is case-sensitive, so "data.BAK" cancels the OK and the dialog stays open.
            dlg.FileOk += (s, e) => e.Cancel = !dlg.FileName.EndsWith(".bak");
            bool? res = dlg.ShowDialog(View);
            // ShowDialog returns a nullable; only an explicit true takes the file.
            if (res.HasValue && res.Value)
                BackupFile = dlg.FileName;
        }

        private bool CanBackupFile()
        {
            return !OperationStarted;
        }
        #endregion


        #region Archive files

        public DelegateCommand<ArchiveFile> ArchiveFileCommand
        {
            get; set;
        }

        private void OnArchiveFile(ArchiveFile item)
        {
            OpenFileDialog dlg = new OpenFileDialog()
            {
                Filter = "Pliki archiwum danych (*.arc*)|*.arc*",
                InitialDirectory = Folders.BackupsPath,
                AddExtension = true
            };
            // The filter also lists names like "x.arc2", but this check accepts only names ending
            // exactly in ".arc".
            dlg.FileOk += (s, e) => e.Cancel = !dlg.FileName.EndsWith(".arc");
            bool? res = dlg.ShowDialog(View);
            if (res.HasValue && res.Value)
            {
                // Prevent duplicates
                if (ArchiveFiles.Any(x => x.FilePath == dlg.FileName))
                {
                    MessageBox.ShowError("Ten plik został już dodany na listę baz archiwalnych");
                }
                else
                {
                    // The path goes into the slot whose command was invoked; re-picking a filled
                    // slot replaces its path and can still append another empty slot.
                    item.FilePath = dlg.FileName;
                    if (ArchiveFiles.Count < 5)
                        ArchiveFiles.Add(new ArchiveFile());
                }
            }
            // Re-queries the commands so delete becomes available once a second entry exists.
            RaiseCanExecuteCommands();
        }

        private bool CanArchiveFile(ArchiveFile item)
        {
            return !OperationStarted;
        }

        public DelegateCommand<ArchiveFile> DeleteArchiveFileCommand
        {
            get; set;
        }

        private void OnDeleteArchiveFile(ArchiveFile item)
        {
            ArchiveFiles.Remove(item);
            RaiseCanExecuteCommands();
        }

        private bool CanDeleteArchiveFile(ArchiveFile item)
        {
            // Keeps at least one entry, so the list never empties through this command.
            return !OperationStarted && ArchiveFiles.Count > 1;
        }

        #endregion


        #region Properties
        public bool Confirmation
        {
            get; set;
        }

        public string BackupFile
        {
            get { return _backupFile; }
            set
            {
                SetProperty(ref _backupFile, value, () => BackupFile);
                // Every change re-queries all command states.
                RaiseCanExecuteCommands();
            }
        }

        public ObservableCollection<ArchiveFile> ArchiveFiles
        {
            get; set;
        }


        #endregion

        /// <summary>
        /// Adds the three file commands to the base refresh; it is also reached from the
        /// OperationStarted setter.
        /// </summary>
        protected override void RaiseCanExecuteCommands()
        {
            base.RaiseCanExecuteCommands();
            BackupFileCommand.RaiseCanExecuteCommand();
            ArchiveFileCommand.RaiseCanExecuteCommand();
            DeleteArchiveFileCommand.RaiseCanExecuteCommand();
        }
        
    }

    /// <summary>
    /// One archive slot; an empty or null FilePath marks it as unfilled, and SetProperty notifies
    /// the bound view.
    /// </summary>
    public class ArchiveFile : ViewModel
    {
        private string _filePath;
        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                SetProperty(ref _filePath, value, () => FilePath);
            }
        }
    }
}
