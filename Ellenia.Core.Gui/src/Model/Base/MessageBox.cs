/*
 * View model behind a custom dialog window, built and shown only through its static helpers. Each
 * helper chooses a title, an icon, a button layout and an optional owner, then calls Show. Show
 * either displays the view modally and returns its DialogResult, or, when given an action, shows
 * it without blocking while the action runs. The Yes and No commands set DialogResult and close
 * the view. The helpers turn that result into a bool. An exception passed to ShowError is logged
 * and expanded into the details text.
 */
using System;
using System.Windows;
using Ellenia.Core.Gui.View.Base;
using log4net;
using Ellenia.Core.Gui.Properties;

namespace Ellenia.Core.Gui.Model.Base
{
    public class MessageBox : ViewModel
    {
        private const string INFO_ICON = "/Core.Gui;component/View/Images/info.png";
        private const string WARN_ICON = "/Core.Gui;component/View/Images/warning.png";
        private const string STOP_ICON = "/Core.Gui;component/View/Images/stop.png";
        private static readonly ILog _logger = LogManager.GetLogger("Core.Gui");

        /// <summary>
        /// The one-argument overload passes a null exception, so the dialog has no details and the
        /// details section stays hidden.
        /// </summary>
        public static void ShowError(string message)
        {
            ShowError(message, null);
        }

        public static void ShowError(string message, Exception exception)
        {
            new MessageBox(Resources.DIALOG_ERROR_MESSAGE, message, ErrorDescription(exception), Buttons.Close, STOP_ICON, false).Show();
        }

        public static void ShowError(string message, Exception exception, Window owner)
        {
            new MessageBox(Resources.DIALOG_ERROR_MESSAGE, message, ErrorDescription(exception), Buttons.Close, STOP_ICON, false, owner).Show();
        }

        public static void ShowError(string message, Exception exception, Window owner, MessageBoxAction userAction)
        {
            new MessageBox(Resources.DIALOG_ERROR_MESSAGE, message, ErrorDescription(exception), Buttons.Close, STOP_ICON, false, userAction, owner).Show();
        }

        public static void ShowMessage(string message, bool warning = false)
        {
            new MessageBox(Resources.DIALOG_MESSAGE, message, null, Buttons.Close, warning ? WARN_ICON : INFO_ICON, false).Show();
        }

        /// <summary>
        /// Has no buttons, and the window closes itself once the action finishes. This suits a
        /// short blocking job that needs a visible notice.
        /// </summary>
        public static void ShowMessage(string message, Action action, Window owner)
        {
            new MessageBox(Resources.DIALOG_MESSAGE, message, null, Buttons.None, INFO_ICON, false, owner).Show(action);
        }

        public static void ShowMessage(string message, string details, bool warning = false, Window owner = null)
        {
            new MessageBox(Resources.DIALOG_MESSAGE, message, details, Buttons.Close, warning ? WARN_ICON : INFO_ICON, false, owner).Show();
        }

        /// <summary>
        /// When confirm is true, the Yes button stays disabled until Confirm is set, as YesEnabled
        /// shows. Closing the window any other way gives a false or null result, and both read as
        /// "no".
        /// </summary>
        public static bool ShowQuestion(string message, bool warning = false, bool confirm = false, Window owner = null)
        {
            var result = new MessageBox(Resources.DIALOG_CONFIRMATION, message, null, Buttons.YesNo, warning ? WARN_ICON : INFO_ICON, confirm, owner).Show();
            return result.HasValue && result.Value;
        }

        public static bool ShowQuestion(string message, string details, Window owner)
        {
            var result = new MessageBox(Resources.DIALOG_CONFIRMATION, message, details, Buttons.YesNo, STOP_ICON, false, owner).Show();
            return result.HasValue && result.Value;
        }

        public static bool ShowQuestion(string message, Window owner)
        {
            var result = new MessageBox(Resources.DIALOG_CONFIRMATION, message, null, Buttons.YesNo, INFO_ICON, false, owner).Show();
            return result.HasValue && result.Value;
        }
        
