namespace Ellenia.Pawnshop.Services.Model
{
    /// <summary>
    /// Values grow with the strength of the reaction, from no limit to a warning to a sale block.
    /// </summary>
    public enum BalanceWarning
    {
        /// <summary>
        /// Limit zadłużenia wyłączony.
        /// </summary>
        Disabled = 0,

        /// <summary>
        /// Ostrzeżenie.
        /// </summary>
        Enabled = 1,

        /// <summary>
        /// Blokada sprzedaży.
        /// </summary>
        Blocade = 2
    }
}
