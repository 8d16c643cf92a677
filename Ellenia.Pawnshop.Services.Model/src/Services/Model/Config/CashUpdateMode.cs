/*
 * Declares three named modes, AllForms, CashAndCashOnDelivery and CashOnly, with no attached
 * behavior.
 */
namespace Ellenia.Pawnshop.Services.Model.Config
{
    public enum CashUpdateMode { AllForms, CashAndCashOnDelivery, CashOnly }
}
