/*
 * Defines the pawnshop's permission catalogue as one static tree of Permission objects, each
 * pairing a string code with a Polish title, plus helpers that hand that tree to
 * CorePermissions.JoinPermissions to get a single string. All holds nine top-level areas: loans,
 * purchase-sale contracts, customers, store, cash, schedule, configuration, statistics and a group
 * of other rights. AllPermissions and GetAllPermissions only forward to All and JoinPermissions.
 * UserFunctionType repeats five purchase-area codes as string constants, so those values must stay
 * equal to the matching entries in All.
 */
using System.Collections.Generic;
using Ellenia.Core.Services.Model.Security;

namespace Ellenia.Pawnshop.Services.Model.Config
{
    /// <summary>
    /// Katalog uprawnień lombardu: drzewo o dwóch poziomach (obszar i jego uprawnienia), bo
    /// CorePermissions.JoinPermissions bierze tylko korzenie i ich bezpośrednie dzieci.
    /// "0" to pożyczki; konfigurator pomija je, gdy firma prowadzi wyłącznie skup.
    /// </summary>
    public static class Permissions
    {
        /// <summary>
        /// Built once by the static initializer; every read returns the same mutable List, so
        /// entries added or removed by a caller change the catalogue for all later readers. Codes
        /// are strings, mostly digits, but three cash entries use word codes. No code repeats
        /// anywhere in the tree. Codes do not follow their area's range (cash holds 280, the
        /// purchase area 102, 103 and 106), so a code's area comes from its place in the tree. List
        /// order is not numeric order: 25 sits between 20 and 22. The 610 root's title also names a
        /// right of its own.
        /// </summary>
        public static IList<Permission> All { get; } = new List<Permission>
        {
            new Permission("0", "Pożyczki", new List<Permission>
            {
                new Permission("10", "Dodawanie umowy"),
                new Permission("13", "Duplikowanie umowy"),
                new Permission("20", "Usuwanie umowy"),
                new Permission("25", "Usuwanie tylko ostatniej umowy"),
                new Permission("22", "Anulowanie umowy"),
                new Permission("30", "Spłata, prolongata i ugoda"),
                new Permission("34", "Zmiana kwoty spłaty"),
                new Permission("36", "Zmiana formy płatności"),
                new Permission("40", "Usuwanie ostatniej operacji"),
                new Permission("41", "Usuwanie tylko ostatniej operacji danego typu"),
                new Permission("49", "Przejęcie towaru z umowy bieżącej"),
                new Permission("50", "Przewłaszczenie"),
                new Permission("53", "Przejęcie towaru"),
                new Permission("54", "Zwrot nadwyżki"),
                new Permission("56", "Zmiana kwoty zwrotu nadwyżki"),
                new Permission("55", "Notatka z kontaktu"),
                new Permission("60", "Adnotacje do umowy"),
                new Permission("62", "Dodawanie opłat"),
                new Permission("64", "Drukowanie umów i rejestru"),
                new Permission("66", "Eksport rejestru"),
                new Permission("67", "Wydruk szczegółów umowy"),
                new Permission("68", "Wydruk zgody na SMS"),
            }),
            new Permission("70", "Umowy kupna-sprzedaży", new List<Permission>
            {
                new Permission("80", "Dodawanie umowy"),
                new Permission("81", "Duplikowanie umowy"),
                new Permission("90", "Usuwanie umowy"),
                new Permission("92", "Usuwanie tylko ostatniej umowy"),
                new Permission("83", "Prolongata umowy"),
                new Permission("84", "Przesunięcie terminu"),
                new Permission("85", "Odkup i sprzedaż"),
                new Permission("87", "Rozwiązanie umowy"),
                new Permission("91", "Przekazanie do sprzedaży i zawarcie umowy"),
                new Permission("89", "Reorganizacja zastawów"),
                new Permission("75", "Przejęcie towaru"),
                new Permission("88", "Przejęcie towaru z umowy bieżącej"),
                new Permission("86", "Usuwanie ostatniej operacji"),
                new Permission("93", "Usuwanie tylko ostatniej operacji danego typu"),
                new Permission("95", "Notatka z kontaktu"),
                new Permission("82", "Adnotacje do umowy"),
                new Permission("94", "Drukowanie umów i rejestru"),
                new Permission("96", "Eksport rejestru"),
                new Permission("102", "Wydruk szczegółów umowy"),
                new Permission("103", "Wydruk deklaracji PCC"),
                new Permission("106", "Wydruk zgody na SMS"),
            }),
            new Permission("100", "Klienci", new List<Permission>
            {
                new Permission("101", "Dostęp do danych osobowych wszystkich klientów"),
                new Permission("110", "Dodawanie i edycja klientów"),
                new Permission("120", "Usuwanie klientów"),
                new Permission("121", "Usuwanie nieużywanych klientów"),
                new Permission("125", "Zmiana statusu klienta"),
                new Permission("130", "Drukowanie"),
                new Permission("140", "Eksport"),
                new Permission("144", "Import"),
                new Permission("160", "Klienci bez pożyczek: dodawanie i edycja"),
                new Permission("170", "Klienci bez pożyczek: usuwanie"),
                new Permission("180", "Klienci bez pożyczek: drukowanie"),
                new Permission("190", "Klienci bez pożyczek: eksport"),
            }),
            new Permission("200", "Magazyn", new List<Permission>
            {
                new Permission("230", "Przyjęcie towaru"),
                new Permission("227", "Edycja towaru z dokumentu przyjęcia"),
                new Permission("240", "Wydanie towaru"),
                new Permission("244", "Wydanie towaru (raport skupu)"),
                new Permission("245", "Wydanie towaru (raport sprzedaży)"),
                new Permission("235", "Usuwanie towaru i dokumentu"),
                new Permission("220", "Ustalanie ceny towaru"),
                new Permission("231", "Ustalanie ceny towaru bez ceny"),
                new Permission("221", "Blokowanie towaru"),
                new Permission("225", "Szczegóły i zmiana opisu towaru"),
                new Permission("228", "Aukcje"),
                new Permission("241", "Wydruk stanu magazynu"),
                new Permission("243", "Wydruk etykiety towaru"),
                new Permission("246", "Wydruk etykiet"),
                new Permission("242", "Eksport stanu magazynu"),
                new Permission("211", "Metale szlachetne: ustalanie ceny"),
                new Permission("212", "Metale szlachetne: przyjęcie"),
                new Permission("213", "Metale szlachetne: wydanie"),
                new Permission("215", "Metale szlachetne: wydruk listy"),
                new Permission("217", "Metale szlachetne: wydruk etykiety"),
                new Permission("216", "Metale szlachetne: eksport"),
                new Permission("250", "Historia sprzedanych towarów"),
                new Permission("236", "Cofnięcie wydania towaru"),
                new Permission("251", "Wydruk historii"),
                new Permission("252", "Eksport historii"),
                new Permission("260", "Przewłaszczenia"),
                new Permission("270", "Inwentaryzacja"),
            }),
            new Permission("300", "Kasa", new List<Permission>
            {
                new Permission("280", "Operacje dnia"),
                new Permission("volt", "Stan kasy: zmiana salda i usuwanie operacji"),
                new Permission("print", "Stan kasy: wydruk raportu kasowego"),
                new Permission("excel", "Stan kasy: eksport raportu kasowego"),
                new Permission("326", "Płatności"),
                new Permission("327", "Wydruk płatności"),
                new Permission("328", "Eksport płatności"),
                new Permission("329", "Rejestr sprzedaży"),
                new Permission("331", "Sprzedaż towaru"),
                new Permission("342", "Podgląd faktury"),
                new Permission("340", "Korekta faktury"),
                new Permission("341", "Zmiana formy płatności w korekcie"),
                new Permission("350", "Raporty"),
            }),
            new Permission("400", "Terminarz", new List<Permission>
            {
                new Permission("410", "Dodawanie i edycja zadań"),
                new Permission("420", "Usuwanie zadań z historii"),
                new Permission("430", "Drukowanie"),
                new Permission("440", "Eksport"),
            }),
            new Permission("500", "Konfiguracja", new List<Permission>
            {
                new Permission("510", "Edycja danych firmy"),
                new Permission("515", "Edycja punktów"),
                new Permission("520", "Edycja użytkowników"),
                new Permission("529", "Schematy"),
                new Permission("530", "Edycja schematów"),
                new Permission("539", "Ustawienia"),
                new Permission("540", "Edycja ustawień"),
            }),
            new Permission("600", "Statystyki", new List<Permission>
            {
                new Permission("605", "Drukowanie"),
                new Permission("607", "Eksport"),
                new Permission("601", "Czyszczenie historii zdarzeń"),
            }),
            new Permission("610", "Inne: zmiana numeru i daty dokumentu", new List<Permission>
            {
                new Permission("611", "Podgląd podsumowania"),
                new Permission("612", "Definiowanie kategorii towarów"),
                new Permission("613", "Definiowanie form płatności"),
                new Permission("615", "Wybór użytkownika operacji"),
                new Permission("616", "Definiowanie przyczyn korekty"),
            }),
        };

