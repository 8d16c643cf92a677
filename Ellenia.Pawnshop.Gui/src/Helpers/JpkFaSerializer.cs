/*
 * Builds a JPK_FA document in memory from a list of invoices, and leaves saving to the caller.
 * Each invoice becomes one Faktura row, and the seller's NIP and name are repeated in every row as
 * well as in Podmiot1. The control element counts the rows and sums the invoices' gross totals.
 * Amounts are written with the invariant culture, so the decimal separator is a dot whatever the
 * machine's regional settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Gui.Helpers
{
    /// <summary>
    /// The JPK_FA file of the sales register: a header with the period and the seller's NIP, one
    /// Faktura row per invoice (date, number, buyer, net, VAT, gross) and the control row with
    /// their count and gross sum. It touches no WPF type.
    /// </summary>
    public static class JpkFaSerializer
    {
        /// <summary>
        /// Build qualifies every element name with this namespace.
        /// </summary>
        public static readonly XNamespace Tns = "http://jpk.mf.gov.pl/wzor/2019/09/27/09271/";

        public static XDocument Build(IList<Invoice> invoices, DateTime from, DateTime to, string sellerNip, string sellerName)
        {
            var c = CultureInfo.InvariantCulture;
            // The result always has two decimals and a dot, so 1234.5m gives "1234.50".
            Func<decimal, string> amount = x => x.ToString("0.00", c);
            // Net is derived as gross minus VAT: a Total of 123.00 with a TotalVat of 23.00 gives
            // a P_13_1 of "100.00". ToList fixes the rows once, so the count in the control
            // element comes from the same list that is written.
            var rows = invoices.Select(x => new XElement(Tns + "Faktura",
                new XElement(Tns + "KodWaluty", "PLN"),
                new XElement(Tns + "P_1", x.Date.ToString("yyyy-MM-dd")),
                new XElement(Tns + "P_2A", x.InvoiceNo?.ToString()),
                new XElement(Tns + "P_3A", x.Customer?.Name),
                new XElement(Tns + "P_3C", sellerName),
                new XElement(Tns + "P_4B", sellerNip),
                new XElement(Tns + "P_5B", x.Customer?.Nip),
                new XElement(Tns + "P_13_1", amount(x.Total - x.TotalVat)),
                new XElement(Tns + "P_14_1", amount(x.TotalVat)),
                new XElement(Tns + "P_15", amount(x.Total)),
                new XElement(Tns + "RodzajFaktury", x.IsCorrection ? "KOREKTA" : "VAT"))).ToList();

            // Period dates use the yyyy-MM-dd pattern. The creation time uses the sortable "s"
            // pattern and is read from the local clock when Build runs, so two builds of the same
            // data differ in that element.
            return new XDocument(new XDeclaration("1.0", "UTF-8", null),
                new XElement(Tns + "JPK",
                    new XElement(Tns + "Naglowek",
                        new XElement(Tns + "KodFormularza", "JPK_FA"),
                        new XElement(Tns + "WariantFormularza", 3),
                        new XElement(Tns + "DataWytworzeniaJPK", DateTime.Now.ToString("s")),
                        new XElement(Tns + "DataOd", from.ToString("yyyy-MM-dd")),
                        new XElement(Tns + "DataDo", to.ToString("yyyy-MM-dd"))),
                    new XElement(Tns + "Podmiot1", new XElement(Tns + "NIP", sellerNip), new XElement(Tns + "PelnaNazwa", sellerName)),
                    rows,
                    new XElement(Tns + "FakturaCtrl",
                        new XElement(Tns + "LiczbaFaktur", rows.Count),
                        new XElement(Tns + "WartoscFaktur", amount(invoices.Sum(x => x.Total))))));
        }
    }
}
