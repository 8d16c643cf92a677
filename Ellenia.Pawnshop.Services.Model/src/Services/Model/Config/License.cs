using System;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model.Config
{
    /// <summary>
    /// Opis instalacji programu do ustalenia parametrów pracy tj. rodzaj licencji.
    /// </summary>
    [Serializable]
    public class License
    {
        /// <summary>
        /// Pobiera lub ustawia nazwę właściciela instalacji programu.
        /// </summary>
        public string Name { get; set; }


        /// <summary>
        /// Pobiera lub ustawia adres siedziby właściciela instalacji programu.
        /// </summary>
        public string Address { get; set; }


        /// <summary>
        /// Pobiera lub ustawia numer identyfikacji podatkowej właściciela instalacji programu.
        /// </summary>
        public string Nip { get; set; }


        /// <summary>
        /// Pobiera lub ustawia nazwę punktu lombardowego.
        /// </summary>
        public string PawnshopName { get; set; }


        /// <summary>
        /// Pobiera lub ustawia numer identyfikacji podatkowej punktu lombardowego.
        /// </summary>
        public string PawnshopNip { get; set; }


        /// <summary>
        /// Pobiera lub ustawia numer licencji wystawionej w kluczu programu.
        /// </summary>
        public string LicenseNo { get; set; }


        /// <summary>
        /// Pobiera lub ustawia datę ważności licencji wystawionej w kluczu programu.
        /// </summary>
        public DateTime? UpdatesTo { get; set; }

        /// <summary>
        /// Pobiera lub ustawia datę stworzenia bazy danych.
        /// </summary>
        public DateTime DatabaseCreated { get; set; }

        /// <summary>
        /// Pobiera informację czy instalacja programu jest demo.
        /// </summary>
        public bool IsDemo { get { return string.IsNullOrEmpty(Name); } }

        /// <summary>
        /// Pobiera liczbę dni pozostałych do końca ważności licencji.
        /// </summary>
        public int LeftDays(DateTime today)
        {
            // Returns -1 when no expiry date is set. Otherwise the result is clamped at 0, so an
            // expired licence and one expiring today both give 0.
            return UpdatesTo.HasValue ? Math.Max(0, (UpdatesTo.Value - today).Days) : -1;
        }

        /// <summary>
        /// Pobierze informację czy minął okres próbny.
        /// </summary>
        public bool DemoExpired(DateTime date)
        {
            // Only unnamed installations can expire. The day before the date is checked, so a
            // licence ending tomorrow already counts as expired. A database older than 150 days
            // also ends the trial.
            return string.IsNullOrEmpty(Name) && (LeftDays(date.AddDays(-1)) <= 0
                || DatabaseCreated.AddDays(150) < date);
        }

        public void VerifyVersion(Version version)
        {
            Version maxVersion = null;

            // A null UpdatesTo fails every comparison, so no limit applies. Each branch limits
            // keys whose updates ended before that cutoff.
            if (UpdatesTo < new DateTime(2014, 5, 1))
            {
                maxVersion = new Version("7.2.1.1000");
            }
            else if (UpdatesTo < new DateTime(2014, 9, 1))
            {
                maxVersion = new Version("7.2.3.1000");
            }
            else if (UpdatesTo < new DateTime(2014, 12, 1))
            {
                maxVersion = new Version("7.2.4.1000");
            }

            // The limit is exclusive: the listed version itself is rejected, and only the
            // three-part number is shown to the user.
            if (maxVersion != null && version >= maxVersion)
            {
                throw new LicenceException("Klucz licencyjny niezgodny z wesją programu.",
						String.Format("Używasz wersji programu, która jest niezgodna z twoim kluczem licencyjnym. Aby rozwiązać problem zainstaluj program w wersji: {0}. Możesz ją pobrać ze strony: http://www.vendor.example/lombard-demo.html \n\nJeśli chcesz używać najnowszych wersji programu musisz wykupić pakiet aktualizacji programu.", maxVersion.ToString(3)));
            }
        }
    }
}
