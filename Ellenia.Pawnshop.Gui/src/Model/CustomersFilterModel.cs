/*
 * Holds the customer-search fields bound to the GUI and turns the filled-in ones into query
 * criteria plus a readable summary. Each string property raises change notification through
 * SetProperty. BuildCriterions starts from the base criteria, adds one criterion for each
 * non-empty field, and appends a Polish label and the entered value to CriterionDescription for
 * it. Text fields use either MultiLike or a prefix Like, and Status uses -1 to mean any status.
 * ClearCriterions returns the fields to these empty values.
 */
using System.Collections.Generic;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Gui.Model.Base;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class CustomersFilterModel : FilterModel
    {
        /// <summary>
        /// A plain auto-property with no change notification. Only true adds a criterion, so false
        /// lists customers with and without loans alike.
        /// </summary>
        public bool HasLoans { get; set; }

        private string _name;
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value, () => Name); }
        }

        private string _address;
        public string Address
        {
            get { return _address; }
            set { SetProperty(ref _address, value, () => Address); }
        }

        private string _pesel;
        public string Pesel
        {
            get { return _pesel; }
            set { SetProperty(ref _pesel, value, () => Pesel); }
        }

        private string _phone;
        public string Phone
        {
            get { return _phone; }
            set { SetProperty(ref _phone, value, () => Phone); }
        }

        private string _othersData;
        public string OthersData
        {
            get { return _othersData; }
            set { SetProperty(ref _othersData, value, () => OthersData); }
        }

        private string _remarks;
        public string Remarks
        {
            get { return _remarks; }
            set { SetProperty(ref _remarks, value, () => Remarks); }
        }

        private string _nip;
        public string Nip
        {
            get { return _nip; }
            set { SetProperty(ref _nip, value, () => Nip); }
        }

        private string _docNumber;
        public string DocNumber
        {
            get { return _docNumber; }
            set { SetProperty(ref _docNumber, value, () => DocNumber); }
        }

        /// <summary>
        /// -1 means no status. It matches the empty entry in Statuses, and BuildCriterions skips
        /// any negative value.
        /// </summary>
        private int _status = -1;
        public int Status
        {
            get { return _status; }
            set { SetProperty(ref _status, value, () => Status); }
        }

        public IDictionary<int, string> Statuses
        {
            get
            {
                // A new dictionary is built on each read. Keys 0 to 3 are the codes compared
                // against Status, and -1 gives the blank choice.
                return new Dictionary<int, string>
                {
                    { -1, "" },
                    { 0, "Klient" }, 
                    { 1, "Klient stały" }, 
                    { 2, "Klient nierzetelny" },
                    { 3, "Klient zablokowany" }
                };
            }
        }

        public override IList<ICriterion> BuildCriterions()
        {
            var criterions = base.BuildCriterions();
            
            // HasLoans adds nothing to CriterionDescription, unlike the other fields.
            if (HasLoans)
                criterions.Add(Expression.Eq("HasLoans", HasLoans));

            // Name, Address and Remarks use MultiLike, while the phone and identifier fields below
            // use a prefix Like instead.
            if (!string.IsNullOrEmpty(this.Name))
            {
                criterions.Add(Expression.MultiLike("Name", this.Name));
                CriterionDescription += string.Format("  Nazwa klienta: {0}", this.Name);
            }

            if (!string.IsNullOrEmpty(this.Address))
            {
                criterions.Add(Expression.MultiLike("Address", this.Address));
                CriterionDescription += string.Format("  Adres klienta: {0}", this.Address);
            }

            if (!string.IsNullOrEmpty(this.Phone))
            {
                // Prefix match: a phone of "600" becomes the pattern "600%", which matches numbers
                // that start with it.
                criterions.Add(Expression.Like("Phone", this.Phone + '%'));
                CriterionDescription += string.Format("  Telefon: {0}", this.Phone);
            }

            if (Status >= 0)
            {
                criterions.Add(Expression.Eq("Status", Status));
                // The summary shows the numeric code, not its label from Statuses.
                CriterionDescription += string.Format("  Status: {0}", this.Status);
            }

            if (!string.IsNullOrEmpty(this.Remarks))
            {
                // Remarks is matched against the Info column.
                criterions.Add(Expression.MultiLike("Info", this.Remarks));
                CriterionDescription += string.Format("  Uwagi: {0}", this.Remarks);
            }

            if (!string.IsNullOrEmpty(this.Pesel))
            {
                criterions.Add(Expression.Like("Pesel", this.Pesel + '%'));
                CriterionDescription += string.Format("  PESEL: {0}", this.Pesel);
            }

            if (!string.IsNullOrEmpty(this.DocNumber))
            {
                criterions.Add(Expression.Like("DocNumber", this.DocNumber + '%'));
                CriterionDescription += string.Format("  Dok. tożsamości: {0}", this.DocNumber);
            }

            if (!string.IsNullOrEmpty(this.Nip))
            {
                criterions.Add(Expression.Like("Nip", this.Nip + '%'));
                CriterionDescription += string.Format("  Nip: {0}", this.Nip);
            }

            if (!string.IsNullOrEmpty(this.OthersData))
            {
                // One shared prefix pattern is tested against all five parameter columns, and the
                // nested Or matches a customer when any one of them starts with the entered text.
                var od = this.OthersData + '%';
                criterions.Add(
                    Expression.Or(
                        Expression.Like("Parameter1", od),
                        Expression.Or(
                            Expression.Like("Parameter2", od),
                            Expression.Or(
                                Expression.Like("Parameter3", od),
                                Expression.Or(
                                    Expression.Like("Parameter4", od),
                                    Expression.Like("Parameter5", od)))))
                );

                CriterionDescription += string.Format("  Dane dodatkowe: {0}", this.OthersData);
            }
                            
            return criterions;
        }

        /// <summary>
        /// Resets the text fields to empty strings and Status to -1, which BuildCriterions treats
        /// as unset. HasLoans is not reset here.
        /// </summary>
        public override void ClearCriterions()
        {
            base.ClearCriterions();

            Name = string.Empty;
            Address = string.Empty;
            Pesel = string.Empty;
            Phone = string.Empty;
            Nip = string.Empty;
            Remarks = string.Empty;
            OthersData = string.Empty;
            DocNumber = string.Empty;
            Status = -1;
        }
    }
}
