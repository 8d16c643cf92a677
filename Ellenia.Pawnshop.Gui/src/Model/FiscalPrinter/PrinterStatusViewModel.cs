/*
 * Shows a read-only dialog, with saving hidden, of the fiscal printer's status. Show copies four
 * status flags and then opens the dialog. The other properties keep whatever the caller assigned.
 */
#region

using System;
using System.Collections.Generic;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.View.FiscalPrinter;
using Ellenia.Pawnshop.Utils.FiscalPrinter.Model;

#endregion

namespace Ellenia.Pawnshop.Gui.Model.FiscalPrinter
{
	public class PrinterStatusViewModel : DialogModel
	{
		public PrinterStatusViewModel() : base(new PrinterStatusView())
		{
			SaveVisible = false;
		}

		/// <summary>
		/// These are plain auto-properties that raise no change notification, so every value must
		/// be set before calling Show.
		/// </summary>
		public void Show(PrinterStatus status)
		{
			FiscalMode = status.FiscalMode;
			LastCommandSuccess = status.LastCommandSuccess;
			LastTransactionSuccess = status.LastTransactionSuccess;
			TransactionMode = status.TransactionMode;
			Show();
		}

		public decimal? Balance { get; set; }

		public DateTime LastSavingDate { get; set; }

		public string ReceiptsNumber { get; set; }

		public string UniqueNo { get; set; }

		public bool FiscalMode { get; set; }

		public bool LastCommandSuccess { get; set; }

		public bool LastTransactionSuccess { get; set; }

		public bool TransactionMode { get; set; }

		public IList<decimal?> VatRates { get; set; }
	}
}
