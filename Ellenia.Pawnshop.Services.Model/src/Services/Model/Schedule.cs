/*
 * A schedule entry for a pawnshop, optionally tied to a contract, whose Status is derived from its
 * action date.
 */
namespace Ellenia.Pawnshop.Services.Model
{
    using System;

    [Serializable]
    public class Schedule
    {
        private int _id;

        public int Id
        {
            get { return _id; }
        }

        public int IdPawnshop { get; set; }

        public int? IdContract { get; set; }

        public DateTime Date { get; set; }

        public DateTime ActionDate { get; set; }

        public string Description { get; set; }

        public bool Closed { get; set; }

        public int Status
        {
            get
            {
                // ActionDate before today gives 2, tomorrow or later gives 3, any time today gives
                // 1; e.g. today at 15:00 gives 1.
                if (this.ActionDate < DateTime.Today)
                    return 2;
                else if (this.ActionDate >= DateTime.Today.AddDays(1))
                    return 3;
                return 1;
            }
        }

        public int? ActionId { get; set; }

        public string Filter { get; set; }
    }
}
