namespace Ellenia.Pawnshop.Services.Model.Config
{
	using Ellenia.Core.Services.Model;
	using Ellenia.Core.Services.Model.Config;
	using System;
	using System.Collections.Generic;
	using System.Linq;

    /// <summary>
    /// Schemat do obsługi zdarzeń umów kupna-sprzedaży.
    /// </summary>
    [Serializable]
    public class PurchaseEventScheme : Scheme
    {
        #region Constructors...

        /// <summary>
        /// Bit flags, combinable within one SubType, for example 0x05 = PROLONGATE | PAYMENT.
        /// </summary>
        public const int PROLONGATE = 0x01;
		public const int ALIENATION = 0x02;
		public const int PAYMENT = 0x04;
		public const int THINGS = 0x08;
        public const int CANCELLATION = 0x10;
        public const int PRELIMINARY = 0x20;
        public const int FINAL_PAYMENT = 0x40;
        public const int RESERVATION = 0x80;

        public PurchaseEventScheme()
        {
            NumberType = NumberingType.Manually;
            Type = 9;
            TypeDesc = "Obsługa umów kupna-sprzedaży";
        }
        #endregion


        #region Property...

        /// <summary>
        /// Typ schematu.
        /// </summary>
		public int SubType { get; set; }

		/// <summary>
		/// Procentowa marża przy liczeniu dziennego naliczenia opłat.
		/// </summary>
		public decimal? ProfitRate { get; set; }

		/// <summary>
		/// Dzienna marża przy liczeniu dziennego naliczenia opłat.
		/// </summary>
		public decimal? ProfitDailyRate { get; set; }

		/// <summary>
		/// Ile dni należy doliczyć, żeby móc sprzedać towar od terminu?
		/// </summary>
		public int RedemptionDays { get; set; }

		/// <summary>
		/// Maksymalna ilość dni na wykup rzeczy.
		/// </summary>
		public int? MaxDays { get; set; }

        /// <summary>
        /// Maksymalna ilość rzeczy na wykup.
        /// </summary>
        public int? MaxCount { get; set; }

		/// <summary>
		/// Rodzaj płatności.
		/// </summary>
		public int IdPaymentForm { get; set; }

        public bool RestartCharges { get; set; }

		/// <summary>
		/// Czy jest przedłużenie.
		/// </summary>
		public bool ProlongateAvailable
		{
			get { return (SubType & PROLONGATE) == PROLONGATE; }
		}

		/// <summary>
		/// Czy jest sprzedaż.
		/// </summary>
		public bool IsAlienation
		{
			get { return (SubType & ALIENATION) == ALIENATION; }
		}

		/// <summary>
		/// Czy jest spłata
		/// </summary>
		public bool PaymentAvailable
        {
            get { return (SubType & PAYMENT) == PAYMENT; }
		}

		/// <summary>
		/// Czy dostępny odkup, czy jakieś rzeczy. {
		/// </summary>
		public bool ThingsAvailable
		{
			get { return (SubType & THINGS) == THINGS; }
		}

		/// <summary>
		/// Czy zdarzenie oznacza zobowiązanie.
		/// </summary>
		public bool IsCancellation
		{
			get { return (SubType & CANCELLATION) == CANCELLATION; }
		}

		/// <summary>
		/// Czy umowa przedwstepna.
		/// </summary>
		public bool IsPreliminary
		{
			get { return (SubType & PRELIMINARY) == PRELIMINARY; }
		}

		/// <summary>
		/// Czy końcowa płatność do przedwstepnej
		/// </summary>
		public bool IsFinalPayment
		{
			get { return (SubType & FINAL_PAYMENT) == FINAL_PAYMENT; }
		}

		/// <summary>
		/// Czy towar jest oznaczony jako zarezerwowany, czy jakieś rzeczy. {
		/// </summary>
		public bool IsReservation
		{
			get { return (SubType & RESERVATION) == RESERVATION; }
		}

		/// <summary>
		/// Czy z prawem odkupu
		/// </summary>
		public bool IsRedemption
		{
			// Redemption is implied rather than stored: it holds for any non-preliminary event
			// unless the event is a reservation. A reservation that is also an alienation still
			// counts as redemption.
			get { return !IsPreliminary && (!IsReservation || IsAlienation); }
		}
        #endregion

        #region Override...

        public override string RefersTo
        {
            get
            {
                var container = new Dictionary<string, bool>
                {
                    {"Z prawem odkupu", IsRedemption},
                    {"Przedwstępna", IsPreliminary},
                    {"Z rezerwacją", IsReservation}
                };

                // Preliminary events list only "Przedwstępna", and may add "Z rezerwacją". A
                // non-preliminary reservation without alienation lists only the reservation.
                return String.Join(", ", container.Where(x => x.Value).Select(x => x.Key));
            }
        }
        #endregion

        public override int DefaultSortBy
        {
            get { return (int)SortOrder.PurchaseEvent; }
        }
    }
}
