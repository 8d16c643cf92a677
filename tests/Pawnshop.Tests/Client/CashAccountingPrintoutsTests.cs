/*
 * Checks two kinds of output by their finished documents. The first is the JPK_FA XML that
 * JpkFaSerializer.Build makes from a list of invoices. The second is each printout's Word template
 * after ReportGenerator.GetWordReport merges a two-row table into it. For the theory, Printouts
 * gives each template name with a table from Table. The test stamps every cell with its column and
 * row, merges, and searches the raw XML of the result, which DocumentText reads. TemplatePath
 * finds the .docx files on disk by walking up from the test's output folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;
using Xunit;

namespace Pawnshop.Tests.Client
{
    /// <summary>
    /// The sales register's JPK_FA file (JpkFaSerializer) and the Word templates of the cash,
    /// accounting, statistics and schedule printouts: each template holds the codes its
    /// screen gives ReportViewer, so that ReportGenerator fills every field and repeats the row.
    /// </summary>
    public class CashAccountingPrintoutsTests
    {
        private static readonly XNamespace Tns = JpkFaSerializer.Tns;

        [Fact]
        public void TwoInvoicesGiveTwoRowsWithNetVatGrossAndTheControlSums()
        {
            var invoices = new List<Invoice>
            {
                new Invoice { Date = new DateTime(2024, 3, 5), InvoiceNo = new Number("1/2024", "FV"), Total = 123m, TotalVat = 23m, Customer = new Customer { Name = "Jan Kowalski", Nip = "5250000000" } },
                new Invoice { Date = new DateTime(2024, 3, 6), InvoiceNo = new Number("2/2024", "FV"), Total = 50.5m, TotalVat = 0m }
            };

            // The period dates go to the header, as the DataDo check below shows; the last two
            // arguments are a tax number and a company name.
            var doc = JpkFaSerializer.Build(invoices, new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), "1111111111", "Lombard Test");

            var rows = doc.Root.Elements(Tns + "Faktura").ToList();
            Assert.Equal(2, rows.Count);
            Assert.Equal("2024-03-05", rows[0].Element(Tns + "P_1").Value);
            // The net value is expected as the gross total less its VAT: 123 − 23 = 100.00,
            // written with two decimals and a dot.
            Assert.Equal("100.00", rows[0].Element(Tns + "P_13_1").Value);
            Assert.Equal("23.00", rows[0].Element(Tns + "P_14_1").Value);
            Assert.Equal("123.00", rows[0].Element(Tns + "P_15").Value);
            Assert.Equal("5250000000", rows[0].Element(Tns + "P_5B").Value);
            Assert.Equal("2", doc.Root.Element(Tns + "FakturaCtrl").Element(Tns + "LiczbaFaktur").Value);
            // The control sum adds the gross totals of both invoices: 123 + 50.5 = 173.50.
            Assert.Equal("173.50", doc.Root.Element(Tns + "FakturaCtrl").Element(Tns + "WartoscFaktur").Value);
            Assert.Equal("2024-03-31", doc.Root.Element(Tns + "Naglowek").Element(Tns + "DataDo").Value);
        }

        /// <summary>
        /// Each case pairs a template file name (without .docx) with the table its screen would
        /// hand to ReportViewer, built from that screen's codes class.
        /// </summary>
        public static IEnumerable<object[]> Printouts()
        {
            yield return new object[] { "Kasa - raport dzienny", Table(new EventViewCodes(false), new EventView()) };
            yield return new object[] { "Kasa - stan kasy", Table(new EventViewCodes(false), new EventView()) };
            yield return new object[] { "Kasa - spłaty pożyczek", Table(new PaymentViewCodes(), new PaymentView()) };
            yield return new object[] { "Kasa - spłaty kupna-sprzedaży", Table(new PurchasePaymentViewCodes(), new PurchasePaymentView()) };
            yield return new object[] { "Kasa - faktury sprzedaży", Table(new InvoiceViewCodes(), new InvoiceView()) };
            yield return new object[] { "Kasa - rozliczenie umów pożyczek - według dni", Table(new AccountingLoansDailyViewCodes(), new AccountingLoansDailyView()) };
            yield return new object[] { "Kasa - zbiorczy raport dla punktów - finansowy", Table(new AccountingPointStateCodes(), new AccountingPointStateView()) };
            yield return new object[] { "Statystyki - dynamika rynku pożyczek", Table(new StatisticsCodes(), new Statisticts()) };
            yield return new object[] { "Statystyki - sprzedaż według kategorii", Table(new SalesByCategoryCodes(), new SalesByCategory()) };
            yield return new object[] { "Terminarz - zadania zaplanowane", Table(new ScheduleCodes(), new Ellenia.Core.Services.Model.ScheduleView()) };
        }

        [Theory]
        [MemberData(nameof(Printouts))]
        public void EachTemplateHoldsTheCodesOfItsTableAndRepeatsItsRow(string template, DataTable table)
        {
            // Every cell gets a value of its own, so that a field left unfilled would show.
            for (var r = 0; r < table.Rows.Count; r++)
                foreach (DataColumn c in table.Columns)
                    table.Rows[r][c] = $"<{c.ColumnName}#{r}>";
            // GetWordReport takes a DataSet, so the single table is wrapped in one.
            var tables = new DataSet();
            tables.Tables.Add(table);

            var data = ReportGenerator.GetWordReport(TemplatePath(template), tables,
                new Dictionary<string, object> { { ReportViewer._tableTitle, "TYTUŁ" }, { ReportViewer._tableInfo, "OPIS" } });

            var text = DocumentText(data);
            // A merge field that found no value would leave its field code in the markup and fail
            // here.
            Assert.DoesNotContain("MERGEFIELD", text);
            Assert.Contains("TYTUŁ", text);
            foreach (DataColumn c in table.Columns)
            {
                // The stamped values contain angle brackets, which the document XML holds as
                // entities; Escape gives that same escaped form. Finding row #1 as well as row #0
                // shows the template's row was repeated once per table row.
                Assert.Contains(System.Security.SecurityElement.Escape($"<{c.ColumnName}#0>"), text);
                Assert.Contains(System.Security.SecurityElement.Escape($"<{c.ColumnName}#1>"), text);
            }
        }

        /// <summary>
        /// The two items only fix the row count at two: the theory overwrites every cell before
        /// merging, so what the items hold does not matter.
        /// </summary>
        private static DataTable Table<T>(Codes<T> codes, T item) where T : new()
        {
            return codes.GetTableCodes(new List<T> { item, new T() });
        }

        private static string TemplatePath(string name)
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Climbing parent folders lets the test run from any build output depth; if no folder
            // holds the templates, dir ends as null and the assertion below fails.
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "Ellenia.Pawnshop.Gui", "Templates")))
                dir = dir.Parent;
            Assert.NotNull(dir);
            return Path.Combine(dir.FullName, "Ellenia.Pawnshop.Gui", "Templates", name + ".docx");
        }

        private static string DocumentText(byte[] data)
        {
            // The document is opened read-only and its main part returned as raw XML, so the
            // assertions see markup and field codes rather than displayed text.
            using (var doc = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(new MemoryStream(data), false))
                return doc.MainDocumentPart.Document.OuterXml;
        }
    }
}
