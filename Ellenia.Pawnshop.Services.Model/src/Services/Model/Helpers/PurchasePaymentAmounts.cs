/*
 * Holds one payment split into an advance and a withdrawal; the gross Withdrawal is recomputed
 * from net plus VAT on every read.
 */
namespace Ellenia.Pawnshop.Services.Model.Helpers
{
    public class PurchasePaymentAmounts
    {
        public decimal Advance { get; set; }

        public decimal WithdrawalNet { get; set; }

        public decimal WithdrawalVat { get; set; }

        public decimal WithdrawalVatRate { get; set; }

        public decimal Withdrawal => WithdrawalNet + WithdrawalVat;
    }
}
