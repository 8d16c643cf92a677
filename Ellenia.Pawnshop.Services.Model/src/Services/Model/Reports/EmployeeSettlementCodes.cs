namespace Ellenia.Pawnshop.Services.Model.Reports
{
	using System.Collections.Generic;

	using Ellenia.Core.Service.Model.Reports;
	using Ellenia.Pawnshop.Services.Model.Events;

	/// <summary>
	/// Pomocnik dla raportu edytora, <see cref="EmployeeSettlementGroupedView"/>
	/// </summary>
	public class EmployeeSettlementCodes : Codes<EmployeeSettlementGroupedView>
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public EmployeeSettlementCodes()
			: base("roz") { }

		/// <summary>
		/// Zwraca listę kodów kojarzonych z raportami edytora, <see cref="EmployeeSettlementGroupedView"/>
		/// </summary>
		///
		/// <param name="item"><see cref="EmployeeSettlementGroupedView"/></param>
		///
		/// <returns>Słownik symboli i wartości obiektu <see cref="EmployeeSettlementGroupedView"/></returns>
		protected override IDictionary<string, object> GetCodes(EmployeeSettlementGroupedView item)
		{
			// Counts go through NullIfZero so that zero counts print as blanks. Amounts are passed
			// as they are, so a zero amount still prints.
			return new Dictionary<string, object>
			{
				{ "pracownik", item.UserSymbol },
				{ "poz_il", NullIfZero(item.LoanCount) },
				{ "poz_kw", item.LoanAmount },
				{ "zak_il", NullIfZero(item.PurchaseCount) },
				{ "zak_kw", item.PurchaseAmount },
				{ "przy_il", NullIfZero(item.InternalCount) },
				{ "przy_kw", item.InternalAmount },

				{ "poz_spl_il", NullIfZero(item.LoanPaymentCount) },
				{ "poz_spl_kw", item.LoanPaymentAmount },
				{ "zak_spl_il", NullIfZero(item.PurchasePaymentCount) },
				{ "zak_spl_kw", item.PurchasePaymentAmount },

				{ "poz_sprz_il", NullIfZero(item.LoanSaleCount) },
				{ "poz_sprz_kw", item.LoanSaleAmount },
				{ "zak_sprz_il", NullIfZero(item.PurchaseSaleCount) },
				{ "zak_sprz_kw", item.PurchaseSaleAmount },
				{ "przy_sprz_il", NullIfZero(item.InternalSaleCount) },
				{ "przy_sprz_kw", item.InternalSaleAmount },
			};
		}

		/// <summary>
		/// Zwraca <c>null</c> gdy wartość jest równa 0
		/// </summary>
		///
		/// <param name="value">Wartość</param>
		///
		/// <returns><c>null</c> gdy <paramref name="value"/> to 0, ni <paramref name="value"/></returns>
		public int? NullIfZero(int? value)
		{
			// Only an exact zero becomes null. Null stays null, and negative values pass through
			// unchanged.
			return value == 0 ? null : value;
		}
	}
}
