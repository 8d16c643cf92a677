/*
 * Serializable flat record of one store item for export, with identifiers, contract number,
 * quantity and value figures, descriptions, status, category, dates, barcode, three auction texts
 * with their start and end dates, an optional picture and a parameters string.
 */
#region

using System;
using Ellenia.Core.Services.Model;

#endregion

namespace Ellenia.Pawnshop.Services.Model
{
    [Serializable]
    public class StoreExport
    {
        public int Id { get; set; }

        public int IdStore { get; set; }
        public int IdMark { get; set; }
        public int IdCompany { get; set; }
        public int IdContract { get; set; }

        /// <summary>
        /// IdPicture and the Picture bytes are set separately, and nothing here checks that they
        /// match.
        /// </summary>
        public int? IdPicture { get; set; }

        public Number ContractNo { get; set; }

        public decimal? Quantity { get; set; }
        public int Unit { get; set; }

        public decimal? Value { get; set; }
        public decimal? TotalValue { get; set; }
        public decimal? Price { get; set; }

        public string Description { get; set; }
        public string MoreDescription { get; set; }

        public string Identifier { get; set; }

        public int Status { get; set; }

        public int Category { get; set; }
        public int? CategoryParent { get; set; }
        public string CategoryDescription { get; set; }

        public int Type { get; set; }

        public DateTime? InDate { get; set; }
        public DateTime? RedemptionDate { get; set; }
        public DateTime? AlienationDate { get; set; }

        public string Barcode { get; set; }

        public string Auctions1 { get; set; }
        public string Auctions2 { get; set; }
        public string Auctions3 { get; set; }

        /// <summary>
        /// Concatenates the three auction strings with no separator. A null part counts as empty,
        /// so three nulls give an empty string.
        /// </summary>
        public string Auctions
        {
            get { return Auctions1 + Auctions2 + Auctions3; }
        }

        public bool AuctionRequired { get; set; }

        public DateTime? Auction1StartDate { get; set; }

        public DateTime? Auction1EndDate { get; set; }

        public DateTime? Auction2StartDate { get; set; }

        public DateTime? Auction2EndDate { get; set; }

        public DateTime? Auction3StartDate { get; set; }

        public DateTime? Auction3EndDate { get; set; }

        /// <summary>
        /// The picture bytes are held in the object and travel with it whenever it is serialized.
        /// </summary>
        public byte[] Picture { get; set; }

        public int Mark { get; set; }

        public string Parameters { get; set; }
    }
}
