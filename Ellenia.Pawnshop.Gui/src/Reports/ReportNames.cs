/*
 * Defines the display titles of the program's reports and the int ids of its accounting reports,
 * and joins them in one catalog. Store, contract register, cash and statistics reports have plain
 * string constants only. The accounting section declares int id constants, string titles named
 * like their ids without the _ID suffix, and seven group labels. AccountingReports builds a new
 * list of (id, group, title) tuples from these constants, ordered group by group, so a caller gets
 * the key and the text to show from one source. Nothing is kept between calls.
 */
using System;
using System.Collections.Generic;

namespace Ellenia.Pawnshop.Gui.Reports
{
    /// <summary>
    /// Only constants and one static property are declared, so every member is reached through the
    /// type name and no instance holds anything. Because the fields are const, C# copies their
    /// values into each assembly that uses them at compile time, so a changed id or title reaches
    /// another project only after that project is rebuilt.
    /// </summary>
    public class ReportNames
    {
        #region Store

        /// <summary>
        /// Every title in the Store region starts with "Magazyn - " followed by the report subject,
        /// here the goods currently in stock. The value that is shown or compared is the Polish
        /// text, not the constant name, so renaming a constant changes nothing a user sees.
        /// </summary>
        public const string STORE_STATE = "Magazyn - towary na stanie";
        /// <summary>
        /// The two precious-metals titles are identical up to the " - inwentaryzacja" (stocktaking)
        /// suffix, so matching on the start of the string cannot tell them apart; compare whole
        /// strings.
        /// </summary>
        public const string STORE_PRECIOUS_METALS = "Magazyn - złom metali szlachetnych";
        public const string STORE_PRECIOUS_METALS_INVENTORY = "Magazyn - złom metali szlachetnych - inwentaryzacja";
        /// <summary>
        /// History of goods already sold, as against STORE_STATE, which names goods still in stock.
        /// </summary>
        public const string STORE_HISTORY = "Magazyn - historia sprzedanych towarów";
        public const string STORE_ALIENATIONS = "Magazyn - przewłaszczenia";
        /// <summary>
        /// Stocktaking of the whole store, next to the stocktaking of precious-metals scrap only
        /// declared above it.
        /// </summary>
        public const string STORE_INVENTORY = "Magazyn - inwentaryzacja";
        /// <summary>
        /// The label titles differ only by their suffix: none, variant 2, variant 3, and for LABEL4
        /// a gold-scrap wording instead of a number. The number in a constant name therefore does
        /// not always match a number in its text.
        /// </summary>
        public const string STORE_THING_LABEL1 = "Magazyn - etykieta towaru";
        public const string STORE_THING_LABEL2 = "Magazyn - etykieta towaru - wariant 2";
        public const string STORE_THING_LABEL3 = "Magazyn - etykieta towaru - wariant 3";
        public const string STORE_THING_LABEL4 = "Magazyn - etykieta towaru - złom złota";
        /// <summary>
        /// STORE_RECEIPT's text is about issuing goods (wydanie towaru) and STORE_INVOICE's text is
        /// about selling goods (sprzedaż towaru). Choose between them by the text, not by the
        /// English word in the name.
        /// </summary>
        public const string STORE_RECEIPT = "Magazyn - wydanie towaru";
        public const string STORE_INVOICE = "Magazyn - sprzedaż towaru";
        /// <summary>
        /// The three auction notice titles differ only by the Roman numeral at the end, which
        /// matches the I, II and III suffixes of the names.
        /// </summary>
        public const string STORE_AUCTION_I = "Magazyn - ogłoszenie o aukcji I";
        public const string STORE_AUCTION_II = "Magazyn - ogłoszenie o aukcji II";
        public const string STORE_AUCTION_III = "Magazyn - ogłoszenie o aukcji III";

        #endregion

        #region Contract

        /// <summary>
        /// Register titles start with "Rejestr umów - " (contract register) and single-contract
        /// titles with "Umowy - ". LOANS names loan contracts and LOANS2 the loan records
        /// (ewidencja). PURCHASES and PURCHASES2 are split the same way for purchase-sale
        /// contracts.
        /// </summary>
        public const string CONTRACTS_LOANS = "Rejestr umów - umowy pożyczek";
        public const string CONTRACTS_LOANS2 = "Rejestr umów - ewidencja pożyczek";
        public const string CONTRACTS_PURCHASES = "Rejestr umów - umowy kupna sprzedaży";
        public const string CONTRACTS_PURCHASES2 = "Rejestr umów - ewidencja kupna sprzedaży";
        /// <summary>
        /// Label titles for a single loan and for a single purchase, kept apart from the register
        /// titles above by their "Umowy - " prefix.
        /// </summary>
        public const string CONTRACTS_LOAN_LABEL = "Umowy - etykieta pożyczki";
        public const string CONTRACTS_PURCHASE_LABEL = "Umowy - etykieta zakupu";
        /// <summary>
        /// The _STATE titles here name a contract's history (historia umowy), not its current
        /// state; go by the text.
        /// </summary>
        public const string CONTRACTS_LOAN_STATE = "Umowy - historia umowy pożyczki";
        /// <summary>
        /// Both _SMS titles name consent to contact (zgoda na kontakt), one for a loan contract and
        /// one for a purchase-sale contract.
        /// </summary>
        public const string CONTRACTS_LOAN_SMS = "Umowy - zgoda na kontakt - um. pożyczki";
        public const string CONTRACTS_PURCHASE_STATE = "Umowy - historia umowy kupna sprzedaży";
        public const string CONTRACTS_PURCHASE_SMS = "Umowy - zgoda na kontakt - um. k-s";

        #endregion

        #region Events

        /// <summary>
        /// Every Events title starts with "Kasa - ", the same prefix the accounting titles use, so
        /// the prefix alone does not show which region a title comes from.
        /// </summary>
        public const string EVENTS_STATE = "Kasa - stan kasy";
        /// <summary>
        /// Daily cash report, as against EVENTS_STATE just above, which names the current cash
        /// state.
        /// </summary>
        public const string EVENTS_DAILY = "Kasa - raport dzienny";
        /// <summary>
        /// EVENTS_EXPANSES holds exactly the same text as EVENTS_ACCOUNTING_EXPENSES_SUPPLEMENTS,
        /// so code that compares titles as strings sees them as one report. Only the accounting one
        /// has an int id (36) that can tell them apart.
        /// </summary>
        public const string EVENTS_EXPANSES = "Kasa - wydatki, uzupełnienia";
        public const string EVENTS_INVOICES = "Kasa - faktury sprzedaży";
        /// <summary>
        /// Loan repayments and the _VAT variant differ only by a trailing lowercase " vat". The
        /// purchase-sale repayment pair below follows the same pattern.
        /// </summary>
        public const string EVENTS_PAYMENTS = "Kasa - spłaty pożyczek";
        public const string EVENTS_PAYMENTS_VAT = "Kasa - spłaty pożyczek vat";
        public const string EVENTS_PURCHASE_PAYMENTS = "Kasa - spłaty kupna-sprzedaży";
        public const string EVENTS_PURCHASE_PAYMENTS_VAT = "Kasa - spłaty kupna-sprzedaży vat";
        /// <summary>
        /// Refunds of surpluses from sales; the accounting section has its own settlement title for
        /// these under REFUNDS.
        /// </summary>
        public const string EVENTS_REFUNDS = "Kasa - zwroty nadwyżek ze sprzedaży";

