/*
 * Edit dialog model for a MonitScheme. It adds two validation rules and exposes the scheme's
 * charge amount and overdue days as bindable properties that write straight through to Item. Both
 * rules run on every validation call, so both messages can be recorded in one pass before the base
 * check decides the result.
 */
using System;
using System.Windows;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.View.Base;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    public class MonitSchemeUpdateViewModel : SchemeUpdateViewModel<MonitScheme>
    {
        /// <summary>
        /// Starts from a new, empty scheme.
        /// </summary>
        public MonitSchemeUpdateViewModel()
            : this(new MonitScheme())
        {
        }

        public MonitSchemeUpdateViewModel(MonitScheme item)
            : base(item, new MonitSchemeUpdateView())
        {
        }

        protected override bool OnValidate(int page)
        {
            // Rules describe invalid values: a blank or whitespace prefix fails, and any
            // OverdueDays of 0 or less fails.
            Validate(() => NumberPrefix, x => String.IsNullOrWhiteSpace(x), "Prefiks numeru dokumentu nie może być pusty");
            Validate(() => OverdueDays, x => x <= 0, "Wprowadź ilość dni przeterminowania pożyczki");
            // Called after the rules so the base check sees their messages; the page number is not
            // used, so the same checks run on every page.
            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            return base.OnSaving();
        }

        #region Properties

        public decimal ChargeAmount
        {
            get { return Item.ChargeAmount; }
            set
            {
                // Writes through to the edited item and then notifies bindings of the change.
                Item.ChargeAmount = value;
                OnPropertyChanged(() => ChargeAmount);
            }
        }

        public int OverdueDays
        {
            get { return Item.OverdueDays; }
            set
            {
                Item.OverdueDays = value;
                OnPropertyChanged(() => OverdueDays);
            }
        }

        #endregion
        
    }
}
