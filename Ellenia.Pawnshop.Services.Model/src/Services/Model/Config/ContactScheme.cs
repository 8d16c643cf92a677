/*
 * Holds the settings for client-contact schemes: whether they refer to loan or purchase contracts,
 * the contact kind, the automatic flag and a default note. GetNoteValue fills the note's #code#
 * placeholders from a dictionary the caller supplies.
 */
namespace Ellenia.Pawnshop.Services.Model.Config
{
	using Ellenia.Core.Services.Model;
	using Ellenia.Core.Services.Model.Config;
	using Ellenia.Core.Services.Model.Extensions;
	using Ellenia.Pawnshop.Services.Model.Events;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text.RegularExpressions;

    /// <summary>
    /// Schemat do obsługi kontaktów.
    /// </summary>
    [Serializable]
    public class ContactScheme : Scheme
    {
        #region Constructors...

        public const int REFERS_TO_LOANS = 1;

        public const int REFERS_TO_PURCHASE = 2;

        public ContactScheme()
        {
            Type = 8;
            TypeDesc = "Kontakty z klientem";

            SubType = REFERS_TO_LOANS;
            ContactType = 1;
        }
        #endregion


        #region Properties...
        
        /// <summary>
        /// Typ schematu.
        /// </summary>
        public int SubType { get; set; }

        /// <summary>
        /// Rodzaj kontaktu.
        /// </summary>
        public int ContactType { get; set; }

        /// <summary>
        /// Automatyczny kontakt podczas wykonywania zdarzenia.
        /// </summary>
        public bool Auto { get; set; }

        /// <summary>
        /// Domyślna treść kontaktu.
        /// </summary>
        public string DefaultNote { get; set; }
        #endregion

        #region Override...

        public override bool CanDuplicate
        {
            get { return true; }
        }

        public override string RefersTo
        {
            get
            {
                // Any SubType other than REFERS_TO_LOANS, not only REFERS_TO_PURCHASE, yields the
                // purchase-contract label.
                return SubType == REFERS_TO_LOANS ? "Umów pożyczek" : "Umów kupna-sprzedaży";
            }
        }
        #endregion

        #region Methods...

        public string ContactTypeDesc
        {
            // Takes the Value of the first entry whose Key equals ContactType.
            get { return Contact.ContactTypes.FirstOrDefault(x => x.Key == ContactType).Value; }
        }

        public string GetNoteValue(IDictionary<string, object> codes)
        {
            string r = DefaultNote;

            if (string.IsNullOrEmpty(r)) return r;

            // The match is lazy, so "#a# and #b#" gives the codes a and b rather than one span
            // from the first # to the last.
            Regex rx = new Regex("#(.*?)#");
            MatchCollection matches = rx.Matches(r);
            foreach (Match match in matches)
            {
                string id = match.Groups[1].Value;
                // A code missing from the dictionary becomes an empty string, and a null value
                // becomes null, which String.Replace treats as removal; either way the placeholder
                // is erased, e.g. "Kwota #Amount#" without Amount becomes "Kwota ".
                string value = codes.ContainsKey(id) ? (codes[id] != null ? codes[id].ValueToString() : null) : "";
                // Replace swaps every occurrence at once, so a repeated code is filled on its
                // first match.
                r = r.Replace(match.ToString(), value);
            }

            return r;
        }
        #endregion

        public override int DefaultSortBy
        {
            get { return (int)SortOrder.Contact; }
        }
    }
}
