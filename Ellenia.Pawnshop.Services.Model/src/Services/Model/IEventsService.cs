using System;
using System.Collections.Generic;

using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Model
{
    public interface IEventsService : IDataLoaderService
    {
        /// <summary>
        /// Проверяет существует ли указанный входящий номер
        /// </summary>
        /// <param name="identifier">Пара номер\год входящего номера проверяемого договора</param>
        /// <param name="idCompany">код компании</param>
        bool Exist(Number identifier, int idCompany);

        /// <summary>
        /// Проверяет существует ли указанный выходящий номер
        /// </summary>
        /// <param name="paymentNo">Пара номер\год, с которыми проверяется уникальность</param>
        /// <param name="idCompany">код компании</param>

        bool ExistPaymentNo(Number paymentNo, int idCompany);

        /// <summary>
        /// Проверяет существует ли указанный выходящий номер
        /// </summary>
        /// <param name="paymentNo">Пара номер\год, с которыми проверяется уникальность</param>
        /// <param name="idCompany">код компании</param>
        bool ExistRefundNo(Number paymentNo, int idCompany);

        /// <summary>
        /// Проверяет существует ли выходящий документ со скупки
        /// </summary>
        /// <param name="paymentNo">Пара номер\год, с которыми проверяется уникальность</param>
        /// <param name="idCompany">код компании</param>

        bool ExistPurchasePaymentNo(Number paymentNo, int idCompany);

        /// <summary>
        /// Проверяет существует ли указанный выходящий РКО номер
        /// </summary>
        /// <param name="documentNo">Пара номер/год РКО, с которыми проверяется уникальность</param>
        /// <param name="idCompany">код компании</param>

        bool ExistExpenseNo(Number documentNo, int idCompany);

        /// <summary>
        /// Проверяет существует ли указанный выходящий ПКО номер
        /// </summary>
        /// <param name="documentNo">Пара номер/год ПКО, с которыми проверяется уникальность</param>
        /// <param name="idCompany">код компании</param>
        bool ExistSupplementNo(Number documentNo, int idCompany);

        /// <summary>
        /// Проверяет существует ли указанный выходящий номер
        /// </summary>
        /// <param name="documentNo">Пара номер/год накладной, с которыми проверяется уникальность</param>
        /// <param name="idCompany">код компнаии</param>

        bool ExistChargeNo(Number documentNo, int idCompany);

        /// <summary>
        /// Возвращает код договора заключенного с предпринятием указанного партнера
        /// </summary>
        int GetContractId(Number contractNo, int idCompany);

        /// <summary>
        /// Возвращает номер договора по его коду
        /// </summary>
        Number GetContractNumber(int id);

        
        /// <summary>
        /// Возвращает следующий входящий номер для кредитного договора, вычисляемый с учетом текущего состояния базы
        /// </summary>
        Number GetNextLoanNumber(DateTime date, NumberingType? numberingType, string prefix, int idCompany);

        /// <summary>
        /// Возвращает следующий входящий номер для договора скупки, вычисляемый с учетом текущего состояния базы
        /// </summary>
        Number GetNextPurchaseNumber(DateTime date, NumberingType? numberingType, string prefix, int idCompany);

        /// <summary>
        /// Возвращает следующий входящий номер для внутреннего документа перемещения, вычисляемый с учетом текущего состояния базы.
        /// </summary>
        Number GetNextInternalNumber(DateTime date, NumberingType? numberingType, string prefix, int idCompany);

        /// <summary>
        /// Возвращает следующий выходящий номер по расходному кассовому ордеру для возврата по договору
        /// </summary>
        Number GetNextRefundNumber(DateTime date, NumberingType? numberingType, string prefix, int idCompany);

        /// <summary>
        /// Возвращает следующий выходящий номер по приходному кассовому ордеру для оплаты по процентам
        /// </summary>
        Number GetNextPaymentNumber(DateTime date, NumberingType? numberingType, string prefix, int idCompany);

        /// <summary>
        /// Возвращает следующий выходящий номер по приходному кассовому ордеру для для оплаты по процентам со скупки.
        /// </summary>
        Number GetNextPurchasePaymentNumber(DateTime date, NumberingType? numberingType, string prefix, int idCompany);

        /// <summary>
        /// Возвращает следующий выходящий номер по приходному кассовому ордеру для приходника
        /// </summary>
        Number GetNextSupplementNumber(DateTime date, NumberingType? numberingType, string prefix, int idCompany);

        /// <summary>
        /// Возвращает следующий выходящий номер по расходному кассовому ордеру для прочего расхода
        /// </summary>
        Number GetNextExpenseNumber(DateTime date, NumberingType? numberingType, string prefix, int idCompany);

        /// <summary>
        /// Возвращает следующий выходящий номер доп.начислений с учетом текущего состояния базы данных.
        /// </summary>
        Number GetNextChargesNumber(DateTime date, NumberingType? numberingType, string prefix, int idCompany);
        
        /// <summary>
        /// Вовзращает актуальную информацию о договоре на основании его событий
        /// </summary>
        /// <param name="contractId">Код договора</param>
        Event GetLastContractEvent(int contractId);
        
        /// <summary>
        /// Вовзращает информацию о состоянии\истории договора
        /// </summary>
        /// <param name="contractId">Код договора</param>
        LoanHistory GetLoanHistory(int contractId);
        
        /// <summary>
        /// Вовзращает информацию о состоянии\истории договора
        /// </summary>
        /// <param name="contractId">Код договора</param>
        /// <param name="stateDate">Исторической дата</param>
        /// <param name="eventDate">Дата, по состоянию на которую вычисляется последнее состояние</param>
        LoanHistory GetLoanHistory(int contractId, DateTime stateDate, DateTime? eventDate = null);
        
        /// <summary>
        /// Возвращает информацию о состоянии\истории договора для скупки
        /// </summary>
        /// <param name="contractId">Код договора</param>
        PurchaseHistory GetPurchaseHistory(int contractId);

        /// <summary>
        /// Возвращает информацию о состоянии\истории договора для скупки.
        /// </summary>
        /// <param name="contractId">Код договора</param>
        /// <param name="stateDate">Исторической дата</param>
        /// <param name="eventDate">Дата, по состоянию на которую вычисляется последнее состояние</param>
        PurchaseHistory GetPurchaseHistory(int contractId, DateTime stateDate, DateTime? eventDate = null);
        
        /// <summary>
        /// Получить связанные договора представленные в виде не иерархического списка.
        /// </summary>
        /// <param name="idContract">код договора</param>
        /// <param name="idCompany">код компнаии</param>
        IList<RelatedContractView> GetRelatedContracts(int idContract, int idCompany);


        /// <summary>
        /// Сохраняет информацию о договоре в базе данных
        /// </summary>
        int SaveContract(Contract loan, IList<Document> documents, Schedule schedule);


        /// <summary>
        /// Сохраняет информацию об иске в базе данных. Проводит ссуду по счетам.
        /// </summary>
        void AddAlienations(Alienation alienation, IList<Document> documents, Schedule schedule);

        /// <summary>
        /// Сохраняет информацию о выплате в базе данных. Проводит ссуду по счетам.
        /// </summary>
        /// <param name="payment"> выплата процентов</param>
        /// <param name="prolongate">событие пролонгации</param>
        /// <param name="status"> статус договора (закрыт или нет)</param>
        /// <param name="installmentNo">Номер платежа в рассрочке</param>
        /// <param name="documents"> документы</param>
        /// <param name="schedule"> график </param>
        void AddPayment(Payment payment, Prolongate prolongate, int status, int? installmentNo, IList<Document> documents, Schedule schedule);
        
        /// <summary>
        /// Сохраняет информацию о контактном расходе в базе данных и проведение их по счетам.
        /// </summary>
        /// <param name="contact">контактные расходы</param>
        /// <param name="documents">Список документов</param>
        /// <param name="schedule">Календарь основных событий</param>
        void AddContact(Contact contact, List<Document> documents, Schedule schedule);

        /// <summary>
        /// Сохраняет информацию о дополнительном начислении в базе данных и проведение их по счетам.
        /// </summary>
        /// <param name="charge">Начисление</param>
        /// <param name="documents">Список документов</param>
        /// <param name="schedule">Календарь событий</param>
        void AddCharge(Charge charge, List<Document> documents, Schedule schedule);

        /// <summary>
        /// Сохраняет информацию о выкупе, с возможной комиссией за пролонгацие в базе данных. Проводит договор по счетам.
        /// </summary>
        /// <param name="payment"> выкуп</param>
        /// <param name="prolongate"> пролонгация</param>
        /// <param name="status"> статус вещи (закрыт или нет)</param>
        /// <param name="documents"> список докуменов</param>
        /// <param name="schedule"> график</param>
        void AddPurchaseEvent(PurchasePayment payment, RepurchaseTerm prolongate, int status, List<Document> documents, Schedule schedule);

        /// <summary>
        /// Сохраняет информацию о выдачи мелочи в базе данных. А так же проводит договор по счетам
        /// </summary>
        /// <param name="payment"> расходный ордер</param>
        /// <param name="refund">событие по выдачи мелочи</param>
        /// <param name="status"> статус вещи (закрыта или нет)</param>
        /// <param name="documents"> список документов</param>
        /// <param name="userSymbol">Символ пользователя, подписавшего продажу</param>
        void AddSaleSettlement(int contractId, Payment payment, Refund refund, int status, IList<Document> documents, Schedule schedule, string userSymbol);

        /// <summary>
        /// Возвращает перечень обложений документов событий
        ///
        /// ПРИМЕЧАНИЕ: данный метод не возвращает данные самих документов.
        /// </summary>
        IDictionary<int, string> GetEventDocumentNames(int type, int idEvent);

        /// <summary>
        /// Возвращает документ по его идентификатору
        /// </summary>
        Document GetEventDocument(int id);

        /// <summary>
        /// Загружает обобщенную информацию о всех событиях используемых в базе данных
        /// </summary>
        EventView GetEventsSummary(IList<ICriterion> filter);

        /// <summary>
        /// Загружает обобщенную информацию об операциях с расходными кассовыми ордерами за указанный период
        /// </summary>
        ExpanseView GetExpanseSummary(IList<ICriterion> filter);

        
        /// <summary>
        /// Загружает обобщенную информацию об операциях с приходными кассовыми ордерами за указанный период
        /// </summary>
        PaymentView GetPaymentsSummary(IList<ICriterion> filter);
        
        /// <summary>
        /// Загружает обобщенную информацию об операциях с приходными кассовыми ордерами скупки за указанный период
        /// </summary>
        PurchasePaymentView GetPurchasePaymentsSummary(IList<ICriterion> filter);
        
        /// <summary>
        /// Загружает обобщенную информацию об операциях с накладной.
        /// </summary>
        InvoiceView GetInvoicesSummary(IList<ICriterion> filter);
        
        
        /// <summary>
        /// Загружает обобщенную информацию об операциях с договорами займа за указанный период
        /// </summary>
        LoanView GetLoansSummary(IList<ICriterion> filter);

        /// <summary>
        /// Загружает обобщенную информацию об операциях с договорами за указанный период
        /// </summary>
        LoanPrintView GetLoansPrintSummary(IList<ICriterion> filter);

        /// <summary>
        /// Получить информацию о договорах скупки.
        /// </summary>
        PurchaseView GetPurchaseSummary(IList<ICriterion> filter);

        /// <summary>
        /// Получить информацию о договорах скупки.
        /// </summary>
        PurchasePrintView GetPurchasePrintSummary(IList<ICriterion> filter);

        /// <summary>
        /// Получить информацию о внутренних документах перемещения.
        /// </summary>
        InternalView GetInternalSummary(IList<ICriterion> filter);

        /// <summary>
        /// Загружает обобщенную информацию об операциях с договорами за указанный период для бухгалтерского учета
        /// </summary>
        AccountingLoansView GetAccountingLoansSummary(IList<ICriterion> filter);

        /// <summary>
        /// Загружает обобщенную информацию об операциях с договорами за указанный период для бухгалтерского учета поденно
        /// </summary>
        AccountingLoansDailyView GetAccountingLoansDailySummary(IList<ICriterion> filter);

        /// <summary>
        /// Загружает информацию о договорах мелочи за определенный период для бухгалтерского учета
        /// </summary>
        AccountingSalesView GetAccountingSalesSummary(IList<ICriterion> filter);

        /// <summary>
        /// Загружает информацию о персональных счетах для бухгалтерского учета
        /// </summary>
        AccountingContractView GetContractsSummary(IList<ICriterion> filter);

        /// <summary>
        /// Загружает обобщенную информацию об операциях с договорами за указанный период
        /// </summary>
        RefundView GetRefundSummary(IList<ICriterion> filter);

        /// <summary>
        /// Сохраняет информацию об обновленном приходнике
        /// </summary>
        void UpdateSupplement(Supplement item, IList<Document> documents);

        /// <summary>
        /// Сохраняет информацию об обновленном расходном ордере
        /// </summary>
        void UpdateExpense(Expense item, IList<Document> documents);

        /// <summary>
        /// Сохранить текстовое описание договора в поле 'Описание' по указанному договору.
        /// </summary>
        void UpdateAnnotations(int idContract, string desctiption, string userSymbol);

        /// <summary>
        /// Обновляет представитель в рамках указанного договора.
        /// </summary>
        void UpdatePlenipotentiary(int idContract, string plenipotentiary, string userSymbol);

        /// <summary>
        /// Обновить запись о состоянии кассы
        /// </summary>
        void UpdateBalance(Balance Item);
        
        /// <summary>
        /// Получить дату последней проведенной операции
        /// </summary>
        DateTime GetLastEventDate(int idCompany);
        
        /// <summary>
        /// Удаляет указанное событие из базы данных.
        /// </summary>
        void DeleteEvent(int idEvent, string userSymbol);
        
        /// <summary>
        /// Удаляет указанное событие договора из базы данных.
        /// </summary>
        void DeleteContractEvent(int idEvent, string userSymbol);
        
        /// <summary>
        /// Удаляет указанный договор из числа хранимых в базе данных.
        /// </summary>
        void DeleteContract(int idContract, string userSymbol);

        /// <summary>
        /// Изменить статус договора
        /// </summary>
        void ChangeLoansStatus(int idContract, int status, string userSymbol);

        /// <summary>
        /// Возвращает объект, позволяющий выполнять загрузку списка событий в различных формах
        /// </summary>
        IDataViewLoader GetEventsLoader();
        
        /// <summary>
        /// Возвращает последний баланс
        /// </summary>
        decimal GetLastBalance(int idCompany);

        /// <summary>
        /// Возвращает текущий баланс на указанную дату
        /// </summary>
        decimal GetBalance(DateTime date, int idCompany);

        /// <summary>
        /// Возвращает информацию до корректирующей накладной по ее ключу
        /// </summary>
        Invoice GetInvoice(int idInvoice);

        /// <summary>
        /// Получить информацию о корректирующей накладной
        /// </summary>
        /// <param name="idInvoice">Код корректировочной накладной в талице "ЭлемсФискальныхЧеков"</param>
        Invoice GetCorrectingInvoice(int idInvoice);

        /// <summary>
        /// Удаляет указанную вещь из базы данных
        /// </summary>
        /// <param name="idContract"> код договора номер оплаты</param>
        /// <param name="idThing"> код вещи</param>
        /// <param name="userSymbol">Символ пользователя</param>
        void DeleteInternalsThing(int idContract, int idThing, string userSymbol);

        /// <summary>
        /// Удаляет указанную вещь из базы данных
        /// </summary>
        /// <param name="idStoreEvent"> код договора номер оплаты</param>
        /// <param name="idThing"> код вещи</param>
        /// <param name="userSymbol">Символ пользователя</param>
        void DeleteRemovingThing(int idStoreEvent, int idThing, string userSymbol);

        /// <summary>
        /// Пометить указанный договор согласно номеру метки
        /// </summary>
        void MarkContract(int contractId, int mark);
        
        /// <summary>
        /// Сравнивает запрошенное значение входящего номера с последним существующим. Если запрошенный входящий номер совпадает с последним действующим, томентод вернет правду
        /// </summary>
        /// <param name="identifier"> Пара номер\год входящего номера проверяемого договора</param>
        /// <param name="idCompany">код компании</param>
        bool IsLastLoanContract(Number identifier, int idCompany);

        /// <summary>
        /// Проверяет, является ли договор скупки последним созданным договором.
        /// </summary>
        /// <param name="identifier">Идентификатор договора</param>
        /// <param name="idCompany">Код партнера</param>
        /// <returns>TRUE - если является ,FALSE - если нет</returns>
        bool IsLastPurchaseContract(Number identifier, int idCompany);

        /// <summary>
        /// Сравнивает запришенную накладную с последней действующей. Если накладные совпали то возвращается true.
        /// </summary>
        bool IsLastInvoice(Number identifier, int idCompany);

        /// <summary>
        /// Возвращает количество товара весь оутпут по поступлению, осталось рассматривать новый вариант попрации по вещи(сдача оформляется приходнм, затому возвращается товар)
        /// </summary>
        decimal GetThingOut(int idThing);
        
        /// <summary>
        /// Получить данные о скупке.
        /// </summary>
        /// <param name="idContract">Код договора</param>
        Purchase GetPurchase(int idContract);

        /// <summary>
        /// Отчет о состоянии штабелей по указанным точкам. Данные запрашиваются на указанную дату,
        /// которая включается в отчет. 
        /// </summary>
        IList<AccountingPointStateView> GetPointsState(DateTime date, int[] points);

        /// <summary>
        /// Обороты по точке.
        /// </summary>
        IList<AccountingPointStatView> GetPointsStats(DateTime from, DateTime to, int[] points);

        /// <summary>
        /// Выгрузка взаиморасчётов с сотрудниками для бухглатерии.
        /// </summary>
        IList<EmployeeSettlementGroupedView> GetEmployeeSetlement(DateTime from, DateTime to, int[] points);

        /// <summary>
        /// Проверяет, была ли продажа в подвале по драгоценному металлу.
        /// </summary>
        /// <param name="idThing"> код вещи</param>
        bool ExistsSaleOfPreciousMetals(int idThing);

        /// <summary>
        /// Получить информацию о всех используемых чеках в формате точек.
        /// </summary>
        IList<Invoice> GetInvoices(IList<ICriterion> filter, IList<Order> sort);

        /// <summary>
        /// Возвращает список данных для печати инвентаризационного листа по скупке.
        /// </summary>
        /// <param name="date">Дата на которую нужны инвенерные данные.</param>
        /// <param name="filter">Критерии выборки.</param>
        IList<PurchaseInventoryView> GetPurchaseInventoryView(DateTime date, IList<ICriterion> filter);

        /// <summary>
        /// Возвращает список данных для печати инвентаризационного листа по подвальным вещам.
        /// </summary>
        /// <param name="date">Дата на которую нужны инвенерные данные.</param>
        /// <param name="filter">Критерии выборки.</param>
        IList<LoanInventoryView> GetLoanInventoryView(DateTime date, IList<ICriterion> filter);

        /// <summary>
        /// Получить источник данных для заявления на выкуп\продление договора.
        /// </summary>
        IDataViewLoader GetContractPrintViewLoader(ContractType type);

        /// <summary>
        /// Проверяет, заведен ли в системе такие два перемещения (от точки и номер перемещения).
        /// </summary>
        /// <param name="fromPoint"> код точки отправителя.</param>
        /// <param name="externalNo">Внешний номер перемещения.</param>
        /// <param name="idCompany">Код компании.</param>
        bool ExistsInternal(string fromPoint, string externalNo, int idCompany);

        /// <summary>
        /// Получить информацию о потенциальных рисках, связанных с заключением договоров между одним физ.лицом и одной организацией в данной точке.
        /// </summary>
        /// <param name="idCompany">Точка.</param>
        /// <param name="idCustomer">Клиент</param>
        /// <param name="exclude">При предварительной выдаче, нужно исключить код договора, для которого это делается</param>
        ContractInfo GetContractInfo(int idCompany, int idCustomer, int exclude);

        /// <summary>
        /// Придверяет, является ли события последним действующим событием договора.
        /// </summary>
        /// <param name="eventId">Код события</param>
        /// <param name="idCompany">Код компании.</param>
        bool IsLastEvent(int eventId, int idCompany);
    }
}
