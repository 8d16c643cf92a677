/*
 * Serves as the base dialog model for database maintenance tasks. It holds the title, subtitle and
 * two description texts, and uses the action title as the save button's label. One constructor
 * takes a custom view; the other supplies a DatabaseTaskView. Subclasses set OperationStarted to
 * true before starting background work and back to false in their completion callback. That
 * toggles Save and Cancel and re-queries command states.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.Main;
using System.Windows;

namespace Ellenia.Core.Gui.Model.Main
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
            : this(title, subtitle, description1, description2, actionTitle, new DatabaseTaskView())
        {
        }

        #region Properties

        public string Title
        {
            get; private set;
        }

        public string SubTitle
        {
            get; private set;
        }

        public string Description1
        {
            get; private set;
        }

        public string Description2
        {
            get; private set;
        }

        public bool OperationStarted
        {
            get { return _operationStarted; }
            set
            {
                // Buttons are switched before the change is announced and commands re-queried;
                // these lines run on every set, even if the value is unchanged.
                SaveEnabled = !value;
                CancelEnabled = !value;
                SetProperty(ref _operationStarted, value, () => OperationStarted);
                RaiseCanExecuteCommands();
            }
        }

        #endregion

        /// <summary>
        /// Virtual so subclasses can add their own commands; overrides should call this base
        /// version.
        /// </summary>
        protected virtual void RaiseCanExecuteCommands()
        {
            SaveCommand.RaiseCanExecuteCommand();
            CancelCommand.RaiseCanExecuteCommand();
        }
    }
}
