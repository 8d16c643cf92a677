/*
 * Describes a customer's source of income, that is bank account, employer name and address, form
 * of employment, salary, contract duration and additional employer info, all kept as strings.
 */
using System;

namespace Ellenia.Pawnshop.Services.Model.Customers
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

        /// <summary>
        /// Copies all seven fields into a new instance, so edits to the copy leave the original
        /// unchanged.
        /// </summary>
        public SourceOfIncome Copy()
        {
            return new SourceOfIncome()
            {
                BankAccount = this.BankAccount,
                EmployerName = this.EmployerName,
                EmployerAddress = this.EmployerAddress,
                FormOfEmployment = this.FormOfEmployment,
                Salary = this.Salary,
                DurationOfContract = this.DurationOfContract,
                EmployerAdditionalInfo = this.EmployerAdditionalInfo
            };
        }
    }
}
