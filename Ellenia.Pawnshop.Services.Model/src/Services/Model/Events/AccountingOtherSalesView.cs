/*
 * Serializable carrier for one row of other-sales accounting data: identifiers, nullable dates,
 * document numbers as Number values, and nullable amounts. AccountingOthersSalesViewCodes reads
 * every property into a report code dictionary, so a null date or amount reaches the report as
 * null rather than zero.
 */
using System;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    [Serializable]
    public class AccountingOtherSalesView
    {
        public int Id { get; set; }

        public int IdCompany { get; set; }

        public int IdCustomer { get; set; }

        public DateTime? Date { get; set; }

        public DateTime? ContractDate { get; set; }

        public string Description { get; set; }

        public Number InvoiceNo { get; set; }

        public Number ContractNo { get; set; }

        public string FiscalReceiptNo { get; set; }

        public string GTU { get; set; }

        public string OT { get; set; }

        public decimal? Alienation { get; set; }

        public decimal? ProfitSale { get; set; }

        public decimal? Profit { get; set; }

        public decimal? ProfitNet { get; set; }

        public decimal? ProfitVat { get; set; }

        public decimal? Sale { get; set; }

        public decimal? SaleNet { get; set; }

        public decimal? SaleVat { get; set; }

        public decimal? SaleReverted { get; set; }
    }
}
