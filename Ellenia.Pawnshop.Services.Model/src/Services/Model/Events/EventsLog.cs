/*
 * Represents one audit-log entry: an integer event code, a timestamp, the acting user's symbol and
 * free text. The codes come from the constant table, which pairs an insert and a delete code for
 * each area and adds three update codes. The parameterless constructor stamps the current local
 * time and the thread principal's name. The three-argument constructor runs it first and then
 * replaces the user symbol with the caller's value.
 */
using System.Threading;
using System;

namespace Ellenia.Pawnshop.Services.Model.Events
{
	[Serializable]
	public class EventsLog
	{
		#region constants
        /// <summary>
        /// In each pair the delete code is one above the insert code; the groups start at 1, 21 and
        /// 41.
        /// </summary>
        public const int LOAN_INSERT = 1;
        public const int LOAN_DELETE = 2;

        public const int LOAN_PAYMENT_INSERT = 3;
        public const int LOAN_PAYMENT_DELETE = 4;

        public const int LOAN_PROLONGATE_INSERT = 5;
        public const int LOAN_PROLONGATE_DELETE = 6;

        public const int LOAN_ALENATION_INSERT = 7;
        public const int LOAN_ALIENATION_DELETE = 8;

        public const int LOAN_CONTACT_INSERT = 9;
        public const int LOAN_CONTACT_DELETE = 10;

        public const int LOAN_MONIT_INSERT = 11;
        public const int LOAN_MONIT_DELETE = 12;

        public const int LOAN_ANNOTATIONS_UPDATE = 13;

        public const int PURCHASE_INSERT = 14;
        public const int PURCHASE_DELETE = 15;

        public const int CASH_SUPPLEMENT_INSERT = 21;
        public const int CASH_SUPPLEMENT_DELETE = 22;

        public const int CASH_BALANCE_INSERT = 23;
        public const int CASH_BALANCE_DELETE = 24;

        public const int CASH_EXPENSE_INSERT = 25;
        public const int CASH_EXPENSE_DELETE = 26;

        public const int STORE_INTERNAL_INSERT = 41;
        public const int STORE_INTERNAL_DELETE = 42;

        public const int STORE_INVOICE_INSERT = 43;
        public const int STORE_INVOICE_DELETE = 44;

        public const int STORE_RECEIPT_INSERT = 45;
        public const int STORE_RECEIPT_DELETE = 46;

        public const int STORE_THING_UPDATE = 47;
        #endregion

        #region properties
        /// <summary>
        /// Read-only to callers; only code inside the class can set _id.
        /// </summary>
        public int Id { get { return _id;} }
        public DateTime Date { get; set; }
        public string UserSymbol { get; set; }
        /// <summary>
        /// Holds one of the codes above; the setter does not check the value against them.
        /// </summary>
        public int Type { get; set; }
        public string Description { get; set; }
		#endregion
        
        int _id;

		public EventsLog ()
		{
            // Local time, not UTC.
            Date = DateTime.Now;
            UserSymbol = Thread.CurrentPrincipal.Identity.Name;
		}

        public EventsLog(int type, string userSymbol, string description)
            : this()
        {
            Type = type;
            UserSymbol = userSymbol;
            Description = description;
        }

        
	}
}
