/*
 * Serializable employer name and address pair compared by value. Equals needs both strings to be
 * equal. GetHashCode XORs their hash codes, treating null as 0, so equal views hash alike.
 */
using System;

namespace Ellenia.Core.Services.Model.Customers
{
    [Serializable]
    public class EmployerView
    {
        public string EmployerName { get; set; }

        public string EmployerAddress { get; set; }

        public override bool Equals(object obj)
        {
            EmployerView employer = obj as EmployerView;
            return employer != null && employer.EmployerName == EmployerName && employer.EmployerAddress == EmployerAddress;
        }

        public override int GetHashCode()
        {
            return (EmployerName == null ? 0 : EmployerName.GetHashCode()) ^ (EmployerAddress == null ? 0 : EmployerAddress.GetHashCode());
        }
    }
}
