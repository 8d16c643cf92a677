/*
 * Holds one flat row of sales accounting data: identifiers, document numbers, contract and item
 * details, two customers with addresses, and nullable sale and profit amounts. Only NetProfit is
 * derived; every other value is set from outside.
 */
using System;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    [Serializable]
    public class AccountingSalesView
    {

        public int Id { get; set; }

        public int IdCompany { get; set; }

        public int IdCustomer1 { get; set; }

        public int IdCustomer2 { get; set; }

        public int IdThing { get; set; }

        public DateTime? Date { get; set; }

        public String Description { get; set; }

        public Number InvoiceNo { get; set; }

        public Number ContractNo { get; set; }

        public Int32 DocType { get; set; }

        public Int32 Type { get; set; }

        public Int32 ContractType { get; set; }

        public Int32 ContractSubType { get; set; }

        public String ThingDescription { get; set; }

        public DateTime? ContractDate { get; set; }

        public String FiscalReceiptNo { get; set; }

        public String GTU { get; set; }

        public String OT { get; set; }

        public String Customer1 { get; set; }

        public String Address1 { get; set; }

        public String Customer2 { get; set; }

        public String Address2 { get; set; }

        /// <summary>
        /// These amounts are nullable, so a missing value stays distinct from zero. NetProfit
        /// depends on that.
        /// </summary>
        public decimal? Alienation { get; set; }
        public decimal? ProfitSale { get; set; }
        /// <summary>
        /// Profit is stored rather than computed from ProfitNet and ProfitVat, so nothing here
        /// keeps the three in agreement.
        /// </summary>
        public decimal? Profit { get; set; }
        public decimal? ProfitNet { get; set; }
        public decimal? ProfitVat { get; set; }
        /// <summary>
        /// Sale is likewise stored on its own, not derived as SaleNet plus SaleVat.
        /// </summary>
        public decimal? Sale { get; set; }
        public decimal? SaleNet { get; set; }
        public decimal? SaleVat { get; set; }
        public decimal? SaleReverted { get; set; }

        /// <summary>
        /// NetValue is the base that SaleNet is compared against in NetProfit.
        /// </summary>
        public decimal? NetValue { get; set; }
        /// <summary>
        /// VatRate is not used by any calculation here. NetProfit below uses lifted subtraction:
        /// SaleNet 500 and NetValue 400 give 100, while a null in either gives null rather than
        /// treating it as zero.
        /// </summary>
        public decimal? VatRate { get; set; }

        // wyliczane

        public decimal? NetProfit { get { return SaleNet - NetValue; } }

        public int ThingType { get; set; }

        public String ExternalNo { get; set; }

        public String FromPoint { get; set; }

    }

}
