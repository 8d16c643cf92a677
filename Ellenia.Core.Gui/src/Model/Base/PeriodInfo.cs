/*
 * Holds two separate helpers. PeriodInfo describes a span of Periods days, weeks or months from an
 * optional StartDate. It gives a count label, plus the weekday name and weekend flags of the end
 * day, which AddPeriods recomputes on every read. DelegateCommand adapts a parameterless action
 * and an optional can-execute check to the WPF ICommand interface, and DelegateCommand<T> does the
 * same with a typed parameter. Both raise CanExecuteChanged only when RaiseCanExecuteCommand is
 * called.
 */
using System;

namespace Ellenia.Core.Gui.Model.Base
{
    public class PeriodInfo
    {
        /// <summary>
        /// Fixed at construction; it chooses the unit for the label and for AddPeriods.
        /// </summary>
        private readonly PeriodKind _kind;

        public PeriodInfo(PeriodKind kind)
        {
            _kind = kind;
        }

        public DateTime? StartDate { get; set; }
        public int Periods { get; set; }

        public string PeriodDesc1
        {
            get
            {
                // The count is followed by the unit's abbreviation, so Periods 3 with Days gives
                // "3 dni"; a kind other than these three gives an empty string.
                if (_kind == PeriodKind.Days)
                    return String.Format("{0} dni", Periods);
                else if (_kind == PeriodKind.Weeks)
                    return String.Format("{0} tyg.", Periods);
                else if (_kind == PeriodKind.Months)
                    return String.Format("{0} mies.", Periods);

                return "";
            }
        }

        public bool IsWeekend
        {
            // False when StartDate is null, since both checks return false then.
            get { return IsSunday || IsSaturday; }
        }

        /// <summary>
        /// The checked day is StartDate plus Periods days, weeks or months, as the kind says. For
        /// example, a Friday start with one day lands on Saturday, with one week on Friday.
        /// </summary>
        public bool IsSunday
        {
            get 
            {
                if (!StartDate.HasValue)
                    return false;

                var dateTime = StartDate.Value;
                dateTime = AddPeriods(dateTime);

                return dateTime.DayOfWeek == DayOfWeek.Sunday;
            }
        }

        public bool IsSaturday
        {
            get 
            {
                if (!StartDate.HasValue)
                    return false;

                var dateTime = StartDate.Value;
                dateTime = AddPeriods(dateTime);

                return dateTime.DayOfWeek == DayOfWeek.Saturday;
            }
        }

        /// <summary>
        /// Adds Periods days, weeks or months, as the kind says.
        /// </summary>
        private DateTime AddPeriods(DateTime dateTime)
        {
            // AddMonths clamps to the month's last day, so 31 January plus one month gives 28 or
            // 29 February. Weeks become 7 × Periods days.
            return _kind == PeriodKind.Months ? dateTime.AddMonths(Periods) : dateTime.AddDays(_kind == PeriodKind.Weeks ? 7 * Periods : Periods);
        }

        /// <summary>
        /// Polish weekday name of StartDate plus Periods units. Empty when StartDate is not set.
        /// </summary>
        public string PeriodDesc2
        {
            get
            {
                if (StartDate.HasValue)
                {
                    var dateTime = StartDate.Value;
                    dateTime = AddPeriods(dateTime);

                    switch (dateTime.DayOfWeek)
                    {
                        case DayOfWeek.Monday:
                            return "poniedz.";
                        case DayOfWeek.Tuesday:
                            return "wtorek";
                        case DayOfWeek.Wednesday:
                            return "środa";
                        case DayOfWeek.Thursday:
                            return "czwartek";
                        case DayOfWeek.Friday:
                            return "piątek";
                        case DayOfWeek.Saturday:
                            return "sobota";
                        case DayOfWeek.Sunday:
                            return "niedziela";
                    }
                }

                return "";
            }
        }
    }

    public class DelegateCommand : System.Windows.Input.ICommand
    {
        private readonly Action _executeMethod;
        private readonly Func<bool> _canExecuteMethod;

        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            // Only the action is required; a null can-execute check means the command is always
            // enabled.
            if (executeMethod == null)
                throw new ArgumentNullException("executeMethod");

            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        public object Parameter
        {
            get; 
            set;
        }

        public bool CanExecute(object parameter)
        {
            return _canExecuteMethod == null || _canExecuteMethod();
        }

        public void Execute(object parameter)
        {
            // Stored so the parameterless action can read the bound command parameter through
            // Parameter.
            this.Parameter = parameter;
            
            if (_executeMethod != null)
                _executeMethod();
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Call after the state read by the can-execute check changes; WPF re-queries CanExecute
        /// only on this event.
        /// </summary>
        public void RaiseCanExecuteCommand()
        {
            if (CanExecuteChanged != null)
                CanExecuteChanged(this, new EventArgs());
        }
    }
    
    public class DelegateCommand<T> : System.Windows.Input.ICommand
    {
        private readonly Action<object> _executeMethod;
        private readonly Func<object, bool> _canExecuteMethod;

        /// <summary>
        /// Defaults to a check that always allows execution.
        /// </summary>
        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, o => true)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            if (executeMethod == null || canExecuteMethod == null)
                throw new ArgumentNullException("executeMethod");

            // Wraps the typed delegates so the stored ones take object; the cast to T runs on each
            // call.
            _executeMethod = (o => executeMethod((T)o));
            _canExecuteMethod = (o => canExecuteMethod((T)o));

            var t = typeof(T);
            // Unboxing null to a non-nullable value type throws, so such T are rejected here. T
            // may be a reference type or Nullable<>: int? passes, while int throws
            // InvalidCastException.
            if (t.IsValueType)
            {
                if ((!t.IsGenericType) || (!typeof(Nullable<>).IsAssignableFrom(t.GetGenericTypeDefinition())))
                {
                    throw new InvalidCastException();
                }
            }
        }

        public bool CanExecute(T parameter)
        {
            return _canExecuteMethod == null || _canExecuteMethod((T)parameter);
        }

        public void Execute(T parameter)
        {
            if (_executeMethod != null)
                _executeMethod((T)parameter);
        }

        public event EventHandler CanExecuteChanged;

        void System.Windows.Input.ICommand.Execute(object parameter)
        {
            // Casts the command parameter to T; a parameter of another type throws
            // InvalidCastException.
            Execute((T)parameter);
        }

        bool System.Windows.Input.ICommand.CanExecute(object parameter)
        {
            return CanExecute((T)parameter);
        }

        public void RaiseCanExecuteCommand()
        {
            if (CanExecuteChanged != null)
                CanExecuteChanged(this, new EventArgs());
        }
    }
}
