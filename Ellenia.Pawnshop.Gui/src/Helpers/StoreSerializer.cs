/*
 * Turns store data into export formats. SerializeCsv and SerializeXml render a list of StoreExport
 * records, and SerializeJPK renders a StoreJpk whose document lines are grouped by kind.
 * ValidateJPK lists what the company record lacks, and the short overloads of both methods take
 * the company of the logged-in identity from PrincipalHelper. For the JPK file, Part groups lines
 * by document number, sums each group with LineValue, and writes document headers, then lines,
 * then a control element. As a result the control sum equals the sum of the header values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Gui.Helpers
{
	/// <summary>
	/// The exports of the store: its state as CSV lines or as XML, and the JPK_MAG file (the
	/// store documents of a period: receipts PZ, issues WZ, internal issues RW, transfers MM).
	/// It touches no WPF type.
	/// </summary>
	public class StoreSerializer
	{
		/// <summary>
		/// Tns qualifies the JPK_MAG elements. Etd qualifies the identification and address
		/// elements inside Podmiot1, and is declared on the root with the etd prefix.
		/// </summary>
		public static readonly XNamespace Tns = "http://jpk.mf.gov.pl/wzor/2016/03/09/03093/";
		public static readonly XNamespace Etd = "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2016/01/25/eD/DefinicjeTypy/";

		/// <summary>
		/// Numbers are written with the invariant culture, so decimals always use a dot.
		/// </summary>
		private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

		#region State

		/// <summary>A header line, then one ';'-separated line per thing.</summary>
		public IList<string> SerializeCsv(IList<StoreExport> items)
		{
			// The header has ten fixed column titles, and every following line has the same ten
			// columns in this order.
			var lines = new List<string> { "Lp;Nr umowy;Data przyjęcia;Opis;Kategoria;Ilość;Jednostka;Wartość;Cena;Kod kreskowy" };
			// A running number that gives 1 to the first record; it does not depend on any field
			// of the record.
			var lp = 0;
			foreach (var x in items)
			{
				// string.Join writes null as an empty string, so a missing date, quantity or price
				// leaves its column empty. A unit code missing from Thing.Units also gives an
				// empty column.
				lines.Add(string.Join(";", new[]
				{
					(++lp).ToString(),
					x.ContractNo?.ToString(),
					x.InDate?.ToString("yyyy-MM-dd"),
					Csv(x.Description),
					Csv(x.CategoryDescription),
					x.Quantity?.ToString(Invariant),
					Thing.Units.TryGetValue(x.Unit, out var unit) ? unit : null,
					x.TotalValue?.ToString("0.00", Invariant),
					x.Price?.ToString("0.00", Invariant),
					x.Barcode
				}));
			}
			return lines;
		}

		/// <summary>The things with the filter's description, one Item element each.</summary>
		public XDocument SerializeXml(IList<StoreExport> items, FilterModel filter)
		{
			// Unlike the CSV, missing values here become "" or 0, so every Item element has the
			// same set of attributes.
			return new XDocument(new XElement("Store",
				new XAttribute("Filter", filter?.CriterionDescription ?? ""),
				items.Select(x => new XElement("Item",
					new XAttribute("ContractNo", x.ContractNo?.ToString() ?? ""),
					new XAttribute("InDate", x.InDate?.ToString("yyyy-MM-dd") ?? ""),
					new XAttribute("Description", x.Description ?? ""),
					new XAttribute("MoreDescription", x.MoreDescription ?? ""),
					new XAttribute("Identifier", x.Identifier ?? ""),
					new XAttribute("Category", x.CategoryDescription ?? ""),
					new XAttribute("Type", Thing.GetTypeDesc(x.Type) ?? ""),
					new XAttribute("Quantity", x.Quantity ?? 0),
					new XAttribute("Unit", Thing.Units.TryGetValue(x.Unit, out var unit) ? unit : ""),
					new XAttribute("Value", x.TotalValue ?? 0),
					new XAttribute("Price", x.Price ?? 0),
					new XAttribute("Barcode", x.Barcode ?? ""),
					new XAttribute("Auctions", x.Auctions ?? "")))));
		}

		private static string Csv(string text)
		{
			// Turns ';' into ',' and line breaks into spaces, so a description cannot split a CSV
			// column or line. A null text stays null.
			return text?.Replace(';', ',').Replace('\r', ' ').Replace('\n', ' ');
		}

		#endregion

		#region JPK_MAG

		/// <summary>
		/// What the company's data lack for a JPK file, joined with ", " ("" when nothing): the
		/// logged-in point's company.
		/// </summary>
		public static string ValidateJPK()
		{
			return ValidateJPK(PrincipalHelper.Identity.Company);
		}

		public static string ValidateJPK(Company company)
		{
			// A null company or a null address counts as missing rather than throwing. With no
			// company at all, all four messages come back joined with ", ". Whitespace-only values
			// also count as missing.
			var missing = new List<string>();
			if (string.IsNullOrWhiteSpace(company?.Nip))
				missing.Add("Brak numeru NIP firmy");
			if (string.IsNullOrWhiteSpace(company?.Name))
				missing.Add("Brak nazwy firmy");
			if (string.IsNullOrWhiteSpace(company?.TaxCode))
				missing.Add("Brak kodu urzędu skarbowego");
			// City and post code are the only address fields checked.
			if (string.IsNullOrWhiteSpace(company?.Address?.City) || string.IsNullOrWhiteSpace(company?.Address?.PostCode))
				missing.Add("Brak adresu firmy");
			return string.Join(", ", missing);
		}

		/// <summary>The JPK_MAG file of the logged-in point's company.</summary>
		public XDocument SerializeJPK(StoreJpk data, DateTime from, DateTime to)
		{
			// The creation time is the current local time. The longer overload takes it as a
			// parameter, so passing a fixed value gives the same output for the same data.
			return SerializeJPK(data, from, to, PrincipalHelper.Identity.Company, DateTime.Now);
		}

		/// <summary>
		/// JPK_MAG (1): the header with the period, the company, the store, then per kind of
		/// document (PZ, WZ, RW, MM) one ...Wartosc element per document (its number, date and the
		/// sum of its lines), one ...Wiersz per line, and the ...Ctrl element with the count and the
		/// sum of the documents. A line's value is quantity × price rounded to grosze.
		/// </summary>
		public XDocument SerializeJPK(StoreJpk data, DateTime from, DateTime to, Company company, DateTime created)
		{
			// A company without an address still gets the address elements, left empty, instead of
			// throwing. The company itself must not be null.
			var address = company.Address ?? new Address();
			// Children follow the argument order: header, Podmiot1, Magazyn, then the PZ, WZ, RW
			// and MM parts. Part returns null for a kind without documents, and XElement skips
			// null content, so that kind is left out; blank REGON and apartment number are dropped
			// the same way. The NIP loses its dashes, so "123-456-78-90" becomes "1234567890". The
			// house number falls back to Number, and the post office falls back to City.
			var root = new XElement(Tns + "JPK",
				new XAttribute(XNamespace.Xmlns + "etd", Etd.NamespaceName),
				new XElement(Tns + "Naglowek",
					new XElement(Tns + "KodFormularza", new XAttribute("kodSystemowy", "JPK_MAG (1)"), new XAttribute("wersjaSchemy", "1-0"), "JPK_MAG"),
					new XElement(Tns + "WariantFormularza", 1),
					new XElement(Tns + "CelZlozenia", 1),
					new XElement(Tns + "DataWytworzeniaJPK", created.ToString("yyyy-MM-ddTHH:mm:ss")),
					new XElement(Tns + "DataOd", from.ToString("yyyy-MM-dd")),
					new XElement(Tns + "DataDo", to.ToString("yyyy-MM-dd")),
					new XElement(Tns + "DomyslnyKodWaluty", "PLN"),
					new XElement(Tns + "KodUrzedu", company.TaxCode)),
				new XElement(Tns + "Podmiot1",
					new XElement(Tns + "IdentyfikatorPodmiotu",
						new XElement(Etd + "NIP", company.Nip?.Replace("-", "").Trim()),
						new XElement(Etd + "PelnaNazwa", company.Name),
						string.IsNullOrWhiteSpace(company.Regon) ? null : new XElement(Etd + "REGON", company.Regon)),
					new XElement(Tns + "AdresPodmiotu",
						new XElement(Etd + "KodKraju", "PL"),
						new XElement(Etd + "Wojewodztwo", address.Voivodoship),
						new XElement(Etd + "Powiat", address.County),
						new XElement(Etd + "Gmina", address.Commune),
						new XElement(Etd + "Ulica", address.Street),
						new XElement(Etd + "NrDomu", address.HouseNo ?? address.Number),
						string.IsNullOrWhiteSpace(address.ApartmentNo) ? null : new XElement(Etd + "NrLokalu", address.ApartmentNo),
						new XElement(Etd + "Miejscowosc", address.City),
						new XElement(Etd + "KodPocztowy", address.PostCode),
						new XElement(Etd + "Poczta", address.PostOffice ?? address.City))),
				new XElement(Tns + "Magazyn", data.StoreSymbol),
				Part("PZ", data.PZ, (doc, d) => new object[]
				{
					new XElement(Tns + "DataOtrzymaniaPZ", Date(d.Date)),
					new XElement(Tns + "Dostawca", d.Customer ?? d.FromStore)
				}, "IloscPrzyjetaPZ"),
				Part("WZ", data.WZ, (doc, d) => new object[]
				{
					new XElement(Tns + "DataWydaniaWZ", Date(d.Date)),
					new XElement(Tns + "OdbiorcaWZ", d.Customer ?? d.ToStore)
				}, "IloscWydanaWZ"),
				Part("RW", data.RW, (doc, d) => new object[]
				{
					new XElement(Tns + "DataWydaniaRW", Date(d.Date))
				}, "IloscWydanaRW"),
				Part("MM", data.MM, (doc, d) => new object[]
				{
					new XElement(Tns + "DataWydaniaMM", Date(d.Date)),
					new XElement(Tns + "SkadMM", d.FromStore),
					new XElement(Tns + "DokadMM", d.ToStore)
				}, "IloscWydanaMM"));

			return new XDocument(new XDeclaration("1.0", "UTF-8", null), root);
		}

		/// <summary>One kind's element, or nothing when the period has no document of the kind.</summary>
		private static XElement Part(string kind, IEnumerable<StoreJpkDocument> lines, Func<string, StoreJpkDocument, object[]> details, string quantityName)
		{
			// A null sequence is treated as empty. GroupBy keeps the order in which each
			// DocumentNo first appears, so headers and lines follow the order of the documents'
			// first lines.
			var documents = (lines ?? Enumerable.Empty<StoreJpkDocument>()).GroupBy(x => x.DocumentNo).ToList();
			// No documents means no element at all, not an empty element with a zero control.
			if (documents.Count == 0)
				return null;

			// A document's date and party details come from its first line. Its value is the sum
			// of its rounded line values, so lines worth 10.005 and 2.004 give 10.01 + 2.00 =
			// 12.01.
			var values = documents.Select(g => new
			{
				No = g.Key,
				First = g.First(),
				Lines = g.ToList(),
				Sum = g.Sum(x => LineValue(x))
			}).ToList();

			// Element names are built from the kind: "PZ" gives PZWartosc, NumerPZ, PZWiersz,
			// PZCtrl and so on.
			var element = new XElement(Tns + kind);
			// All document headers are written before any line, because the loop over lines starts
			// only after this loop ends.
			foreach (var doc in values)
			{
				element.Add(new XElement(Tns + kind + "Wartosc",
					new XElement(Tns + "Numer" + kind, doc.No),
					new XElement(Tns + "Data" + kind, Date(doc.First.Date)),
					new XElement(Tns + "Wartosc" + kind, Amount(doc.Sum)),
					details(doc.No, doc.First)));
			}
			foreach (var doc in values)
			{
				foreach (var line in doc.Lines)
				{
					// Quantity keeps at most six decimals and no trailing zeros, so 2.5 gives
					// "2.5" and 3 gives "3". A unit missing from Thing.Units is written as "szt.".
					// The line value is rounded the same way as in the header sum, so a document's
					// lines add up to its header value.
					element.Add(new XElement(Tns + kind + "Wiersz",
						new XElement(Tns + "Numer2" + kind, doc.No),
						new XElement(Tns + "KodTowaru" + kind, line.ThingId),
						new XElement(Tns + "NazwaTowaru" + kind, line.Description),
						new XElement(Tns + quantityName, line.Quantity.ToString("0.######", Invariant)),
						new XElement(Tns + "JednostkaMiary" + kind, Thing.Units.TryGetValue(line.Unit, out var unit) ? unit : "szt."),
						new XElement(Tns + "CenaJedn" + kind, Amount(line.Price)),
						new XElement(Tns + "WartoscPozycji" + kind, Amount(LineValue(line)))));
				}
			}
			// Liczba counts documents, not lines. Suma adds the per-document sums, which were
			// already rounded line by line.
			element.Add(new XElement(Tns + kind + "Ctrl",
				new XElement(Tns + "Liczba" + kind, values.Count),
				new XElement(Tns + "Suma" + kind, Amount(values.Sum(x => x.Sum)))));
			return element;
		}

		private static decimal LineValue(StoreJpkDocument line)
		{
			// Rounds half away from zero, so 0.125 becomes 0.13 and -0.125 becomes -0.13;
			// Math.Round's default would round to the even neighbour, giving 0.12.
			return Math.Round(line.Value, 2, MidpointRounding.AwayFromZero);
		}

		private static string Amount(decimal value)
		{
			// Always two decimals with a dot, so 12.5 gives "12.50".
			return value.ToString("0.00", Invariant);
		}

		private static string Date(DateTime date)
		{
			// Only the date part is written; the time of day is dropped.
			return date.ToString("yyyy-MM-dd");
		}

		#endregion
	}
}
