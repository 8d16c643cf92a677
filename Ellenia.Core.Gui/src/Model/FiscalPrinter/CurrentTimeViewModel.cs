/*
 * Dialog model for setting a clock. Show receives a date and shows it as CurrentTime next to a
 * proposed NewTime. On a true dialog result it writes NewTime back through the ref argument.
 */
namespace Ellenia.Core.Gui.Model.FiscalPrinter
{
    using System;

    using Ellenia.Core.Gui.Model.Base;
    using Ellenia.Core.Gui.View.FiscalPrinter;

    public class CurrentTimeViewModel : DialogModel
    {
        #region Fields

        private DateTime _currentTime;
        private DateTime _newTime;

        #endregion Fields

        #region Constructors

        public CurrentTimeViewModel()
            : base(new CurrentTimeView())
        {
        }
        #endregion Constructors

        #region Methods

        public bool Show(ref DateTime date)
        {
            this.CurrentTime = date;
            // The proposal starts from the local machine clock, not from the passed date.
            // Accepting it unchanged returns the PC's time at the moment the dialog opened. On a
            // false result, date keeps its input value.
            this.NewTime = DateTime.Now;
            if (this.Show())
            {
                date = this.NewTime;
                return true;
            }
            return false;
        }

        #endregion Methods

        #region Properties

        public DateTime CurrentTime
        {
            get { return this._currentTime; }
            set { this.SetProperty(ref this._currentTime, value, () => this.CurrentTime); }
        }

        public DateTime NewTime
        {
            get { return this._newTime; }
            set { this.SetProperty(ref this._newTime, value, () => this.NewTime); }
        }
        #endregion Properties
    }
}
