using System;
using System.Linq;
using System.Security.Cryptography;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Store;
using Ellenia.Core.Services.Model.Security;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    /// <summary>Reprezentuje obiekt biznesu 'Zdarzenie'.</summary>
    [Serializable]
    public class EventView
    {
        private string _regDescription;

        /// <summary>Identyfikator zdarzenia.</summary>
        public int Id
        {
            get;
            set;
        }

        /// <summary>Data wygenerowania zdarzenia.</summary>
        /// <remarks>Pole bazy danych - Events.Date</remarks>
        /// <value>Wartość skalarna: <see cref="System.DateTime" />.</value>
        public DateTime? Date 
        {
            get;
            set;
        }

        /// <summary>Identyfikator oddziału operatora na którym zostało wygenerowane zdarzenie.</summary>
        /// <remarks>Pole bazy danych - Events.IdCompany</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int IdCompany
        {
            get;
            set;
        }

        /// <summary>Identyfikator klienta dla którego wykonano zdarzenie.</summary>
        /// <remarks>Pole bazy danych - Events.IdCustomer</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int IdCustomer
        {
            get;
            set;
        }

        /// <summary>Identyfikator umowy dla którego zostało wygenerowane zdarzenie.</summary>
        /// <remarks>Pole bazy danych - Events.IdContract</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int? IdContract { get; set; }

        /// <summary>Określa czy zdarzenie wpływa na saldo 'w kasie'.</summary>
        /// <value>Wartość binarna: <b>true</b> - zdarzenie wpływa na saldo w kasie. <b>false</b> - zdarzenie nie wpływa na saldo w kasie.</value>
        public bool IsBalance { get; set; }

        /// <summary>Określa czy zdarzenie powoduje zwiększenie stanu kasowego.</summary>
        /// <value>Wartość binarna: <b>true</b> - zdarzenie zwiększa saldo w kasie. <b>false</b> - zdarzenie zmniejsza saldo w kasie.</value>
        public bool IsIncome { get; set; }

        /// <summary>Określa czy zdarzenie wpływa na wynik finansowy pfiliala lub całej firmy.</summary>
        /// <value>Wartość binarna: <b>true</b> - zdarzenie wpływa na wynik finansowy pfiliala lub całej firmy. <b>false</b> - zdarzenie nie ma wpływu na wynik finansowy.</value>
        public bool IsFinancial { get; set; }

        /// <summary>Numer dokumentu księgowego.</summary>
        /// <value>Numer decymalny.</value>
        public Number DocumentNo { get; set; }

        /// <summary>Opis zdarzenia widoczny publicznie np. po stronie klienta w porównaniu z polem RegDescription, które jest wykorzystywane pod kątem wewnętrznych akcji firmy.</summary>
        public string RegDescription
        {
            get
            {
                // Users without access to this customer's personal data get the shortened
                // description from RegDescription2 instead of the full text.
                return PersonalDataAccess.IsAuthorized(IdCustomer) ? _regDescription : RegDescription2;
            }
            set
            {
                _regDescription = value;
            }
        }

        /// <summary>Opis zdarzenia dla operacji niewymagających sprawdzenia uprawnień do danych osobowych klienta.</summary>
        public string RegDescription2
        {
            get
            {
                // Cash balance rows and rows with no loan, purchase, sale or refund amount keep
                // the full text. Customer rows are cut at the first '-', for example "Loan A1 -
                // name" becomes "Loan A1 ". With no '-' the whole text stays, and null gives an
                // empty string.
                return IsBalance | !(Loans.HasValue |Purchases.HasValue | Sales.HasValue | Refunds.HasValue) ? _regDescription : 
                    new string((_regDescription ?? "").TakeWhile(x => x != '-').ToArray());
            }
        }

        /// <summary>Kwota wyrażona w kwocie pożyczki udzielonej klientowi.</summary>
        /// <value>Kwota decymalna.</value>
        public decimal? Loans { get; set; }

        /// <summary>Wartość towaru nabytego od klienta.</summary>
        /// <value>Cyfra decymalna.</value>
        public decimal? Purchases { get; set; }

        /// <summary>Kwota uzupełnienia stanu kasowego.</summary>
        /// <value>Kwota decymalna.</value>
        public decimal? Supplements { get; set; }

        /// <summary>Kwota wydatków.</summary>
        /// <value>Kwota decymalna.</value>
        public decimal? Expenses { get; set; }

        /// <summary>Wartość towaru sprzedanego.</summary>
        /// <value>Cyfra decymalna.</value>
        public decimal? Sales { get; set; }

        /// <summary>Kwota zwrotu dla klienta.</summary>
        public decimal? Refunds { get; set; }

        /// <summary>Kwota spłaty otrzymana od klienta.</summary>
        public decimal? Payments { get; set; }

        /// <summary>Wartość kosztów banku.</summary>
        /// <remarks>Pole bazy danych - Events.PaymentCosts</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal? PaymentCosts { get; set; }

        /// <summary>Saldo w kasie na jakim zostało wygenerowany zdarzenie.</summary>
        /// <remarks>Pole bazy danych - Events.Balance</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal? Balance { get; set; }

        /// <summary>Suma zdarzeń powodujących zwiększenie stanu kasowego.</summary>
        /// <value>Suma decymalna.</value>
        public decimal Income
        {
            get
            {
                // A missing component counts as zero, so an event with no income amounts yields 0,
                // never null.
                decimal income = 0M;

                if (Supplements.HasValue)
                    income += Supplements.Value;

                if (Sales.HasValue)
                    income += Sales.Value;

                if (Payments.HasValue)
                    income += Payments.Value;

                return income;
            }
        }

        /// <summary>Suma zdarzeń powodujących zmniejszenie stanu kasowego.</summary>
        /// <value>Suma decymalna.</value>
        public decimal Outcome
        {
            get
            {
                // Loans, purchases, expenses and refunds reduce the till; PaymentCosts is not
                // counted in either direction.
                decimal outcome = 0M;

                if (Loans.HasValue)
                    outcome += Loans.Value;

                if (Purchases.HasValue)
                    outcome += Purchases.Value;

                if (Expenses.HasValue)
                    outcome += Expenses.Value;

                if (Refunds.HasValue)
                    outcome += Refunds.Value;

                return outcome;
            }
        }

        /// <summary>Saldo w kasie z poprzedniej operacji na kasie.</summary>
        /// <value>Wartość decymalna.</value>
        public decimal? PrevBalance
        {
            get
            {
                // The state before the event is reconstructed from the state after it, for example
                // 1000 - 200 + 50 = 850. A null NextBalance makes the result null.
                return NextBalance - Income + Outcome;
            }
        }

        /// <summary>Saldo w kasie z chronologicznie kolejnej operacji.</summary>
        /// <value>Wartość decymalna.</value>
        public decimal? NextBalance
        {
            get;
            set;
        }

        /// <summary>Forma płatności w formie pochodnej po typie rozrachunku.</summary>
        public int PaymentForm
        {
            get;
            set;
        }

        public int Kind
        {
            get
            {
                // The first non-null amount decides the kind, in this fixed order, and balance
                // rows always come first as 0. With no amount set, the kind is 8.
                return IsBalance ? 0
                    : Loans.HasValue ? 1
                    : Purchases.HasValue ? 2
                    : Supplements.HasValue ? 3
                    : Expenses.HasValue ? 4
                    : Sales.HasValue ? 5
                    : Payments.HasValue ? 6
                    : Refunds.HasValue ? 7
                    : 8;
            }
        }

        /// <summary>Zeruje składniki finansowe zdarzenia.</summary>
        public void Zero()
        {
            // Every component is set to zero, not null, so after this call HasValue is true for
            // all of them and Kind always returns 1 unless IsBalance is set.
            Expenses = 0.00M;
            Loans = 0.00M;
            Payments = 0.00M;
            PaymentCosts = 0.00M;
            Purchases = 0.00M;
            Sales = 0.00M;
            Supplements = 0.00M;
            Refunds = 0.00M;
        }
    }

    /// <summary>Reprezentuje obiekt biznesu 'Liczniki zdarzeń'.</summary>
    [Serializable]
    public class EventViewCounters
    {
        /// <summary>Ilość zdarzeń udzielenia pożyczki.</summary>
        /// <value>Ilość zdarzeń.</value>
        public int Loans { get; set; }

        /// <summary>Ilość zdarzeń zakupu towaru.</summary>
        /// <value>Ilość zdarzeń.</value>
        public int Purchases { get; set; }

        /// <summary>Ilość zdarzeń uzupełnienia sumy.</summary>
        /// <value>Ilość zdarzeń.</value>
        public int Supplements { get; set; }

        /// <summary>Ilość zdarzeń poniesionych wydatków.</summary>
        /// <value>Ilość zdarzeń.</value>
        public int Expenses { get; set; }

        /// <summary>Ilość zdarzeń sprzedaży towaru.</summary>
        /// <value>Ilość zdarzeń.</value>
        public int Sales { get; set; }

        /// <summary>Ilość zdarzeń spłaty należności.</summary>
        /// <value>Ilość zdarzeń.</value>
        public int Payments { get; set; }

        /// <summary>Ilość zdarzeń zwrotu pieniędzy.</summary>
        /// <value>Ilość zdarzeń.</value>
        public int Refunds { get; set; }
    }
}