        /// <summary>
        /// The extra action button runs UserAction.Action and then closes the dialog as if Yes had
        /// been pressed, so this method also returns true in that case.
        /// </summary>
        public static bool ShowQuestion(string message, MessageBoxAction userAction)
        {
            var result = new MessageBox(Resources.DIALOG_CONFIRMATION, message, null, Buttons.YesNo, INFO_ICON, false, userAction, Application.Current.MainWindow).Show();
            return result.HasValue && result.Value;
        }

        /// <summary>
        /// A null exception yields an empty string, which DetailsVisible treats as "no details".
        /// Otherwise the exception is logged, then formatted together with the entry assembly's
        /// version, its message and its full text.
        /// </summary>
        private static string ErrorDescription(Exception exception)
        {
            if (exception == null) return "";

            _logger.Error("Application startup", exception);
            return string.Format(Resources.DIALOG_ERROR_DETAILS, System.Reflection.Assembly.GetEntryAssembly().GetName().Version, exception.Message, exception);
        }

        private MessageBoxView _view;

        private string _title;

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value, () => Title); }
        }

        private string _message;

        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value, () => Message); }
        }

        private string _details;

        public string Details
        {
            get { return _details; }
            set
            {
                SetProperty(ref _details, value, () => Details);
                // DetailsVisible has no backing field, so a change to Details must announce it
                // here for bindings to refresh.
                OnPropertyChanged(() => DetailsVisible);
            }
        }

        private string _icon;

        public string Icon
        {
            get { return _icon; }
            set { SetProperty(ref _icon, value, () => Icon); }
        }

        private bool _yesVisible;

        public bool YesVisible
        {
            get { return _yesVisible; }
            set { SetProperty(ref _yesVisible, value, () => YesVisible); }
        }

        public DelegateCommand YesCommand { get; set; }

        private string _yesText;

        public string YesText
        {
            get { return _yesText; }
            set { SetProperty(ref _yesText, value, () => YesText); }
        }

        private bool _noVisible;

        public bool NoVisible
        {
            get { return _noVisible; }
            set { SetProperty(ref _noVisible, value, () => NoVisible); }
        }

        public DelegateCommand NoCommand { get; set; }

        private string _noText;

        public string NoText
        {
            get { return _noText; }
            set { SetProperty(ref _noText, value, () => NoText); }
        }

        /// <summary>
        /// These computed properties raise no change notice of their own. They are read correctly
        /// only because the constructor sets their inputs before the view binds.
        /// </summary>
        public bool ButtonsVisible => NoVisible || YesVisible;

        public bool DetailsVisible => !string.IsNullOrEmpty(Details);

        public bool UserActionVisible => UserAction != null;

        public DelegateCommand UserActionCommand { get; set; }

        public MessageBoxAction UserAction { get; set; }

        private Window Owner { get; set; }

        private bool _extraConfirmation;

        public bool ExtraConfirmation
        {
            get { return _extraConfirmation; }
            set
            {
                SetProperty(ref _extraConfirmation, value, () => ExtraConfirmation);
                // YesEnabled depends on both ExtraConfirmation and Confirm, so each setter
                // re-announces it.
                OnPropertyChanged(() => YesEnabled);
            }
        }

        private bool _confirm;

        public bool Confirm
        {
            get { return _confirm; }
            set
            {
                SetProperty(ref _confirm, value, () => Confirm);
                OnPropertyChanged(() => YesEnabled);
            }
        }

        /// <summary>
        /// Yes is enabled unless extra confirmation is required and not yet given. For example,
        /// ExtraConfirmation true with Confirm false disables it.
        /// </summary>
        public bool YesEnabled => !ExtraConfirmation || Confirm;

        public DelegateCommand CopyDetails { get; set; }

        private enum Buttons
        {
            YesNo,
            Close,
            None
        };

        /// <summary>
        /// With no owner given, the main window becomes the owner, so the dialog centres on it and
        /// stays above it.
        /// </summary>
        private MessageBox(string title, string message, string details, Buttons buttons, string icon, bool extraConfirm)
            : this(title, message, details, buttons, icon, extraConfirm, Application.Current.MainWindow) { }

        private MessageBox(string title, string message, string details, Buttons buttons, string icon, bool extraConfirm, Window owner)
            : this(title, message, details, buttons, icon, extraConfirm, null, owner) { }

        private MessageBox(string title, string message, string details, Buttons buttons, string icon, bool extraConfirm, MessageBoxAction userAction, Window owner)
        {
            if (buttons == Buttons.YesNo)
            {
                NoVisible = true;
                YesVisible = true;
                YesText = Resources.DIALOG_FOOTER_YES;
                NoText = Resources.DIALOG_FOOTER_NO;
            }
            else if (buttons == Buttons.Close)
            {
                YesVisible = false;
                NoVisible = true;
                YesText = Resources.DIALOG_FOOTER_CLOSE;
                NoText = Resources.DIALOG_FOOTER_CLOSE;
            }
            else
            {
                NoVisible = false;
                YesVisible = false;
            }

            Message = message;
            Details = details;
            Title = title;
            Owner = owner;
            Icon = icon;
            ExtraConfirmation = extraConfirm;

            UserAction = userAction;

            YesCommand = new DelegateCommand(OnYes);
            NoCommand = new DelegateCommand(OnNo);
            if (userAction != null)
            {
                // The command is created only when an action exists. UserActionVisible is false in
                // every other case, so the view never invokes a null command.
                UserActionCommand = new DelegateCommand(() =>
                {
                    UserAction.Action();
                    OnYes();
                });
            }
            CopyDetails = new DelegateCommand(OnCopyDetails);
        }

        /// <summary>
        /// Blocks until the view closes. The return value is the DialogResult set by OnYes or OnNo,
        /// or null when the window was closed some other way.
        /// </summary>
        private System.Boolean? Show()
        {
            _view = new MessageBoxView();

            if (Owner != null) _view.Owner = Owner;

            _view.DataContext = this;
            Sound();
            return _view.ShowDialog();
        }

        /// <summary>
        /// Uses a non-modal window because ShowDialog would block until the user closes it, and the
        /// action could never run.
        /// </summary>
        private void Show(Action action)
        {
            // tymczasowe pokazanie formatki
            _view = new MessageBoxView();
            if (Owner != null) _view.Owner = Owner;
            _view.DataContext = this;
            Sound();
            _view.Show();
            // przetwórz oczekujące zdarzenia - weź je z kolejki i wyślij do odpowiednich kontrolek
            _view.Dispatcher.Invoke((Action)(() => { }), System.Windows.Threading.DispatcherPriority.Background);
            // The action runs on the UI thread after the Background-priority pump above has let
            // the window draw. The window is closed only after the action returns.
            action();
            _view.Close();
        }

        private void Sound()
        {
            // Warning and stop icons both play the exclamation sound. The info icon plays none.
            switch (Icon)
            {
                case WARN_ICON:
                    System.Media.SystemSounds.Exclamation.Play();
                    break;
                case STOP_ICON:
                    System.Media.SystemSounds.Exclamation.Play();
                    break;
            }
        }

        /// <summary>
        /// The view must have been opened with ShowDialog, because DialogResult can be set only on
        /// a modal window.
        /// </summary>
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

        private void OnCopyDetails()
        {
            // Passes Details to the Windows Forms clipboard. The copy command serves only when
            // details exist, because DetailsVisible is false otherwise.
            System.Windows.Forms.Clipboard.SetText(Details);
        }
    }

    public class MessageBoxAction
    {
        public string Title { get; set; }
        public string Icon { get; set; }
        public Action Action { get; set; }

        /// <summary>
        /// Prefixes a bare file name with the images resource path. For example, "print.png"
        /// becomes "/Core.Gui;component/View/Images/print.png", and a null Icon gives a null path.
        /// </summary>
        public string IconPath => Icon == null ? null : "/Core.Gui;component/View/Images/" + Icon;
    }
}
