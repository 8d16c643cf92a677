/*
 * Checks the JPK_MAG file that StoreSerializer.SerializeJPK builds from a StoreJpk, the period,
 * the company and a timestamp, and the company check that ValidateJPK runs before an export. The
 * first test feeds one goods receipt of two lines and reads back the header, the document's value
 * element, its lines and the control element. The second test reads ValidateJPK's text: empty for
 * a complete company, otherwise the messages for each missing item.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Services.Model.Store;
using Xunit;

namespace Pawnshop.Tests.Client
{
    /// <summary>
    /// The store's JPK_MAG export (StoreSerializer): per kind of document one ...Wartosc
    /// element per document with the sum of its lines, one ...Wiersz per line (value = quantity ×
    /// price rounded to grosze) and the ...Ctrl count and sum; the company's data it needs.
    /// </summary>
    public class StoreSerializerTests
    {
        private static readonly XNamespace Tns = StoreSerializer.Tns;

        /// <summary>
        /// A company with every item ValidateJPK needs, so each test starts from a valid one and
        /// blanks only what it tests.
        /// </summary>
        private static Company Company() => new Company
        {
            Name = "Lombard Test",
            Nip = "525-000-00-00",
            TaxCode = "1471",
            Address = new Address { City = "Warszawa", PostCode = "00-001", Street = "Prosta", Number = "1" }
        };

        [Fact]
        public void AReceiptOfTwoThingsGivesItsDocumentTwoLinesAndTheControlSums()
        {
            var date = new DateTime(2024, 3, 5);
            // Both lines share one DocumentNo, so they are expected to form a single document with
            // two lines; the other kinds are empty arrays.
            var data = new StoreJpk
            {
                StoreSymbol = "MAG1",
                PZ = new[]
                {
                    new StoreJpkDocument { DocumentNo = "PZ 1/2024", Date = date, Customer = "Jan Kowalski", ThingId = 11, Description = "Pierścionek", Quantity = 1, Price = 250m, Unit = 0 },
                    new StoreJpkDocument { DocumentNo = "PZ 1/2024", Date = date, Customer = "Jan Kowalski", ThingId = 12, Description = "Złom złota", Quantity = 1.5m, Price = 10.33m, Unit = 1 }
                },
                WZ = new StoreJpkDocument[0],
                RW = new StoreJpkDocument[0],
                MM = new StoreJpkDocument[0]
            };

            var doc = new StoreSerializer().SerializeJPK(data, new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), Company(), new DateTime(2024, 4, 1, 12, 0, 0));
            var root = doc.Root;

            Assert.Equal(Tns + "JPK", root.Name);
            Assert.Equal("JPK_MAG", root.Element(Tns + "Naglowek").Element(Tns + "KodFormularza").Value);
            Assert.Equal("2024-03-01", root.Element(Tns + "Naglowek").Element(Tns + "DataOd").Value);
            Assert.Equal("2024-03-31", root.Element(Tns + "Naglowek").Element(Tns + "DataDo").Value);
            // The dashes of the NIP "525-000-00-00" are expected to be stripped, giving
            // "5250000000".
            Assert.Equal("5250000000", root.Descendants(StoreSerializer.Etd + "NIP").Single().Value);
            Assert.Equal("MAG1", root.Element(Tns + "Magazyn").Value);

            var pz = root.Element(Tns + "PZ");
            var document = pz.Elements(Tns + "PZWartosc").Single();
            Assert.Equal("PZ 1/2024", document.Element(Tns + "NumerPZ").Value);
            // 250.00 + 1.5 × 10.33 = 250.00 + 15.50 (15.495 rounded away from zero)
            Assert.Equal("265.50", document.Element(Tns + "WartoscPZ").Value);
            Assert.Equal("Jan Kowalski", document.Element(Tns + "Dostawca").Value);

            var lines = pz.Elements(Tns + "PZWiersz").ToList();
            Assert.Equal(2, lines.Count);
            Assert.Equal(new[] { "250.00", "15.50" }, lines.Select(x => x.Element(Tns + "WartoscPozycjiPZ").Value));
            // Unit 0 is expected as "szt." and unit 1 as "g".
            Assert.Equal(new[] { "szt.", "g" }, lines.Select(x => x.Element(Tns + "JednostkaMiaryPZ").Value));
            // The quantity 1.5 is expected without trailing zeros, unlike the money values, which
            // always carry two decimals.
            Assert.Equal("1.5", lines[1].Element(Tns + "IloscPrzyjetaPZ").Value);

            // The count is of documents, not lines: one PZ despite two PZWiersz rows.
            Assert.Equal("1", pz.Element(Tns + "PZCtrl").Element(Tns + "LiczbaPZ").Value);
            Assert.Equal("265.50", pz.Element(Tns + "PZCtrl").Element(Tns + "SumaPZ").Value);
            // Kinds without documents in the period are left out.
            Assert.Null(root.Element(Tns + "WZ"));
        }

        [Fact]
        public void TheFileNeedsTheCompanysNipNameTaxOfficeAndAddress()
        {
            // A valid company gives an empty string, not null.
            Assert.Equal("", StoreSerializer.ValidateJPK(Company()));

            var company = Company();
            company.Nip = null;
            company.TaxCode = " ";
            // A null NIP and a whitespace-only tax code both count as missing; the messages come
            // in this order, joined by ", ".
            Assert.Equal("Brak numeru NIP firmy, Brak kodu urzędu skarbowego", StoreSerializer.ValidateJPK(company));
        }
    }
}
