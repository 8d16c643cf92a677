/*
 * Collects validation messages per binding path and exposes them through IDataErrorInfo so that
 * WPF bindings show them. Subclasses call the Validate overloads, and each one adds a message
 * under the property's path when its check fails. RunValidation clears the errors and runs
 * OnValidate, which raises notifications for Error and the object when any errors exist. Values
 * the user accepted despite a warning are remembered per path and survive ResetValidation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Controls;

namespace Ellenia.Core.Gui.Model.Base
{
    public class ValidationViewModel : ViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Keys are paths from GetBindingPropertyPath, such as "Name" or "Product.Description",
        /// matching binding paths so the indexer finds them; repeated failures on one path are
        /// joined with newlines.
        /// </summary>
        protected IDictionary<string, string> _validationResults;
        /// <summary>
        /// Holds the value the user last accepted for each path, so the same warning is not asked
        /// again for an unchanged value.
        /// </summary>
        protected IDictionary<string, object> _validationConfirmations;

        public ValidationViewModel()
        {
            _validationResults = new Dictionary<string, string>();
            _validationConfirmations = new Dictionary<string, object>();
        }

        protected bool Validate<T>(Expression<Func<T>> property, Func<T, bool> rule, string message)
        {
            // The rule returns true when the value is invalid. With () => Name and v =>
            // string.IsNullOrEmpty(v), an empty Name records the message under "Name" and returns
            // false.
            if (rule(property.Compile()()))
            {
                String propertyName = property.GetBindingPropertyPath();
                if (_validationResults.ContainsKey(propertyName))
                {
                    _validationResults[propertyName] += "\n" + message;
                }
                else
                {
                    _validationResults.Add(propertyName, message);
                }
                return false;
            }
            return true;
        }

        protected bool Validate<T>(Expression<Func<T>> property, Func<T, bool> rule, string message, bool showQuestion)
        {
            String propertyName = property.GetBindingPropertyPath();
            T value = property.Compile()();
            // If the user accepted 0 for this path, 0 now passes silently, while any other failing
            // value asks again.
            if (rule(value) && ConfirmedValueChanged(propertyName, value))
            {
                // A yes stores the value and the check passes; a no, or showQuestion false,
                // records the message as an error.
                if (showQuestion && MessageBox.ShowQuestion(message + "\n\n" + Properties.Resources.DIALOG_VALIDATION_CONTINUE, true))
                {
                    _validationConfirmations[propertyName] = value;
                }
                else
                {
                    if (_validationResults.ContainsKey(propertyName))
                    {
                        _validationResults[propertyName] += "\n" + message;
                    }
                    else
                    {
                        _validationResults.Add(propertyName, message);
                    }
                    return false;
                }
            }
            return true;
        }

        protected bool Validate<T>(Expression<Func<T>> property, Func<T, bool> rule, string message, Func<bool> questionAction)
        {
            String propertyName = property.GetBindingPropertyPath();
            T value = property.Compile()();
            if (rule(value) && ConfirmedValueChanged(propertyName, value))
            {
                // Works like the question overload but lets the caller decide; a null
                // questionAction always records the error.
                if ((questionAction != null) && questionAction())
                {
                    _validationConfirmations[propertyName] = value;
                }
                else
                {
                    if (_validationResults.ContainsKey(propertyName))
                    {
                        _validationResults[propertyName] += "\n" + message;
                    }
                    else
                    {
                        _validationResults.Add(propertyName, message);
                    }
                    return false;
                }
            }
            return true;
        }

        private bool ConfirmedValueChanged(string property, object value)
        {
            // True when no value was accepted for the path or the current value differs from it by
            // object.Equals.
            return !_validationConfirmations.ContainsKey(property) || !object.Equals(value, _validationConfirmations[property]);
        }

        protected bool Validate<T>(Expression<Func<T>> property, Func<T, bool> rule, Func<T, String> message)
        {
            if (rule(property.Compile()()))
            {
                String propertyMessage = message(property.Compile()());
                String propertyName = property.GetBindingPropertyPath();
                if (_validationResults.ContainsKey(propertyName))
                {
                    _validationResults[propertyName] += "\n" + propertyMessage;
                }
                else
                {
                    _validationResults.Add(propertyName, propertyMessage);
                }
                return false;
            }
            return true;
        }

        protected bool Validate<T>(Expression<Func<T>> property, Func<T, String> message)
        {
            String propertyMessage = message(property.Compile()());
            // Here the message function is the check itself: a null or empty result means valid.
            if (!String.IsNullOrEmpty(propertyMessage))
            {
                String propertyName = property.GetBindingPropertyPath();
                if (_validationResults.ContainsKey(propertyName))
                {
                    _validationResults[propertyName] += "\n" + propertyMessage;
                }
                else
                {
                    _validationResults.Add(propertyName, propertyMessage);
                }
                return false;
            }
            return true;
        }

        protected void ResetValidation()
        {
            // Only errors are cleared; the accepted values stay across runs.
            _validationResults = new Dictionary<string, string>();
        }

        protected bool Validated
        {
            get
            {
                return !_validationResults.Any();
            }
        }

        protected void OnValidationResultChanged()
        {
            OnPropertyChanged(() => Error);
            OnObjectChanged();
        }

        protected virtual bool OnValidate(int page)
        {
            // The base only checks for recorded errors and notifies when any exist; RunValidation
            // passes -1 as the page.
            if (_validationResults.Count > 0)
            {
                OnValidationResultChanged();
                return false;
            }
            return true;
        }

        public virtual bool RunValidation()
        {
            ResetValidation();
            return OnValidate(-1);
        }

        #region IDataErrorInfo Implementation
        public string Error
        {
            // Returns the first recorded message, or null when there are none.
            get { return _validationResults.Values.FirstOrDefault(); }
        }

        public string this[string propertyName]
        {
            get
            {
                if ((_validationResults != null) && _validationResults.ContainsKey(propertyName))
                {
                    return _validationResults[propertyName];
                }
                // An empty string tells WPF that the bound property has no error.
                return String.Empty;
            }
        }
        #endregion
    }
}
