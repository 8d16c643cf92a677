/*
 * GetWordReport copies a template into memory and fills each part: the main body, then every
 * header and footer. In each part, FillTables first repeats table rows per data row, and then Fill
 * replaces the remaining merge fields with codes. Fields finds merge fields and Runs builds their
 * replacement runs, with Image embedding PNG data in the part that holds the field. MergeDocuments
 * appends the body content of later documents to a copy of the first. It re-embeds their pictures
 * and inserts page breaks as each document's flag asks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Ellenia.Core.Gui.Reports
{
    /// <summary>
    /// Fills Word (.docx) templates and joins filled documents.
    /// A template names its codes with merge fields (MERGEFIELD name), in the body, headers and
    /// footers. A field takes the value of the plain code of that name: text (a line break in
    /// the value breaks the line), or a PNG image for a byte array; an unknown code leaves
    /// nothing. A table row holding a field "table.column", for a table of the data set, is
    /// repeated once for each row of that table, its fields "table.column" taking the row's
    /// values; a table without rows removes the row.
    /// </summary>
    public static class ReportGenerator
    {
        /// <summary>
        /// Group 1 catches a quoted name, which may hold spaces, and group 2 a bare name; switches
        /// after the name, such as \* MERGEFORMAT, are ignored.
        /// </summary>
        private static readonly Regex MergeField = new Regex(@"^\s*MERGEFIELD\s+(?:""([^""]*)""|(\S+))", RegexOptions.IgnoreCase);

        public static byte[] GetWordReport(string templatePath, DataSet tables, IDictionary<string, object> codes)
        {
            // The template is copied into an expandable MemoryStream so the package can be edited
            // in memory; the template file is only read.
            using (var stream = new MemoryStream())
            {
                var template = File.ReadAllBytes(templatePath);
                stream.Write(template, 0, template.Length);
                using (var document = WordprocessingDocument.Open(stream, true))
                {
                    var main = document.MainDocumentPart;
                    var parts = new OpenXmlPart[] { main }.Concat(main.HeaderParts).Concat(main.FooterParts);
                    foreach (var part in parts)
                    {
                        var root = part.RootElement;
                        // Table rows go first: otherwise Fill would treat their "table.column"
                        // fields as plain codes, find no match, and blank them before the rows are
                        // repeated.
                        FillTables(part, root, tables, codes);
                        Fill(part, root, name => Lookup(codes, name));
                        // Writes the edited element tree back into the part.
                        root.Save();
                    }
                }
                // Runs after the document is disposed, because disposal is what flushes the
                // package into the stream.
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Joins the documents into one file at path, in order, with a page break after each one
        /// whose PageBreak is set (but the last). Styles and page settings are the first one's.
        /// </summary>
        public static void MergeDocuments(IList<DocData> documents, string path)
        {
            using (var stream = new MemoryStream())
            {
                // The first document is the base, so at least one document is needed; its styles,
                // numbering and final section come through unchanged.
                stream.Write(documents[0].Bytes, 0, documents[0].Bytes.Length);
                using (var target = WordprocessingDocument.Open(stream, true))
                {
                    var main = target.MainDocumentPart;
                    var body = main.Document.Body;
                    // The body's closing section properties must stay last; Insert puts every
                    // added element in front of them.
                    var sectionProperties = body.Elements<SectionProperties>().LastOrDefault();
                    for (var i = 1; i < documents.Count; i++)
                    {
                        // The break belongs to the document before this one, so the last
                        // document's flag is never read.
                        if (documents[i - 1].PageBreak)
                            Insert(body, sectionProperties, new Paragraph(new Run(new Break { Type = BreakValues.Page })));

                        using (var source = WordprocessingDocument.Open(new MemoryStream(documents[i].Bytes), false))
                        {
                            // The source's section properties are skipped, so the target keeps the
                            // first document's page settings.
                            foreach (var element in source.MainDocumentPart.Document.Body.ChildElements.Where(x => !(x is SectionProperties)))
                            {
                                var copy = element.CloneNode(true);
                                // A cloned picture still holds a relationship id from the source,
                                // so its image part is copied into the target and the id is
                                // rewritten.
                                foreach (var blip in copy.Descendants<DocumentFormat.OpenXml.Drawing.Blip>().Where(x => x.Embed != null))
                                {
                                    var image = (ImagePart)source.MainDocumentPart.GetPartById(blip.Embed);
                                    var newImage = main.AddImagePart(image.ContentType);
                                    using (var data = image.GetStream())
                                        newImage.FeedData(data);
                                    blip.Embed = main.GetIdOfPart(newImage);
                                }
                                Insert(body, sectionProperties, copy);
                            }
                        }
                    }
                    main.Document.Save();
                }
                File.WriteAllBytes(path, stream.ToArray());
            }
        }

        /// <summary>
        /// Appends to the body, or places the element just before the given section properties when
        /// there are some.
        /// </summary>
        private static void Insert(Body body, SectionProperties before, OpenXmlElement element)
        {
            if (before != null)
                body.InsertBefore(element, before);
            else
                body.AppendChild(element);
        }

        private static object Lookup(IDictionary<string, object> codes, string name)
        {
            return codes != null && codes.TryGetValue(name, out var value) ? value : null;
        }

        private static void FillTables(OpenXmlPart part, OpenXmlElement root, DataSet tables, IDictionary<string, object> codes)
        {
            if (tables == null)
                return;
            // The rows are captured in a list first because rows are inserted and removed during
            // the loop; the inserted copies are not visited again.
            foreach (var row in root.Descendants<TableRow>().ToList())
            {
                // The row's table comes from its first field whose name has exactly one dot and
                // whose first half names a table of the data set; for example, "Items.Price" picks
                // the table Items.
                var table = Fields(row)
                    .Select(x => x.Name.Split('.'))
                    .Where(x => x.Length == 2 && tables.Tables.Contains(x[0]))
                    .Select(x => tables.Tables[x[0]])
                    .FirstOrDefault();
                if (table == null)
                    continue;

                // Each copy is filled and placed before the template row, so the copies keep the
                // data order; with zero data rows only the removal below happens.
                foreach (DataRow dataRow in table.Rows)
                {
                    var copy = (TableRow)row.CloneNode(true);
                    Fill(part, copy, name =>
                    {
                        // Fields of this table read the current data row, and a missing column
                        // gives null, which prints as empty text. Fields of other tables and plain
                        // names fall back to the codes.
                        var split = name.Split('.');
                        if (split.Length == 2 && split[0] == table.TableName)
                            return table.Columns.Contains(split[1]) ? dataRow[split[1]] : null;
                        return Lookup(codes, name);
                    });
                    row.InsertBeforeSelf(copy);
                }
                row.Remove();
            }
        }

        private static void Fill(OpenXmlPart part, OpenXmlElement root, Func<string, object> value)
        {
            // The list is a snapshot, since the field elements are removed inside the loop.
            foreach (var field in Fields(root).ToList())
            {
                // The new runs go in before the field's first element, in order, and then every
                // element of the field is removed.
                var runs = Runs(part, field.Properties, value(field.Name));
                foreach (var run in runs)
                    field.Elements[0].InsertBeforeSelf(run);
                foreach (var element in field.Elements)
                    element.Remove();
            }
        }

        /// <summary>
        /// Elements holds either the one simple field or all runs from begin to end. Properties is
        /// the formatting given to the replacement text.
        /// </summary>
        private class Field
        {
            public string Name;
            public List<OpenXmlElement> Elements;
            public RunProperties Properties;
        }

        /// <summary>
        /// The merge fields under root: simple fields, and complex fields (begin, instruction,
        /// separate, result, end runs) within one paragraph.
        /// </summary>
        private static IEnumerable<Field> Fields(OpenXmlElement root)
        {
            // Simple fields are yielded first, then complex fields paragraph by paragraph, so the
            // order is not strictly document order.
            foreach (var simple in root.Descendants<SimpleField>())
            {
                var match = MergeField.Match(simple.Instruction?.Value ?? "");
                if (match.Success)
                    yield return new Field
                    {
                        Name = Name(match),
                        Elements = new List<OpenXmlElement> { simple },
                        Properties = simple.Descendants<RunProperties>().FirstOrDefault()
                    };
            }

            foreach (var paragraph in root.Descendants<Paragraph>())
            {
                List<OpenXmlElement> elements = null;
                var instruction = "";
                RunProperties properties = null;
                // Depth counts nested fields, such as a field inside another's instruction, and
                // only the outermost one is collected. The state resets per paragraph, so a field
                // that spans paragraphs is not found.
                var depth = 0;
                var result = false;
                foreach (var run in paragraph.Elements<Run>())
                {
                    var type = run.GetFirstChild<FieldChar>()?.FieldCharType?.Value;
                    if (type == FieldCharValues.Begin && depth++ == 0)
                    {
                        elements = new List<OpenXmlElement>();
                        instruction = "";
                        // The begin run's formatting is the default, and the first result run that
                        // holds text can replace it below.
                        properties = run.RunProperties;
                        result = false;
                    }
                    if (elements == null)
                        continue;
                    elements.Add(run);
                    // The instruction text is joined from every depth-1 run before the separator;
                    // runs of nested fields do not add to it.
                    if (depth == 1 && !result)
                        instruction += string.Concat(run.Elements<FieldCode>().Select(x => x.Text));
                    if (depth == 1 && type == FieldCharValues.Separate)
                        result = true;
                    else if (result && depth == 1 && run.GetFirstChild<Text>() != null)
                    {
                        // The first run of the shown result gives the field's formatting.
                        properties = run.RunProperties;
                        result = false;
                    }
                    // Only when the outermost field closes is its whole instruction tested; fields
                    // that are not merge fields are left in place.
                    if (type == FieldCharValues.End && --depth == 0)
                    {
                        var match = MergeField.Match(instruction);
                        if (match.Success)
                            yield return new Field { Name = Name(match), Elements = elements, Properties = properties };
                        elements = null;
                    }
                }
            }
        }

        private static string Name(Match match)
        {
            // For example, MERGEFIELD "Client name" \* MERGEFORMAT gives Client name, and
            // MERGEFIELD Total gives Total.
            return match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value;
        }

        private static IEnumerable<Run> Runs(OpenXmlPart part, RunProperties properties, object value)
        {
            // A byte array is always taken as an image: an empty one yields no run at all, which
            // leaves the field blank.
            if (value is byte[] image)
            {
                if (image.Length > 0)
                    yield return new Run(properties?.CloneNode(true), Image(part, image));
                yield break;
            }

            // The properties are cloned for each run because an element can have only one parent.
            var run = new Run(properties?.CloneNode(true));
            // For example, "a\r\nb" gives Text "a", Break, Text "b"; Preserve keeps leading and
            // trailing spaces.
            var lines = Text(value).Replace("\r\n", "\n").Split('\n');
            for (var i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                    run.AppendChild(new Break());
                run.AppendChild(new Text(lines[i]) { Space = SpaceProcessingModeValues.Preserve });
            }
            yield return run;
        }

        private static string Text(object value)
        {
            // A date at midnight prints as the short date only; any other time adds the short
            // time, both in the current culture.
            if (value is DateTime date)
                return date.TimeOfDay == TimeSpan.Zero ? date.ToShortDateString() : date.ToShortDateString() + " " + date.ToShortTimeString();
            // Null and DBNull both become empty text.
            return Convert.ToString(value, CultureInfo.CurrentCulture) ?? "";
        }

        /// <summary>
        /// An inline picture of the PNG data, at 96 dpi (a picture of unknown size gets 5 x 2.5 cm).
        /// </summary>
        private static Drawing Image(OpenXmlPart part, byte[] data)
        {
            ImagePart image;
            // Relationship ids belong to a single part, so the image is added to the part that
            // holds the field.
            switch (part)
            {
                case HeaderPart header: image = header.AddImagePart(ImagePartType.Png); break;
                case FooterPart footer: image = footer.AddImagePart(ImagePartType.Png); break;
                default: image = ((MainDocumentPart)part).AddImagePart(ImagePartType.Png); break;
            }
            using (var stream = new MemoryStream(data))
                image.FeedData(stream);

            long width = 1800000, height = 900000;
            // This reads the width and height of the PNG IHDR chunk, big-endian at offsets 16 to
            // 23. 9525 EMU per pixel is 96 dpi: 200 pixels give 1,905,000 EMU.
            if (data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (long)((data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19]) * 9525;
                height = (long)((data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23]) * 9525;
            }
            // The relationship id ties the blip to the image; the drawing's id and name are taken
            // from it.
            var id = part.GetIdOfPart(image);
            return new Drawing(
                "<w:drawing xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\">" +
                "<wp:inline xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\">" +
                $"<wp:extent cx=\"{width}\" cy=\"{height}\"/><wp:docPr id=\"{Math.Abs(id.GetHashCode())}\" name=\"{id}\"/>" +
                "<a:graphic xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\">" +
                "<a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/picture\">" +
                "<pic:pic xmlns:pic=\"http://schemas.openxmlformats.org/drawingml/2006/picture\">" +
                $"<pic:nvPicPr><pic:cNvPr id=\"0\" name=\"{id}.png\"/><pic:cNvPicPr/></pic:nvPicPr>" +
                $"<pic:blipFill><a:blip r:embed=\"{id}\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"/><a:stretch><a:fillRect/></a:stretch></pic:blipFill>" +
                $"<pic:spPr><a:xfrm><a:off x=\"0\" y=\"0\"/><a:ext cx=\"{width}\" cy=\"{height}\"/></a:xfrm><a:prstGeom prst=\"rect\"><a:avLst/></a:prstGeom></pic:spPr>" +
                "</pic:pic></a:graphicData></a:graphic></wp:inline></w:drawing>");
        }
    }
}
