/*
 * Shows a modal dialog reporting a finished export, with buttons to open the exported file or its
 * folder. ShowMessage is the only public entry: it builds an instance titled from resources. Show
 * then creates the view with this object as DataContext and blocks until the dialog closes; the
 * view's buttons bind to the three commands.
 */
using Ellenia.Core.Gui.View.Base;
using System.Windows;
using System.Diagnostics;
using System.IO;
using Ellenia.Core.Gui.Properties;

namespace Ellenia.Core.Gui.Model.Base
{
    public class ExportMessageBox : ViewModel
    {
        private const string INFO_ICON = "/Core.Gui;component/View/Images/info.png";
        private ExportMessageBoxView _view;
        private string _title;
        private string _message;
        private string _icon;

        /// <summary>
        /// Owner is read from the application's main window when the object is built, so the dialog
        /// is parented on whichever window is main at that moment.
        /// </summary>
        private ExportMessageBox(string title, string message, string file)
        {
            Message = message;
            Title = title;
            File = file;
            Owner = Application.Current.MainWindow;
            Icon = INFO_ICON;
            ShowFolderCommand = new DelegateCommand(OnShowFolder);
            OpenFileCommand = new DelegateCommand(OnOpenFile);
            CloseCommand = new DelegateCommand(OnClose);
        }

        public static void ShowMessage(string message, string file)
        {
            new ExportMessageBox(Resources.DIALOG_MESSAGE, message, file)
                .Show();
        }

        private bool? Show()
        {
            _view = new ExportMessageBoxView
            {
                Owner = Owner,
                DataContext = this
            };
            return _view.ShowDialog();
        }

        private void OnShowFolder()
        {
            var fi = new FileInfo(File);
            // DirectoryName gives the containing folder, so for C:\Exports\a.csv the shell opens
            // C:\Exports.
            Process.Start(fi.DirectoryName);
        }

        private void OnOpenFile()
        {
            Process.Start(File);
        }

        private void OnClose()
        {
            // _view is assigned only in Show, so this command works only while the dialog is open;
            // DialogResult false makes ShowDialog return false.
            _view.DialogResult = false;
            _view.Close();
        }

        public string File { get; set; }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value, () => Title); }
        }

        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value, () => Message); }
        }

        public string Icon
        {
            get { return _icon; }
            set { SetProperty(ref _icon, value, () => Icon); }
        }

        public DelegateCommand ShowFolderCommand { get; set; }

        public DelegateCommand OpenFileCommand { get; set; }

        public DelegateCommand CloseCommand { get; set; }

        private Window Owner { get; set; }
    }
}