        #endregion

        #region Statistics

        /// <summary>
        /// Statistics titles start with "Statystyki - ". Code that refers to these constants must
        /// use the STATISTICTS spelling exactly as written.
        /// </summary>
        public const string STATISTICTS_LOANS_AND_PAYMENTS = "Statystyki - dynamika rynku pożyczek";
        public const string STATISTICTS_PURCHASES_AND_SALES = "Statystyki - dynamika rynku sprzedaży";
        public const string STATISTICTS_LOANS_PER_STATUS = "Statystyki - ilość pożyczek";
        public const string STATISTICTS_SALES_BY_CATEGORY = "Statystyki - sprzedaż według kategorii";
        /// <summary>
        /// Capital commitment statistics; the text is written as it stands and is shown as is.
        /// </summary>
        public const string STATISTICTS_CASH_COMMITMENT = "Statystyki - zaangazowanie kapitału";

        #endregion

        #region Accounting

        /// <summary>
        /// Ids are the keys of the accounting reports, and AccountingReports pairs each one with a
        /// group and a title. They are not consecutive and not in declaration order: 1, 2, then 5
        /// to 10, with no 3 or 4, and later values such as 25 or 47 sit among smaller ones. Compare
        /// by value, never by position, and give a new report a number no other constant here has.
        /// </summary>
        public const int EVENTS_ACCOUNTING_LOANS_DAILY_ID = 1;
        /// <summary>
        /// LOANS_DAILY_ID and LOANS_ID are the loan settlements by day and by document. Although
        /// their values are the lowest, AccountingReports lists them last in the loan group.
        /// </summary>
        public const int EVENTS_ACCOUNTING_LOANS_ID = 2;
        /// <summary>
        /// Registry ids 5 to 8 are, in order, pawn, guarantor, bill-of-exchange and installment
        /// loans. The pawn inventory pair follows at 9 and 10.
        /// </summary>
        public const int EVENTS_ACCOUNTING_LOANS_PAWNS_REGISTRY_ID = 5;
        public const int EVENTS_ACCOUNTING_LOANS_GUARANTORS_REGISTRY_ID = 6;
        public const int EVENTS_ACCOUNTING_LOANS_BILLOFEXCHANGE_REGISTRY_ID = 7;
        public const int EVENTS_ACCOUNTING_LOANS_INSTALLMENT_REGISTRY_ID = 8;
        public const int EVENTS_ACCOUNTING_LOANS_PAWNS_INVENTORY_ID = 9;
        public const int EVENTS_ACCOUNTING_LOANS_PAWNS_ALIENATION_INVENTORY_ID = 10;
        public const int EVENTS_ACCOUNTING_LOANS_GUARANTORS_INVENTORY_ID = 11;
        public const int EVENTS_ACCOUNTING_LOANS_BILLOFEXCHANGE_INVENTORY_ID = 12;
        public const int EVENTS_ACCOUNTING_LOANS_INSTALLMENT_INVENTORY_ID = 13;
        public const int EVENTS_ACCOUNTING_LOANS_PAWNS_ALENATIONS_ID = 14;
        public const int EVENTS_ACCOUNTING_LOANS_PAWNS_PAYMENTS_ID = 15;
        /// <summary>
        /// PAWNS_PAYMENTS2_ID is 25 although it is declared among 15 to 18. Its title is the pawn
        /// repayment register without repayments from pledge sales, and in AccountingReports it
        /// comes right after PAWNS_PAYMENTS.
        /// </summary>
        public const int EVENTS_ACCOUNTING_LOANS_PAWNS_PAYMENTS2_ID = 25;
        public const int EVENTS_ACCOUNTING_LOANS_GUARANTORS_PAYMENTS_ID = 16;
        public const int EVENTS_ACCOUNTING_LOANS_BILLOFEXCHANGE_PAYMENTS_ID = 17;
        public const int EVENTS_ACCOUNTING_LOANS_INSTALLMENT_PAYMENTS_ID = 18;
        /// <summary>
        /// PAYMENTS_BY_FORM_ID (24) is also out of step with the constants around it; the value,
        /// not where it is declared, identifies the report.
        /// </summary>
        public const int EVENTS_ACCOUNTING_LOANS_PAYMENTS_BY_FORM_ID = 24;
        /// <summary>
        /// REFUNDS_ID is 19, and AccountingReports places this surplus-refund settlement in the
        /// loan contracts group, not in sales.
        /// </summary>
        public const int EVENTS_ACCOUNTING_REFUNDS_ID = 19;
        /// <summary>
        /// Ids 20 to 23 (goods purchase register, contracts above 1 000 zł, the PCC-3 variant and
        /// withdrawal charges) all go in the purchase-sale group with the 41 to 54 range.
        /// </summary>
        public const int EVENTS_ACCOUNTING_PURCHASE_ID = 20;
        public const int EVENTS_ACCOUNTING_CONTRACT_1000_ID = 21;
        public const int EVENTS_ACCOUNTING_PCC_FORM_ID = 22;
        public const int EVENTS_ACCOUNTING_WITHDRAWAL_CHARGES_ID = 23;
        /// <summary>
        /// CONTRACT_ID is 40, while the two cash ids declared after it are 35 and 36. These three
        /// make up the combined cash group.
        /// </summary>
        public const int EVENTS_ACCOUNTING_CONTRACT_ID = 40;
        public const int EVENTS_ACCOUNTING_CASH_PERIODIC_ID = 35;
        public const int EVENTS_ACCOUNTING_EXPENSES_SUPPLEMENTS_ID = 36;
        /// <summary>
        /// Purchase ids come in registry/inventory pairs by contract kind: standard 41/44,
        /// redemption 42/45, preliminary 43/46, reservation 47/48, new things 49/50, preliminary
        /// alienation 51/52, old things 53/54. Reservation is numbered after the first three pairs,
        /// so its two ids are one apart, not three.
        /// </summary>
        public const int EVENTS_ACCOUNTING_PURCHASE_STANDARD_REGISTRY_ID = 41;
        public const int EVENTS_ACCOUNTING_PURCHASE_REDEMPTION_REGISTRY_ID = 42;
        public const int EVENTS_ACCOUNTING_PURCHASE_PRELIMINARY_REGISTRY_ID = 43;
        public const int EVENTS_ACCOUNTING_PURCHASE_RESERVATION_REGISTRY_ID = 47;
        public const int EVENTS_ACCOUNTING_PURCHASE_STANDARD_INVENTORY_ID = 44;
        public const int EVENTS_ACCOUNTING_PURCHASE_REDEMPTION_INVENTORY_ID = 45;
        public const int EVENTS_ACCOUNTING_PURCHASE_PRELIMINARY_INVENTORY_ID = 46;
        public const int EVENTS_ACCOUNTING_PURCHASE_RESERVATION_INVENTORY_ID = 48;
        public const int EVENTS_ACCOUNTING_PURCHASE_NEWTHINGS_REGISTRY_ID = 49;
        public const int EVENTS_ACCOUNTING_PURCHASE_NEWTHINGS_INVENTORY_ID = 50;
        public const int EVENTS_ACCOUNTING_PURCHASE_PRELIMINARY_ALIENATION_REGISTRY_ID = 51;
        public const int EVENTS_ACCOUNTING_PURCHASE_PRELIMINARY_ALIENATION_INVENTORY_ID = 52;
        public const int EVENTS_ACCOUNTING_PURCHASE_OLDTHINGS_REGISTRY_ID = 53;
        public const int EVENTS_ACCOUNTING_PURCHASE_OLDTHINGS_INVENTORY_ID = 54;
        /// <summary>
        /// Sales settlement ids 59, 60 and 61 cover all sales, sales from purchase-sale contracts
        /// and sales from loans. They open the sale group in AccountingReports.
        /// </summary>
        public const int EVENTS_ACCOUNTING_ALL_SALES_ID = 59;
        public const int EVENTS_ACCOUNTING_PURCHASE_SALES_ID = 60;
        public const int EVENTS_ACCOUNTING_LOAN_SALES_ID = 61;
        /// <summary>
        /// The other sale register ids are 62 to 64, 67 to 73 and 90 to 98. No constant here has
        /// the value 65, 66 or 89, and export and point ids take every value from 74 to 88.
        /// </summary>
        public const int EVENTS_ACCOUNTING_SALE_RECEIPTS_VAT_ID = 62;
        public const int EVENTS_ACCOUNTING_SALE_RECEIPTS_VAT_MARGIN_ID = 63;
        public const int EVENTS_ACCOUNTING_SALE_CORRECT_ID = 64;
        public const int EVENTS_ACCOUNTING_SALE_FISCAL_ID = 67;
        public const int EVENTS_ACCOUNTING_SALE_WITHOUT_CASH_ID = 68;
        public const int EVENTS_ACCOUNTING_SALE_INVOICES_ID = 69;
        public const int EVENTS_ACCOUNTING_SALE_INVOICES_NIP_ID = 70;
        public const int EVENTS_ACCOUNTING_SALE_INVOICES_TO_RECEIPT_ID = 71;
        public const int EVENTS_ACCOUNTING_SALE_INVOICES_TO_RECEIPT_NIP_ID = 72;
        /// <summary>
        /// New-things sales have receipt and invoice ids at 90 and 91. Sales by contract origin
        /// take 92 to 97: standard 92, redemption 93, preliminary 94, old things 95, reservation
        /// 96, loan pawn 97.
        /// </summary>
        public const int EVENTS_ACCOUNTING_SALE_NEWTHINGS_RECEIPT_ID = 90;
        public const int EVENTS_ACCOUNTING_SALE_NEWTHINGS_INVOICE_ID = 91;
        public const int EVENTS_ACCOUNTING_SALE_OLDTHINGS_ID = 95;
        public const int EVENTS_ACCOUNTING_SALE_FOR_LOAN_PAWN_ID = 97;
        public const int EVENTS_ACCOUNTING_SALE_FOR_PURCHASE_STANDARD_ID = 92;
        public const int EVENTS_ACCOUNTING_SALE_FOR_PURCHASE_REDEMPTION_ID = 93;
        public const int EVENTS_ACCOUNTING_SALE_FOR_PURCHASE_PRELIMINARY_ID = 94;
        public const int EVENTS_ACCOUNTING_SALE_FOR_PURCHASE_RESERVATION_ID = 96;
        /// <summary>
        /// PA_PROFITS_ID (73) is a VAT-margin goods sale register. Its value sits just below the
        /// export ids, but it belongs to the sale group.
        /// </summary>
        public const int EVENTS_ACCOUNTING_SALE_PA_PROFITS_ID = 73;
        public const int EVENTS_ACCOUNTING_SALE_BY_PAYMENT_FORMS_ID = 98;
        /// <summary>
        /// Things ids run from 100 to 111 with no gaps: confiscation 100, destruction 101, the
        /// stocktaking family 102 to 109, and the intake and issue registers 110 and 111.
        /// </summary>
        public const int EVENTS_ACCOUNTING_THINGS_CONFISCATION_ID = 100;
        public const int EVENTS_ACCOUNTING_THINGS_DESTRUCTION_ID = 101;
        /// <summary>
        /// The stocktaking family starts with the whole stocktaking at 102. The later ids narrow it
        /// to the kind of goods shown in parentheses in each title.
        /// </summary>
        public const int EVENTS_ACCOUNTING_THINGS_INVENTORY_ID = 102;
        public const int EVENTS_ACCOUNTING_THINGS_INVENTORY_PURCHASE_ID = 103;
        public const int EVENTS_ACCOUNTING_THINGS_INVENTORY_PAWNS_ID = 104;
        public const int EVENTS_ACCOUNTING_THINGS_INVENTORY_ALIENATION_ID = 105;
        public const int EVENTS_ACCOUNTING_THINGS_INVENTORY_INPUTS_ID = 106;
        /// <summary>
        /// Go by the title text, not the English word in the name. THINGS_INVENTORY_REPURCHASE's
        /// title names a right of repurchase (prawo odkupu) and THINGS_INVENTORY_REDEMPTION's names
        /// a right of withdrawal (prawo odstąpienia). Among the purchase constants, the REDEMPTION
        /// titles name repurchase instead.
        /// </summary>
        public const int EVENTS_ACCOUNTING_THINGS_INVENTORY_REPURCHASE_ID = 107;
        public const int EVENTS_ACCOUNTING_THINGS_INVENTORY_REDEMPTION_ID = 108;
        public const int EVENTS_ACCOUNTING_THINGS_INVENTORY_RESERVATION_ID = 109;
        public const int EVENTS_ACCOUNTING_THINGS_INPUTS_ID = 110;
        public const int EVENTS_ACCOUNTING_THINGS_OUTPUTS_ID = 111;
        /// <summary>
        /// JPK export ids are 75 to 77, 82, 84, 87 and 88. They are mixed in with the XML export
        /// ids 74, 78, 79, 83, 85, 86 and with point ids 80 and 81. Every value from 74 to 88 is
        /// taken, so a new export id must come from outside that range.
        /// </summary>
        public const int EVENTS_ACCOUNTING_JPK_FA_ID = 75;
        public const int EVENTS_ACCOUNTING_JPK_FA_NIP_ID = 76;
        public const int EVENTS_ACCOUNTING_JPK_MAG_ID = 77;
        public const int EVENTS_ACCOUNTING_JPK_VAT_ID = 88;
        public const int EVENTS_ACCOUNTING_JPK_VAT_SALE_MR_ID = 82;
        public const int EVENTS_ACCOUNTING_JPK_VAT_SALE_ID = 84;
        public const int EVENTS_ACCOUNTING_JPK_VAT_PAYMENTS_ID = 87;
        public const int EVENTS_ACCOUNTING_XML_FA_ID = 78;
        public const int EVENTS_ACCOUNTING_XML_FA_NIP_ID = 79;
        public const int EVENTS_ACCOUNTING_XML_FA_PA_ID = 74;
        public const int EVENTS_ACCOUNTING_XML_FA_DO_PA_ID = 83;
        public const int EVENTS_ACCOUNTING_XML_LOANS_ID = 85;
        public const int EVENTS_ACCOUNTING_XML_PURCHASES_ID = 86;
        /// <summary>
        /// POINT_STATE and POINT_STATS keep 80 and 81, while the other point ids are 120 to 128.
        /// Together these eleven make up the points summary group.
        /// </summary>
        public const int EVENTS_ACCOUNTING_POINT_STATE_ID = 80;
        public const int EVENTS_ACCOUNTING_POINT_STATS_ID = 81;
        public const int EVENTS_ACCOUNTING_POINT_PURCHASE_ID = 120;
        public const int EVENTS_ACCOUNTING_POINT_SALE1_ID = 121;
        public const int EVENTS_ACCOUNTING_POINT_SALE2_ID = 122;
        public const int EVENTS_ACCOUNTING_POINT_PROFIT_ID = 123;
        public const int EVENTS_ACCOUNTING_POINT_EVENTS_ID = 124;
        public const int EVENTS_ACCOUNTING_POINT_STORE_FLOW_ID = 125;
        public const int EVENTS_ACCOUNTING_POINT_STORE_STATE_ID = 126;
        public const int EVENTS_ACCOUNTING_POINT_USERS_ID = 127;
        /// <summary>
        /// EMPLOYEE_SETTLEMENT_ID (128) is the highest id in this class.
        /// </summary>
        public const int EVENTS_ACCOUNTING_POINT_EMPLOYEE_SETTLEMENT_ID = 128;

