/*
 * Three Statisticts row types that differ only in Description. A row whose Date is
 * DateTime.MinValue shows a fixed label; other rows show their date by day or by year and month.
 */
using System;

namespace Ellenia.Pawnshop.Services.Model
{
    [Serializable]
    public class LoansPaymentsPerDay : Statisticts
    {
        public override string Description
        {
            get
            {
                if (this.Date == DateTime.MinValue)
                    return "Ł Ą C Z N I E:";

                // Short date pattern of the current culture.
                return this.Date.ToString("d");
            }
        }
    }

    [Serializable]
    public class LoansPaymentsPerMonth : Statisticts
    {
        public override string Description
        {
            get
            {
                if (this.Date == DateTime.MinValue)
                    return "Ł Ą C Z N I E:";

                // Year and full month name in the current culture.
                return this.Date.ToString("yyyy MMMM");
            }
        }
    }

    [Serializable]
    public class PurchasesSalesPerDay : Statisticts
    {
        public override string Description
        {
            get
            {
                if (this.Date == DateTime.MinValue)
                    return "Ł Ą C Z N I E:";

                return this.Date.ToString("d");
            }
        }
    }
}
