/*
 * Turns a store receipt or an invoice into an XML Export document and reads a store receipt back
 * from such a document. Both SerializeXML overloads build the same shape: an Export root stamped
 * with today's date, a Pawnshop element filled from Global.Pawnshop, and a StoreReceipt element
 * holding one Item per line, so DeserializeXML can read the output of either. Category ids travel
 * as descriptions: GetCategory maps an id to text on the way out, and FindCategory maps the text
 * back to an id and checks it against the item's unit. ToDecimal and ToInt turn optional attribute
 * text into nullable numbers.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Gui.Helpers
{
    /// <summary>
    /// Holds no state; every member is static and reads shared lookup data from Global.
    /// </summary>
    public class StoreReceiptSerializer
    {
        /// <summary>
        /// Attributes whose value is null are not written, because SetAttributeValue with null
        /// removes the attribute. Decimals and dates are converted through XmlConvert, so numbers
        /// always use '.' as the decimal separator whatever the current culture.
        /// </summary>
        public static XDocument SerializeXML( StoreReceipt source )
        {
            // Select is lazy; the Item elements are created only once, by ToArray below.
            var items = source.Items.Select( y =>
            {
                var item = new XElement( "Item" );
                item.SetAttributeValue( "Description", y.Thing.Description );
                item.SetAttributeValue( "MoreDescription", y.Thing.MoreDescription );
                item.SetAttributeValue( "Identifier", y.Thing.Identifier );
                item.SetAttributeValue( "Parameters", y.Thing.Parameters );
                item.SetAttributeValue( "Mark", y.Thing.IdMark );
                // A category id of 0, or one not found in Global.ThingCategories, yields null, so
                // the Category attribute is left out.
                item.SetAttributeValue( "Category", GetCategory( y.Thing.Category ) );
                item.SetAttributeValue( "Unit", y.Thing.Unit );
                item.SetAttributeValue( "Quantity", y.Quantity );
                item.SetAttributeValue( "AlienationValue", y.Thing.AlienationValue );
                item.SetAttributeValue( "Price", y.Thing.Price );
                item.SetAttributeValue( "Type", y.Thing.Type );
                item.SetAttributeValue( "Trial", y.Thing.Trial );
                item.SetAttributeValue( "IdStore", y.Thing.IdStore );
                item.SetAttributeValue( "ContractNo", y.ContractNo );
                item.SetAttributeValue( "Barcode", y.Thing.Barcode );
                item.SetAttributeValue( "IdOriginThing", y.Thing.IdOriginThing );
                item.SetAttributeValue( "VatRate", y.Thing.VatRate );
                return item;
            } );

            var storeReceipt = new XElement( @"StoreReceipt", items.ToArray() );
            storeReceipt.SetAttributeValue( "Date", source.Date );
            storeReceipt.SetAttributeValue( "DocType", source.DocType );
            storeReceipt.SetAttributeValue( "ReceiptNo", source.ReceiptNo );
            storeReceipt.SetAttributeValue( "ExternalNo", source.ExternalNo );
            storeReceipt.SetAttributeValue( "ToPoint", source.ToPoint );
            storeReceipt.SetAttributeValue( "Description", source.Description );
            storeReceipt.SetAttributeValue( "Total", source.Total );
            storeReceipt.SetAttributeValue( "IdStore", source.IdStore );

            var pawnshop = new XElement( "Pawnshop" );
            pawnshop.SetAttributeValue( "PostCode", Ellenia.Pawnshop.Gui.Model.Global.Pawnshop.Address.PostCode );
            pawnshop.SetAttributeValue( "HouseNo", Ellenia.Pawnshop.Gui.Model.Global.Pawnshop.Address.Number );
            pawnshop.SetAttributeValue( "Street", Ellenia.Pawnshop.Gui.Model.Global.Pawnshop.Address.Street );
            pawnshop.SetAttributeValue( "City", Ellenia.Pawnshop.Gui.Model.Global.Pawnshop.Address.City );
            pawnshop.SetAttributeValue( "Symbol", Ellenia.Pawnshop.Gui.Model.Global.Pawnshop.Symbol );
            pawnshop.SetAttributeValue( "Name", Ellenia.Pawnshop.Gui.Model.Global.Pawnshop.Name );
            pawnshop.SetAttributeValue( "Nip", Ellenia.Pawnshop.Gui.Model.Global.Pawnshop.Nip );

            var export = new XElement( "Export", pawnshop, storeReceipt );
            // The export date is the moment of writing, not the receipt's own Date, and has no
            // time part.
            export.SetAttributeValue( "Date", ( DateTime.Now ).ToString( "yyyy-MM-dd" ) );

            return new XDocument( export );
        }

        /// <summary>
        /// Writes an invoice in the store receipt layout: InvoiceNo fills ReceiptNo, the sale
        /// Amount fills both AlienationValue and Price, ExternalNo and ToPoint are omitted, and
        /// IdStore is fixed at 1.
        /// </summary>
        public static XDocument SerializeXML( Invoice source )
        {
            var items = source.Sales.Select( y =>
            {
                var item = new XElement( "Item" );
                item.SetAttributeValue( "Description", y.Thing.Description );
                item.SetAttributeValue( "MoreDescription", y.Thing.MoreDescription );
                item.SetAttributeValue( "Identifier", y.Thing.Identifier );
                item.SetAttributeValue( "Parameters", y.Thing.Parameters );
                item.SetAttributeValue( "Mark", y.Thing.IdMark );
                item.SetAttributeValue( "Category", GetCategory( y.Thing.Category ) );
                item.SetAttributeValue( "Unit", y.Thing.Unit );
                item.SetAttributeValue( "Quantity", y.Quantity );
                item.SetAttributeValue( "AlienationValue", y.Amount );
                item.SetAttributeValue( "Price", y.Amount );
                item.SetAttributeValue( "Type", y.Thing.Type );
                item.SetAttributeValue( "Trial", y.Thing.Trial );
                item.SetAttributeValue( "IdStore", y.Thing.IdStore );
                item.SetAttributeValue( "ContractNo", y.ContractNo );
                item.SetAttributeValue( "Barcode", y.Thing.Barcode );
                item.SetAttributeValue( "IdOriginThing", y.Thing.IdOriginThing );
                item.SetAttributeValue( "VatRate", y.Thing.VatRate );
                return item;
            } );

            var storeReceipt = new XElement( @"StoreReceipt", items.ToArray() );
            storeReceipt.SetAttributeValue( "Date", source.Date );
            storeReceipt.SetAttributeValue( "DocType", source.DocType );
            storeReceipt.SetAttributeValue( "ReceiptNo", source.InvoiceNo );
            // Passing null means these attributes never appear, so DeserializeXML reads ToPoint
            // back as null.
            storeReceipt.SetAttributeValue( "ExternalNo", null );
            storeReceipt.SetAttributeValue( "ToPoint", null );
            storeReceipt.SetAttributeValue( "Description", source.Description );
            storeReceipt.SetAttributeValue( "Total", source.Total );
            storeReceipt.SetAttributeValue( "IdStore", 1 );

            var pawnshop = new XElement( "Pawnshop" );
            pawnshop.SetAttributeValue( "PostCode", Ellenia.Pawnshop.Gui.Model.Global.Pawnshop.Address.PostCode );
            pawnshop.SetAttributeValue( "HouseNo", Ellenia.Pawnshop.Gui.Model.Global.Pawnshop.Address.Number );
            pawnshop.SetAttributeValue( "Street", Ellenia.Pawnshop.Gui.Model.Global.Pawnshop.Address.Street );
            pawnshop.SetAttributeValue( "City", Ellenia.Pawnshop.Gui.Model.Global.Pawnshop.Address.City );
            pawnshop.SetAttributeValue( "Symbol", Ellenia.Pawnshop.Gui.Model.Global.Pawnshop.Symbol );
            pawnshop.SetAttributeValue( "Name", Ellenia.Pawnshop.Gui.Model.Global.Pawnshop.Name );
            pawnshop.SetAttributeValue( "Nip", Ellenia.Pawnshop.Gui.Model.Global.Pawnshop.Nip );

            var export = new XElement( "Export", pawnshop, storeReceipt );
            export.SetAttributeValue( "Date", ( DateTime.Now ).ToString( "yyyy-MM-dd" ) );

            return new XDocument( export );
        }

        /// <summary>
        /// Reads the first StoreReceipt element anywhere in the document and returns null when
        /// there is none. Only FromPoint, ToPoint, ReceiptNo, IdStore and the items are restored;
        /// the Date, DocType, Description and Total written by SerializeXML are not read back.
        /// </summary>
        public static StoreReceipt DeserializeXML( XDocument doc )
        {
            var pawnshop = doc.Descendants( @"Pawnshop" ).FirstOrDefault();
            var storeReceipt = doc.Descendants( @"StoreReceipt" ).FirstOrDefault();

            if( storeReceipt == null )
                return null;

            // FromPoint comes from the Pawnshop Symbol and stays null if that element or attribute
            // is absent. ReceiptNo and IdStore are required: a missing attribute makes .Value
            // throw a NullReferenceException.
            var receipt = new StoreReceipt
                {
                    FromPoint = pawnshop?.Attribute( "Symbol" )?.Value,
                    ToPoint = storeReceipt.Attribute( @"ToPoint" )?.Value,
                    ReceiptNo = Number.ParseExact( storeReceipt.Attribute( @"ReceiptNo" ).Value ),
                    IdStore = int.Parse( storeReceipt.Attribute( @"IdStore" ).Value )
                };

            // Descendants also finds Item elements nested more than one level below StoreReceipt.
            foreach( var item in storeReceipt.Descendants( @"Item" ) )
            {
                // Unit and Type are required: int.Parse throws when the attribute is missing or
                // not a whole number. Unit is parsed before the item is built because FindCategory
                // checks the category against it.
                var unit = int.Parse( item.Attribute( @"Unit" )?.Value );
                var type = int.Parse( item.Attribute( @"Type" )?.Value );

                // Quantity is set on both the receipt line and the Thing and defaults to 0 when
                // absent; Price and AlienationValue stay null when absent, a missing IdOriginThing
                // becomes 0, and a missing VatRate falls back to the settings rate for the item's
                // type.
                receipt.Items.Add( new StoreReceiptItem()
                                       {
                                           Quantity = ToDecimal( item.Attribute( @"Quantity" )?.Value ) ?? 0,
                                           Thing = new Thing()
                                                       {
                                                           Description = item.Attribute( @"Description" )?.Value,
                                                           MoreDescription = item.Attribute( @"MoreDescription" )?.Value,
                                                           Identifier = item.Attribute( @"Identifier" )?.Value,
                                                           Parameters = item.Attribute( @"Parameters" )?.Value,
                                                           IdMark = ToInt(item.Attribute(@"Mark")?.Value),
                                                           Quantity = ToDecimal(item.Attribute(@"Quantity")?.Value) ?? 0,
                                                           AlienationValue = ToDecimal(item.Attribute(@"AlienationValue")?.Value),
                                                           Price = ToDecimal(item.Attribute(@"Price")?.Value),
                                                           Type = type,
                                                           Category = FindCategory(item.Attribute(@"Category")?.Value, unit),
                                                           Unit = unit,
                                                           Trial = ToInt( item.Attribute( @"Trial" )?.Value ),
                                                           IdStore = int.Parse(item.Attribute(@"IdStore")?.Value),
                                                           Barcode = item.Attribute(@"Barcode")?.Value,
                                                           IdOriginThing = ToInt(item.Attribute(@"IdOriginThing")?.Value) ?? 0,
                                                           VatRate = ToDecimal(item.Attribute(@"VatRate")?.Value) ?? Ellenia.Pawnshop.Gui.Model.Global.Settings.VatRateFor(type)
                                                       }
                                       } );
            }

            return receipt;
        }

        /// <summary>
        /// Returns null for null or empty text; otherwise it parses with '.' as the decimal
        /// separator to match what XmlConvert wrote, so "12.50" gives 12.50 under any current
        /// culture. Text that cannot be parsed throws FormatException.
        /// </summary>
        public static decimal? ToDecimal( string data )
        {
            if( string.IsNullOrEmpty( data ) )
                return null;

            return decimal.Parse( data, new NumberFormatInfo() { NumberDecimalSeparator = "." } );
        }

        /// <summary>
        /// Null or empty text gives null; any other text is parsed with the current culture and
        /// throws if it is not an int.
        /// </summary>
        public static int? ToInt( string data )
        {
            if( string.IsNullOrEmpty( data ) )
                return null;

            return int.Parse( data );
        }

        /// <summary>
        /// Matches the description case-insensitively in the current culture and requires the
        /// match's DefaultUnit to equal unit. With no match the expected unit is 0: no Category
        /// attribute with unit 0 returns 0, but with unit 2 it throws. A match whose DefaultUnit is
        /// 3, read with unit 3, returns that category's Id.
        /// </summary>
        public static int FindCategory( string category, int unit )
        {
            var cat = Global.ThingCategories.FirstOrDefault(x => x.Description.Equals(category, StringComparison.CurrentCultureIgnoreCase));

            if( ( cat?.DefaultUnit ?? 0 ) != unit )
                throw new Exception( "Niedopasowanie kategorii lub niezgodność jednostki towaru" );
            return cat?.Id ?? 0;
        }

        /// <summary>
        /// Id 0 means no category and returns null; an id missing from Global.ThingCategories also
        /// returns null. Either way the Category attribute is dropped, and FindCategory reads that
        /// back as 0 only when the unit is 0.
        /// </summary>
        public static string GetCategory(int category)
        {
            if( category == 0 )
                return null;

            var cat = Global.ThingCategories.FirstOrDefault(x => x.Id == category);
            return cat?.Description;
        }
    }
}
