/*
 * Warning dialog that shows a message and offers a set-maximum action supplied by the caller;
 * canContinue decides whether the save button is visible. The static Show creates a fresh instance
 * for each warning.
 */
namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    using System;
    using Ellenia.Core.Gui.Model.Base;
    using Ellenia.Pawnshop.Gui.View.Contracts;

    public class LoanMaxCostsWarningViewModel : DialogModel
    {
        private string _message;

        public LoanMaxCostsWarningViewModel(bool canContinue)
            : base(new LoanMaxCostsWarningView())
        {
            SaveVisible = canContinue;
            SetMaxCommand = new DelegateCommand(OnSetMax);
        }

        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value, () => Message); }
        }

        private Action UserAction { get; set; }

        public bool Show(string message, Action userAction)
        {
            UserAction = userAction;
            Message = message;
            return Show();
        }

        public DelegateCommand SetMaxCommand { get; set; }

        /// <summary>
        /// Runs the caller's action first, skipping it when none was given, then closes the dialog
        /// with DialogResult set to false.
        /// </summary>
        private void OnSetMax()
        {
            UserAction?.Invoke();
            View.DialogResult = false;
            View.Close();
        }

        public static bool Show(string message, Action action, bool canContinue)
        {
            return new LoanMaxCostsWarningViewModel(canContinue).Show(message, action);
        }
    }
}
