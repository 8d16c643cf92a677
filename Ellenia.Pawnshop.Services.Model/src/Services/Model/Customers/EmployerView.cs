using System;

namespace Ellenia.Pawnshop.Services.Model.Customers
{
    [Serializable]
    public class EmployerView
    {
        private string _employerName;

        private string _employerAddress;

        public string EmployerName
        {
            get
            {
                return _employerName;
            }
        }

        public string EmployerAddress
        {
            get
            {
                return _employerAddress;
            }
        }

        /// <summary>
        /// Equality compares name and address, and GetHashCode is derived from the same fields, so equal objects
        /// hash alike and hashed collections treat them as duplicates.
        /// </summary>
        public override bool Equals(object obj)
        {
            var e = obj as EmployerView;
            return e != null && e.EmployerName == EmployerName && e.EmployerAddress == EmployerAddress;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((EmployerName != null ? EmployerName.GetHashCode() : 0) * 397) ^ (EmployerAddress != null ? EmployerAddress.GetHashCode() : 0);
            }
        }
    }
}
