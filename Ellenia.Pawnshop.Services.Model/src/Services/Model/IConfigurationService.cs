using System.Collections.Generic;

using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Store;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Model
{
    /// <summary>
    /// Single configuration entry point: besides the members declared here it aggregates the core
    /// configuration, company, data loading, user, scheme and settings contracts, so an
    /// implementation must satisfy all of them. Scheme lookups take a company code, so each partner
    /// can have its own calculation schemes. The item lists for samples, marks and parameters are
    /// read with an optional store code and saved per store, so a save replaces one store's list at
    /// a time. The CanDelete checks are separate calls, so callers should ask them before saving a
    /// list that drops a category, auction or payment form.
    /// </summary>
    public interface IConfigurationService : ICoreConfigurationService, ICompanyService, IDataLoaderService, IUserService, ISchemeService, ISettingsService
    {
        /// <summary>
        /// Получить список складов
        /// </summary>
        IList<ThingStore> GetThingStores();

        /// <summary>
        /// Сохранить склад
        /// </summary>
        void SaveThingStore(ThingStore store);

        /// <summary>
        /// Можно ли удалить категорию?
        /// </summary>
        /// <param name="id"> код категории</param>
        bool CanDeleteCategory(int id);

        
        /// <summary>
        /// Получить список схем расчета для ссуд
        /// </summary>
        /// <param name="idCompany">Код компнаии</param>
        IList<LoanScheme> GetLoanSchemes(int idCompany);

        /// <summary>
        /// Получить схему расчета по умолчанию для ссуд
        /// </summary>
        /// <param name="idCompany">Код партнера</param>
        LoanScheme GetDefaultLoanScheme(int idCompany);

        /// <summary>
        /// Получить перечень схем расчетов событий
        /// </summary>
        /// <param name="idCompany">Код партнера</param>
        IList<EventScheme> GetEventSchemes(int idCompany, int operation, LoanType type);
        
        /// <summary>
        ///  Получить перечень схем расчетов "мельчаний"
        /// </summary>
        /// <param name="idCompany">Код партнера</param>
        IList<SaleScheme> GetSaleSchemes(int idCompany);
        
        /// <summary>
        ///  Получить перечень схем расчетов для скупки
        /// </summary>
        /// <param name="idCompany">Код партнера</param>
        IList<PurchaseScheme> GetPurchaseSchemes(int idCompany);

        /// <summary>
        ///  Получить перечень схем расчетов событий для скупки
        /// </summary>
        /// <param name="idCompany">Код компнаии</param>
        IList<PurchaseEventScheme> GetPurchaseEventSchemes(int idCompany, int subType, int purchaseType);

        /// <summary>
        ///  Получить схему расчетов по умолчанию для скупки
        /// </summary>
        /// <param name="idCompany">Код компнаии</param>
        PurchaseScheme GetDefaultPurchaseScheme(int idCompany);
        
        /// <summary>
        ///  Получить перечень схем расчетов для информации
        /// </summary>
        /// <param name="idCompany">Код компнаии</param>
        IList<OtherScheme> GetOthersSchemes(int idCompany);

        /// <summary>
        ///  Получить перечень схем расчета для внутренних перемещений
        /// </summary>
        /// <param name="idCompany">Код компнаии</param>
        IList<InternalsScheme> GetInternalsSchemes(int idCompany);
        
        /// <summary>
        /// Получить перечень договоров (акций) справочника контактных расходов
        /// </summary>
        /// <param name="idCompany">Код партнера</param>
        IList<ContactScheme> GetContactSchemes(int idCompany, int subType);

        /// <summary>
        /// Список схем расчета для прочих расходов
        /// </summary>
        IList<ChargesScheme> GetChargesSchemes(int idCompany, int type, bool withCharges);

        /// <summary>
        /// Возвращает константы начального баланса
        /// </summary>
        Balance GetStartBalance();
        
        /// <summary>
        /// Обновляет константы начального баланса
        /// </summary>
        void UpdateStartBalance(Balance Balance);

        /// <summary>
        /// Возвращает список образцов вещей для магазина
        /// </summary>
        /// <param name="idStore">Склад</param>
        IList<ThingSample> GetThingSamples(int? idStore = null);

        /// <summary>
        /// Сохраняет список образцов вещей для магазина
        /// </summary>
        /// <param name="idStore"> склад</param>
        /// <param name="items"> список образцов</param>
        void SaveThingSamples(int idStore, List<ThingSample> items);

        /// <summary>
        /// Возвращает список пометок вещей для магазина
        /// </summary>
        /// <param name="idStore">Склад</param>
        IList<ThingMark> GetThingMarks(int? idStore = null);

        /// <summary>
        /// Сохраняет список пометок вещей для магазина
        /// </summary>
        /// <param name="idStore"> склад</param>
        /// <param name="items"> список пометок </param>
        void SaveThingMarks(int idStore, List<ThingMark> items);
        
        /// <summary>
        /// Возвращает список параметров вещей для магазина
        /// </summary>
        /// <param name="idStore">Склад</param>
        IList<ThingParameter> GetThingParameters(int? idStore = null);

        /// <summary>
        /// Сохраняет список параметров вещей для магазина
        /// </summary>
        /// <param name="idStore"> склад</param>
        /// <param name="items"> список параметров </param>
        void SaveThingParameters(int idStore, List<ThingParameter> items);

        /// <summary>
        /// Возвращает список аукционов
        /// </summary>
        IList<Auction> GetAuctions();

        /// <summary>
        /// Сохранить список аукционов
        /// </summary>
        void SaveAuctions(List<Auction> list);

        /// <summary>
        /// Можно ли удалить аукцион?
        /// </summary>
        /// <param name="idAuction"> код аукциона</param>
        bool CanDeleteAuction(int idAuction);

        
        /// <summary>
        /// Возвращает список возможных форм оплаты
        /// </summary>
        IList<PaymentForm> GetPaymentForms();

        /// <summary>
        /// Сохранить список форм оплаты
        /// </summary>
        void SavePaymentForms(List<PaymentForm> items);

        /// <summary>
        /// Можно ли удалить форму оплаты?
        /// </summary>
        bool CanDeletePaymentForm(int paymentFormId);

        /// <summary>
        /// Возвращает настройки партнера
        /// </summary>
        /// <param name="idCompany"> код компании</param>
        Settings GetSettings(int idCompany);


        /// <summary>
        /// Возвращает список наборов отчетов
        /// </summary>
        IList<ReportSet> GetReportSets();

        /// <summary>
        /// Сохранить набор отчетов
        /// </summary>
        void SaveReportSets(IList<ReportSet> sets);

        /// <summary>
        /// Получить справочник причин корректировки сдачи.
        /// </summary>
        IList<CorrectionReason> GetCorrectionReasons();

        /// <summary>
        /// Сохранить справочник причин корректировки сдачи.
        /// </summary>
        /// <param name="correctionReasons">Список причин корректировки</param>
        void SaveCorrectionReasons(List<CorrectionReason> correctionReasons);
    }
}
