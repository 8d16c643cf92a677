/*
 * Writes an XDocument to a file, optionally passing it through an XSLT stylesheet first.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Xsl;

namespace Ellenia.Pawnshop.Gui.Helpers
{
    public static class XDocumentExtensions
    {
        public static void Export( this XDocument input, string outputPath, string xsltPath = null )
        {
            // Output is indented and character checking is off, so characters invalid in XML are
            // written rather than rejected.
            using( var writer = XmlWriter.Create( outputPath, new XmlWriterSettings()
                                                                  {
                                                                      Indent = true,
                                                                      CheckCharacters = false
                                                                  } ) )
            {
                // A null path, or one naming no existing file, falls back to writing the
                // untransformed XML without any error.
                if( xsltPath == null || !File.Exists(xsltPath) )
                    input.WriteTo( writer );
                else
                {
                    var transform = new XslCompiledTransform();
                    transform.Load( xsltPath );
                    transform.Transform( input.CreateReader(), writer );
                }
            }
        }
    }
}
