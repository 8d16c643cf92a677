/*
 * Reads and writes the pawnshop's configuration through NHibernate: per-company program settings,
 * item stores with their categories, samples, marks and parameters, auctions, payment forms,
 * correction reasons, contract schemes, the opening balance and report sets. Methods that query
 * directly open their own session inside the inherited HandleException, passing an error message,
 * and dispose it before returning, so no session or loaded entity is shared between calls. Filters
 * and sort orders go either into the criteria query or into LINQ over the loaded list. Six of the
 * save methods follow one pattern in a single transaction: load the stored rows, delete those the
 * caller dropped, copy changed fields onto the rest and insert entries whose Id is 0.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Ellenia.Core.Services;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Store;
using NHibernate;
using NHibernate.Criterion;
using Setting = Ellenia.Core.Services.Model.Setting;
using Store = Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Services
{
    /// <summary>
    /// Extends CoreConfigurationService with the pawnshop-specific settings and dictionaries;
    /// SessionFactory and HandleException come from the base class. The class declares no fields of
    /// its own, so every call works only from its arguments and the database.
    /// </summary>
    public class ConfigurationService : CoreConfigurationService, IConfigurationService
    {
        #region Settings

        /// <summary>
        /// Builds one Settings object from the Setting rows of the global company 0 and of
        /// idCompany. ids limits the load to those setting ids, and null loads all of them. Rows
        /// are applied in ascending IdCompany order, so a company row replaces the global row with
        /// the same Id. Properties with no row at all keep the value that new Settings() gives
        /// them.
        /// </summary>
        public Settings GetSettings(int idCompany, params int[] ids)
        {
            return HandleException(
            () =>
                {
                    using (var session = SessionFactory.OpenSession())
                    {
                        var criteria = session.CreateCriteria(typeof(Setting));
                        // Company 0 holds the global values. When idCompany is itself 0 the list
                        // becomes {0, 0}, and only global rows are read.
                        criteria.Add(Restrictions.In("IdCompany", new[] { 0, idCompany }));
                        if (ids != null)
                        {
                            // Restrictions.In turns the array into an IN list on Id. For example,
                            // GetSettings(5, (int)SettingItem.VatInterest) reads only that key,
                            // for company 5 and for the global company.
                            criteria.Add(Restrictions.In("Id", ids));
                        }
                        // The ascending order is what makes overrides work. Say IncreasingPawns is
                        // stored as 5 for company 0 and as 8 for company 7: the loop first writes
                        // 5, then 8, so GetSettings(7) returns 8.
                        criteria.AddOrder(Order.Asc("IdCompany"));
                        IList<Setting> settings = criteria.List<Setting>();

                        // Every case below assigns exactly one property (two for the COM ports),
                        // so this object ends up holding the last matching row for each key.
                        var st = new Settings();

                        foreach (var setting in settings)
                        {
                            // The switch has no default, so a row whose Id matches no case is
                            // skipped. A key stored for both company 0 and the company runs its
                            // case twice, and the later assignment wins.
                            switch (setting.Id)
                            {
                                #region Ustawienia

                                case (int)SettingItem.IncreasingPawns:
                                    st.IncreasingPawnsValue = setting.DecimalValue;
                                    break;

                                case (int)SettingItem.RoundingMethod:
                                    st.RoundingMethod = setting.IntValue;
                                    break;

                                case (int)SettingItem.DefaultSettlementOrder:
                                    st.DefaultSettlementOrder = setting.IntValue;
                                    break;

                                case (int)SettingItem.CapitalBeforeCharges:
                                    st.CapitalBeforeCharges = setting.BoolValue;
                                    break;

                                case (int)SettingItem.DaysOfWithdrawal:
                                    st.DaysOfWithdrawal = setting.IntValue;
                                    break;

                                case (int)SettingItem.NBPRate:
                                    st.NBPRate = setting.DecimalValue;
                                    break;

                                case (int)SettingItem.BalanceWarning:
                                    // Enum settings are plain casts of the stored integer. C# does
                                    // not check the range, so a number that is not a member of the
                                    // enum is still assigned as it is.
                                    st.BalanceWarning = (BalanceWarning)setting.IntValue;
                                    break;

                                case (int)SettingItem.VatInitialFee:
                                    st.VatInitialFee = setting.DecimalValue;
                                    break;

                                case (int)SettingItem.VatInterest:
                                    st.VatInterest = setting.DecimalValue;
                                    break;

                                case (int)SettingItem.VatCharges:
                                    st.VatCharges = setting.DecimalValue;
                                    break;

                                case (int)SettingItem.VatWithdrawal:
                                    st.VatWithdrawal = setting.DecimalValue;
                                    break;

                                case (int)SettingItem.VatLatePaymentFee:
                                    st.VatLatePaymentFee = setting.DecimalValue;
                                    break;

                                case (int)SettingItem.OverdueDays:
                                    // The raw text goes through ParseOverdueDays, which turns a
                                    // '|'-separated list of 'days;text' pairs into a dictionary.
                                    // If that parse throws, the exception leaves this lambda, and
                                    // the rows after it are not read.
                                    st.OverdueDays = ParseOverdueDays(setting.Value);
                                    break;

                                case (int)SettingItem.RRSOMethod:
                                    st.RRSOMethod = (RrsoMethod)setting.IntValue;
                                    break;

                                case (int)SettingItem.DefaultFilterUnclosed:
                                    st.DefaultFilterUnclosed = (DefaultFilterUnclosed)setting.IntValue;
                                    break;

                                case (int)SettingItem.VatFixedCosts:
                                    st.VatFixedCosts = setting.DecimalValue;
                                    break;

                                case (int)SettingItem.ChargesSimulationBeforeDueDate:
                                    st.ChargesSimulationBeforeDueDate = setting.BoolValue;
                                    break;

                                case (int)SettingItem.ChargesSimulationAfterDueDate:
                                    st.ChargesSimulationAfterDueDate = setting.IntValue;
                                    break;

                                case (int)SettingItem.MaxNonInterestCostsWarning:
                                    st.MaxNonInterestCostsWarning = (SalesWarning)setting.IntValue;
                                    break;

                                case (int)SettingItem.MaxInterestWarning:
                                    st.MaxInterestWarning = (SalesWarning)setting.IntValue;
                                    break;

                                case (int)SettingItem.MaxOverdueInterestWarning:
                                    st.MaxOverdueInterestWarning = (SalesWarning)setting.IntValue;
                                    break;

                                case (int)SettingItem.MaxOtherCostsWarning:
                                    st.MaxOtherCostsWarning = (SalesWarning)setting.IntValue;
                                    break;

                                case (int)SettingItem.CanAddSecondCustomer:
                                    st.CanAddSecondCustomer = setting.BoolValue;
                                    break;

                                case (int)SettingItem.ShowContractDetailsAfterInsert:
                                    st.ShowContractDetailsAfterInsert = setting.BoolValue;
                                    break;

                                case (int)SettingItem.DefaultContractSorting:
                                    st.DefaultContractSorting = setting.BoolValue;
                                    break;

                                case (int)SettingItem.InitialFeeFiscalDesc:
                                    // The fiscal description keys copy the Value text unchanged.
                                    st.InitialFeeFiscalDesc = setting.Value;
                                    break;

                                case (int)SettingItem.InterestFiscalDesc:
                                    st.InterestFiscalDesc = setting.Value;
                                    break;

                                case (int)SettingItem.ChargesFiscalDesc:
                                    st.ChargesFiscalDesc = setting.Value;
                                    break;

                                case (int)SettingItem.FixedCostsFiscalDesc:
                                    st.FixedCostsFiscalDesc = setting.Value;
                                    break;

                                case (int)SettingItem.LatePaymentFeeFiscalDesc:
                                    st.LatePaymentFeeFiscalDesc = setting.Value;
                                    break;

                                case (int)SettingItem.WithdrawalFiscalDesc:
                                    st.WithdrawalFiscalDesc = setting.Value;
                                    break;

                                case (int)SettingItem.AutoSettleOverpaid:
                                    st.AutoSettleOverpaid = setting.BoolValue;
                                    break;

                                case (int)SettingItem.Due2PaidOnClosing:
                                    st.Due2PaidOnClosing = setting.BoolValue;
                                    break;

                                case (int)SettingItem.ComplaintProcedure:
                                    st.ComplaintProcedure = setting.Value;
                                    break;

                                case (int)SettingItem.RefundTypeDescription:
                                    st.RefundTypeDescription = setting.Value;
                                    break;

                                case (int)SettingItem.SalesMinProfitRatesForUsedThings:
                                    // Profit-rate and discount-rate keys hold whole numbers taken
                                    // from IntValue, while the VAT rates further down use
                                    // DecimalValue.
                                    st.SalesMinProfitRatesForUsedThings = setting.IntValue;
                                    break;

                                case (int)SettingItem.SalesMinProfitRatesForNewThings:
                                    st.SalesMinProfitRatesForNewThings = setting.IntValue;
                                    break;

                                case (int)SettingItem.SalesMinProfitWarning:
                                    st.SalesMinProfitWarning = (SalesWarning)setting.IntValue;
                                    break;

                                case (int)SettingItem.SalesMaxDiscountRateForUsedThings:
                                    st.SalesMaxDiscountRateForUsedThings = setting.IntValue;
                                    break;

                                case (int)SettingItem.SalesMaxDiscountRateForNewThings:
                                    st.SalesMaxDiscountRateForNewThings = setting.IntValue;
                                    break;

                                case (int)SettingItem.SalesMaxDiscountWarning:
                                    st.SalesMaxDiscountWarning = (SalesWarning)setting.IntValue;
                                    break;

                                case (int)SettingItem.SalesDiscountForLoyaltyCard:
                                    st.SalesDiscountForLoyaltyCard = setting.IntValue;
                                    break;

                                case (int)SettingItem.SalesBlockWithoutPrice:
                                    st.SalesBlockWithoutPrice = setting.BoolValue;
                                    break;

                                case (int)SettingItem.PictureExportUrl:
                                    st.PictureExportUrl = setting.Value;
                                    break;

                                case (int)SettingItem.SalesObsoleteMargin:
                                    st.SalesObsoleteMargin = setting.IntValue;
                                    break;

                                case (int)SettingItem.PurchaseAbove1000Warning:
                                    st.PurchaseAbove1000Warning = (SalesWarning)setting.IntValue;
                                    break;

                                case (int)SettingItem.InvoiceToReceiptNipWarning:
                                    st.InvoiceToReceiptNipWarning = (InvoiceToReceiptNipWarning)setting.IntValue;
                                    break;

                                case (int)SettingItem.MandatoryCategories:
                                    st.MandatoryCategories = setting.BoolValue;
                                    break;

                                case (int)SettingItem.MandatoryFiscalReceiptNo:
                                    st.MandatoryFiscalReceiptNo = setting.BoolValue;
                                    break;

                                case (int)SettingItem.VatRateForNewThings:
                                    st.VatRateForNewThings = setting.DecimalValue;
                                    break;

                                case (int)SettingItem.VatRateForUsedThings:
                                    st.VatRateForUsedThings = setting.DecimalValue;
                                    break;

                                case (int)SettingItem.VatRateForScrapMetal:
                                    st.VatRateForScrapMetal = setting.DecimalValue;
                                    break;

                                case (int)SettingItem.OverrideSuggestedPriceBySale:
                                    st.OverrideSuggestedPriceBySale = (OverrideSuggestedPrice)setting.IntValue;
                                    break;

                                case (int)SettingItem.AuctionRequiredDataWarning:
                                    st.AuctionRequiredDataWarning = (SalesWarning)setting.IntValue;
                                    break;

                                case (int)SettingItem.NoPictureWarning:
                                    st.NoPictureWarning = (SalesWarning)setting.IntValue;
                                    break;

                                case (int)SettingItem.DeletePictureAfterSale:
                                    st.DeletePictureAfterSale = setting.BoolValue;
                                    break;

                                case (int)SettingItem.JpkSeparateEntryForInvoiceItem:
                                    st.JpkSeparateEntryForInvoiceItem = setting.BoolValue;
                                    break;

                                case (int)SettingItem.CalculateSurplusFromSaleNet:
                                    st.CalculateSurplusFromSaleNet = (AmountType)setting.IntValue;
                                    break;

                                case (int)SettingItem.IncludeLatePaymentFeeForSurplus:
                                    st.IncludeLatePaymentFeeForSurplus = setting.BoolValue;
                                    break;

                                case (int)SettingItem.GeneratePersonalReceipt:
                                    st.GeneratePersonalReceipt = (GeneratePersonalReceipt)setting.IntValue;
                                    break;

                                case (int)SettingItem.SalesInvalidDocTypeWarning:
                                    st.SalesInvalidDocTypeWarning = (SalesWarning)setting.IntValue;
                                    break;

                                case (int)SettingItem.ProposeInvoiceToReceipt:
                                    st.ProposeInvoiceToReceipt = setting.BoolValue;
                                    break;

                                case (int)SettingItem.GoldCategory:
                                    st.GoldCategory = setting.IntValue;
                                    break;

                                case (int)SettingItem.SilverCategory:
                                    st.SilverCategory = setting.IntValue;
                                    break;

                                case (int)SettingItem.StoreShowDetails:
                                    st.StoreShowDetails = setting.BoolValue;
                                    break;

                                case (int)SettingItem.SchedulePaymentDeadline:
                                    // The Schedule* keys fill properties named Scheduler*. Each of
                                    // these six cases casts the stored integer to ScheduleDays.
                                    st.SchedulerPaymentDeadline = (ScheduleDays)setting.IntValue;
                                    break;

                                case (int)SettingItem.ScheduleRedemptionDeadline:
                                    st.SchedulerRedemptionDeadline = (ScheduleDays)setting.IntValue;
                                    break;

                                case (int)SettingItem.ScheduleCustomerDayOfBirth:
                                    st.SchedulerCustomerDayOfBirth = (ScheduleDays)setting.IntValue;
                                    break;
                                
                                case (int)SettingItem.SchedulePccDeadline:
                                    st.SchedulerPccDeadline = (ScheduleDays)setting.IntValue;
                                    break;

                                case (int)SettingItem.ScheduleSaleRefundDeadline:
                                    st.SchedulerSaleRefundDeadline = (ScheduleDays)setting.IntValue;
                                    break;

                                case (int)SettingItem.ScheduleAuctionDeadline:
                                    st.SchedulerAuctionDeadline = (ScheduleDays)setting.IntValue;
                                    break;
                                
                                #endregion

                                #region GUI

                                // The GUI keys follow the same overlay rule, so a company row such
                                // as LastLoggedUser replaces the global one.
                                case (int)SettingItem.AutoBackups:
                                    st.AutoBackups = setting.BoolValue;
                                    break;

                                case (int)SettingItem.GetUpdates:
                                    st.GetUpdates = setting.BoolValue;
                                    break;

                                case (int)SettingItem.ColorScheme:
                                    st.ColorScheme = setting.Value;
                                    break;

                                case (int)SettingItem.AutoPrinting:
                                    st.AutoPrinting = setting.BoolValue;
                                    break;

                                case (int)SettingItem.LastLoggedUser:
                                    st.LastLoggedUser = setting.Value;
                                    break;

                                case (int)SettingItem.RememberLastLoggedUser:
                                    st.RememberLastLoggedUser = setting.BoolValue;
                                    break;

                                case (int)SettingItem.ForcePasswordChange:
                                    st.ForcePasswordChange = (ForcePasswordChange)setting.IntValue;
                                    break;

                                case (int)SettingItem.AutoLoggoutTime:
                                    st.AutoLoggoutTime = setting.IntValue;
                                    break;

                                case (int)SettingItem.QuestionBeforeExit:
                                    st.QuestionBeforeExit = setting.BoolValue;
                                    break;

                                case (int)SettingItem.RegistryShowDetails:
                                    {
                                        st.RegistryShowDetails = (RegistryShowDetails)setting.IntValue;
                                        break;
                                    }
                                case (int)SettingItem.LastViewedChangelog:
                                    {
                                        st.LastViewedChangelog = setting.Value;
                                        break;
                                    }
                                case (int)SettingItem.AutoInterestRate:
                                    {
                                        st.AutoInterestRate = setting.BoolValue;
                                        break;
                                    }

                                case (int)SettingItem.PersonalDataAuthorizationMethod:
                                    // The stored number is shifted up by one, so a stored 0 yields
                                    // method 1 and a stored 2 yields 3. To read back a value N,
                                    // the row must hold N - 1.
                                    st.PersonalDataAuthorizationMethod = setting.IntValue + 1;
                                    break;

                                case (int)SettingItem.CustomizedDescriptions:
                                    // Null or empty text gives null rather than an empty array.
                                    // Any other text is split on '|' with empty pieces kept, so
                                    // 'a||b' gives three entries, and the middle one is empty.
                                    st.CustomizedDescriptions =
                                        string.IsNullOrEmpty(setting.Value) ? null : setting.Value.Split('|');
                                    break;

                                case (int)SettingItem.AddressPrefix:
                                    st.AddressPrefix = setting.Value;
                                    break;

                                case (int)SettingItem.HideSourceOfIncome:
                                    st.HideSourceOfIncome = setting.BoolValue;
                                    break;

                                case (int)SettingItem.EditorProgram:
                                    st.EditorProgram = setting.Value;
                                    break;

                                case (int)SettingItem.EditorProgramArgs:
                                    st.EditorProgramArgs = setting.Value;
                                    break;

                                case (int)SettingItem.EditorLabelPrinter1:
                                    st.EditorLabelPrinter1 = setting.Value;
                                    break;

                                case (int)SettingItem.EditorLabelPrinter2:
                                    st.EditorLabelPrinter2 = setting.Value;
                                    break;

                                case (int)SettingItem.EditorLabelPrinter3:
                                    st.EditorLabelPrinter3 = setting.Value;
                                    break;

                                case (int)SettingItem.EditorLabelPrinter4:
                                    st.EditorLabelPrinter4 = setting.Value;
                                    break;

                                case (int)SettingItem.EditorLabelPrinter5:
                                    st.EditorLabelPrinter5 = setting.Value;
                                    break;

                                case (int)SettingItem.CharacterCasing:
                                    // Here the stored integer is cast straight to CharacterCasing,
                                    // unlike CharacterCasingForThings below.
                                    st.CharacterCasing = (CharacterCasing)setting.IntValue;
                                    break;

                                case (int)SettingItem.ScannerDpi:
                                    st.ScannerDpi = setting.IntValue;
                                    break;

                                case (int)SettingItem.ScannerQuality:
                                    st.ScannerQuality = setting.IntValue;
                                    break;

                                case (int)SettingItem.MinTabMode:
                                    st.MinTabMode = setting.BoolValue;
                                    break;

                                case (int)SettingItem.HeadersDuringExports:
                                    st.HeadersDuringExports = setting.BoolValue;
                                    break;

                                case (int)SettingItem.CharacterCasingForThings:
                                    // Only a stored 1 means AllUpper. Every other value, including
                                    // other CharacterCasing values, falls back to None.
                                    st.CharacterCasingForThings = setting.IntValue == 1 ? CharacterCasing.AllUpper : CharacterCasing.None;
                                    break;
                                
                                #endregion
                                #region FP

                                // All fiscal printer keys are read whichever transport
                                // FiscalPrinterCommType selects: the TCP host and port and the
                                // serial line settings alike.
                                case (int)SettingItem.FiscalPrinter:
                                    st.FiscalPrinter = setting.BoolValue;
                                    break;

                                case (int)SettingItem.FiscalPrinterCommType:
                                    st.FiscalPrinterCommType = (FiscalPrinterCommType)setting.IntValue;
                                    break;

                                case (int)SettingItem.FiscalPrinterTcpHost:
                                    st.FiscalPrinterTcpHost = setting.Value;
                                    break;

                                case (int)SettingItem.FiscalPrinterTcpPort:
                                    st.FiscalPrinterTcpPort = setting.IntValue;
                                    break;

                                case (int)SettingItem.FiscalPrinterCOM:
                                    st.FiscalPrinterCOM = setting.IntValue;
                                    // Both properties come from the same row: the number from
                                    // IntValue and the name from the Setting's own ToString().
                                    st.FiscalPrinterCOMName = setting.ToString();
                                    break;

                                case (int)SettingItem.FiscalPrinterBaudRate:
                                    st.FiscalPrinterBaudRate = setting.IntValue;
                                    break;

                                case (int)SettingItem.FiscalPrinterDataBits:
                                    st.FiscalPrinterDataBits = setting.IntValue;
                                    break;

                                case (int)SettingItem.FiscalPrinterStopBits:
                                    // The cast follows the System.IO.Ports.StopBits numbering: 0
                                    // None, 1 One, 2 Two, 3 OnePointFive.
                                    st.FiscalPrinterStopBits = (StopBits)setting.IntValue;
                                    break;

                                case (int)SettingItem.FiscalPrinterParity:
                                    // The cast follows the System.IO.Ports.Parity numbering: 0
                                    // None, 1 Odd, 2 Even, 3 Mark, 4 Space.
                                    st.FiscalPrinterParity = (Parity)setting.IntValue;
                                    break;

                                case (int)SettingItem.FiscalPrinterHandshake:
                                    // The cast follows the System.IO.Ports.Handshake numbering: 0
                                    // None, 1 XOnXOff, 2 RequestToSend, 3 RequestToSendXOnXOff.
                                    st.FiscalPrinterHandshake = (Handshake)setting.IntValue;
                                    break;

                                case (int)SettingItem.FiscalPrinterProtocol:
                                    st.FiscalPrinterProtocol = (FiscalPrinterProtocol)setting.IntValue;
                                    break;

                                case (int)SettingItem.FiscalPrinterTechnicalZeroSymbol:
                                    // As with the COM name, this text comes from the Setting's
                                    // ToString() rather than from its Value.
                                    st.FiscalPrinterTechnicalZeroSymbol = setting.ToString();
                                    break;

                                case (int)SettingItem.FiscalPrinterDocType:
                                    st.FiscalPrinterDocType = (FiscalPrinterDocType)setting.IntValue;
                                    break;

                                case (int)SettingItem.FiscalPrinterOperationType:
                                    st.FiscalPrinterOperationType = (FiscalPrinterOperationType)setting.IntValue;
                                    break;

                                case (int)SettingItem.FiscalPrinterLoginPrint:
                                    st.FiscalPrinterLoginPrint = setting.BoolValue;
                                    break;

                                case (int)SettingItem.FiscalPrinterNipForReceiver:
                                    st.FiscalPrinterNipForReceiver = setting.BoolValue;
                                    break;

                                case (int)SettingItem.FiscalPrinterOpenDrawerAfterSale:
                                    st.FiscalPrinterOpenDrawerAfterSale = setting.BoolValue;
                                    break;

                                case (int)SettingItem.FiscalPrinterOpenDrawerAfterContract:
                                    st.FiscalPrinterOpenDrawerAfterContract = setting.BoolValue;
                                    break;
                                
                                #endregion

                                #region Barcode

                                case (int)SettingItem.BarCodeForContracts:
                                    st.BarCodeForContracts = setting.BoolValue;
                                    break;

                                case (int)SettingItem.BarCodeForThings:
                                    st.BarCodeForThings = setting.BoolValue;
                                    break;

                                case (int)SettingItem.BarCodeCOM:
                                    st.BarCodeCOM = setting.IntValue;
                                    // As with FiscalPrinterCOM, one row sets both the port number
                                    // and the port name.
                                    st.BarCodeCOMName = setting.ToString();
                                    break;
                                
                                #endregion

                                #region Podpis elektroniczny

                                case (int)SettingItem.SignaturePad:
                                    st.SignaturePad = setting.BoolValue;
                                    break;

                                case (int)SettingItem.SignaturePadType:
                                    st.SignaturePadType = setting.IntValue;
                                    break;

                                case (int)SettingItem.SignaturePadPen:
                                    st.SignaturePadPen = setting.IntValue;
                                    break;
                                
                                #endregion

                                #region Kommunikacja SMS

                                case (int)SettingItem.SmsEnabled:
                                    st.SmsEnabled = setting.BoolValue;
                                    break;

                                case (int)SettingItem.SmsGateway:
                                    st.SmsGateway = setting.IntValue;
                                    break;

                                case (int)SettingItem.SmsParameter1:
                                    st.SmsParameter1 = setting.Value;
                                    break;

                                case (int)SettingItem.SmsParameter2:
                                    st.SmsParameter2 = setting.Value;
                                    break;

                                case (int)SettingItem.SmsLoansDays:
                                    st.SmsLoansDays = (ScheduleDays)setting.IntValue;
                                    break;

                                case (int)SettingItem.SmsPurchaseDays:
                                    st.SmsPurchaseDays = (ScheduleDays)setting.IntValue;
                                    break;

                                case (int)SettingItem.SmsExecutionDate:
                                    {
                                        DateTime executionDate;
                                        // DateTime.TryParse reads the text using the current
                                        // culture. Text that does not parse leaves
                                        // SmsExecutionDate at its initial value instead of
                                        // throwing.
                                        if (DateTime.TryParse(setting.Value, out executionDate))
                                            st.SmsExecutionDate = executionDate;
                                        break;
                                    }
                                
                                #endregion

                                // These last keys sit outside any region but follow the same rule
                                // of one row per property.
                                case (int)SettingItem.NewLegalRegulations:
                                    st.NewLegalRegulations = setting.BoolValue;
                                    break;

                                case (int)SettingItem.ThingValuesOnRegister:
                                    st.ThingValuesOnRegister = (ThingValueType)setting.IntValue;
                                    break;

                                case (int)SettingItem.ShowRelatedForScanBarcode:
                                    st.ShowRelatedForScanBarcode = setting.BoolValue;
                                    break;

                                case (int)SettingItem.WebCamera:
                                    st.WebCamera = setting.BoolValue;
                                    break;

                            }
                        }
                        // The session is disposed as this return leaves the using block. The
                        // values in st were copied out of the rows before that.
                        return st;
                    }
                }, "Błąd podczas odczytu ustawień programu!");
        }

        /// <summary>
        /// Convenience overload that reads every setting. The explicit null reaches the params
        /// array as a null array, which skips the Id filter.
        /// </summary>
        public Settings GetSettings(int idCompany)
        {
            return GetSettings(idCompany, null);
        }

        /// <summary>
        /// Parses text such as '7;Reminder|14;Final notice' into {7: 'Reminder', 14: 'Final
        /// notice'}. Null or empty input gives an empty dictionary.
        /// </summary>
        private IDictionary<int, string> ParseOverdueDays(string data)
        {
            IDictionary<int, string> dictionary = new Dictionary<int, string>();

            if (!string.IsNullOrEmpty(data))
            {
                foreach (string days in data.Split('|'))
                {
                    // Empty pieces are skipped, so a leading '|', a trailing '|' or a '||' adds no
                    // entry.
                    if (!string.IsNullOrEmpty(days))
                    {
                        // Only the first two ';' parts are used, so '7;a;b' maps 7 to 'a'.
                        string[] parts = days.Split(';');
                        // int.Parse throws FormatException when the day count is not a number.
                        // parts[1] throws IndexOutOfRangeException when a piece has no ';'.
                        // Dictionary.Add throws ArgumentException when a day count repeats.
                        dictionary.Add(int.Parse(parts[0]), parts[1]);
                    }
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Saves one setting through the base implementation, with two pawnshop-specific steps
        /// around it. SmsParameter2 is hashed before it is saved, and SmsEnabled starts or stops
        /// the SMS scheduler after it is saved.
        /// </summary>
        public override void UpdateSetting(Setting setting, int idCompany, string userSymbol)
        {
            if (setting.Id == (int)SettingItem.SmsParameter2)
            {
                // The caller's Setting object is changed in place, so after the call it holds the
                // stored hash rather than the typed text.
                setting.Value = VerifyPassword(setting.Value);
            }

            // The scheduler is switched only after this call returns, so if the base save throws,
            // the scheduler state is left unchanged.
            base.UpdateSetting(setting, idCompany, userSymbol);

            // sms communication
            if (setting.Id == (int)SettingItem.SmsEnabled)
            {
                // Each save of SmsEnabled acts on the new value, so saving true twice calls Start
                // twice.
                if (setting.BoolValue)
                    SmsScheduler.Start();
                else
                    SmsScheduler.Stop();
            }
        }

        /// <summary>
        /// Returns the value to store for SmsParameter2. Null, empty text and any 32-character
        /// hexadecimal string come back unchanged, because they are treated as an existing MD5
        /// digest. Anything else is hashed. Saving an unchanged stored hash again therefore does
        /// not hash it a second time.
        /// </summary>
        private string VerifyPassword(string input)
        {
            //already md5
            if (string.IsNullOrEmpty(input) || (Regex.IsMatch(input, "^[0-9a-fA-F]{32}$", RegexOptions.Compiled)))
                return input;

            // Encoding.ASCII replaces every character outside ASCII with '?', so 'zażółć' and
            // 'za????' give the same bytes.
            byte[] data = Encoding.ASCII.GetBytes(input);
            var md5 = new MD5CryptoServiceProvider();

            // BitConverter.ToString gives text like 'AB-CD-...'. Removing the dashes and
            // lower-casing yields the 32-character form that the regex above accepts on the next
            // save.
            return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLower();
        }

        #endregion

        #region ThingStore

        /// <summary>
        /// Returns every item store, ordered by Id.
        /// </summary>
        public IList<ThingStore> GetThingStores()
        {
            return HandleException(
                () =>
                {
                    using (var session = SessionFactory.OpenSession())
                    {
                        return session.CreateCriteria<ThingStore>().AddOrder(Order.Asc("Id")).List<ThingStore>();
                    }
                }, "Błąd podczas pobierania danych!");
        }

        /// <summary>
        /// Reports whether a category can be removed: true only when no Thing row has Category
        /// equal to id. It counts the rows with a RowCount projection instead of loading them.
        /// </summary>
        public bool CanDeleteCategory(int id)
        {
            return
                HandleException(
                    () =>
                    {
                        using (var session = SessionFactory.OpenSession())
                        {
                            var cri = session.CreateCriteria(typeof(Thing));
                            cri.Add(Restrictions.Eq("Category", id));
                            cri.SetProjection(Projections.RowCount());

                            var cnt = cri.UniqueResult<int>();

                            return cnt == 0;
                        }
                    }, "Błąd podczas pobierania danych kategorii!");
        }

        /// <summary>
        /// Saves a store and its categories in two passes inside one transaction, so that each
        /// category's IdParent column matches its Parent reference.
        /// </summary>
        public void SaveThingStore(ThingStore store)
        {
            HandleException(
               () =>
               {
                   using (var session = SessionFactory.OpenSession())
                   {
                       using (var tran = session.BeginTransaction())
                       {

                           // The first save attaches the store and queues inserts or updates for
                           // the objects it reaches.
                           session.SaveOrUpdate(store);   
                           // Flush runs the pending SQL, so categories added in this call have
                           // their database Ids before the loop reads Parent.Id.
                           session.Flush();
                           foreach (ThingCategory category in store.Categories)
                           {
                               // Each category copies its parent's Id into IdParent, and a
                               // category without a Parent gets null. Only the categories listed
                               // in store.Categories are visited.
                               category.IdParent = category.Parent != null ? category.Parent.Id : (int?)null;
                           }

                           // The second save records the IdParent changes. Commit then writes them
                           // together with the first pass as one unit.
                           session.SaveOrUpdate(store);

                           tran.Commit();
                       }
                   }
               }, "Błąd podczas zapisu danych kategorii!");
        }

        #endregion

        #region ThingSample

        /// <summary>
        /// Returns the item samples of one store, or of every store when idStore is null, sorted by
        /// Sequence.
        /// </summary>
        public IList<ThingSample> GetThingSamples(int? idStore = null)
        {
            return HandleException(
                () =>
                {
                    using (var session = SessionFactory.OpenSession())
                    {
                        ICriteria cri = session.CreateCriteria(typeof(ThingSample));

                        if (idStore != null)
                        {
                            cri = cri.Add(Restrictions.Eq("IdStore", idStore));
                        }
                        cri.AddOrder(Order.Asc("Sequence"));
                        return cri.List<ThingSample>();   
                    }
                }, "Błąd podczas pobierania danych!");
        }

        /// <summary>
        /// Brings the stored samples of idStore in line with samples. Stored rows missing from the
        /// list are deleted, rows whose fields differ are updated, and entries with Id 0 are
        /// inserted, all in one transaction. Rows are matched by Id only.
        /// </summary>
        public void SaveThingSamples(int idStore, List<ThingSample> samples)
        {
            HandleException(
               () =>
               {
                   using (var session = SessionFactory.OpenSession())
                   {
                       // The existing rows are read before the transaction starts, and only rows
                       // of idStore are considered. A sample in the list whose nonzero Id belongs
                       // to another store is neither updated nor inserted.
                       var list = session.CreateCriteria(typeof (ThingSample)).Add(Restrictions.Eq("IdStore", idStore)).List<ThingSample>();

                       using (var tran = session.BeginTransaction())
                       {
                           foreach (var item in list)
                           {
                               if (item.Id != 0)
                               {
                                   // If samples is null, this call throws ArgumentNullException,
                                   // or the insert loop below does when the store has no rows.
                                   var t = samples.FirstOrDefault(x => x.Id == item.Id);
                                   if (t == null)
                                   {
                                       // Any stored sample whose Id is absent from the list is
                                       // deleted, so passing an empty list removes every sample of
                                       // idStore.
                                       session.Delete(item);
                                   }
                                   else if (item.Description != t.Description ||
                                       item.DefaultCategory != t.DefaultCategory ||
                                       item.Sequence != t.Sequence ||
                                       item.IdStore != t.IdStore ||
                                       item.Trial != t.Trial)
                                   {
                                       {
                                           // Only these five fields are compared and copied; any
                                           // other property set on the incoming object is ignored
                                           // for existing rows. Changing IdStore here moves the
                                           // row to another store.
                                           item.Description = t.Description;
                                           item.DefaultCategory = t.DefaultCategory;
                                           item.Sequence = t.Sequence;
                                           item.IdStore = t.IdStore;
                                           item.Trial = t.Trial;
                                           // Rows reach this point only when a field differs, so
                                           // unchanged rows cause no write.
                                           session.Update(item); 
                                       }   
                                   }
                               }
                           }

                           // ToList collects the new entries once, before saving. Each one is
                           // inserted with the IdStore it carries, since idStore is never written
                           // onto it.
                           foreach (var item in samples.Where(x => x.Id == 0).ToList())
                           {
                               session.Save(item);
                           }
                           // If any Delete, Update or Save throws before Commit, the transaction
                           // is disposed without a commit and rolled back, so the stored list is
                           // not left partly synchronised.
                           tran.Commit();
                       }
                   }
               }, "Błąd podczas zapisu danych kategorii!");
        }

        #endregion

        #region ThingMark

        /// <summary>
        /// Reads marks with the same shape as GetThingSamples: an optional store filter and
        /// ascending Sequence.
        /// </summary>
        public IList<ThingMark> GetThingMarks(int? idStore = null)
        {
            return HandleException(
                () =>
                {
                    using (var session = SessionFactory.OpenSession())
                    {
                        ICriteria cri = session.CreateCriteria(typeof(ThingMark));

                        if (idStore != null)
                        {
                            cri = cri.Add(Restrictions.Eq("IdStore", idStore));
                        }
                        cri.AddOrder(Order.Asc("Sequence"));
                        return cri.List<ThingMark>();
                    }
                }, "Błąd podczas pobierania danych!");
        }

        /// <summary>
        /// Synchronises the marks of idStore by the same rules as SaveThingSamples. Only
        /// Description, Sequence and IdStore are compared and copied.
        /// </summary>
        public void SaveThingMarks(int idStore, List<ThingMark> items)
        {
            HandleException(
               () =>
               {
                   using (var session = SessionFactory.OpenSession())
                   {
                       var list = session.CreateCriteria(typeof(ThingMark)).Add(Restrictions.Eq("IdStore", idStore)).List<ThingMark>();

                       using (var tran = session.BeginTransaction())
                       {
                           foreach (var item in list)
                           {
                               if (item.Id != 0)
                               {
                                   var t = items.FirstOrDefault(x => x.Id == item.Id);
                                   if (t == null)
                                   {
                                       // An empty items list deletes every mark of idStore.
                                       session.Delete(item);
                                   }
                                   else if (item.Description != t.Description ||
                                        item.Sequence != t.Sequence ||
                                        item.IdStore != t.IdStore)
                                   {
                                       {
                                           item.Description = t.Description;
                                           item.Sequence = t.Sequence;
                                           item.IdStore = t.IdStore;
                                           session.Update(item); 
                                       }
                                   
                                   }
                               }
                           }

                           // New marks keep the IdStore set by the caller.
                           foreach (var item in items.Where(x => x.Id == 0).ToList())
                           {
                               session.Save(item);
                           }
                           tran.Commit();
                       }
                   }
               }, "Błąd podczas zapisu danych oznaczeń towaru!");
        }

        #endregion

        #region ThingParameter

        /// <summary>
        /// Reads parameters like samples and marks: an optional store filter and ascending
        /// Sequence.
        /// </summary>
        public IList<ThingParameter> GetThingParameters(int? idStore = null)
        {
            return HandleException(
                () =>
                {
                    using (var session = SessionFactory.OpenSession())
                    {
                        ICriteria cri = session.CreateCriteria(typeof(ThingParameter));

                        if (idStore != null)
                        {
                            cri = cri.Add(Restrictions.Eq("IdStore", idStore));
                        }
                        cri.AddOrder(Order.Asc("Sequence"));
                        return cri.List<ThingParameter>();
                    }
                }, "Błąd podczas pobierania danych!");
        }

        /// <summary>
        /// Synchronises the parameters of idStore by the same delete, update and insert rules. The
        /// compared fields are Description, Sequence and IdStore.
        /// </summary>
        public void SaveThingParameters(int idStore, List<ThingParameter> items)
        {
            HandleException(
               () =>
               {
                   using (var session = SessionFactory.OpenSession())
                   {
                       var list =
                            session.CreateCriteria(typeof(ThingParameter)).Add(
                                Restrictions.Eq("IdStore", idStore)).List<ThingParameter>();

                       using (var tran = session.BeginTransaction())
                       {
                           foreach (var item in list)
                           {
                               if (item.Id != 0)
                               {
                                   var t = items.FirstOrDefault(x => x.Id == item.Id);
                                   if (t == null)
                                   {
                                       session.Delete(item);
                                   }
                                   else if (item.Description != t.Description ||
                                            item.Sequence != t.Sequence ||
                                            item.IdStore != t.IdStore)
                                   {
                                       {
                                           item.Description = t.Description;
                                           item.Sequence = t.Sequence;
                                           item.IdStore = t.IdStore;
                                           session.Update(item);
                                       }
                                   }
                               }
                           }

                           // New parameters are inserted with whatever IdStore the caller set on
                           // them.
                           foreach (var item in items.Where(x => x.Id == 0).ToList())
                           {
                               session.Save(item);
                           }
                           tran.Commit();
                       }
                   }
               }, "Błąd podczas zapisu danych parametró towaru!");
        }

        #endregion
        
        #region Auction

        /// <summary>
        /// Returns all auctions with no filter and no sort order, so they come in whatever order
        /// the database gives.
        /// </summary>
        public IList<Auction> GetAuctions()
        {
            return HandleException(
                () =>
                {
                    using (var session = SessionFactory.OpenSession())
                    {
                        return session.CreateCriteria(typeof(Auction)).List<Auction>();
                    }
                }, "Błąd podczas pobierania danych!");
        }

        /// <summary>
        /// Synchronises the whole auction table with auctions. There is no store or company filter,
        /// so any stored auction whose Id is absent from the list is deleted. CanDeleteAuction is
        /// not called here.
        /// </summary>
        public void SaveAuctions(List<Auction> auctions)
        {
            HandleException(
               () =>
               {
                   using (ISession session = SessionFactory.OpenSession())
                   {
                       IList<Auction> list = session.CreateCriteria(typeof(Auction)).List<Auction>();

                       using (ITransaction tran = session.BeginTransaction())
                       {
                           foreach (Auction item in list)
                           {
                               if (item.Id != 0)
                               {
                                   Auction t = auctions.FirstOrDefault(x => x.Id == item.Id);
                                   if (t == null)
                                   {
                                       session.Delete(item);
                                   }
                                   else if (item.Description != t.Description ||
                                       item.Symbol != t.Symbol)
                                   {
                                       {
                                           // Only Description and Symbol are compared and copied.
                                           item.Description = t.Description;
                                           item.Symbol = t.Symbol;
                                           session.Update(item);
                                       }

                                   }
                               }
                           }

                           // Entries with Id 0 are inserted after all deletions and updates, in
                           // the same transaction.
                           foreach (Auction item in auctions.Where(x => x.Id == 0).ToList())
                           {
                               session.Save(item);
                           }
                           tran.Commit();
                       }
                   }
               }, "Błąd podczas zapisu danych!");
        }

        /// <summary>
        /// An auction counts as in use when a thing's auction slot (ThingAuction) holds ";id;" in
        /// its Auctions text. That is, the auction ids are kept in one ';'-delimited string, for
        /// example ";3;;7;" for auctions 3 and 7.
        /// </summary>
        public bool CanDeleteAuction(int idAuction)
        {
            return
                HandleException(
                    () =>
                    {
                        using (var session = SessionFactory.OpenSession())
                        {
                            var cri = session.CreateCriteria(typeof(ThingAuction));
                            // Both delimiters are part of the pattern, so id 1 matches ';1;' but
                            // not the ';12;' or ';21;' of other auctions.
                            cri.Add(Restrictions.Like("Auctions", string.Format("%;{0};%", idAuction)));
                            cri.SetProjection(Projections.RowCount());

                            var cnt = cri.UniqueResult<int>();

                            // Zero ThingAuction rows mentioning the id means the auction can be
                            // removed.
                            return cnt == 0;
                        }
                    }, "Błąd podczas pobierania danych!");
        }


        #endregion

        #region PaymentForm, Correction

            /// <summary>
            /// Returns the payment forms in ascending Sequence.
            /// </summary>
            public IList<PaymentForm> GetPaymentForms()
            {
                return
                    HandleException(
                        () =>
                        {
                            using (var session = SessionFactory.OpenSession())
                            {
                                return session.CreateCriteria<PaymentForm>().AddOrder(Order.Asc("Sequence")).List<PaymentForm>();
                            }
                        }, "Błąd podczas pobierania danych!");
            }

            /// <summary>
            /// A payment form can be removed only when no invoice uses it and no sale scheme points
            /// to it through IdPaymentForm.
            /// </summary>
            public bool CanDeletePaymentForm(int paymentFormId)
            {
                return
                    HandleException(
                        () =>
                        {
                            using (var session = SessionFactory.OpenSession())
                            {
                                var cri = session.CreateCriteria(typeof(Invoice));
                                cri.Add(Restrictions.Eq("PaymentForm", paymentFormId));
                                cri.SetProjection(Projections.RowCount());

                                var cri2 = session.CreateCriteria(typeof(SaleScheme));
                                cri2.Add(Restrictions.Eq("IdPaymentForm", paymentFormId));
                                cri2.SetProjection(Projections.RowCount());

                                // && short-circuits, so the SaleScheme count runs only when no
                                // invoice uses the form.
                                return cri.UniqueResult<int>() == 0 && cri2.UniqueResult<int>() == 0;
                            }
                        }, "Błąd podczas pobierania danych form płatności!");
            }

            /// <summary>
            /// Synchronises the whole payment form table with items, by the same delete, update and
            /// insert rules as the other save methods.
            /// </summary>
            public void SavePaymentForms(List<PaymentForm> items)
            {
                HandleException(
                   () =>
                   {
                       using (var session = SessionFactory.OpenSession())
                       {
                           var list =
                                session.CreateCriteria(typeof(PaymentForm)).List<PaymentForm>();

                           using (var tran = session.BeginTransaction())
                           {
                               foreach (var item in list)
                               {
                                   if (item.Id != 0)
                                   {
                                       var t = items.FirstOrDefault(x => x.Id == item.Id);
                                       if (t == null)
                                       {
                                           // Stored forms missing from items are deleted here
                                           // without the CanDeletePaymentForm check.
                                           session.Delete(item);
                                       }
                                       else if (item.Description != t.Description ||
                                           item.Type != t.Type ||
                                           item.Days != t.Days ||
                                           item.Return != t.Return ||
                                           item.Sequence != t.Sequence ||
                                           item.SetBalance != t.SetBalance ||
                                            item.Settle != t.Settle
                                           || item.Delivery != t.Delivery)
                                       {
                                           {
                                               // All eight compared fields are copied, Return
                                               // included, so a change to any one of them updates
                                               // the row.
                                               item.Description = t.Description;
                                               item.Type = t.Type;
                                              
                                               item.Days = t.Days;

                                               item.Sequence = t.Sequence;
                                               item.SetBalance = t.SetBalance;
                                               item.Settle = t.Settle;
                                               item.Delivery = t.Delivery;
                                               item.Return = t.Return;
                                               session.Update(item);
                                           }
                                       }
                                   }
                               }

                               // New forms are inserted after the deletions and updates, in the
                               // same transaction.
                               foreach (var item in items.Where(x => x.Id == 0).ToList())
                               {
                                   session.Save(item);
                               }
                               tran.Commit();
                           }
                       }
                   }, "Błąd podczas zapisu danych kategorii!");
            }


            /// <summary>
            /// Returns the correction reasons with no filter and no sort order.
            /// </summary>
            public IList<Store.CorrectionReason> GetCorrectionReasons()
            {
                return
                    HandleException(
                        () =>
                        {
                            using (var session = SessionFactory.OpenSession())
                            {
                                return session.CreateCriteria<Store.CorrectionReason>().List<Store.CorrectionReason>();
                            }
                        }, "Błąd podczas pobierania danych!");
            }

            /// <summary>
            /// Synchronises the correction reasons. Only Description is compared, so a reason with
            /// the same Id and the same text is left untouched.
            /// </summary>
            public void SaveCorrectionReasons(List<Store.CorrectionReason> items)
            {
                HandleException(
                   () =>
                   {
                       using (var session = SessionFactory.OpenSession())
                       {
                           var list =
                                session.CreateCriteria(typeof(Store.CorrectionReason)).List<Store.CorrectionReason>();

                           using (var tran = session.BeginTransaction())
                           {
                               foreach (var item in list)
                               {
                                   if (item.Id != 0)
                                   {
                                       var t = items.FirstOrDefault(x => x.Id == item.Id);
                                       if (t == null)
                                       {
                                           session.Delete(item);
                                       }
                                       else if (item.Description != t.Description)
                                       {
                                           {
                                               item.Description = t.Description;
                                             
                                               session.Update(item);
                                           }

                                       }
                                   }
                               }

                               // Reasons with Id 0 are inserted last, in the same transaction.
                               foreach (var item in items.Where(x => x.Id == 0).ToList())
                               {
                                   session.Save(item);
                               }
                               tran.Commit();
                           }
                       }
                   }, "Błąd podczas zapisu danych!");
            }



        #endregion

        #region Contracts
            public IList<LoanScheme> GetLoanSchemes(int idCompany)
            {
                // Delegates to the inherited GetSchemes for loan schemes of idCompany.
                return GetSchemes<LoanScheme>(idCompany);
            }

            public LoanScheme GetDefaultLoanScheme(int idCompany)
            {
                // Delegates to the inherited GetDefaultScheme for the loan scheme of idCompany.
                return GetDefaultScheme<LoanScheme>(idCompany);
            }

            public PurchaseScheme GetDefaultPurchaseScheme(int idCompany)
            {
                return GetDefaultScheme<PurchaseScheme>(idCompany);
            }

            public IList<SaleScheme> GetSaleSchemes(int idCompany)
            {
                return GetSchemes<SaleScheme>(idCompany);
            }

            /// <summary>
            /// Narrows the event schemes of idCompany to those offered for one operation on one
            /// loan type. The agreement and prolongation lists are sorted by descending Id, and the
            /// payment list for simple and individual loans is sorted by SubType. The other lists
            /// keep the order GetSchemes returns.
            /// </summary>
            public IList<EventScheme> GetEventSchemes(int idCompany, int operation, LoanType type)
            {
                var schemes = GetSchemes<EventScheme>(idCompany);

                switch (operation)
                {
                    case EventScheme.CANCELLATION:
                        // Installment loans get only the cancellation schemes that have
                        // PawnsAvailable; every other loan type gets only those without it.
                        return schemes.Where(x => x.IsCancellation && x.PawnsAvailable == (type == LoanType.Installment)).ToList();

                    case EventScheme.AGREEMENT:
                        return schemes.Where(x => x.IsAgreement).OrderByDescending(x => x.Id).ToList();

                    case EventScheme.PROLONGATE:
                        // Prolongation excludes agreement schemes and keeps those with
                        // ProlongateAvailable, newest Id first.
                        return schemes.Where(x => x.IsAgreement == false && x.ProlongateAvailable).OrderByDescending(x => x.Id).ToList();

                    case EventScheme.PAYMENT:
                        // Payment starts from schemes that are neither agreement nor cancellation
                        // and have PaymentAvailable, then narrows by loan type. A loan type not
                        // listed below keeps only this first filter.
                        var newschemes = schemes.Where(
                            x => x.IsAgreement == false && x.IsCancellation == false && x.PaymentAvailable);

                        switch (type)
                        {
                            case LoanType.Installment:
                                // For installment loans, a scheme passes when it has
                                // PawnsAvailable, IsPartialPayment or PaymentCorrection.
                                newschemes = newschemes.Where(
                                x => x.PawnsAvailable || x.IsPartialPayment || x.PaymentCorrection);
                                break;

                            case LoanType.PartialPaymentCredit:
                                // Partial payment credits keep only schemes with IsInstallment or
                                // IsInstallmentEnd.
                                newschemes = newschemes.Where(
                                    x => x.IsInstallment || x.IsInstallmentEnd);
                                break;
                            case LoanType.SimpleLoan:
                            case LoanType.Individual:
                                // Simple and individual loans keep schemes that have none of
                                // PawnsAvailable, IsInstallment and IsInstallmentEnd, plus any
                                // scheme with IsPartialPayment or PaymentCorrection. So a scheme
                                // with IsInstallment and PaymentCorrection passes, while one with
                                // only IsInstallment does not.
                                newschemes = newschemes.Where(
                                    x => !(x.PawnsAvailable || x.IsInstallment || x.IsInstallmentEnd) || x.IsPartialPayment || x.PaymentCorrection).OrderBy(x => x.SubType);

                                break;
                        }

                        return newschemes.ToList();

                    case EventScheme.ALIENATION:
                        return schemes.Where(x => x.IsAlienation).ToList();
                        

                    case EventScheme.SURPLUS_REFUND:
                        return schemes.Where(x => x.IsSurplusRefund).ToList();
                        


                    // Any other operation returns the complete list for the company.
                    default:
                        return schemes;
                }
            }

            public IList<PurchaseScheme> GetPurchaseSchemes(int idCompany)
            {
                return GetSchemes<PurchaseScheme>(idCompany);
            }

            /// <summary>
            /// Filters purchase event schemes by operation and purchase type. isPreliminary and
            /// isReservation are derived from purchaseType. A type that is neither makes both
            /// false, so wherever a flag is tested, only schemes with that flag false match.
            /// </summary>
            public IList<PurchaseEventScheme> GetPurchaseEventSchemes(int idCompany, int operation, int purchaseType)
            {
                bool isPreliminary = purchaseType == (int)Pawnshop.Services.Model.Contracts.PurchaseType.Preliminary;
                bool isReservation = purchaseType == (int)Pawnshop.Services.Model.Contracts.PurchaseType.Reservation;

                var schemes = GetSchemes<PurchaseEventScheme>(idCompany);

                switch (operation)
                {
                    case PurchaseEventScheme.CANCELLATION:
                        // Cancellation matches on IsPreliminary only, whether or not the purchase
                        // is a reservation.
                        return schemes.Where(x => x.IsCancellation && x.IsPreliminary == isPreliminary).ToList();

                    // Operations 1, 4 and 2 are PurchaseEventScheme's PROLONGATE, PAYMENT and
                    // ALIENATION bits, written as raw numbers.
                    case 1:
                        // Prolongation needs both flags to match. A Reservation purchase gives
                        // isPreliminary false and isReservation true, so only schemes with exactly
                        // that pair pass.
                        return schemes.Where(s => s.ProlongateAvailable && s.IsPreliminary == isPreliminary && s.IsReservation == isReservation).ToList();
                        
                    case 4:
                        // Payment ignores the purchase type and keeps every non-cancellation
                        // scheme with PaymentAvailable.
                        return schemes.Where(s => !s.IsCancellation && s.PaymentAvailable).ToList();
                        
                    case 2:
                        // Alienation, like cancellation, compares IsPreliminary only.
                        return schemes.Where(x => x.IsAlienation && x.IsPreliminary == isPreliminary).ToList();
                        
                    default:
                        return schemes;
                }
            }

            public IList<OtherScheme> GetOthersSchemes(int idCompany)
            {
                return GetSchemes<OtherScheme>(idCompany);
            }

            public IList<InternalsScheme> GetInternalsSchemes(int idCompany)
            {
                return GetSchemes<InternalsScheme>(idCompany);
            }

            public IList<ContactScheme> GetContactSchemes(int idCompany, int subType)
            {
                // Contact schemes are filtered in memory to one SubType. The SubType is compared
                // for equality, not as a set of bits.
                return GetSchemes<ContactScheme>(idCompany).Where(x => x.SubType == subType).ToList();
            }

            /// <summary>
            /// SubType is a bit set. type is the bit of the loan type, as ChargesScheme.GetSubType
            /// gives it: 1, 2, 4 or 8. A scheme matches when its SubType contains that bit, so a
            /// SubType of 6 serves both Guarantors (2) and BillOfExchange (4).
            /// </summary>
            public IList<ChargesScheme> GetChargesSchemes(int idCompany, int type, bool withCharges)
            {
                var schemes = GetSchemes<ChargesScheme>(idCompany);
                // A type of 0 matches every scheme, since (x & 0) == 0 always holds.

                if (withCharges == false)
                {
                    // Every bit of type must be present. With type 6, SubType 7 passes, while
                    // SubType 4 fails because 4 & 6 is 4. With type 4, SubType 3 fails because 3 &
                    // 4 is 0.
                    return schemes.Where(x => (x.SubType & type) == type).ToList();
                }

                // withCharges also requires ChargeAmount > 0, so schemes with a zero or negative
                // charge are left out.
                return schemes.Where(x => (x.SubType & type) == type && x.ChargeAmount > 0).ToList();
                
            }

            /// <summary>
            /// Flips the IsDefault flag of scheme id. Before that, it looks up one current default
            /// of the same class for company 0 or companyId, narrowed further for internals,
            /// contact and other schemes. It clears that default when it is a different scheme and
            /// meets the company rule below.
            /// </summary>
            public override void SetAsDafaultScheme(int id, int companyId)
            {
                HandleException(
                    () =>
                    {
                        using (var session = SessionFactory.OpenSession())
                        {
                            // Session.Get returns null for an unknown id, and the call then ends
                            // with an exception before anything changes.
                            var scheme = session.Get<Scheme>(id);
                            if(scheme==null)
                                throw new Exception("Nieprawidłowy identyfikator schematu umowy");

                            // The search runs on the scheme's runtime class rather than on Scheme,
                            // so defaults of other scheme classes are not considered.
                            ICriteria cri = session.CreateCriteria(scheme.GetType());
                            cri.Add(Restrictions.Eq("IsDefault", true));
                            cri.Add(Restrictions.In("IdCompany", new[] { 0, companyId }));
                            // Descending IdCompany puts a company default ahead of a global one.
                            // SetMaxResults(1) below keeps only that first row, so at most one
                            // other default is cleared.
                            cri.AddOrder(Order.Desc("IdCompany"));

                            if (scheme is InternalsScheme)
                            {
                                // Internals schemes are split by IsIn into the SubType group {3,
                                // 1, 5} or {4, 2, 6}, so each group keeps its own default.
                                var s = (scheme as InternalsScheme).IsIn ? new[] { 3, 1, 5 } : new[] { 4, 2, 6 };
                                cri.Add(Restrictions.In("SubType", s));
                            }
                            else if (scheme is ContactScheme)
                            {
                                var subType = (scheme as ContactScheme).SubType;
                                // Contact schemes keep one default per SubType, and other schemes
                                // below do the same.
                                cri.Add(Restrictions.Eq("SubType", subType));
                            }
                            else if (scheme is OtherScheme)
                            {
                                var subType = (scheme as OtherScheme).SubType;
                                cri.Add(Restrictions.Eq("SubType", subType));
                            }

                            cri.SetMaxResults(1);

                            var result = cri.UniqueResult<Scheme>();

                            using (var tran = session.BeginTransaction())
                            {

                                // When no default is found, or the scheme found is the one being
                                // toggled, no other scheme is changed.
                                if (result != null && result.Id != scheme.Id)
                                {
                                    // The other default is cleared when it belongs to the same
                                    // company as the scheme or is not global. For example, a
                                    // default with IdCompany 0 and IsGlobal set stays default when
                                    // a company 5 scheme is toggled.
                                    if (result.IdCompany == scheme.IdCompany || !result.IsGlobal)
                                    {
                                        result.IsDefault = false;
                                        session.SaveOrUpdate(result);
                                    }
                                }

                                // The flag is flipped rather than set, so calling this on the
                                // current default turns it off.
                                scheme.IsDefault = !scheme.IsDefault;

                                session.SaveOrUpdate(scheme);

                                tran.Commit();
                            }
                        }
                    }, "Błąd podczas zapisu schematu umowy!");
            }

        #endregion

        #region Balance

            /// <summary>
            /// Returns the opening balance, taken to be the Balance row with the lowest Id.
            /// </summary>
            public Balance GetStartBalance()
            {
                return HandleException(
                    () =>
                    {
                        using (var session = SessionFactory.OpenSession())
                        {
                            var res = session.CreateCriteria(typeof(Balance));
                            res.AddOrder(Order.Asc("Id"));
                            res.SetMaxResults(1);
                            var event0 = res.UniqueResult<Balance>();

                            if (event0 == null)
                            {
                                // When there is no Balance row yet, a new unsaved entry dated
                                // today is returned. It is stored only if it is later passed to
                                // UpdateStartBalance.
                                event0 = new Balance {Date = DateTime.Today, Description = "Saldo początkowe", RegDescription = "Saldo początkowe", UserSymbol="Administrator"};
                            }

                            return event0;
                        }
                    }, "Błąd podczas zapisu danych salda początkowego!");
            }

            /// <summary>
            /// Stores the opening balance in one transaction, inserting or updating it through
            /// SaveOrUpdate.
            /// </summary>
            public void UpdateStartBalance(Balance item)
            {
                HandleException(
                () =>
                {
                    using (var session = SessionFactory.OpenSession())
                    {
                        using (var tran = session.BeginTransaction())
                        {
                            // When Supplements has a value, it overrides Balance: Supplements 1500
                            // sets Balance to 1500. When Supplements is null, Balance is saved as
                            // the caller set it.
                            if (item.Supplements != null) item.Balance = item.Supplements.Value;
                            session.SaveOrUpdate(item);
                            tran.Commit();
                        }
                    }
                }, "Błąd podczas zapisu danych salda początkowego!");
            }

        #endregion

            /// <summary>
            /// Returns all report sets with no filter and no sort order.
            /// </summary>
            public IList<ReportSet> GetReportSets()
            {
                return HandleException(
                    () =>
                    {
                        using (var session = SessionFactory.OpenSession())
                        {
                            return session.CreateCriteria<ReportSet>().List<ReportSet>();
                        }
                    }, "Błąd podczas pobierania danych!");
            }

            /// <summary>
            /// Saves or updates each report set in one transaction. Unlike the list synchronisers
            /// above, it never deletes, so a set missing from sets stays in the database.
            /// </summary>
            public void SaveReportSets(IList<ReportSet> sets)
            {
                HandleException(
                   () =>
                   {
                       using (var session = SessionFactory.OpenSession())
                       {

                               using (var tran = session.BeginTransaction())
                               {
                                   foreach (var set in sets)
                                   {
                                           // SaveOrUpdate chooses between insert and update from
                                           // the entity's identifier, so new sets are inserted and
                                           // existing ones are updated.
                                           session.SaveOrUpdate(set);
                                   }
                                   tran.Commit();
                               }
                       }
                   }, "Błąd podczas zapisu danych!");
            }
    }
}
