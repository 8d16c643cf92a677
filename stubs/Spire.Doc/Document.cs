// Stand-in for Spire.Doc's Document, as far as Core.Gui's ReportViewer.Print uses it: open a
// .docx file and print it through a System.Drawing PrintDocument. It prints the document's
// paragraphs as plain lines of text, a page at a time; formatting, tables and pictures are not
// drawn.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Spire.Doc
{
    public class Document : IDisposable
    {
        private static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        private readonly List<string> _lines;
        private PrintDocument _printDocument;
        private int _line;

        public Document(string path)
        {
            using (var zip = ZipFile.OpenRead(path))
            using (var stream = zip.GetEntry("word/document.xml").Open())
                _lines = XDocument.Load(stream).Descendants(W + "p")
                    .Select(p => string.Concat(p.Descendants(W + "t").Select(t => t.Value)))
                    .ToList();
        }

        public PrintDialog PrintDialog { get; set; }

        public PrintDocument PrintDocument
        {
            get
            {
                if (_printDocument == null)
                {
                    _printDocument = new PrintDocument();
                    _printDocument.BeginPrint += (s, e) => _line = 0;
                    _printDocument.PrintPage += OnPrintPage;
                }
                return _printDocument;
            }
        }

        private void OnPrintPage(object sender, PrintPageEventArgs e)
        {
            using (var font = new Font(FontFamily.GenericSerif, 11))
            {
                var y = (float)e.MarginBounds.Top;
                var height = font.GetHeight(e.Graphics);
                while (_line < _lines.Count && y + height <= e.MarginBounds.Bottom)
                {
                    e.Graphics.DrawString(_lines[_line++], font, Brushes.Black, e.MarginBounds.Left, y);
                    y += height;
                }
            }
            e.HasMorePages = _line < _lines.Count;
        }

        public void Dispose()
        {
            _printDocument?.Dispose();
        }
    }
}
