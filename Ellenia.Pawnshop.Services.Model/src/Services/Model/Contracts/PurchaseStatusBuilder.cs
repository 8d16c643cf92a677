/*
 * Maps a purchase's numeric status to a code and a label. Current and overdue contracts are
 * refined by day thresholds from the injected dictionary. Each threshold is given a code of 20
 * plus its position, and Statuses adds the same codes, so the codes from GetPurchaseStatusDesc can
 * be looked up there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    public class PurchaseStatusBuilder
    {
        /// <summary>
        /// Keys are day thresholds and values are labels. The grading depends on the enumeration
        /// order of this dictionary, with keys in ascending order.
        /// </summary>
        private readonly IDictionary<int, String> _overdueDays;

        public PurchaseStatusBuilder(IDictionary<int, String> overdueDays)
        {
            _overdueDays = overdueDays;
        }

        public StatusInfo GetPurchaseStatusDesc(int status, DateTime dueDate, bool prolong)
        {
            // Fractional days between today at midnight and the due date. A due date later today
            // or in the future gives 0 or less.
            var overdue = (DateTime.Today - dueDate).TotalDays;
            // Only current (CurrentStatus, 8 for a purchase) and overdue (2) contracts are graded
            // by how many days they are overdue.
            if (status == CurrentStatus || status == 2) // bieżąca lub zaległa                            
            {
                if (overdue > 0)
                {
                    // Takes thresholds while they are below the overdue days and keeps the last
                    // one with its position. For example, with thresholds 7, 30 and 60 and 45 days
                    // overdue, 7 and 30 are taken, so the index is 1.
                    var overdueInfo = _overdueDays.TakeWhile(x => x.Key < overdue)
                                                  .Select((x, i) => new { Index = i, Item = x })
                                                  .LastOrDefault();
                    // When the overdue days do not pass even the first threshold, for example 3
                    // days against 7, the plain overdue code 2 is returned.
                    if (overdueInfo == null)
                    {
                        return new StatusInfo(2, Statuses[2]);
                    }

                    // Continuing the example, index 1 gives code 21 with the label of threshold
                    // 30.
                    return new StatusInfo(20 + overdueInfo.Index, overdueInfo.Item.Value);
                }
            }
            // Reached only when the contract is current and not overdue. A current contract with
            // prolong set gets its label with a trailing plus.
            if ((status == CurrentStatus) & prolong) // bieżąca uruchomiona odroczenie spłaty
            {
                return new StatusInfo(CurrentStatus, Statuses[CurrentStatus] + "+");
            }
            // pozostałe bez zmiany
            return Statuses.Select(x => new StatusInfo(x.Key, x.Value)).FirstOrDefault(x => x.Key == status);
        }

        /// <summary>
        /// Subclasses can override this to use a different code for "current".
        /// </summary>
        protected virtual int CurrentStatus => 8;

        /// <summary>
        /// A new dictionary is built on each read, with the overdue codes placed between the basic
        /// and closing statuses.
        /// </summary>
        public virtual IDictionary<int, String> Statuses
        {
            get
            {
                var statuses = new Dictionary<int, String>
                {
                    { 0, "" },
                    { 1, "" },
                    { 8, "Bieżąca" },
                    { 2, "Zaległa" }
                };
                AddOverdueStatuses(statuses);
                statuses.Add(7, "Odkupiona");
                statuses.Add(6, "Rozwiązana");
                statuses.Add(4, "Przejęta");
                return statuses;
            }
        }

        /// <summary>
        /// Assigns codes 20, 21 and so on in the dictionary's enumeration order, matching the
        /// indexes used when grading.
        /// </summary>
        protected void AddOverdueStatuses(IDictionary<int, String> statuses)
        {
            var i = 0;
            foreach (var overdueDay in _overdueDays)
            {
                statuses.Add(20 + i++, overdueDay.Value);
            }
        }
    }
}
