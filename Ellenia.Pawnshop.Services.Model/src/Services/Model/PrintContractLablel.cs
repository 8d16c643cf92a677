namespace Ellenia.Pawnshop.Services.Model
{
    /// <summary>
    /// Признак печати нарложек контракта
    /// </summary>
    public enum PrintContractLablel
    {
        /// <summary>
        /// Печать всех надложек контракта выключена
        /// </summary>
        None,

        /// <summary>
        /// Печать всех надложек контракта сразу в сумарном документе
        /// </summary>
        PrintSummary,

        /// <summary>
        /// Печать надложек контракта раздельно. Для каждого отдельно
        /// </summary>
        PrintSeparate
    }

}
