/*
 * Keeps a contract's event list together with the contract found in it. The list constructor takes
 * the first event that is a Contract, or null if there is none. The parameterless constructor
 * starts with an empty list and a new Contract that is not in that list. SetContract writes slot 0
 * and the Contract property together, so it expects the list to hold at least one event, with the
 * contract at index 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    [Serializable]
    public class ContractHistory
    {
        public ContractHistory()
        {
            this.Events = new List<Event>();
            this.Contract = new Contract();
        }

        public ContractHistory(IList<Event> events)
        {
            Events = events;
            Contract = Events.OfType<Contract>().FirstOrDefault();
        }

        public IList<Event> Events { get; private set; }

        public Contract Contract { get; private set; }

        public void SetContract(Contract contract)
        {
            Events[0] = contract;
            Contract = contract;
        }

        public string Modified
        {
            get
            {
                var last = Events.LastOrDefault();
                // Formats the user symbol and short date of the last event, for example a symbol
                // followed by the date. An empty list gives null.
                return last == null ? null : String.Format("{0} {1:d}", last.UserSymbol, last.Date);
            }
        }
    }
}
