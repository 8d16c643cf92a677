/*
 * Base view model for a modal WPF dialog with Save and Cancel buttons. The constructor binds the
 * window to the model. Show runs OnInitialize, opens the window modally and returns true only when
 * Save closed it. Save runs validation and then the OnSaving hook, and Cancel runs OnCanceling.
 * Either hook can return false to keep the window open. While a hook runs, IsWorking is true and
 * both commands report they cannot execute, so the buttons stay disabled until it finishes.
 */
using System;
using System.Windows;
using Ellenia.Core.Gui.Properties;

namespace Ellenia.Core.Gui.Model.Base
{
    /// <summary>
    /// Adds an Item property with change notification, for dialogs that edit one reference-type
    /// object.
    /// </summary>
    public class DialogModel<T> : DialogModel where T : class
    {
        public DialogModel(Window view)
            : base(view)
        {

        }

        private T _item;
        public T Item
        {
            get { return _item; }
            set { SetProperty(ref _item, value, () => Item); }
        }
    }

    public class DialogModel : ValidationViewModel
    {
        public DialogModel(Window view)
        {
            View = view;

            // OnClosed runs on the window's Closed event, whichever way the window was closed.
            View.Closed += (s, e) => OnClosed();
            View.DataContext = this;

            // Both commands share OnCanOperation, so they can execute only while IsWorking is
            // false.
            SaveCommand = new DelegateCommand(OnSave, OnCanOperation);
            CancelCommand = new DelegateCommand(OnCancel, OnCanOperation);
            
            SaveVisible = true;
            SaveEnabled = true;
            CancelEnabled = true;
            CancelVisible = true;

            CancelText = Resources.DIALOG_FOOTER_CANCEL;
            SaveText = Resources.DIALOG_FOOTER_SAVE;
        }

        protected Window View
        {
            private set;
            get;
        }

        /// <summary>
        /// Save button is visible.
        /// </summary>
        private bool _saveVisible;
        public bool SaveVisible
        {
            get { return _saveVisible; }
            set { SetProperty(ref _saveVisible, value, () => SaveVisible); }
        }

        /// <summary>
        /// Save button is enabled.
        /// </summary>
        private bool _saveEnabled;
        public bool SaveEnabled
        {
            get { return _saveEnabled; }
            set 
            {
                SetProperty(ref _saveEnabled, value, () => SaveEnabled);
                // Also announces SaveCommand as changed so bindings on it re-read it; the
                // command's CanExecute itself still depends only on IsWorking.
                OnPropertyChanged(() => SaveCommand);
            }
        }

        /// <summary>
        /// Cancel button is enabled.
        /// </summary>
        private bool _cancelEnabled;
        public bool CancelEnabled
        {
            get { return _cancelEnabled; }
            set 
            { 
                SetProperty(ref _cancelEnabled, value, () => CancelEnabled);
                OnPropertyChanged(() => CancelCommand);
            }
        }

        public DelegateCommand SaveCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Cancel button is visible.
        /// </summary>
        private bool _cancelVisible;
        public bool CancelVisible
        {
            get { return _cancelVisible; }
            set { SetProperty(ref _cancelVisible, value, () => CancelVisible); }
        }

        public DelegateCommand CancelCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Cancel button text on dialog
        /// </summary>
        private string _cancelText;
        public string CancelText
        {
            get { return _cancelText; }
            set { SetProperty(ref _cancelText, value, () => CancelText); }
        }

        /// <summary>
        /// Save button text on dialog
        /// </summary>
        private string _saveText;
        public string SaveText
        {
            get { return _saveText; }
            set { SetProperty(ref _saveText, value, () => SaveText); }
        }

        public bool Show()
        {
            OnInitialize();
            var dialogResult = View.ShowDialog();

            // A null result and a false result both count as false, so only a close from OnSave
            // gives true.
            return dialogResult != null && dialogResult.Value;
        }

        protected virtual void OnInitialize()
        {
        }

        /// <summary>
        /// Runs after validation passes, with IsWorking already true; returning false keeps the
        /// dialog open.
        /// </summary>
        protected virtual bool OnSaving()
        {
            return true;
        }

        /// <summary>
        /// Returning false vetoes the cancel and keeps the dialog open.
        /// </summary>
        protected virtual bool OnCanceling()
        {
            return true;
        }

        protected virtual void OnClosed()
        {
        }

        /// <summary>
        /// Makes WPF re-query CanExecute on both commands; the IsWorking setter calls it on every
        /// change.
        /// </summary>
        protected virtual void RaiseCanExecuteCommand()
        {
            SaveCommand.RaiseCanExecuteCommand();
            CancelCommand.RaiseCanExecuteCommand();
        }

        private void OnSave()
        {
            try
            {
                // A failed validation leaves the dialog open and never reaches OnSaving.
                if (RunValidation())
                {
                    IsWorking = true;

                    if (OnSaving())
                    {
                        View.DialogResult = true;
                        View.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from validation or OnSaving are shown to the user, and the dialog
                // stays open.
                Core.Gui.Model.Base.MessageBox.ShowError(ex.Message,ex);
            }
            finally
            {
                // Runs on every path, so the buttons are re-enabled after a failure or a failed
                // validation too.
                IsWorking = false;
            }
        }

        private bool _isWorking;
        protected bool IsWorking
        {
            get { return _isWorking; }
            // Raises no change for IsWorking itself; it only makes the two commands re-query
            // CanExecute.
            set
            {
                _isWorking = value;

                RaiseCanExecuteCommand();
            }
        }

        private bool OnCanOperation()
        {
            return !IsWorking;
        }

        private void OnCancel()
        {
            try
            {
                IsWorking = true;

                if (OnCanceling())
                {
                    // DialogResult false makes Show return false.
                    View.DialogResult = false;
                    View.Close();
                }
            }
            catch (Exception e)
            {
                MessageBox.ShowError(e.Message, e);
            }
            finally
            {
                IsWorking = false;
            }
        }

        /// <summary>
        /// Static, so every dialog subclass shares one logger named after DialogModel.
        /// </summary>
        protected static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(DialogModel));
    }
}
