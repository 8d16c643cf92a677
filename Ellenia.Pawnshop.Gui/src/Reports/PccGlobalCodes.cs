/*
 * Extends the company-level codes from the GlobalCodes base with "pcc_" values. The base
 * constructor receives Global.Settings.SignaturePad as read when this object is built. GetCodes
 * first takes the base dictionary, then appends address keys from one chosen address, then name
 * keys that depend on the constructor flag.
 */
using System;
using System.Collections.Generic;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Gui.Model;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class PccGlobalCodes : GlobalCodes
    {
        /// <summary>
        /// When true, the plenipotentiary name keys are filled and the owner keys are null; when
        /// false, the reverse.
        /// </summary>
        private readonly bool _showPlenipotentiaryOnPCC3;

        public PccGlobalCodes(bool showPlenipotentiaryOnPCC3) 
            : base(Global.Settings.SignaturePad)
        {
            _showPlenipotentiaryOnPCC3 = showPlenipotentiaryOnPCC3;
        }

        protected override IDictionary<string, object> GetCodes(Company company)
        {
            // The dictionary returned by the base must be mutable and must not already contain any
            // "pcc_" key, since Add throws on a duplicate.
            var codes = base.GetCodes(company);
            // Partner companies, and companies with no OwnerAddress, use Address; every other
            // company uses OwnerAddress. The chosen address is dereferenced below, so it must not
            // be null.
            var address = company.Type == CompanyFactory.Partner || company.OwnerAddress == null ? company.Address : company.OwnerAddress;
            codes.Add("pcc_adr_msc", address.City);
            codes.Add("pcc_adr_ulica", address.Street);
            codes.Add("pcc_adr_nr", address.HouseNo);
            codes.Add("pcc_adr_nr_d", address.HouseNo);
            codes.Add("pcc_adr_lok", address.ApartmentNo);
            codes.Add("pcc_adr_kod", address.PostCode);
            codes.Add("pcc_adr_poczta", address.PostOffice);
            codes.Add("pcc_adr_powiat", address.County);
            codes.Add("pcc_adr_gmina", address.Commune);
            codes.Add("pcc_adr_wojew", address.Voivodoship);

            codes.Add("pcc_wl_imie", _showPlenipotentiaryOnPCC3 ? null : company.FirstName);
            codes.Add("pcc_wl_nazwisko", _showPlenipotentiaryOnPCC3 ? null : company.LastName);
            codes.Add("pcc_wl_data", _showPlenipotentiaryOnPCC3 ? null : DateTime.Today.ToShortDateString());
            codes.Add("pcc_peln_imie", _showPlenipotentiaryOnPCC3 ? company.PlenipotentiaryFirstName : null);
            codes.Add("pcc_peln_nazwisko", _showPlenipotentiaryOnPCC3 ? company.PlenipotentiaryLastName : null);
            // The date is set only when the flag is on and at least one of the two names is
            // non-empty. With the flag on and both names null or empty, it is null. DateTime.Today
            // is read on each call.
            codes.Add("pcc_peln_data", _showPlenipotentiaryOnPCC3 && (!string.IsNullOrEmpty(company.PlenipotentiaryFirstName) || !string.IsNullOrEmpty(company.PlenipotentiaryLastName)) ? DateTime.Today.ToShortDateString() : null);
            return codes;
        }
    }
}
