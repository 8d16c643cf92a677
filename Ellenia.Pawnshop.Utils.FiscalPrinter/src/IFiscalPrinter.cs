/*
 * Defines the operations of a disposable fiscal printer: initialization, reading and setting the
 * clock, user login and logout with optional printing, headers, status, VAT rates, daily,
 * periodical and cash state reports, adding and removing cash, printing receipts, and opening the
 * drawer.
 */
using System;
using System.Collections.Generic;

namespace Ellenia.Core.Gui.FiscalPrinter
{
    /// <summary>
    /// Payment codes are 1 to 5, with SHIFT set apart at 20.
    /// </summary>
    public enum PaymentType
    {
        CASH = 1,
        TRANSFER = 2,
        CASH_ON_DELIVERY = 3,
        CREDIT_CARD = 4,
        PREPAID = 5,

        SHIFT = 20
    }

    /// <summary>
    /// Values are 0, 1, 6 and 7; the gaps are part of the numbering.
    /// </summary>
    public enum ReportType
    {
        PeriodicalFiscal = 0,
        PeriodicalSummary = 1,

        MonthlyFiscal = 6,
        MonthlySummary = 7
    }

    public interface IFiscalPrinter : IDisposable
    {
        string Initialize();

        DateTime GetCurrentTime();

        void SetCurrentDateTime(DateTime now);

        /// <summary>
        /// Identifies the user by name and point number; the print flag controls whether the login
        /// is printed.
        /// </summary>
        void LoginUser(string name, string pointNo, bool print);

        void LogoutUser(string name, string pointNo, bool print);

        IList<Header> GetHeaders();

        void SetHeaders(IList<Header> headers);

        PrinterStatus GetStatus();

        void SetVatRates(VatRates rates);

        VatRates GetVatRates();

        void CashDailyReport();

        /// <summary>
        /// The from and to dates bound the period, and the type chooses between fiscal and summary
        /// output for a periodical or monthly report.
        /// </summary>
        void CashPeriodicalReport(DateTime from, DateTime to, ReportType type);

        void CashStateReport();

        void AddCash(decimal amount);

        void RemoveCash(decimal amount);

        /// <summary>
        /// Takes the receipt description and returns the printer's ReceiptResult.
        /// </summary>
        ReceiptResult Receipt(Receipt receipt);

        void OpenDrawer();
    }
}
