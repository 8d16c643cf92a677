/*
 * Maps a LoanPrintView to named values under the "um" prefix. They cover the customer's identity
 * and contact data, contract dates, fees and interest, status, pawned items, and repayment or sale
 * results. Most entries copy one view property; a few are composed here.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Model.Reports 
{    
    public class LoanViewCodes : Codes<LoanPrintView> 
    {
        public LoanViewCodes() : base("um")
        {
        }

        protected sealed override IDictionary<string, object> GetCodes(LoanPrintView item)
        {
            // nr_umowy holds the number object and nr_umowy_dl its full string, which is null when
            // there is no number. klient joins name and address with a newline, and concatenation
            // turns a null part into an empty string. kwota_zwr and kwota_zwr_net are sums made
            // here, the paid amount plus RealCosts or RealCostsNet. For example, 1000 paid with
            // 120 and 100 gives 1120 and 1100.
            return new Dictionary<string, object>
            {
                {"nr_umowy", item.ContractNo},
                {"nr_umowy_dl", item.ContractNo?.ToFullString()},
                {"kwota", item.Amount},

                {"klient", item.Name + "\n" + item.Address},
                {"klient_nazwa", item.Name},
                {"klient_doc_typ", item.DocType},
                {"klient_doc_nr", item.DocNumber},
                {"klient_pesel", item.Pesel},
                {"klient_tel", item.Phone},
                {"klient_adres", item.Address},
                {"klient_adres_koresp", item.MailingAddress},

                {"data", item.Date},
                {"data_spl", item.DueDate},
                {"data_przew", item.AlienationDate},
                {"opl_manip", item.InitialFee},
                {"odsetki", item.Interest},
                {"opl_dodat", item.Charges},
                {"oplaty", item.Costs},
                {"oplaty_pob", item.RealCosts},

                {"status", item.StatusDesc},

                {"zabezpieczenie", item.Insurance},
                {"operacje", item.Events},
                {"info", item.Description},
                
                {"opis_zabezp", item.Pawns },

                {"wart_zast", item.EstimatedValue },
                {"kwota_zwr", item.PaidAmount + item.RealCosts},
                {"kwota_zwr_net", item.PaidAmount + item.RealCostsNet},
                {"data_zwr", item.PaidDate},

                {"kwota_sprz", item.SaleAmount},
                {"kwota_sprz_net", item.SaleAmountNet },
                {"data_sprz", item.SaleDate},

                {"prowizja_net", item.ProfitNet},
                {"prowizja", item.Profit}
            };
        }
    }
}
