using System;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.View.Contracts;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    /// <summary>
    /// The state of a purchase on a chosen date: advance, withdrawal charges, profit
    /// and what redemption costs, replayed by the model's PurchaseStateCalculator from the events
    /// the details screen loaded (IEventsService.GetPurchaseHistory).
    /// </summary>
    public class PurchaseStateViewModel : DialogModel
    {
        private DateTime _date;
        private PurchaseState _state;

        public PurchaseStateViewModel() : base(new PurchaseStateView())
        {
            SaveVisible = false;
            CancelText = "Zamknij";
        }

        public PurchaseHistory PurchaseHistory { get; private set; }

        public Purchase Purchase => PurchaseHistory.Purchase;

        public bool Show(PurchaseHistory history)
        {
            PurchaseHistory = history;
            Date = DateTime.Today;
            return Show();
        }

        public DateTime Date
        {
            get { return _date; }
            set
            {
                SetProperty(ref _date, value, () => Date);
                State = new PurchaseStateCalculator().Calculate(value, PurchaseHistory.Events);
            }
        }

        public PurchaseState State
        {
            get { return _state; }
            set { SetProperty(ref _state, value, () => State); }
        }
    }
}
