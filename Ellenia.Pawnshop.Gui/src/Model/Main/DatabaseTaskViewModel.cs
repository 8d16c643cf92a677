/*
 * Base for the database maintenance dialogs: it holds their title, subtitle and two description
 * texts, and uses the action text as the Save button's label. Subclasses set OperationStarted
 * while their work runs, which disables both buttons and refreshes the commands' can-execute
 * state. The shorter constructor supplies a new DatabaseTaskView.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.View.Main;
using System.Linq.Expressions;
using System.Windows;

namespace Ellenia.Pawnshop.Gui.Model.Main
{
    public class DatabaseTaskViewModel : DialogModel
    {
        private bool _operationStarted;

        public DatabaseTaskViewModel(string title, string subtitle, string description1, string description2, string actionTitle, Window view)
            : base(view)
        {
            Title = title;
            SubTitle = subtitle;
            Description1 = description1;
            Description2 = description2;

            SaveText = actionTitle;
        }

        public DatabaseTaskViewModel(string title, string subtitle, string description1, string description2, string actionTitle)
            : this(title, subtitle, description1, description2, actionTitle, new DatabaseTaskView()) { }

        public string Title { get; private set; }
        public string SubTitle { get; private set; }
        public string Description1 { get; private set; }
        public string Description2 { get; private set; }

        public bool OperationStarted
        {
            get { return _operationStarted; }
            set
            {
                // Both buttons are disabled while an operation runs and re-enabled when it ends.
                SaveEnabled = !value;
                CancelEnabled = !value;
                SetProperty(ref _operationStarted, value, () => OperationStarted);

                // The command state is refreshed after the flags change so the buttons reflect the
                // new values.
                RaiseCanExecuteCommands();
            }
        }

        /// <summary>
        /// Virtual so a subclass with more commands can refresh them too.
        /// </summary>
        protected virtual void RaiseCanExecuteCommands()
        {
            SaveCommand.RaiseCanExecuteCommand();
            CancelCommand.RaiseCanExecuteCommand();
        }
    }
}