        /// <summary>
        /// Another name for All: returns the very same list instance, so changes made through
        /// either property are seen through both.
        /// </summary>
        public static IList<Permission> AllPermissions => All;

        /// <summary>
        /// Passes the whole tree to CorePermissions.JoinPermissions and returns its string; it is
        /// rebuilt on every call, so it reflects any change made to All beforehand.
        /// </summary>
        public static string JoinPermissions()
        {
            return CorePermissions.JoinPermissions(All);
        }

        /// <summary>
        /// Gives the same result as JoinPermissions, computed anew by calling it each time.
        /// </summary>
        public static string GetAllPermissions()
        {
            return JoinPermissions();
        }
    }

    /// <summary>
    /// Kody uprawnień skupu (Permissions.All), którymi ekran umowy kupna-sprzedaży sprawdza role.
    /// </summary>
    public static class UserFunctionType
    {
        /// <summary>
        /// Same code as the purchase area's contract deletion entry in All; the two must change
        /// together.
        /// </summary>
        public const string DelArbitrary = "90";
        /// <summary>
        /// Matches the purchase-area entry for deleting only the last contract.
        /// </summary>
        public const string DelLastContract = "92";
        /// <summary>
        /// Matches the purchase-area entry for taking over goods from a current contract.
        /// </summary>
        public const string ConfiscateCurrentOverTime = "88";
        /// <summary>
        /// Matches the purchase-area entry for deleting the last operation.
        /// </summary>
        public const string DelAnyLastOperation = "86";
        /// <summary>
        /// Matches the purchase-area entry for deleting only the last operation of a given type.
        /// </summary>
        public const string DelLastOperation = "93";
    }
}
