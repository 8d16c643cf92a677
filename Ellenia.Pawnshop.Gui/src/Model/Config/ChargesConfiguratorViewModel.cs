/*
 * Builds a table of charges for a loan, showing what share of the loan amount would be owed if it
 * were settled on each day from today up to its due date. SetData fills the Charges property,
 * which raises a change notice so the bound view can show it. Show opens the view as a child of
 * the given window and calls the callback once it is closed.
 */
using System.Collections.Generic;
using System;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    public class ChargesConfiguratorViewModel : DialogModel
    {
        public ChargesConfiguratorViewModel() 
            : base(new ChargesConfiguratorView())
        {
        }

        IDictionary<int, decimal> _charges;
        public IDictionary<int, decimal> Charges
        {
            get
            {
                return _charges;
            }
            set
            {
                SetProperty(ref _charges, value, () => Charges);
            }
        }

        /// <summary>
        /// The Closed handler is attached after the view is shown, and it runs the callback each
        /// time the view closes.
        /// </summary>
        public void Show(System.Windows.Window parent, Action closed)
        {
            base.View.Owner = parent;
            base.View.Show();

            base.View.Closed += (sender, e) =>
                                    {
                                        closed();
                                    };
        }

        /// <summary>
        /// Each key counts days starting at 1 for today, and each value is the cost to pay divided
        /// by the loan amount, rounded to four places with midpoints going away from zero. For
        /// example, if the due date is two days from today, the keys are 1, 2 and 3. If the due
        /// date has already passed, the table is empty.
        /// </summary>
        public void SetData(Loan template)
        {
            var calc = new LoanStateCalculator(Global.Settings);
            // The template loan is the only event the calculator is given, so each day's result
            // rests on that loan alone.
            var events = new List<Event>{template};

            var charges = new Dictionary<int, decimal>();
            var date = DateTime.Today;
            int days = 1;
            
            while (date <= template.DueDate)
            {
                decimal charge = calc.Calculate(date, events).TotalCosts.ToPay / template.Amount;
                charges.Add(days, Math.Round(charge, 4, MidpointRounding.AwayFromZero));

                date = date.AddDays(1);
                days++;
            }

            Charges = charges;
        }
    }
}