        /// <summary>
        /// Each title below has an id above with the same name plus _ID; for example
        /// EVENTS_ACCOUNTING_LOANS_DAILY goes with EVENTS_ACCOUNTING_LOANS_DAILY_ID = 1.
        /// AccountingReports writes each pairing out by hand, so the compiler will not catch a
        /// title paired with the wrong id. Every title here starts with "Kasa - ".
        /// </summary>
        public const string EVENTS_ACCOUNTING_LOANS_DAILY = "Kasa - rozliczenie umów pożyczek - według dni";
        /// <summary>
        /// The daily and per-document loan settlements differ only by the closing "według dni" (by
        /// days) versus "według dokumentów" (by documents).
        /// </summary>
        public const string EVENTS_ACCOUNTING_LOANS = "Kasa - rozliczenie umów pożyczek - według dokumentów";
        /// <summary>
        /// The four registry titles name pawn (lombardowych), guarantor (poręczeniowych),
        /// bill-of-exchange (wekslowych) and installment (ratalnych) loans. These match the PAWNS,
        /// GUARANTORS, BILLOFEXCHANGE and INSTALLMENT parts of the names.
        /// </summary>
        public const string EVENTS_ACCOUNTING_LOANS_PAWNS_REGISTRY = "Kasa - rejestr umów pożyczek lombardowych";
        public const string EVENTS_ACCOUNTING_LOANS_GUARANTORS_REGISTRY = "Kasa - rejestr umów pożyczek poręczeniowych";
        public const string EVENTS_ACCOUNTING_LOANS_BILLOFEXCHANGE_REGISTRY = "Kasa - rejestr umów pożyczek wekslowych";
        public const string EVENTS_ACCOUNTING_LOANS_INSTALLMENT_REGISTRY = "Kasa - rejestr umów pożyczek ratalnych";
        /// <summary>
        /// Inventory titles say "remanent" (stock count) where registry titles say "rejestr". The
        /// "(przejętych)" suffix marks contracts that were taken over.
        /// </summary>
        public const string EVENTS_ACCOUNTING_LOANS_PAWNS_INVENTORY = "Kasa - remanent umów pożyczek lombardowych";
        public const string EVENTS_ACCOUNTING_LOANS_PAWNS_ALIENATION_INVENTORY = "Kasa - remanent umów pożyczek lombardowych (przejętych)";
        public const string EVENTS_ACCOUNTING_LOANS_PAWNS_PAYMENTS = "Kasa - rejestr spłat pożyczek lombardowych";
        /// <summary>
        /// The same text as PAWNS_PAYMENTS plus a parenthesised exclusion of repayments from pledge
        /// sales. Both strings start alike, so compare them whole.
        /// </summary>
        public const string EVENTS_ACCOUNTING_LOANS_PAWNS_PAYMENTS2 = "Kasa - rejestr spłat pożyczek lombardowych (bez spłat ze sprzedaży zastawów)";
        public const string EVENTS_ACCOUNTING_LOANS_GUARANTORS_PAYMENTS = "Kasa - rejestr spłat pożyczek poręczeniowych";
        public const string EVENTS_ACCOUNTING_LOANS_BILLOFEXCHANGE_PAYMENTS = "Kasa - rejestr spłat pożyczek wekslowych";
        public const string EVENTS_ACCOUNTING_LOANS_INSTALLMENT_PAYMENTS = "Kasa - rejestr spłat pożyczek ratalnych";
        public const string EVENTS_ACCOUNTING_LOANS_PAYMENTS_BY_FORM = "Kasa - rejestr spłat pożyczek według form płatności";
        public const string EVENTS_ACCOUNTING_LOANS_PAWNS_ALENATIONS = "Kasa - rejestr przewłaszczeń pożyczek lombardowych";
        public const string EVENTS_ACCOUNTING_REFUNDS = "Kasa - rozliczenie zwrotów nadwyżek ze sprzedaży";
        public const string EVENTS_ACCOUNTING_PURCHASE = "Kasa - rejestr zakupu towarów";
        /// <summary>
        /// The amount 1 000,00 zł is only title text in Polish number format; nothing in this class
        /// uses it as a number. The PCC_FORM title repeats it and adds a PCC-3 declarations suffix.
        /// </summary>
        public const string EVENTS_ACCOUNTING_CONTRACT_1000 = "Kasa - umowy kupna-sprzedaży powyżej 1 000,00 zł";
        public const string EVENTS_ACCOUNTING_PCC_FORM = "Kasa - umowy kupna-sprzedaży powyżej 1 000,00 zł (deklaracje PCC-3)";
        /// <summary>
        /// Fees for withdrawing from a preliminary contract; AccountingReports places this with the
        /// purchase-sale reports.
        /// </summary>
        public const string EVENTS_ACCOUNTING_WITHDRAWAL_CHARGES = "Kasa - rejestr opłat za odstąpienie od umowy przedwstępnej";
        public const string EVENTS_ACCOUNTING_CONTRACT = "Kasa - stan umów zawartych w okresie";
        public const string EVENTS_ACCOUNTING_CASH_PERIODIC = "Kasa - okresowy raport stanu kasy";
        /// <summary>
        /// Same text as EVENTS_EXPANSES. The AccountingReports entry for id 36 spells this text as
        /// a literal instead of naming this constant, so editing only this constant leaves that
        /// entry's title unchanged.
        /// </summary>
        public const string EVENTS_ACCOUNTING_EXPENSES_SUPPLEMENTS = "Kasa - wydatki, uzupełnienia";
        /// <summary>
        /// Purchase-sale titles name the contract kind: standard, with a preliminary contract (z
        /// umową przedwstępną), with a right of repurchase (z prawem odkupu), and with reservation
        /// (z rezerwacją).
        /// </summary>
        public const string EVENTS_ACCOUNTING_PURCHASE_STANDARD_REGISTRY = "Kasa - rejestr standardowych umów kupna-sprzedaży";
        public const string EVENTS_ACCOUNTING_PURCHASE_PRELIMINARY_REGISTRY = "Kasa - rejestr umów kupna-sprzedaży z umową przedwstępną";
        public const string EVENTS_ACCOUNTING_PURCHASE_REDEMPTION_REGISTRY = "Kasa - rejestr umów kupna-sprzedaży z prawem odkupu";
        public const string EVENTS_ACCOUNTING_PURCHASE_RESERVATION_REGISTRY = "Kasa - rejestr umów kupna-sprzedaży z rezerwacją";
        public const string EVENTS_ACCOUNTING_PURCHASE_STANDARD_INVENTORY = "Kasa - remanent standardowych umów kupna-sprzedaży";
        public const string EVENTS_ACCOUNTING_PURCHASE_PRELIMINARY_INVENTORY = "Kasa - remanent umów kupna-sprzedaży z umową przedwstępną";
        public const string EVENTS_ACCOUNTING_PURCHASE_REDEMPTION_INVENTORY = "Kasa - remanent umów kupna-sprzedazy z prawem odkupu";
        public const string EVENTS_ACCOUNTING_PURCHASE_RESERVATION_INVENTORY = "Kasa - remanent umów kupna-sprzedazy z rezerwacją";
        /// <summary>
        /// NEWTHINGS titles concern new trade goods and OLDTHINGS titles concern accepted used
        /// goods. Each has a registry title and an inventory title.
        /// </summary>
        public const string EVENTS_ACCOUNTING_PURCHASE_NEWTHINGS_REGISTRY = "Kasa - rejestr zakupu towarów handowych nowych";
        public const string EVENTS_ACCOUNTING_PURCHASE_NEWTHINGS_INVENTORY = "Kasa - remanent towarów handlowych nowych";
        public const string EVENTS_ACCOUNTING_PURCHASE_OLDTHINGS_REGISTRY = "Kasa - rejestr przyjęcia towarów używanych";
        public const string EVENTS_ACCOUNTING_PURCHASE_OLDTHINGS_INVENTORY = "Kasa - remanent przyjętych towarów używanych";
        public const string EVENTS_ACCOUNTING_PURCHASE_PRELIMINARY_ALIENATION_REGISTRY = "Kasa - rejestr umów kupna-sprzedaży z umową przedwstępną (przejętych)";
        public const string EVENTS_ACCOUNTING_PURCHASE_PRELIMINARY_ALIENATION_INVENTORY = "Kasa - remanent umów kupna-sprzedaży z umową przedwstępną (przejętych)";
        /// <summary>
        /// Sales settlements: from loans and purchase-sale contracts together, from purchase-sale
        /// contracts only, and from loans only.
        /// </summary>
        public const string EVENTS_ACCOUNTING_ALL_SALES = "Kasa - rozliczenie sprzedaży z umów pożyczek i kupna-sprzedaży";
        public const string EVENTS_ACCOUNTING_PURCHASE_SALES = "Kasa - rozliczenie sprzedaży z umów kupna-sprzedaży";
        public const string EVENTS_ACCOUNTING_LOAN_SALES = "Kasa - rozliczenie sprzedaży z umów pożyczek";
        /// <summary>
        /// The sale registers are split by document: fiscal, invoices, invoices with NIP (tax id),
        /// invoices issued to a receipt with and without NIP, corrections, cashless sales, and
        /// retail sales under VAT or VAT margin.
        /// </summary>
        public const string EVENTS_ACCOUNTING_SALE_FISCAL = "Kasa - rejestr sprzedaży fiskalnej";
        public const string EVENTS_ACCOUNTING_SALE_INVOICES = "Kasa - rejestr sprzedaży (faktury)";
        public const string EVENTS_ACCOUNTING_SALE_INVOICES_NIP = "Kasa - rejestr sprzedaży (faktury z NIP)";
        public const string EVENTS_ACCOUNTING_SALE_INVOICES_TO_RECEIPT = "Kasa - rejestr sprzedaży (faktury do paragonu)";
        public const string EVENTS_ACCOUNTING_SALE_INVOICES_TO_RECEIPT_NIP = "Kasa - rejestr sprzedaży (faktury do paragonu Z NIP)";
        public const string EVENTS_ACCOUNTING_SALE_CORRECT = "Kasa - rejestr korekt sprzedaży";
        public const string EVENTS_ACCOUNTING_SALE_WITHOUT_CASH = "Kasa - rejestr sprzedaży bezgotówkowej";
        public const string EVENTS_ACCOUNTING_SALE_RECEIPTS_VAT = "Kasa - rejestr sprzedaży detalicznej (VAT)";
        public const string EVENTS_ACCOUNTING_SALE_RECEIPTS_VAT_MARGIN = "Kasa - rejestr sprzedaży detalicznej (VAT marża)";
        public const string EVENTS_ACCOUNTING_SALE_NEWTHINGS_RECEIPT = "Kasa - rejestr sprzedaży towarów handowych nowych - paragony";
        public const string EVENTS_ACCOUNTING_SALE_NEWTHINGS_INVOICE = "Kasa - rejestr sprzedaży towarów handowych nowych - faktury";
        /// <summary>
        /// Sales split by where the goods came from: pawn loans, then each purchase-sale contract
        /// kind, in the same wording as the purchase registry titles.
        /// </summary>
        public const string EVENTS_ACCOUNTING_SALE_FOR_LOAN_PAWN = "Kasa - rejestr sprzedaży towarów z umów pożyczek lombardowych";
        public const string EVENTS_ACCOUNTING_SALE_FOR_PURCHASE_STANDARD = "Kasa - rejestr sprzedaży towarów ze standardowych umów kupna-sprzedaży";
        public const string EVENTS_ACCOUNTING_SALE_FOR_PURCHASE_REDEMPTION = "Kasa - rejestr sprzedaży towarów z umów kupna-sprzedaży z prawem odkupu";
        public const string EVENTS_ACCOUNTING_SALE_FOR_PURCHASE_PRELIMINARY = "Kasa - rejestr sprzedaży towarów z umów kupna-sprzedaży z umową przedwstępną";
        public const string EVENTS_ACCOUNTING_SALE_FOR_PURCHASE_RESERVATION = "Kasa - rejestr sprzedaży towarów z umów kupna-sprzedaży z rezerwacją";
        public const string EVENTS_ACCOUNTING_SALE_OLDTHINGS = "Kasa - rejestr sprzedaży przyjętych towarów używanych";
        /// <summary>
        /// Worded close to SALE_RECEIPTS_VAT_MARGIN, but these are separate reports with ids 73 and
        /// 63.
        /// </summary>
        public const string EVENTS_ACCOUNTING_SALE_PA_PROFITS = "Kasa - rejestr sprzedaży towarów (VAT marża)";
        public const string EVENTS_ACCOUNTING_SALE_BY_PAYMENT_FORMS = "Kasa - rejestr sprzedaży według form płatności";
        /// <summary>
        /// The parenthesised part of each stocktaking title names the goods it covers: purchased,
        /// loan collateral, alienated, taken into store, repurchase, withdrawal, reservation.
        /// </summary>
        public const string EVENTS_ACCOUNTING_THINGS_INVENTORY = "Kasa - magazyn inwentaryzacja";
        public const string EVENTS_ACCOUNTING_THINGS_INVENTORY_PURCHASE = "Kasa - magazyn inwentaryzacja (zakupione)";
        public const string EVENTS_ACCOUNTING_THINGS_INVENTORY_PAWNS = "Kasa - magazyn inwentaryzacja (zabezpieczene pożyczek)";
        public const string EVENTS_ACCOUNTING_THINGS_INVENTORY_ALIENATION = "Kasa - magazyn inwentaryzacja (przewłaszczone)";
        public const string EVENTS_ACCOUNTING_THINGS_INVENTORY_INPUTS = "Kasa - magazyn inwentaryzacja (przyjęte na magazyn)";
        public const string EVENTS_ACCOUNTING_THINGS_INVENTORY_REPURCHASE = "Kasa - magazyn inwentaryzacja (prawo odkupu)";
        public const string EVENTS_ACCOUNTING_THINGS_INVENTORY_REDEMPTION = "Kasa - magazyn inwentaryzacja (prawo odstąpienia)";
        public const string EVENTS_ACCOUNTING_THINGS_INVENTORY_RESERVATION = "Kasa - magazyn inwentaryzacja (rezerwacja)";
        /// <summary>
        /// The intake and issue registers, followed by registers of confiscated and destroyed
        /// goods.
        /// </summary>
        public const string EVENTS_ACCOUNTING_THINGS_INPUTS = "Kasa - rejestr przyjęć towarów";
        public const string EVENTS_ACCOUNTING_THINGS_OUTPUTS = "Kasa - rejestr wydań towarów";
        public const string EVENTS_ACCOUNTING_THINGS_CONFISCATION = "Kasa - rejestr towarów skonfiskowanych";
        public const string EVENTS_ACCOUNTING_THINGS_DESTRUCTION = "Kasa - rejestr towarów zniszczonych";
        /// <summary>
        /// Export titles name the JPK or XML format, and a "(z NIP)" suffix marks the NIP variants.
        /// </summary>
        public const string EVENTS_ACCOUNTING_JPK_FA = "Kasa - Eksport JPK FA";
        public const string EVENTS_ACCOUNTING_JPK_FA_NIP = "Kasa - Eksport JPK FA (z NIP)";
        /// <summary>
        /// The JPK VAT titles are one general export and three variants in parentheses: sales,
        /// margin sales only, and contract repayments.
        /// </summary>
        public const string EVENTS_ACCOUNTING_JPK_VAT = "Kasa - Eksport JPK VAT";
        public const string EVENTS_ACCOUNTING_JPK_VAT_SALE = "Kasa - Eksport JPK VAT (sprzedaż)";
        public const string EVENTS_ACCOUNTING_JPK_VAT_SALE_MR = "Kasa - Eksport JPK VAT (tylko sprzedaż marża)";
        public const string EVENTS_ACCOUNTING_JPK_VAT_PAYMENTS = "Kasa - Eksport JPK VAT (spłaty umów)";
        public const string EVENTS_ACCOUNTING_JPK_MAG = "Kasa - Eksport JPK MAG";
        public const string EVENTS_ACCOUNTING_XML_FA = "Kasa - Eksport faktur XML";
        public const string EVENTS_ACCOUNTING_XML_FA_NIP = "Kasa - Eksport faktur (z NIP) XML";
        public const string EVENTS_ACCOUNTING_XML_FA_PA = "Kasa - Eksport faktur i paragonów XML";
        public const string EVENTS_ACCOUNTING_XML_FA_DO_PA = "Kasa - Eksport faktur do paragonów (z NIP) XML";
        public const string EVENTS_ACCOUNTING_XML_LOANS = "Kasa - Eksport umów pożyczek XML";
        public const string EVENTS_ACCOUNTING_XML_PURCHASES = "Kasa - Eksport umów kupna-sprzedaży XML";
        /// <summary>
        /// Point summaries come as two reports (financial, periodic) and as exports: purchase, two
        /// sale variants, margin, operational, store flow, store state and employees. The employee
        /// settlement closes the list.
        /// </summary>
        public const string EVENTS_ACCOUNTING_POINT_STATE = "Kasa - zbiorczy raport dla punktów - finansowy";
        public const string EVENTS_ACCOUNTING_POINT_STATS = "Kasa - zbiorczy raport dla punktów - okresowy";
        public const string EVENTS_ACCOUNTING_POINT_PURCHASE = "Kasa - zbiorczy export dla punktów - zakupowy";
        /// <summary>
        /// SALE1 and SALE2 differ only in the date their title names: purchase date (wg daty
        /// zakupów) or sale date (wg daty sprzedaży).
        /// </summary>
        public const string EVENTS_ACCOUNTING_POINT_SALE1 = "Kasa - zbiorczy export dla punktów - sprzedażowy (wg daty zakupów)";
        public const string EVENTS_ACCOUNTING_POINT_SALE2 = "Kasa - zbiorczy export dla punktów - sprzedażowy (wg daty sprzedaży)";
        public const string EVENTS_ACCOUNTING_POINT_PROFIT = "Kasa - zbiorczy export dla punktów - marżowy";
        public const string EVENTS_ACCOUNTING_POINT_EVENTS = "Kasa - zbiorczy export dla punktów - operacyjny";
        public const string EVENTS_ACCOUNTING_POINT_STORE_FLOW = "Kasa - zbiorczy export dla punktów - magazynowy (przepływ)";
        public const string EVENTS_ACCOUNTING_POINT_STORE_STATE = "Kasa - zbiorczy export dla punktów - magazynowy (stan)";
        public const string EVENTS_ACCOUNTING_POINT_USERS = "Kasa - zbiorczy export dla punktów - pracownicy";
        public const string EVENTS_ACCOUNTING_POINT_EMPLOYEE_SETTLEMENT = "Kasa - zbiorcze rozliczenie pracowników";

