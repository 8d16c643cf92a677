/*
 * Maps a PurchasePrintView row to a dictionary for the "um" Codes base, the same string
 * PurchaseInventoryViewCodes passes. It covers contract and customer identity, contact details,
 * dates, redemption figures, status and type descriptions, sale amounts with net and VAT,
 * commission and PCC data. Apart from the full contract number, every value is copied from the
 * view as it stands, so all amounts are calculated before the view reaches this class.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class PurchaseViewCodes : Codes<PurchasePrintView>
    {
        public PurchaseViewCodes()
            : base("um")
        {
        }

        /// <summary>
        /// The contract number appears twice: raw under one key and through ToFullString under the
        /// long-form key, which is null when the view has no contract number.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(PurchasePrintView item)
        {
            return new Dictionary<string, object>
            {
                { "nr_umowy", item.ContractNo },
                { "nr_umowy_dl", item.ContractNo?.ToFullString() },
                { "kwota", item.Amount },
                { "wartosc_towaru", item.ThingsValue },
                { "klient", item.CustomerAndAddress },
                { "klient_nazwa", item.Customer },
                { "klient_adres", item.Address },
                { "klient_pesel", item.Pesel },
                { "klient_doc_typ", item.DocType },
                { "klient_doc_nr", item.DocNumber },
                { "klient_tel", item.Phone },
                { "klient_adres_koresp", item.MailingAddress },
                { "data", item.Date },
                { "data_przejecia", item.AlienationDate },
                { "info", item.Description },
                { "towary", item.Things },
                { "data_odkupu", item.RedemptionDate },
                { "kwota_odkupu", item.RedemptionValue },
                { "kwota_marzy", item.RedemptionProfit },
                { "status", item.StatusDesc },
                { "typ", item.TypeDesc },
                { "kwota_sprz", item.SaleAmount },
                { "kwota_sprz_net", item.SaleAmountNet },
                { "kwota_sprz_vat", item.SaleAmountVat },
                { "data_sprz", item.SaleDate },
                { "prowizja_net", item.ProfitNet },
                { "prowizja_vat", item.ProfitNet },
                { "prowizja", item.Profit },
                { "pcc_data", item.PccDate },
                { "pcc", item.Pcc },
                { "pcc_kwota", item.PccAmount }
            };
        }
    }
}
