/*
 * Adds tax-form fields on top of the shared company values from GlobalCodes, whose base is built
 * with the SignaturePad setting. It fills the address block from either the company or its owner.
 * It fills either the owner or the plenipotentiary signature block, depending on a flag fixed at
 * construction.
 */
using System;
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Customers;
using Settings = Ellenia.Pawnshop.Services.Model.Config.Settings;

namespace Ellenia.Pawnshop.Services.Model.Reports 
{    
    public class PccGlobalCodes : GlobalCodes 
    {
        /// <summary>
        /// When true, owner name and date entries are null and plenipotentiary entries are filled;
        /// when false, the reverse.
        /// </summary>
        private readonly bool _showPlenipotentiaryOnPCC3;

        public PccGlobalCodes(Settings settings, bool showPlenipotentiaryOnPCC3) : base(settings.SignaturePad)
        {
            _showPlenipotentiaryOnPCC3 = showPlenipotentiaryOnPCC3;
        }

        protected override IDictionary<string, object> GetCodes(Company company)
        {
            var result = base.GetCodes(company);

            // The company address is used for a natural-person company, or when OwnerAddress is
            // null; otherwise the owner's address is used.
            var address = company.Type == CompanyKind.Natural || company.OwnerAddress == null ? company.Address : company.OwnerAddress;

            // IDictionary.Add throws if the base result already holds the key. pcc_adr_nr and
            // pcc_adr_nr_d both receive HouseNo.
            result.Add("pcc_adr_msc", address.City);
            result.Add("pcc_adr_ulica", address.Street);
            result.Add("pcc_adr_nr", address.HouseNo);
            result.Add("pcc_adr_nr_d", address.HouseNo);
            result.Add("pcc_adr_lok", address.ApartmentNo);
            result.Add("pcc_adr_kod", address.PostCode);
            result.Add("pcc_adr_poczta", address.PostOffice);
            result.Add("pcc_adr_powiat", address.County);
            result.Add("pcc_adr_gmina", address.Commune);
            result.Add("pcc_adr_wojew", address.Voivodoship);

            result.Add("pcc_wl_imie", _showPlenipotentiaryOnPCC3 ? null : company.FirstName);
            result.Add("pcc_wl_nazwisko", _showPlenipotentiaryOnPCC3 ? null : company.LastName);
            // Today's date as a short string in the current culture.
            result.Add("pcc_wl_data", _showPlenipotentiaryOnPCC3 ? null : DateTime.Today.ToShortDateString());

            result.Add("pcc_peln_imie", _showPlenipotentiaryOnPCC3 ? company.PlenipotentiaryFirstName : null);
            result.Add("pcc_peln_nazwisko", _showPlenipotentiaryOnPCC3 ? company.PlenipotentiaryLastName : null);
            // The plenipotentiary date is set only if at least one of the two names is non-empty,
            // so blank names leave the date empty as well.
            result.Add("pcc_peln_data", _showPlenipotentiaryOnPCC3 && (!string.IsNullOrEmpty(company.PlenipotentiaryFirstName) || !string.IsNullOrEmpty(company.PlenipotentiaryLastName)) ? DateTime.Today.ToShortDateString() : null);

            return result;
        }
    }
}