        /// <summary>
        /// Each tuple in AccountingReports uses one of these seven labels as Item2. Entries with
        /// the same label sit next to each other in the list, and the groups appear in the order
        /// these constants are declared.
        /// </summary>
        public const string GROUP_CONTRACTS_LOANS = "Umowy pożyczek";
        public const string GROUP_CONTRACTS_PURCHASES = "Umowy kupna-sprzedaży";
        public const string GROUP_CASH_AND_COLLECTIVE = "Umowy łącznie, raporty kasowe";
        public const string GROUP_SALE = "Sprzedaż towarów";
        public const string GROUP_THINGS = "Magazyn, przyjęcia, wydania";
        public const string GROUP_EXPORTS_JPK_XML = "Eksporty JPK, XML";
        public const string GROUP_POINTS_SUMMARY = "Zbiorcze dla punktów";

        /// <summary>
        /// Each tuple holds the id in Item1, the group label in Item2 and the title in Item3. The
        /// first one is (5, "Umowy pożyczek", "Kasa - rejestr umów pożyczek lombardowych").
        /// </summary>
        public static IEnumerable<Tuple<int, string, string>> AccountingReports
        {
            // Every read builds and returns a new list, so two reads give separate objects with
            // equal contents, and a caller that changes one through a cast does not affect later
            // reads. Each read also allocates all the tuples again, so a caller that enumerates it
            // often can keep one copy.
            get
            {
                // The list order, not the id order, sets the enumeration order; ids 1 and 2 come
                // after 10 at the end of the loan group. The ids listed are all distinct, so a
                // search on Item1 finds at most one entry. An id constant appears here only if a
                // tuple for it is added under its group.
                return new List<Tuple<int, string, string>> 
                { 
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_LOANS_PAWNS_REGISTRY_ID, GROUP_CONTRACTS_LOANS, ReportNames.EVENTS_ACCOUNTING_LOANS_PAWNS_REGISTRY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_LOANS_GUARANTORS_REGISTRY_ID, GROUP_CONTRACTS_LOANS, ReportNames.EVENTS_ACCOUNTING_LOANS_GUARANTORS_REGISTRY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_LOANS_BILLOFEXCHANGE_REGISTRY_ID, GROUP_CONTRACTS_LOANS, ReportNames.EVENTS_ACCOUNTING_LOANS_BILLOFEXCHANGE_REGISTRY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_LOANS_INSTALLMENT_REGISTRY_ID, GROUP_CONTRACTS_LOANS, ReportNames.EVENTS_ACCOUNTING_LOANS_INSTALLMENT_REGISTRY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_LOANS_PAWNS_PAYMENTS_ID, GROUP_CONTRACTS_LOANS, ReportNames.EVENTS_ACCOUNTING_LOANS_PAWNS_PAYMENTS),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_LOANS_PAWNS_PAYMENTS2_ID, GROUP_CONTRACTS_LOANS, ReportNames.EVENTS_ACCOUNTING_LOANS_PAWNS_PAYMENTS2),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_LOANS_GUARANTORS_PAYMENTS_ID, GROUP_CONTRACTS_LOANS, ReportNames.EVENTS_ACCOUNTING_LOANS_GUARANTORS_PAYMENTS),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_LOANS_BILLOFEXCHANGE_PAYMENTS_ID, GROUP_CONTRACTS_LOANS, ReportNames.EVENTS_ACCOUNTING_LOANS_BILLOFEXCHANGE_PAYMENTS),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_LOANS_INSTALLMENT_PAYMENTS_ID, GROUP_CONTRACTS_LOANS, ReportNames.EVENTS_ACCOUNTING_LOANS_INSTALLMENT_PAYMENTS),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_LOANS_PAYMENTS_BY_FORM_ID, GROUP_CONTRACTS_LOANS, ReportNames.EVENTS_ACCOUNTING_LOANS_PAYMENTS_BY_FORM),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_LOANS_PAWNS_ALENATIONS_ID, GROUP_CONTRACTS_LOANS, ReportNames.EVENTS_ACCOUNTING_LOANS_PAWNS_ALENATIONS),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_REFUNDS_ID, GROUP_CONTRACTS_LOANS, ReportNames.EVENTS_ACCOUNTING_REFUNDS),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_LOANS_PAWNS_INVENTORY_ID, GROUP_CONTRACTS_LOANS, ReportNames.EVENTS_ACCOUNTING_LOANS_PAWNS_INVENTORY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_LOANS_PAWNS_ALIENATION_INVENTORY_ID, GROUP_CONTRACTS_LOANS, ReportNames.EVENTS_ACCOUNTING_LOANS_PAWNS_ALIENATION_INVENTORY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_LOANS_DAILY_ID, GROUP_CONTRACTS_LOANS, ReportNames.EVENTS_ACCOUNTING_LOANS_DAILY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_LOANS_ID, GROUP_CONTRACTS_LOANS, ReportNames.EVENTS_ACCOUNTING_LOANS),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_PURCHASE_STANDARD_REGISTRY_ID, GROUP_CONTRACTS_PURCHASES, ReportNames.EVENTS_ACCOUNTING_PURCHASE_STANDARD_REGISTRY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_PURCHASE_REDEMPTION_REGISTRY_ID, GROUP_CONTRACTS_PURCHASES, ReportNames.EVENTS_ACCOUNTING_PURCHASE_REDEMPTION_REGISTRY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_PURCHASE_PRELIMINARY_REGISTRY_ID, GROUP_CONTRACTS_PURCHASES, ReportNames.EVENTS_ACCOUNTING_PURCHASE_PRELIMINARY_REGISTRY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_PURCHASE_RESERVATION_REGISTRY_ID, GROUP_CONTRACTS_PURCHASES, ReportNames.EVENTS_ACCOUNTING_PURCHASE_RESERVATION_REGISTRY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_PURCHASE_PRELIMINARY_ALIENATION_REGISTRY_ID, GROUP_CONTRACTS_PURCHASES, ReportNames.EVENTS_ACCOUNTING_PURCHASE_PRELIMINARY_ALIENATION_REGISTRY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_PURCHASE_NEWTHINGS_REGISTRY_ID, GROUP_CONTRACTS_PURCHASES, ReportNames.EVENTS_ACCOUNTING_PURCHASE_NEWTHINGS_REGISTRY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_PURCHASE_OLDTHINGS_REGISTRY_ID, GROUP_CONTRACTS_PURCHASES, ReportNames.EVENTS_ACCOUNTING_PURCHASE_OLDTHINGS_REGISTRY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_PURCHASE_STANDARD_INVENTORY_ID, GROUP_CONTRACTS_PURCHASES, ReportNames.EVENTS_ACCOUNTING_PURCHASE_STANDARD_INVENTORY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_PURCHASE_REDEMPTION_INVENTORY_ID, GROUP_CONTRACTS_PURCHASES, ReportNames.EVENTS_ACCOUNTING_PURCHASE_REDEMPTION_INVENTORY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_PURCHASE_PRELIMINARY_INVENTORY_ID, GROUP_CONTRACTS_PURCHASES, ReportNames.EVENTS_ACCOUNTING_PURCHASE_PRELIMINARY_INVENTORY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_PURCHASE_RESERVATION_INVENTORY_ID, GROUP_CONTRACTS_PURCHASES, ReportNames.EVENTS_ACCOUNTING_PURCHASE_RESERVATION_INVENTORY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_PURCHASE_PRELIMINARY_ALIENATION_INVENTORY_ID, GROUP_CONTRACTS_PURCHASES, ReportNames.EVENTS_ACCOUNTING_PURCHASE_PRELIMINARY_ALIENATION_INVENTORY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_PURCHASE_NEWTHINGS_INVENTORY_ID, GROUP_CONTRACTS_PURCHASES, ReportNames.EVENTS_ACCOUNTING_PURCHASE_NEWTHINGS_INVENTORY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_PURCHASE_OLDTHINGS_INVENTORY_ID, GROUP_CONTRACTS_PURCHASES, ReportNames.EVENTS_ACCOUNTING_PURCHASE_OLDTHINGS_INVENTORY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_WITHDRAWAL_CHARGES_ID, GROUP_CONTRACTS_PURCHASES, ReportNames.EVENTS_ACCOUNTING_WITHDRAWAL_CHARGES),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_PURCHASE_ID, GROUP_CONTRACTS_PURCHASES, ReportNames.EVENTS_ACCOUNTING_PURCHASE),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_CONTRACT_1000_ID, GROUP_CONTRACTS_PURCHASES, ReportNames.EVENTS_ACCOUNTING_CONTRACT_1000),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_PCC_FORM_ID, GROUP_CONTRACTS_PURCHASES, ReportNames.EVENTS_ACCOUNTING_PCC_FORM),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_CONTRACT_ID, GROUP_CASH_AND_COLLECTIVE, ReportNames.EVENTS_ACCOUNTING_CONTRACT),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_CASH_PERIODIC_ID, GROUP_CASH_AND_COLLECTIVE, ReportNames.EVENTS_ACCOUNTING_CASH_PERIODIC),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_EXPENSES_SUPPLEMENTS_ID, GROUP_CASH_AND_COLLECTIVE, "Kasa - wydatki, uzupełnienia"),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_ALL_SALES_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_ALL_SALES),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_PURCHASE_SALES_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_PURCHASE_SALES),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_LOAN_SALES_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_LOAN_SALES),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_SALE_FISCAL_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_SALE_FISCAL),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_SALE_INVOICES_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_SALE_INVOICES),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_SALE_INVOICES_NIP_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_SALE_INVOICES_NIP),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_SALE_INVOICES_TO_RECEIPT_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_SALE_INVOICES_TO_RECEIPT),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_SALE_INVOICES_TO_RECEIPT_NIP_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_SALE_INVOICES_TO_RECEIPT_NIP),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_SALE_CORRECT_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_SALE_CORRECT),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_SALE_WITHOUT_CASH_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_SALE_WITHOUT_CASH),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_SALE_RECEIPTS_VAT_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_SALE_RECEIPTS_VAT),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_SALE_RECEIPTS_VAT_MARGIN_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_SALE_RECEIPTS_VAT_MARGIN),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_SALE_FOR_LOAN_PAWN_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_SALE_FOR_LOAN_PAWN),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_SALE_FOR_PURCHASE_STANDARD_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_SALE_FOR_PURCHASE_STANDARD),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_SALE_FOR_PURCHASE_REDEMPTION_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_SALE_FOR_PURCHASE_REDEMPTION),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_SALE_FOR_PURCHASE_PRELIMINARY_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_SALE_FOR_PURCHASE_PRELIMINARY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_SALE_FOR_PURCHASE_RESERVATION_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_SALE_FOR_PURCHASE_RESERVATION),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_SALE_NEWTHINGS_RECEIPT_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_SALE_NEWTHINGS_RECEIPT),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_SALE_NEWTHINGS_INVOICE_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_SALE_NEWTHINGS_INVOICE),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_SALE_OLDTHINGS_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_SALE_OLDTHINGS),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_SALE_PA_PROFITS_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_SALE_PA_PROFITS),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_SALE_BY_PAYMENT_FORMS_ID, GROUP_SALE, ReportNames.EVENTS_ACCOUNTING_SALE_BY_PAYMENT_FORMS),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_THINGS_INVENTORY_ID, GROUP_THINGS, ReportNames.EVENTS_ACCOUNTING_THINGS_INVENTORY),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_THINGS_INVENTORY_PURCHASE_ID, GROUP_THINGS, ReportNames.EVENTS_ACCOUNTING_THINGS_INVENTORY_PURCHASE),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_THINGS_INVENTORY_PAWNS_ID, GROUP_THINGS, ReportNames.EVENTS_ACCOUNTING_THINGS_INVENTORY_PAWNS),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_THINGS_INVENTORY_ALIENATION_ID, GROUP_THINGS, ReportNames.EVENTS_ACCOUNTING_THINGS_INVENTORY_ALIENATION),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_THINGS_INVENTORY_INPUTS_ID, GROUP_THINGS, ReportNames.EVENTS_ACCOUNTING_THINGS_INVENTORY_INPUTS),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_THINGS_INVENTORY_REPURCHASE_ID, GROUP_THINGS, ReportNames.EVENTS_ACCOUNTING_THINGS_INVENTORY_REPURCHASE),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_THINGS_INVENTORY_REDEMPTION_ID, GROUP_THINGS, ReportNames.EVENTS_ACCOUNTING_THINGS_INVENTORY_REDEMPTION),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_THINGS_INVENTORY_RESERVATION_ID, GROUP_THINGS, ReportNames.EVENTS_ACCOUNTING_THINGS_INVENTORY_RESERVATION),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_THINGS_INPUTS_ID, GROUP_THINGS, ReportNames.EVENTS_ACCOUNTING_THINGS_INPUTS),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_THINGS_OUTPUTS_ID, GROUP_THINGS, ReportNames.EVENTS_ACCOUNTING_THINGS_OUTPUTS),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_THINGS_CONFISCATION_ID, GROUP_THINGS, ReportNames.EVENTS_ACCOUNTING_THINGS_CONFISCATION),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_THINGS_DESTRUCTION_ID, GROUP_THINGS, ReportNames.EVENTS_ACCOUNTING_THINGS_DESTRUCTION),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_JPK_FA_ID, GROUP_EXPORTS_JPK_XML, ReportNames.EVENTS_ACCOUNTING_JPK_FA),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_JPK_FA_NIP_ID, GROUP_EXPORTS_JPK_XML, ReportNames.EVENTS_ACCOUNTING_JPK_FA_NIP),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_JPK_VAT_ID, GROUP_EXPORTS_JPK_XML, ReportNames.EVENTS_ACCOUNTING_JPK_VAT),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_JPK_VAT_SALE_ID, GROUP_EXPORTS_JPK_XML, ReportNames.EVENTS_ACCOUNTING_JPK_VAT_SALE),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_JPK_VAT_SALE_MR_ID, GROUP_EXPORTS_JPK_XML, ReportNames.EVENTS_ACCOUNTING_JPK_VAT_SALE_MR),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_JPK_VAT_PAYMENTS_ID, GROUP_EXPORTS_JPK_XML, ReportNames.EVENTS_ACCOUNTING_JPK_VAT_PAYMENTS),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_JPK_MAG_ID, GROUP_EXPORTS_JPK_XML, ReportNames.EVENTS_ACCOUNTING_JPK_MAG),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_XML_FA_ID, GROUP_EXPORTS_JPK_XML, ReportNames.EVENTS_ACCOUNTING_XML_FA),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_XML_FA_NIP_ID, GROUP_EXPORTS_JPK_XML, ReportNames.EVENTS_ACCOUNTING_XML_FA_NIP),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_XML_FA_PA_ID, GROUP_EXPORTS_JPK_XML, ReportNames.EVENTS_ACCOUNTING_XML_FA_PA),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_XML_FA_DO_PA_ID, GROUP_EXPORTS_JPK_XML, ReportNames.EVENTS_ACCOUNTING_XML_FA_DO_PA),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_XML_LOANS_ID, GROUP_EXPORTS_JPK_XML, ReportNames.EVENTS_ACCOUNTING_XML_LOANS),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_XML_PURCHASES_ID, GROUP_EXPORTS_JPK_XML, ReportNames.EVENTS_ACCOUNTING_XML_PURCHASES),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_POINT_STATE_ID, GROUP_POINTS_SUMMARY, ReportNames.EVENTS_ACCOUNTING_POINT_STATE),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_POINT_STATS_ID, GROUP_POINTS_SUMMARY, ReportNames.EVENTS_ACCOUNTING_POINT_STATS),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_POINT_PURCHASE_ID, GROUP_POINTS_SUMMARY, ReportNames.EVENTS_ACCOUNTING_POINT_PURCHASE),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_POINT_SALE1_ID, GROUP_POINTS_SUMMARY, ReportNames.EVENTS_ACCOUNTING_POINT_SALE1),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_POINT_SALE2_ID, GROUP_POINTS_SUMMARY, ReportNames.EVENTS_ACCOUNTING_POINT_SALE2),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_POINT_PROFIT_ID, GROUP_POINTS_SUMMARY, ReportNames.EVENTS_ACCOUNTING_POINT_PROFIT),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_POINT_EVENTS_ID, GROUP_POINTS_SUMMARY, ReportNames.EVENTS_ACCOUNTING_POINT_EVENTS),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_POINT_STORE_FLOW_ID, GROUP_POINTS_SUMMARY, ReportNames.EVENTS_ACCOUNTING_POINT_STORE_FLOW),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_POINT_STORE_STATE_ID, GROUP_POINTS_SUMMARY, ReportNames.EVENTS_ACCOUNTING_POINT_STORE_STATE),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_POINT_USERS_ID, GROUP_POINTS_SUMMARY, ReportNames.EVENTS_ACCOUNTING_POINT_USERS),
                    new Tuple<int, string, string>(EVENTS_ACCOUNTING_POINT_EMPLOYEE_SETTLEMENT_ID, GROUP_POINTS_SUMMARY, ReportNames.EVENTS_ACCOUNTING_POINT_EMPLOYEE_SETTLEMENT)
                };
            }
        }
        #endregion
    }
}
