/*
 * Serializable set of income details, all held as strings, the salary included, so nothing here
 * parses or validates them. Copy returns a new instance carrying all seven fields, and edits to
 * the copy leave the original untouched. A field added later must also be added to Copy, or copies
 * will lose it.
 */
using System;

namespace Ellenia.Core.Services.Model.Customers
{
    [Serializable]
    public class SourceOfIncome
    {
        public string BankAccount { get; set; }

        public string EmployerName { get; set; }

        public string EmployerAddress { get; set; }

        public string FormOfEmployment { get; set; }

        public string Salary { get; set; }

        public string DurationOfContract { get; set; }

        public string EmployerAdditionalInfo { get; set; }

        public SourceOfIncome Copy()
        {
            return new SourceOfIncome()
            {
                BankAccount = BankAccount,
                EmployerName = EmployerName,
                EmployerAddress = EmployerAddress,
                FormOfEmployment = FormOfEmployment,
                Salary = Salary,
                DurationOfContract = DurationOfContract,
                EmployerAdditionalInfo = EmployerAdditionalInfo,
            };
        }

    }
}
