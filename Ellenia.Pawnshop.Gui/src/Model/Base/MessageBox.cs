/*
 * Implements the application's own modal message dialog as a view model bound to MessageBoxView.
 * Static ShowError, ShowMessage and ShowQuestion helpers build an instance with a fixed title, the
 * message, optional details, which of the OK/Yes/No buttons are visible, an icon path and an
 * optional extra-confirmation flag. They then show it modally. Yes and OK close the view with a
 * true result and No with false. The question helpers return that result, with a window closed any
 * other way counting as false. Yes can be disabled until Confirm is set when ExtraConfirmation is
 * on.
 */
using System;
using Ellenia.Pawnshop.Gui.View.Base;
using System.Windows;

namespace Ellenia.Pawnshop.Gui.Model.Base
{
    #region class MessageBox

    public class MessageBox : ViewModel
    {
        /// <summary>
        /// Relative image paths, assigned to Icon for the view to bind to.
        /// </summary>
        private const string INFO_ICON = "../images/info.png";
        private const string WARN_ICON = "../images/warning.png";
        private const string STOP_ICON = "../images/stop.png";

        /// <summary>
        /// Created anew by each Show; the button handlers close whichever view is current.
        /// </summary>
        private View.Base.MessageBoxView _view;
        private string _title;
        private string _message;
        private string _details;
        private string _icon;
        private bool _yesVisible;
        private bool _noVisible;
        private bool _okVisible;
        private bool _extraConfirmation;
        private bool _confirm;

        private MessageBox()
        {
            Owner = Application.Current.MainWindow;

            OkCommand = new DelegateCommand(OnOk);
            YesCommand = new DelegateCommand(OnYes);
            NoCommand = new DelegateCommand(OnNo);
        }

        /// <summary>
        /// Uses the application's main window as owner.
        /// </summary>
        private MessageBox(string title, string message, string details, bool showOk, bool showYes, bool showNo, string icon, bool extraConfirm) 
            : this(title, message, details, showOk, showYes, showNo, icon, extraConfirm, Application.Current.MainWindow)
        {
        }

        private MessageBox(string title, string message, string details, bool showOk, bool showYes, bool showNo, string icon, bool extraConfirm, Window owner)
        {
            OkVisible = showOk;
            NoVisible = showNo;
            YesVisible = showYes;

            Message = message;
            Details = details;
            Title = title;
            Owner = owner;
            Icon = icon;
            ExtraConfirmation = extraConfirm;

            OkCommand = new DelegateCommand(OnOk);
            YesCommand = new DelegateCommand(OnYes);
            NoCommand = new DelegateCommand(OnNo);

        }

        public static void ShowError(string message)
        {
            ShowError(message, null);
        }

        public static void ShowError(string message, Exception exception)
        {
            // Without an exception, details are empty, so DetailsVisible is false and no details
            // are shown.
            var messageBox = new MessageBox("Komunikat o błędzie", message, (exception == null ? "" : exception.ToString()), true, false, false, STOP_ICON, false);
            messageBox.Show();
        }

        public static void ShowError(string message, Exception exception, Window owner)
        {
            var messageBox = new MessageBox("Komunikat o błędzie", message, (exception == null ? "" : exception.ToString()), true, false, false, STOP_ICON, false,owner);
            messageBox.Show();
        }

        public static void ShowMessage(string message, bool warning = false)
        {
            var messageBox = new MessageBox("Komunikat programu", message, null, true, false, false, warning ? WARN_ICON : INFO_ICON, false);
            messageBox.Show();
        }

        /// <summary>
        /// Unlike the overload above, the owner defaults to null here and is passed through as is,
        /// so the dialog has no owner window unless one is given.
        /// </summary>
        public static void ShowMessage(string message, string details, bool warning = false, Window owner = null)
        {
            var messageBox = new MessageBox("Komunikat programu", message, details, true, false, false, warning ? WARN_ICON : INFO_ICON, false, owner);
            messageBox.Show();
        }

        /// <summary>
        /// With confirm set to true, Yes starts disabled (see YesEnabled) until Confirm becomes
        /// true.
        /// </summary>
        public static bool ShowQuestion(string message, bool warning = false, bool confirm = false)
        {
            var messageBox = new MessageBox("Potwierdzenie operacji", message, null, false, true, true, warning ? WARN_ICON : INFO_ICON, confirm);
            // Only the Yes button yields true; No or closing the window yields false.
            return messageBox.Show().GetValueOrDefault();
        }

        /// <summary>
        /// Always uses the stop icon, regardless of content.
        /// </summary>
        public static bool ShowQuestion(string message, string details, Window owner)
        {
            var messageBox = new MessageBox("Potwierdzenie operacji", message, details, false, true, true, STOP_ICON, false, owner);
            return messageBox.Show().GetValueOrDefault();
        }

        public static bool ShowQuestion(string message, Window owner)
        {
            var messageBox = new MessageBox("Potwierdzenie operacji", message, null, false, true, true, INFO_ICON, false, owner);
            return messageBox.Show().GetValueOrDefault();
        }

        /// <summary>
        /// Owner and DataContext are set before ShowDialog, which blocks until a button handler or
        /// the user closes the view.
        /// </summary>
        private bool? Show()
        {
            _view = new MessageBoxView();
            _view.Owner = Owner;
            _view.DataContext = this;
            return _view.ShowDialog();
        }

        private void OnYes()
        {
            _view.DialogResult = true;
            _view.Close();
        }

        private void OnNo()
        {
            _view.DialogResult = false;
            _view.Close();
        }

        /// <summary>
        /// OK reports the same true result as Yes.
        /// </summary>
        private void OnOk()
        {
            _view.DialogResult = true;
            _view.Close();
        }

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

        public string Details
        {
            get { return _details; }
            set
            {
                SetProperty(ref _details, value, () => Details);
                // DetailsVisible is derived from Details, so its change is announced here.
                OnPropertyChanged(() => DetailsVisible);
            }
        }

        public string Icon
        {
            get { return _icon; }
            set { SetProperty(ref _icon, value, () => Icon); }
        }

        public bool YesVisible
        {
            get { return _yesVisible; }
            set { SetProperty(ref _yesVisible , value, () => YesVisible); }
        }

        public DelegateCommand YesCommand { get; set; }

        public bool NoVisible
        {
            get { return _noVisible; }
            set { SetProperty(ref _noVisible, value, () => NoVisible); }
        }

        public DelegateCommand NoCommand { get; set; }

        public bool OkVisible
        {
            get { return _okVisible; }
            set { SetProperty(ref _okVisible, value, () => OkVisible); }
        }

        public DelegateCommand OkCommand { get; set; }

        public bool DetailsVisible
        {
            get { return !string.IsNullOrEmpty(Details); }
        }

        private Window Owner { get; set; }
        public bool ExtraConfirmation
        {
            get { return _extraConfirmation; }
            set
            {
                SetProperty(ref _extraConfirmation, value, () => ExtraConfirmation);
                // YesEnabled depends on both this flag and Confirm, so both setters announce it.
                OnPropertyChanged(() => YesEnabled);
            }
        }

        public bool Confirm
        {
            get { return _confirm; }
            set
            {
                SetProperty(ref _confirm, value, () => Confirm);
                OnPropertyChanged(() => YesEnabled);
            }
        }

        public bool YesEnabled
        {
            // For example, with ExtraConfirmation true and Confirm false, Yes is disabled; without
            // extra confirmation it is always enabled.
            get { return !ExtraConfirmation || Confirm; }
        }
    }
    #endregion
}
