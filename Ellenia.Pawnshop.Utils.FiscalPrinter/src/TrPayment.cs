/*
 * Builds a "trpayment" frame from a payment type and an amount. It maps the type to a numeric code
 * and a name suffix, then passes four parameters to the base frame.
 */
using Ellenia.Pawnshop.Utils.FiscalPrinter;

namespace Ellenia.Core.Gui.FiscalPrinter
{
    public class TrPayment : PosnetFrame
    {
        public TrPayment(PaymentType type, decimal amount)
            : base("trpayment", CreateParameters(type, amount))
        {

        }

        private static Parameter[] CreateParameters(PaymentType paymentType, decimal amount)
        {
            int type;

            // Starts empty, so cash and card, which set no name, send an empty string.
            string name = "";
            // Transfer, cash on delivery, prepayment and any unlisted type all send type 6 and
            // differ only by the name suffix. Cash (0) and card (2) send an empty name.
            switch (paymentType)
            {
                case PaymentType.CASH:
                    type = 0;
                    break;
                case PaymentType.TRANSFER:
                    // Transfer sends code 5 with its own suffix.
                    type = 5;
                    name = " - przelew";
                    break;
                case PaymentType.CASH_ON_DELIVERY:
                    type = 6;
                    name = " - pobranie";
                    break;
                case PaymentType.CREDIT_CARD:
                    type = 2;
                    break;
                case PaymentType.PREPAID:
                    type = 6;
                    name = " - przedpłata";
                    break;
                default:
                    type = 6;
                    name = " - inna";
                    break;
            }


            // The amount is sent in hundredths, and the int cast cuts toward zero: 12.345 becomes
            // 1234.5 and then 1234. "re" is always 0.
            return new[]
                {
                    new Parameter("ty", type),
                    new Parameter("wa", (int) (amount * 100)),
                    new Parameter("na", name),
                    new Parameter("re", 0),
                };
        }
    }
}
