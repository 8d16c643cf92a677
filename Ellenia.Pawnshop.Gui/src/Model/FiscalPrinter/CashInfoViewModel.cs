/*
 * Read-only dialog showing fiscal printer cash and status data; Show copies each value from a
 * CashInfo onto plain properties and then opens the dialog.
 */
namespace Ellenia.Pawnshop.Gui.Model.FiscalPrinter
{
	using System;
	using System.Collections.Generic;

	using Ellenia.Core.Gui.Model.Base;
	using Ellenia.Pawnshop.Gui.View.FiscalPrinter;
	using Ellenia.Pawnshop.Utils.FiscalPrinter.Model;

	public class CashInfoViewModel: DialogModel
	{
		public CashInfoViewModel():
			base(new CashInfoView())
		{
			// The save action is hidden because nothing here is edited.
			SaveVisible = false;
		}

		public void Show(CashInfo cashInfo)
		{
			Balance = cashInfo.Cash;
			LastSavingDate = cashInfo.LastSavingDate;
			ReceiptsNumber = cashInfo.ReceiptsNumber;
			UniqueNo = cashInfo.UniqueNo;

			// Rates are listed A to G in order, nulls included, so each position keeps its letter.
			VatRates = new List<decimal?>
				{
					cashInfo.Vat_A, cashInfo.Vat_B, cashInfo.Vat_C, cashInfo.Vat_D, cashInfo.Vat_E, cashInfo.Vat_F, cashInfo.Vat_G
				};

			FiscalMode = cashInfo.Status.FiscalMode;
			LastCommandSuccess = cashInfo.Status.LastCommandSuccess;
			LastTransactionSuccess = cashInfo.Status.LastTransactionSuccess;
			TransactionMode = cashInfo.Status.TransactionMode;
			// Values are assigned before opening because these auto-properties do not go through
			// SetProperty; the dialog result is ignored.
			Show();
		}

		#region Properties

		public decimal? Balance { get; set; }

		public DateTime LastSavingDate { get; set; }

		public int? ReceiptsNumber { get; set; }

		public string UniqueNo { get; set; }

		#region Status

		public bool FiscalMode { get; set; }

		public bool LastCommandSuccess { get; set; }

		public bool LastTransactionSuccess { get; set; }

		public bool TransactionMode { get; set; }

		#endregion Status;

		public IList<decimal?> VatRates { get; set; }

		#endregion
	}
}
