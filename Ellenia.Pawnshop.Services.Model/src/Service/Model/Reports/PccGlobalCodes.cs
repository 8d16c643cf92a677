/*
 * Extends the shared company codes from GlobalCodes with "pcc_" entries: the parts of one chosen
 * address, plus the name and date of either the owner or the plenipotentiary. The base GetCodes
 * runs first, and the extra keys are added to the dictionary it returns.
 */
using System;
using System.Collections.Generic;

using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Service.Model.Reports;

using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    /// <summary>
    /// Pcc Codes
    /// </summary>
    public class PccGlobalCodes : GlobalCodes
    {
        /// <summary>
        /// Decides which name group is filled. Only one of the owner group and the plenipotentiary
        /// group can carry values, and the other is set to null.
        /// </summary>
        private readonly bool _showPlenipotentiaryOnPCC3;

        /// <summary>
        /// Initializes a new instance of the <see cref="PccGlobalCodes"/> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="showPlenipotentiaryOnPCC3">Whether do show plenipotentiary.</param>
        public PccGlobalCodes(Settings settings, bool showPlenipotentiaryOnPCC3)
            : base(settings.SignaturePad)
        {
            // Only settings.SignaturePad reaches the base constructor, and nothing else from
            // Settings is kept by this class.
            _showPlenipotentiaryOnPCC3 = showPlenipotentiaryOnPCC3;
        }

        /// <summary>
        /// Gets the codes.
        /// </summary>
        /// <param name="company">The company.</param>
        /// <returns></returns>
        protected override IDictionary<string, object> GetCodes(Company company)
        {
            // Dictionary.Add throws on a duplicate key, so none of the keys added below may
            // already come from GlobalCodes.
            var dictionary = base.GetCodes(company);
            // Type 2 companies, and any company without an owner address, use the company address,
            // while the others print the owner's address. Either way the chosen address must not
            // be null, since its properties are read next.
            var address = company.Type == 2 || company.OwnerAddress == null ? company.Address : company.OwnerAddress;
            dictionary.Add("pcc_adr_msc", address.City);
            dictionary.Add("pcc_adr_ulica", address.Street);
            dictionary.Add("pcc_adr_nr", address.HouseNo);
            // The house number fills two keys with the same value.
            dictionary.Add("pcc_adr_nr_d", address.HouseNo);
            dictionary.Add("pcc_adr_lok", address.ApartmentNo);
            dictionary.Add("pcc_adr_kod", address.PostCode);
            dictionary.Add("pcc_adr_poczta", address.PostOffice);
            dictionary.Add("pcc_adr_powiat", address.County);
            dictionary.Add("pcc_adr_gmina", address.Commune);
            dictionary.Add("pcc_adr_wojew", address.Voivodoship);
            // The owner fields are null when the plenipotentiary is shown, and the plenipotentiary
            // fields below are null when it is not.
            dictionary.Add("pcc_wl_imie", _showPlenipotentiaryOnPCC3 ? null : company.FirstName);
            dictionary.Add("pcc_wl_nazwisko", _showPlenipotentiaryOnPCC3 ? null : company.LastName);
            // The date is today's, formatted with the current culture's short date pattern.
            dictionary.Add("pcc_wl_data", _showPlenipotentiaryOnPCC3 ? null : DateTime.Today.ToShortDateString());
            dictionary.Add("pcc_peln_imie", _showPlenipotentiaryOnPCC3 ? company.PlenipotentiaryFirstName : null);
            dictionary.Add("pcc_peln_nazwisko", _showPlenipotentiaryOnPCC3 ? company.PlenipotentiaryLastName : null);
            // The plenipotentiary date appears only if at least one of the two names is non-empty.
            // With the flag on, an empty first name and a null last name give a null date.
            dictionary.Add("pcc_peln_data", _showPlenipotentiaryOnPCC3 && (!string.IsNullOrEmpty(company.PlenipotentiaryFirstName) || !string.IsNullOrEmpty(company.PlenipotentiaryLastName)) ? DateTime.Today.ToShortDateString() : null);
            return dictionary;
        }
    }
}
