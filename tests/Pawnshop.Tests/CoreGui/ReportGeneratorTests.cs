/*
 * Fills Word templates through ReportGenerator.GetWordReport and joins finished documents through
 * ReportGenerator.MergeDocuments, reading every result back with the Open XML SDK. Template writes
 * a minimal .docx with the given body into a temporary folder; the constructor creates that folder
 * and Dispose deletes it with its contents. Field builds a simple merge field. Body reopens a
 * produced byte array and clones its body. Paragraphs flattens paragraphs to their text so that
 * whole documents can be compared as lists of strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Ellenia.Core.Gui.Reports;
using Xunit;

namespace Pawnshop.Tests.CoreGui
{
    /// <summary>
    /// Word templates are filled from their merge fields, and filled documents are joined.
    /// </summary>
    public class ReportGeneratorTests : IDisposable
    {
        /// <summary>
        /// Namespace declaration for the w: prefix, spliced into each template's root element so
        /// that the body fragments parse.
        /// </summary>
        private const string W = "xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"";
        /// <summary>
        /// xUnit creates a new instance for each test, so each test writes into a folder of its
        /// own.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public ReportGeneratorTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // A recursive delete removes every template and merged file the test wrote.
            Directory.Delete(_folder, true);
        }

        private string Template(string body)
        {
            // A random file name lets one test create several templates in the same folder.
            var path = Path.Combine(_folder, Guid.NewGuid().ToString("N") + ".docx");
            using (var document = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
                document.AddMainDocumentPart().Document = new Document($"<w:document {W}><w:body>{body}<w:sectPr/></w:body></w:document>");
            return path;
        }

        private static string Field(string name)
        {
            // The placeholder run holds the field name in guillemets; the tests check that this
            // text is replaced by the value.
            return $"<w:fldSimple w:instr=\" MERGEFIELD {name} \"><w:r><w:t>«{name}»</w:t></w:r></w:fldSimple>";
        }

        private static Body Body(byte[] docx)
        {
            // The document is opened read-only, and its body is deep-cloned so the returned
            // elements stay usable after the using block disposes the document.
            using (var document = WordprocessingDocument.Open(new MemoryStream(docx), false))
                return (Body)document.MainDocumentPart.Document.Body.CloneNode(true);
        }

        private static IList<string> Paragraphs(OpenXmlElementList elements)
        {
            // The texts of one paragraph are joined with '|', so a value split by a line break
            // shows as two pieces, and a paragraph with no text gives an empty string.
            return elements.OfType<Paragraph>().Select(p => string.Join("|", p.Descendants<Text>().Select(t => t.Text))).ToList();
        }

        [Fact]
        public void FieldsTakeTheirCodesValues()
        {
            // Three cases: a simple field; a complex field spread over begin, instruction,
            // separate, result and end runs, whose result run is bold; and a field with no value
            // in the dictionary.
            var template = Template(
                $"<w:p>{Field("kli_nazwa")}</w:p>" +
                "<w:p><w:r><w:fldChar w:fldCharType=\"begin\"/></w:r><w:r><w:instrText> MERGEFIELD lom_nazwa \\* MERGEFORMAT </w:instrText></w:r>" +
                "<w:r><w:fldChar w:fldCharType=\"separate\"/></w:r><w:r><w:rPr><w:b/></w:rPr><w:t>«lom_nazwa»</w:t></w:r><w:r><w:fldChar w:fldCharType=\"end\"/></w:r></w:p>" +
                $"<w:p>{Field("brak")}</w:p>");

            // An empty DataSet means only the dictionary supplies values.
            var body = Body(ReportGenerator.GetWordReport(template, new DataSet(), new Dictionary<string, object>
            {
                { "kli_nazwa", "Kowalski" + Environment.NewLine + "Jan" },
                { "lom_nazwa", "Lombard" }
            }));

            // The first value's two lines come out as two text pieces of one paragraph, and the
            // field without a value leaves an empty paragraph.
            Assert.Equal(new[] { "Kowalski|Jan", "Lombard", "" }, Paragraphs(body.ChildElements));
            // The single newline in the value becomes exactly one Break.
            Assert.Single(body.Descendants<Paragraph>().ElementAt(0).Descendants<Break>());
            // The complex field's result keeps its bold run formatting.
            Assert.NotNull(body.Descendants<Paragraph>().ElementAt(1).Descendants<Bold>().SingleOrDefault());
            // No field markup is left: simple and complex fields alike are replaced by plain runs.
            Assert.Empty(body.Descendants<SimpleField>());
            Assert.Empty(body.Descendants<FieldChar>());
        }

        [Fact]
        public void TableRowRepeatsForEachRowOfItsTable()
        {
            // A header row of fixed text, then a data row whose fields carry the table name 'kli'
            // as a prefix, plus one field taken from the dictionary.
            var template = Template(
                "<w:tbl><w:tr><w:tc><w:p><w:r><w:t>Lp.</w:t></w:r></w:p></w:tc></w:tr>" +
                $"<w:tr><w:tc><w:p>{Field("kli.lp")}</w:p></w:tc><w:tc><w:p>{Field("kli.nazwa")} {Field("lista_tytul")}</w:p></w:tc></w:tr></w:tbl>");
            var table = new DataTable("kli");
            table.Columns.Add("lp");
            table.Columns.Add("nazwa", typeof(object));
            table.Rows.Add("1.", "Jan");
            table.Rows.Add("2.", "Anna");
            var tables = new DataSet();
            tables.Tables.Add(table);

            var body = Body(ReportGenerator.GetWordReport(template, tables, new Dictionary<string, object> { { "lista_tytul", "Klienci" } }));

            // Each row becomes an array of cell texts, with the runs inside a cell concatenated.
            var rows = body.Descendants<TableRow>().Select(r => r.Descendants<TableCell>().Select(c => string.Concat(c.Descendants<Text>().Select(t => t.Text))).ToArray()).ToList();
            // The header row stays single, and the data row is repeated once for each of the
            // table's two rows, giving three rows.
            Assert.Equal(3, rows.Count);
            Assert.Equal(new[] { "Lp." }, rows[0]);
            // The dictionary field inside the repeated row is filled in every copy.
            Assert.Equal(new[] { "1.", "JanKlienci" }, rows[1]);
            Assert.Equal(new[] { "2.", "AnnaKlienci" }, rows[2]);
        }

        [Fact]
        public void MergeJoinsDocumentsInOrderWithTheirPageBreaks()
        {
            var first = File.ReadAllBytes(Template("<w:p><w:r><w:t>Umowa</w:t></w:r></w:p>"));
            var second = File.ReadAllBytes(Template("<w:p><w:r><w:t>Aneks</w:t></w:r></w:p>"));
            var path = Path.Combine(_folder, "merged.docx");

            // The first document is given twice, and the last entry asks for a page break even
            // though nothing follows it.
            ReportGenerator.MergeDocuments(new List<DocData>
            {
                new DocData { Bytes = first, PageBreak = true },
                new DocData { Bytes = second, PageBreak = false },
                new DocData { Bytes = first, PageBreak = true }
            }, path);

            var body = Body(File.ReadAllBytes(path));
            // The empty string is the paragraph that carries the page break after the first
            // document; the second entry has no page break, so the third document follows it
            // directly.
            Assert.Equal(new[] { "Umowa", "", "Aneks", "Umowa" }, Paragraphs(body.ChildElements));
            // Only one page break appears, so the last entry's flag adds none.
            Assert.Single(body.Descendants<Break>(), b => b.Type?.Value == BreakValues.Page);
            // Section properties stay as the last child of the merged body, where the
            // WordprocessingML schema places the final section.
            Assert.IsType<SectionProperties>(body.LastChild);
        }
    }
}
