/*
 * Holds auction settings for an item and checks whether an auction applies on a given date.
 */
using System;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    [Serializable]
    public class ThingAuction
    {        
        public int Id { get; set; }

        public int Status { get; set; }

        public string Auctions { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public decimal? StartingPrice { get; set; }

        public String Identifiers { get; set; }        

        public bool IsCurrent(DateTime date)
        {   
            // Needs non-empty Auctions. A missing start or end leaves that side open, and both
            // bounds are inclusive.
            return !string.IsNullOrEmpty(Auctions) && date >= (StartDate ?? DateTime.MinValue) && date <= (EndDate ?? DateTime.MaxValue);
        }

        public bool IsDefined
        {
            // Defined only when Auctions is non-empty and start, end and starting price are all
            // set.
            get { return !string.IsNullOrEmpty(Auctions) && StartDate != null && EndDate != null && StartingPrice != null; }
        }

        public bool Ended
        {
            // Only defined auctions can be ended; an end date before today counts as ended, and
            // one equal to today does not.
            get { return IsDefined && EndDate < DateTime.Today; }
        }
    }
}
