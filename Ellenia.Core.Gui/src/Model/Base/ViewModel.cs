/*
 * Base for view models, raising INotifyPropertyChanged for bindings. Every notice, whether it
 * comes through SetProperty, an expression or an explicit call, also resets the shared
 * IdleMonitor, so a model change counts as user activity.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Ellenia.Core.Gui.Helpers;

namespace Ellenia.Core.Gui.Model.Base
{
    public class ViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            IdleMonitor.Instance.Reset();
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // The lambda names the property, as in () => Title, so renaming the property keeps the
            // notice correct.
            OnPropertyChanged(propertyExpression.PropertyName());
        }

        protected void OnObjectChanged()
        {
            // An empty property name tells WPF bindings that every property of the object has
            // changed.
            OnPropertyChanged(string.Empty);
        }

        protected void SetProperty<T>(ref T backingField, T newValue, Expression<Func<T>> propertyExpression)
        {
            // Setting null over null does nothing. Otherwise the new value is stored and announced
            // only when it differs by Equals. For example, a field holding 3 set to 3 raises
            // nothing, while null set to "a" raises a notice.
            if (backingField == null && newValue == null) return;
            if (backingField == null || !backingField.Equals(newValue))
            {
                backingField = newValue;
                OnPropertyChanged(propertyExpression);
            }
        }

        /// <summary>
        /// With the default empty name, the notice refreshes every binding on the object.
        /// </summary>
        protected void SetProperty<T>(ref T backingField, T newValue, string propertyName = "")
        {
            if (backingField == null && newValue == null) return;

            if (backingField == null || !backingField.Equals(newValue))
            {
                backingField = newValue;
                OnPropertyChanged(propertyName);
            }
        }
    }
}
