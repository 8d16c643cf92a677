using System;

namespace Ellenia.Pawnshop.Services.Model.Config
{
    /// <summary>
    /// Wyjątek zgłaszany przy niezgodności licencji.
    /// </summary>
    public class LicenceException : Exception
    {
        /// <summary>
        /// Message is a short title; details carries the full text shown to the user.
        /// </summary>
        public LicenceException(string message, string details)
            : base(message)
        {
            Details = details;
        }

        /// <summary>
        /// Pobiera szczegółowy opis problemu.
        /// </summary>
        public string Details { get; private set; }
    }
}
