/*
 * Serializable row for one thing in store that implements INotifyPropertyChanged. SetMark,
 * InvertMark and SetAuctions raise PropertyChanged for the values they affect. The HasAuction
 * flags check each of three auction slots against today's date, and IsObsolete compares the item's
 * dates with the static ObsoleteMargin shared by every instance.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Services.Model
{
    [Serializable]
    public class StoreView : INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so it is shared by all StoreView objects; zero or a negative value turns
        /// IsObsolete off.
        /// </summary>
        public static int ObsoleteMargin;

        public int Id { get; set; }

        public int IdStore { get; set; }

        public int IdMark { get; set; }

        public int IdCompany { get; set; }

        public int IdContract { get; set; }

        public int? IdPicture { get; set; }

        public Number ContractNo { get; set; }

        public decimal? Quantity { get; set; }

        public int Unit { get; set; }

        public string QuantityDescription => Thing.GetQuantityDesc(Unit, Quantity);

        public decimal? Value { get; set; }

        public decimal? TotalValue { get; set; }

        public decimal? Price { get; set; }

        public string Description { get; set; }

        public string MoreDescription { get; set; }

        public string Identifier { get; set; }

        public int Status { get; set; }

        /// <summary>
        /// An unmatched Status gives the default pair's Value.
        /// </summary>
        public string StatusDesc => Thing.Statuses.FirstOrDefault(x => x.Key == Status).Value;

        public int Category { get; set; }

        public int? CategoryParent { get; set; }

        public string CategoryDescription { get; set; }

        public DateTime? InDate { get; set; }

        public DateTime? RedemptionDate { get; set; }

        public DateTime? AlienationDate { get; set; }

        public int Type { get; set; }

        public string Barcode { get; set; }

        public string Auctions1 { get; set; }

        public string Auctions2 { get; set; }

        public string Auctions3 { get; set; }

        /// <summary>
        /// String concatenation treats null slots as empty, so three null slots give an empty
        /// string.
        /// </summary>
        public string Auctions => Auctions1 + Auctions2 + Auctions3;

        public bool AuctionRequired { get; set; }

        public DateTime? Auction1StartDate { get; set; }

        public DateTime? Auction1EndDate { get; set; }

        public DateTime? Auction2StartDate { get; set; }

        public DateTime? Auction2EndDate { get; set; }

        public DateTime? Auction3StartDate { get; set; }

        public DateTime? Auction3EndDate { get; set; }

        public string Parameters { get; set; }

        public bool Block { get; set; }

        public int Mark { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged even when Mark was already 1.
        /// </summary>
        public void SetMark()
        {
            Mark = 1;

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Mark)));
        }

        public void InvertMark()
        {
            // Any nonzero Mark, such as 2, becomes 0.
            Mark = Mark == 0 ? 1 : 0;

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Mark)));
        }

        /// <summary>
        /// Only Auctions1 is replaced. Notifications go out for Auctions and HasAuctions, but not
        /// for Auctions1 or HasAuction1.
        /// </summary>
        public void SetAuctions(string auctions)
        {
            Auctions1 = auctions;

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Auctions)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasAuctions)));
        }

        /// <summary>
        /// True when the slot has text and either date is missing or today lies inclusively between
        /// the two dates. For example, an auction ending today still counts, and one ending
        /// yesterday does not. The other two slots follow the same rule.
        /// </summary>
        public bool HasAuction1 => !String.IsNullOrEmpty(Auctions1)
            && (Auction1StartDate == null
            || Auction1EndDate == null
            || (Auction1StartDate <= DateTime.Today
            && Auction1EndDate >= DateTime.Today));

        public bool HasAuction2 => !String.IsNullOrEmpty(Auctions2)
            && (Auction2StartDate == null
            || Auction2EndDate == null
            || (Auction2StartDate <= DateTime.Today
            && Auction2EndDate >= DateTime.Today));

        public bool HasAuction3 => !String.IsNullOrEmpty(Auctions3)
            && (Auction3StartDate == null
            || Auction3EndDate == null
            || (Auction3StartDate <= DateTime.Today
            && Auction3EndDate >= DateTime.Today));

        public bool HasAuctions => HasAuction1 || HasAuction2 || HasAuction3;

        public bool IsObsolete
        {
            get
            {
                // Statuses 2, 6, 8 and 9 are never obsolete.
                if (ObsoleteMargin > 0 && !(new[] { 2, 6, 8, 9 }).Contains(Status))
                {
                    // Prefers AlienationDate over InDate. If both are null, the lifted comparison
                    // is false, so IsObsolete is false.
                    var date = AlienationDate ?? InDate;
                    // With a margin of 30, an item is obsolete once its date is more than 30 days
                    // before today. A date falling on the cut-off day itself, time part included,
                    // is not older and does not count.
                    var today = DateTime.Today.AddDays(-ObsoleteMargin);

                    return date < today;
                }

                return false;
            }
        }
    }
}
