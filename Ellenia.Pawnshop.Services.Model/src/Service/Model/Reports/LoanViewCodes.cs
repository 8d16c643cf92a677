/*
 * Flattens a LoanPrintView into the values of the "um" codes, mostly copying its properties one to
 * one. A few entries are derived: the full contract-number string, a two-line client block, the
 * unwrapped status text, and two return totals that add the paid amount and the costs.
 */
using System.Collections.Generic;

using Ellenia.Core.Service.Model.Reports;

using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    /// <summary>
    /// Loan view codes
    /// </summary>
    public class LoanViewCodes : Codes<LoanPrintView>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoanViewCodes"/> class.
        /// </summary>
        public LoanViewCodes()
            : base("um")
        {
        }

        /// <summary>
        /// Gets the codes.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        protected override IDictionary<string, object> GetCodes(LoanPrintView item)
        {
            // "nr_umowy" keeps the contract number object, while "nr_umowy_dl" holds its full
            // string or null. "klient" joins Name and Address with a newline, and "status" reads
            // StatusDesc.Value only when StatusDesc is non-null. The return totals have a value
            // only when both parts have one. PaidAmount 1000 with RealCosts 80 gives 1080 for
            // "kwota_zwr", but a null RealCosts makes it null rather than 1000. "kwota_zwr_net"
            // does the same with RealCostsNet.
            var codes = new Dictionary<string, object>
                            {
                                { "nr_umowy", item.ContractNo },
                                { "nr_umowy_dl", item.ContractNo != null ? item.ContractNo.ToFullString() : null },
                                { "kwota", item.Amount },
                                { "klient", item.Name + "\n" + item.Address },
                                { "klient_nazwa", item.Name },
                                { "klient_doc_typ", item.DocType },
                                { "klient_doc_nr", item.DocNumber },
                                { "klient_pesel", item.Pesel },
                                { "klient_tel", item.Phone },
                                { "klient_adres", item.Address },
                                { "klient_adres_koresp", item.MailingAddress },
                                { "data", item.Date },
                                { "data_spl", item.DueDate },
                                { "data_przew", item.AlienationDate },
                                { "oplaty", item.Costs },
                                { "oplaty_pob", item.RealCosts },
                                { "status", (item.StatusDesc != null ? item.StatusDesc.Value : null) },
                                { "zabezpieczenie", item.Insurance },
                                { "operacje", item.Events },
                                { "info", item.Description },
                                { "opis_zabezp", item.Pawns },
                                { "wart_zast", item.EstimatedValue },
                                { "kwota_zwr", ((item.PaidAmount.HasValue & item.RealCosts.HasValue) ? new decimal?((item.PaidAmount.GetValueOrDefault() + item.RealCosts.GetValueOrDefault())) : null) },
                                { "kwota_zwr_net", (((item.PaidAmount.HasValue & item.RealCostsNet.HasValue) ? new decimal?(item.PaidAmount.GetValueOrDefault() + item.RealCostsNet.GetValueOrDefault()) : null)) },
                                { "data_zwr", item.PaidDate },
                                { "kwota_sprz", item.SaleAmount },
                                { "kwota_sprz_net", item.SaleAmountNet },
                                { "data_sprz", item.SaleDate },
                                { "prowizja_net", item.ProfitNet },
                                { "prowizja", item.Profit },
                            };
            // The dictionary is built fresh on each call, so callers get their own copy per item.
            return codes;
        }
    }
}
