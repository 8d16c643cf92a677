using System;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    /// <summary>
    /// перечень видов договоров
    /// </summary>
    [Serializable]
    public enum ContractType
    {
        /// <summary>
        /// неизвестный тип договора
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// ссуда 1.0
        /// </summary>
        Loan = 1,

        /// <summary>
        /// скупка
        /// </summary>
        Purchase = 2,

        /// <summary>
        /// внутренние перемещения
        /// </summary>
        Internal = 3,
    }

    /// <summary>
    /// перечень видов займов
    /// </summary>
    public enum LoanType
    {
        /// <summary>
        /// выдача в заклад
        /// </summary>
        Pawns = 1,

        /// <summary>
        /// выдача под гарантию
        /// </summary>
        Guarantors = 2,

        /// <summary>
        /// выдача под вексель (под документ на вещи)
        /// </summary>
        BillOfExchange = 3,
        
        /// <summary>
        /// рассрочка
        /// </summary>
        Installment = 4,

        PartialPaymentCredit = 5,

        SimpleLoan = 6,

        Individual = 7,

        /// <summary>
        /// The instalment loan under the name that deleting a payment and the loan screens use:
        /// it is not prolonged and, once paid, takes no payment correction.
        /// </summary>
        Auto = Installment
    }
}
