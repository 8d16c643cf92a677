/*
 * Serializable, read-only view of a schedule entry that adds the contract number. Status follows
 * the same date rule as Schedule, and ReferTo builds a label naming what the entry refers to: a
 * contract, one of two registers, or nothing.
 */
namespace Ellenia.Pawnshop.Services.Model
{
    using System;

    [Serializable]
    public class ScheduleView
    {
        private int _id;

        private int _idPawnshop;

        private int? _idContract;

        /// <summary>
        /// Kept as a Number object; ReferTo uses its ToString to print the contract.
        /// </summary>
        private Number _contractNo;

        private DateTime _date;

        private DateTime _actionDate;

        private string _description;

        private bool _closed;

        private int? _actionId;

        private string _filter;

        public int Id
        {
            get { return _id; }
        }

        public int IdPawnshop
        {
            get { return _idPawnshop; }
        }

        public int? IdContract
        {
            get { return _idContract; }
        }

        public Number ContractNo
        {
            get { return _contractNo; }
        }

        public DateTime Date
        {
            get { return _date; }
        }

        public DateTime ActionDate
        {
            get { return _actionDate; }
        }

        public string Description
        {
            get { return _description; }
        }

        public bool Closed
        {
            get { return _closed; }
        }

        public int? ActionId
        {
            get { return _actionId; }
        }

        public string Filter
        {
            get { return _filter; }
        }

        public int Status
        {
            get
            {
                // Same rule as Schedule.Status: before today gives 2, from tomorrow on gives 3,
                // otherwise 1.
                if (this.ActionDate < DateTime.Today)
                    return 2;
                else if (this.ActionDate >= DateTime.Today.AddDays(1))
                    return 3;
                return 1;
            }
        }

        public string ReferTo
        {
            get
            {
                // A contract link takes precedence over ActionId; ContractNo is dereferenced here,
                // so it must be set whenever IdContract has a value.
                if (IdContract.HasValue)
                    return string.Format("Umowa: {0}", this.ContractNo.ToString());

                if (ActionId.HasValue)
                {
                    // Only action ids 101 and 105 map to register labels; any other id, like no
                    // link at all, yields null.
                    switch (ActionId.Value)
                    {
                        case 101:
                            return "Rejestr umów";
                        case 105:
                            return "Rejestr klientów";
                    }
                }

                return null;
            }
        }
    }
}
