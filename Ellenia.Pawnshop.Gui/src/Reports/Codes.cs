/*
 * Turns a model object into named report values: a subclass supplies a key-to-value map for one
 * item, and the generic base either prefixes those keys for a single item or lays many items out
 * as a DataTable with a leading ordinal column. CustomerCodes maps customer fields. GlobalCodes
 * maps the pawnshop's own data, the current date and time, the signed-in user and, when present,
 * the Main pawnshop. The constructor's prefix names the table and prefixes single-item keys, so a
 * field is "kli_nazwa" from GetItemCodes but a plain "nazwa" column from GetTableCodes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Customers;

namespace Ellenia.Pawnshop.Gui.Reports
{
    /// <summary>
    /// T needs a parameterless constructor because GetTableCodes builds a default T just to learn
    /// the column names.
    /// </summary>
    public class Codes<T> where T : new()
    {
        /// <summary>
        /// Name of the first table column, which holds each row's ordinal text.
        /// </summary>
        public const String _lp = "lp";

        public readonly String _prefix;

        public Codes(String prefix)
        {
            _prefix = prefix;
        }

        /// <summary>
        /// An empty map comes back for a null item; otherwise each GetCodes key becomes prefix,
        /// underscore, key with the value unchanged, so prefix "lom" and key "nip" give "lom_nip".
        /// </summary>
        public IDictionary<String, Object> GetItemCodes(T item)
        {
            if (item == null)
                return new Dictionary<String, Object>();

            return GetCodes(item).ToDictionary(x => String.Format("{0}_{1}", _prefix, x.Key), y => y.Value);
        }

        public DataTable GetTableCodes(IList<T> items, Boolean hideLastTableLp = false)
        {
            var dataTable = new DataTable(_prefix);
            dataTable.Columns.Add(_lp);
            // Columns come from a default T while rows take the real item's values by position, so
            // rows line up only if GetCodes yields the same keys in the same order for every item.
            foreach (var key in GetCodes(new T()).Keys)
                dataTable.Columns.Add(key, typeof(Object));

            var counter = 0;
            var count = items.Count;

            foreach (var item in items)
            {
                // counter reaches count-1 only on the last item, since every earlier row
                // increments it, so three items with hideLastTableLp give "1.", "2." and "", and
                // without it "1.", "2.", "3.".
                var row = new List<object>
                {
                    (hideLastTableLp && counter==count-1) ? "" : String.Format("{0}.", ++counter)
                };
                row.AddRange(GetCodes(item).Values);
                dataTable.Rows.Add(row.ToArray());
            }
            return dataTable;
        }

        /// <summary>
        /// Yields no codes, so a plain Codes&lt;T&gt; gives an empty item map and a table with only
        /// the ordinal column.
        /// </summary>
        protected virtual IDictionary<String, Object> GetCodes(T item)
        {
            return new Dictionary<String, Object>();
        }
    }

    public class CustomerCodes : Codes<CustomerView>
    {
        public CustomerCodes()
            : base("kli")
        {
        }

        /// <summary>
        /// Keys are unprefixed here; GetItemCodes adds the "kli" prefix for single items.
        /// </summary>
        protected override IDictionary<String, Object> GetCodes(CustomerView item)
        {
            return new Dictionary<String, Object>
            {
                {"nazwa", item.Name},
                {"nazwisko_rod", item.FamilyName},
                {"adres", item.Address},
                {"dok_tozsamosci", item.DocNumber},
                {"info", item.Info},
                {"nip", item.Nip},
                {"pesel", item.Pesel},
                {"telefon", item.Phone},
                {"bank_konto", item.BankAccount},
                {"pracodawca_adres", item.EmployerAddress},
                {"pracodawca", item.EmployerName},
                {"pracodawca_info", item.EmployerAdditionalInfo},
                {"czas_trwania_umowy", item.DurationOfContract},
                {"forma_zatrudnienia", item.FormOfEmployment},
                {"wynagrodzenie", item.Salary},
                {"parametr1", item.Parameter1},
                {"parametr2", item.Parameter2},
                {"parametr3", item.Parameter3},
                {"parametr4", item.Parameter4},
                {"parametr5", item.Parameter5}
            };
        }
    }

    public class GlobalCodes : Codes<Services.Model.Config.Pawnshop>
    {
        public GlobalCodes()
            : base("lom")
        {
        }

        /// <summary>
        /// Values are recomputed on every call: date fields use today's date in the current
        /// culture's short format, and data_godz appends the current short time.
        /// </summary>
        protected override IDictionary<String, Object> GetCodes(Services.Model.Config.Pawnshop pawnshop)
        {
            // os_f is "x" only for Type 1 and os_p only for Type 2, both null otherwise; opis1 is
            // last name, first name and Description1 for Type 1 and Name for any other Type.
            var parameters = new Dictionary<String, Object>
                                 {
                                     {"nazwa", pawnshop.Name},
                                     {"wlasciciel", pawnshop.Owner},
                                     {"telefon", pawnshop.Phone},
                                     {"godziny", pawnshop.Hours},
                                     {"symbol", pawnshop.Symbol},
                                     {"email", pawnshop.Email},
                                     {"bank", pawnshop.BankName},
                                     {"konto", pawnshop.BankAccount},
                                     {"nip", pawnshop.Nip},
                                     {"data", DateTime.Today.ToShortDateString()},
                                     {"msc_data", String.Format("{0}, {1}", pawnshop.Address.City, DateTime.Today.ToShortDateString())},
                                     {"data_godz", String.Format("{0} {1}", DateTime.Today.ToShortDateString(),DateTime.Now.ToShortTimeString())},
                                     {"prac", Services.Model.PrincipalHelper.Identity.Name},
                                     {"prac_nazwa", CurrentUserFullName()},
                                     {"os_f", pawnshop.Type == 1 ? "x" : null},
                                     {"os_p", pawnshop.Type == 2 ? "x" : null},
                                     {"urzad_skarb", pawnshop.TaxOffice},
                                     {"imie", pawnshop.FirstName},
                                     {"nazwisko", pawnshop.LastName},
                                     {"opis1", pawnshop.Type == 1 ? String.Format("{0} {1} {2}",pawnshop.LastName, pawnshop.FirstName, pawnshop.Description1) : pawnshop.Name},
                                     {"opis2", pawnshop.Description2},
                                     //Adres
                                     {"adres", pawnshop.Address},
                                     {"adres_dl", pawnshop.Address.AddressWithPostCode},
                                     {"adres_koresp", pawnshop.Address.AddressWithPostCode2Lines},
                                     {"adr_msc", pawnshop.Address.City},
                                     {"adr_ulica", pawnshop.Address.Street},
                                     {"adr_nr", pawnshop.Address.Number},
                                     {"adr_nr_d", pawnshop.Address.HouseNo},
                                     {"adr_lok", pawnshop.Address.ApartmentNo},
                                     {"adr_kod", pawnshop.Address.PostCode},
                                     {"adr_poczta", pawnshop.Address.PostOffice},
                                     {"adr_powiat", pawnshop.Address.County},
                                     {"adr_gmina", pawnshop.Address.Commune},
                                     {"adr_wojew", pawnshop.Address.Voivodoship}
                                 };

            // The cen_ entries exist only when Main is set, so a pawnshop without Main yields a
            // smaller key set.
            if (pawnshop.Main != null)
            {
                parameters.Add("cen_symbol", pawnshop.Main.Symbol);
                parameters.Add("cen_telefon", pawnshop.Main.Phone);
                parameters.Add("cen_godziny", pawnshop.Main.Hours);
                parameters.Add("cen_adres", pawnshop.Main.Address);
                parameters.Add("cen_adres_dl", pawnshop.Main.Address.AddressWithPostCode);
                parameters.Add("cen_adres_koresp", pawnshop.Main.Address.AddressWithPostCode2Lines);
                parameters.Add("cen_adr_msc", pawnshop.Main.Address.City);
                parameters.Add("cen_adr_ulica", pawnshop.Main.Address.Street);
                parameters.Add("cen_adr_nr", pawnshop.Main.Address.Number);
                parameters.Add("cen_adr_nr_d", pawnshop.Main.Address.HouseNo);
                parameters.Add("cen_adr_lok", pawnshop.Main.Address.ApartmentNo);
                parameters.Add("cen_adr_kod", pawnshop.Main.Address.PostCode);
                parameters.Add("cen_adr_poczta", pawnshop.Main.Address.PostOffice);
                parameters.Add("cen_adr_powiat", pawnshop.Main.Address.County);
                parameters.Add("cen_adr_gmina", pawnshop.Main.Address.Commune);
                parameters.Add("cen_adr_wojew", pawnshop.Main.Address.Voivodoship);
            }

            return parameters;
        }

        /// <summary>
        /// Returns null when the identity is not a PawnshopIdentity, a dotted placeholder when the
        /// user is internal or has a blank full name, and the full name otherwise.
        /// </summary>
        private String CurrentUserFullName()
        {
            var identity = Services.Model.PrincipalHelper.Identity as PawnshopIdentity;
            if (identity == null) return null;
            return identity.IsInternal || String.IsNullOrWhiteSpace(identity.FullName) ? ". . . . . . . . . . . . . . . . ." : identity.FullName;
        }
    }
}
