/*
 * Provides a base view model for modal WPF dialogs with Save and Cancel buttons, their captions
 * and visibility, and per-property validation errors exposed through IDataErrorInfo. The
 * constructor binds the window to the model. Show runs OnInitialize and then opens the window
 * modally. Save runs validation, then the overridable OnSaving hook, and closes the window with a
 * true result only if both succeed. Validation messages are kept in a dictionary keyed by binding
 * path. The data-binding indexer and Error read that dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Linq.Expressions;


namespace Ellenia.Pawnshop.Gui.Model.Base
{
    #region class DialogModel

    /// <summary>
    /// Subclasses override OnValidate to call Validate for each rule and then call the base
    /// version, which fails if any message was recorded.
    /// </summary>
    public class DialogModel : ViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Maps a binding property path to its error text; several failures on one property are
        /// joined with newlines.
        /// </summary>
        private IDictionary<string, string> _validationResults;
 
        private bool _saveVisible;
        private bool _saveEnabled;
        private bool _cancelVisible;
        private string _cancelText;
        private string _saveText;
        private bool _isWorking;

        /// <summary>
        /// Setting DataContext to this makes the window's bindings resolve against this model, and
        /// the Closed handler forwards to OnClosed.
        /// </summary>
        public DialogModel(Window view)
        {
            View = view;
            View.Closed += (s, e) => OnClosed();
            View.DataContext = this;

            // Both commands share OnCanOperation, so both are disabled while IsWorking is true.
            SaveCommand = new DelegateCommand(OnSave, OnCanOperation);
            CancelCommand = new DelegateCommand(OnCancel, OnCanOperation);

            SaveVisible = true;
            SaveEnabled = true;
            
            CancelVisible = true;
            
            CancelText = "Anuluj";
            SaveText = "Zapisz";

            _validationResults = new Dictionary<string, string>();
        }

        protected Window View { get; private set; }

        public bool SaveVisible
        {
            get { return _saveVisible; }
            set { SetProperty(ref _saveVisible, value, () => SaveVisible); }
        }

        public bool SaveEnabled
        {
            get { return _saveEnabled; }
            set
            {
                SetProperty(ref _saveEnabled, value, () => SaveEnabled);
                // The SaveCommand property is also announced as changed, so anything bound to it
                // re-reads it.
                OnPropertyChanged(() => SaveCommand);
                
            }
        }

        public DelegateCommand SaveCommand { get; set; }

        public bool CancelVisible
        {
            get { return _cancelVisible; }
            set { SetProperty(ref _cancelVisible, value, () => CancelVisible); }
        }

        public DelegateCommand CancelCommand { get; set; }

        public string CancelText
        {
            get { return _cancelText; }
            set { SetProperty(ref _cancelText, value, () => CancelText); }
        }

        public string SaveText
        {
            get { return _saveText; }
            set {SetProperty(ref _saveText, value, () => SaveText); }
        }

        /// <summary>
        /// ShowDialog returns null if the window closes without a DialogResult; GetValueOrDefault
        /// turns that into false, so only a completed save returns true.
        /// </summary>
        public bool Show()
        {
            OnInitialize();
            return View.ShowDialog().GetValueOrDefault();
        }

        protected virtual void OnInitialize()
        {

        }

        protected virtual bool OnSaving()
        {
            return true;
        }

        protected virtual bool OnCanceling()
        {
            return true;
        }

        protected virtual void OnClosed()
        {

        }
        
        protected virtual void RaiseCanExecuteCommand()
        {
            SaveCommand.RaiseCanExecuteCommand();
            CancelCommand.RaiseCanExecuteCommand();
        }

        /// <summary>
        /// The page argument is not used here; it lets wizard subclasses validate one page at a
        /// time (RunValidation passes -1).
        /// </summary>
        protected virtual bool OnValidate(int page)
        {
            if (_validationResults.Count > 0)
            {
                OnValidationResultChanged();
                return false;
            }
            return true;
        }

        /// <summary>
        /// The rule returns true when the value is invalid. Example: a rule x =&gt; x &lt;= 0 with
        /// a value of 0 records the message under the property's path and returns false.
        /// </summary>
        protected bool Validate<T>(Expression<Func<T>> property, Func<T, bool> rule, string message)
        {
            if (rule(property.Compile().Invoke()))
            {
                var propertyName = property.GetBindingPropertyPath();
                if (_validationResults.ContainsKey(propertyName))
                {
                    // A second failure on the same property appends to it, for example "A" then
                    // "B" gives "A\nB".
                    _validationResults[propertyName] = _validationResults[propertyName] + "\n" + message;
                }
                else
                {
                    _validationResults.Add(propertyName, message);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same as the overload above, but the message is built from the current value, which is
        /// read again by compiling the expression a second time.
        /// </summary>
        protected bool Validate<T>(Expression<Func<T>> property, Func<T, bool> rule, Func<T, string> message)
        {
            if (rule(property.Compile().Invoke()))
            {
                var validationMessage = message(property.Compile().Invoke());

                var propertyName = property.GetBindingPropertyPath();
                if (_validationResults.ContainsKey(propertyName))
                {
                    _validationResults[propertyName] = _validationResults[propertyName] + "\n" + validationMessage;
                }
                else
                {
                    _validationResults.Add(propertyName, validationMessage);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clears earlier results first, so messages from a previous attempt do not make this one
        /// fail.
        /// </summary>
        protected virtual bool RunValidation()
        {
            ResetValidation();
            return OnValidate(-1);
        }

        /// <summary>
        /// Replaces the dictionary rather than clearing it.
        /// </summary>
        protected void ResetValidation()
        {
            _validationResults = new Dictionary<string, string>();
        }
        
        /// <summary>
        /// Order matters: validation runs before IsWorking is set, so a failed validation never
        /// disables the commands. Exceptions from validation or OnSaving are shown in an error box
        /// instead of propagating.
        /// </summary>
        private void OnSave()
        {
            try
            {
                if (RunValidation())
                {
                    IsWorking = true;

                    if (OnSaving())
                    {
                        // Setting DialogResult to true is what makes Show return true.
                        View.DialogResult = true;
                        View.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.ShowError(ex.Message, ex);
            }
            finally
            {
                // Re-enables both commands whether saving succeeded, returned false, or threw.
                IsWorking = false;
            }
        }

        private bool OnCanOperation()
        {
            return !IsWorking;
        }

        /// <summary>
        /// If OnCanceling returns false, the dialog stays open; otherwise it closes with a false
        /// result.
        /// </summary>
        private void OnCancel()
        {
            try
            {
                IsWorking = true;
                
                if (OnCanceling())
                {
                    View.DialogResult = false;
                    View.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.ShowError(ex.Message, ex);
            }
            finally
            {
                IsWorking = false;
            }
        }

        /// <summary>
        /// Each change re-queries CanExecute on the commands, so buttons grey out during an
        /// operation.
        /// </summary>
        protected bool IsWorking
        {
            get { return _isWorking; }
            set
            {
                _isWorking = value;
                RaiseCanExecuteCommand();
            }
        }
        
        /// <summary>
        /// Announces Error as changed so bound views re-read the validation state.
        /// </summary>
        private void OnValidationResultChanged()
        {
            OnPropertyChanged(() => Error);
            OnObjectChanged();
        }
        
        #region IDataErrorInfo members

        public string Error
        {
            // Returns the first stored message, or null when there are none.
            get { return _validationResults.Values.FirstOrDefault(); }
        }

        public string this[string propertyName]
        {
            get
            {
                if (_validationResults != null)
                    if (_validationResults.ContainsKey(propertyName))
                    {
                        return _validationResults[propertyName];
                    }
                
                // An empty string tells WPF binding that the property has no error.
                return string.Empty;
            }
        }

        #endregion
    }
    #endregion

    #region class DialogModel<T>

    /// <summary>
    /// Adds a typed, change-notifying Item property for dialogs that edit one object.
    /// </summary>
    public class DialogModel<T> : DialogModel where T : class
    {
        private T _item;

        public DialogModel(Window view)
            : base(view)
        {

        }

        public T Item
        {
            get { return _item; }
            set { SetProperty(ref _item, value, () => Item); }
        }
    }
    #endregion
}
