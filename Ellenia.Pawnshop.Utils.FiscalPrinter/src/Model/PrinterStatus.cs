using System;

namespace Ellenia.Core.Gui.FiscalPrinter
{
    /// <summary>
    /// Represents a status info container for a fiscal printer. 
    /// </summary>
    public class PrinterStatus
    {
        /// <summary>
        /// A value indicating whether a printer is in the fiscalize mode
        /// </summary>
        public Boolean FiscalMode
        {
            // Setters accept any combination of flags without checking them.
            get;
            set;
        }

        /// <summary>
        /// A value indicating whether a last command execution are successful
        /// </summary>
        public Boolean LastCommandSuccess
        {
            get;
            set;
        }

        /// <summary>
        /// A value indicating whether the printer transaction not ended
        /// </summary>
        public Boolean TransactionMode
        {
            // Defaults to false on a new instance, so an unset status reads as no open
            // transaction; nothing ties it to LastTransactionSuccess.
            get;
            set;
        }

        /// <summary>
        /// A value indicating whether a last transaction was successful
        /// </summary>
        public Boolean LastTransactionSuccess
        {
            // Describes the previous transaction only, so it can be false while TransactionMode is
            // true.
            get;
            set;
        }
    }
}
