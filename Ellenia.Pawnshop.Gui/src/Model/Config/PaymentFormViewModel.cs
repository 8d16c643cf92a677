/*
 * Wraps a PaymentForm for editing in the payment forms dialog. Each property reads from the
 * wrapped instance and writes straight through to it, then raises a change notification. The Type
 * setter can also reset Days, and Return maps a bool onto an integer field. The static members
 * expose the PaymentForm lookup tables and a role check on the current principal.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Security.Principal;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    public class PaymentFormViewModel : ViewModel
    {
        public PaymentFormViewModel(PaymentForm paymentForm)
        {
            PaymentForm = paymentForm;
        }

        /// <summary>
        /// Fixed at construction; DefinePaymentFormsViewModel collects this instance when saving,
        /// so every setter's change reaches the saved data.
        /// </summary>
        public PaymentForm PaymentForm { get; private set; }

        public string Description
        {
            get { return PaymentForm.Description; }
            set
            {
                PaymentForm.Description = value;

                OnPropertyChanged(() => Description);
            }
        }

        public int Type
        {
            get { return PaymentForm.Type; }
            set
            {
                PaymentForm.Type = value;

                OnPropertyChanged(() => Type);

                // Any type other than 2 sets Days back to 0 through the Days setter, so that
                // change raises its own notification. With type 2 the current Days value is kept.
                if (value != 2)
                {
                    Days = 0;
                }
            }
        }

        public int Delivery
        {
            get { return PaymentForm.Delivery; }
            set
            {
                PaymentForm.Delivery = value;

                OnPropertyChanged(() => Delivery);
            }
        }

        public int Days
        {
            get { return PaymentForm.Days; }
            set
            {
                PaymentForm.Days = value;

                OnPropertyChanged(() => Days);
            }
        }

        public bool Settle
        {
            get { return PaymentForm.Settle; }
            set
            {
                PaymentForm.Settle = value;

                OnPropertyChanged(() => Settle);
            }
        }

        public bool SetBalance
        {
            get { return PaymentForm.SetBalance; }
            set
            {
                PaymentForm.SetBalance = value;

                OnPropertyChanged(() => SetBalance);
            }
        }

        public int Sequence
        {
            get { return PaymentForm.Sequence; }
            set
            {
                PaymentForm.Sequence = value;

                OnPropertyChanged(() => Sequence);
            }
        }

        public bool Return
        {
            // Only a stored value of exactly 1 reads as true, and any other integer reads as
            // false; writing stores 1 or 0.
            get { return PaymentForm.Return == 1; }
            set
            {
                PaymentForm.Return = value ? 1 : 0;

                OnPropertyChanged(() => Return);
            }
        }

        /// <summary>
        /// Both static tables forward PaymentForm's own dictionaries, so every wrapper offers the
        /// same choices.
        /// </summary>
        public static IDictionary<int, string> Types
        {
            get { return PaymentForm.PaymentForms; }
        }

        public static IDictionary<int, string> DeliveryTypes
        {
            get { return PaymentForm.DeliveryTypes; }
        }

        /// <summary>
        /// Casts the current principal to GenericPrincipal and checks it for the role named "613".
        /// </summary>
        public static bool CanModify{ get{ return ((GenericPrincipal)PrincipalHelper.Principal).IsInRole("613"); } }
    }
}
