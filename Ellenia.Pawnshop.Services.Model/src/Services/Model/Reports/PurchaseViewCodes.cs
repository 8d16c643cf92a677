/*
 * Maps a PurchasePrintView to the values a purchase contract printout can use. These cover
 * contract numbers, customer identity and contact data, dates, goods, redemption figures, sale
 * figures with net and VAT splits, commission, and the pcc fields.
 */
namespace Ellenia.Pawnshop.Services.Model.Reports
{
    using System.Collections.Generic;

    using Ellenia.Pawnshop.Services.Model.Contracts;
    using Ellenia.Core.Service.Model.Reports;

    public class PurchaseViewCodes : Codes<PurchasePrintView>
    {
        public PurchaseViewCodes() : base("um")
        { }

        /// <summary>
        /// Values are passed through as they are, so any null field on the view reaches the
        /// template as null. Only nr_umowy_dl is computed, via ToFullString on ContractNo, and it
        /// is null when there is no contract number. Keys shared with the inventory mapper, such as
        /// nr_umowy, klient_nazwa and kwota, hold the same kind of value, so one template can serve
        /// both.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(PurchasePrintView item)
        {
            var dict = new Dictionary<string, object>()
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
                    { "prowizja_vat", item.ProfitVat },
                    { "prowizja", item.Profit },
                    { "pcc_data", item.PccDate },
                    { "pcc", item.Pcc },
                    { "pcc_kwota", item.PccAmount }
                };
            return dict;
        }
    }
}
