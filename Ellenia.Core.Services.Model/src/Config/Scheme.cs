/*
 * Describes a numbering scheme owned by one company, or shared when IdCompany is 0, together with
 * its templates and signature setting. NumberInfo turns the first numbering setup into display
 * text; the Number*2 properties are stored but not read here. Duplicate produces an unsaved,
 * editable copy whose templates are reset to unsaved as well. DefaultSortBy, CanDuplicate and
 * RefersTo return neutral defaults that subclasses can override.
 */
using System;
using System.Collections.Generic;
using Ellenia.Core.Services.Model.Extensions;

namespace Ellenia.Core.Services.Model.Config
{
    [Serializable]
    public class Scheme
    {
        /// <summary>
        /// A new scheme starts unsaved (Id 0) and active, with an empty template list, so Templates
        /// is non-null unless it is replaced.
        /// </summary>
        public Scheme()
        {
            Id = 0;
            Templates = new List<Template>();
            IsActive = true;
        }

        public int Id { get; set; }

        public int IdCompany { get; set; }

        public string Name { get; set; }

        public int Type { get; set; }

        public string TypeDesc { get; set; }

        public string NumberPrefix { get; set; }

        public NumberingType? NumberType { get; set; }

        public int NumberMaxLength { get; set; }

        public int NumberMinLength { get; set; }

        public string NumberPrefix2 { get; set; }

        public NumberingType? NumberType2 { get; set; }

        public int NumberMaxLength2 { get; set; }

        public int NumberMinLength2 { get; set; }

        public string NumberInfo
        {
            get
            {
                // Only NumberType is consulted. A null type gives "-", and so does Manually, which
                // has no case below. For example, prefix "FV" with Monthly gives "FV
                // numer/miesiąc/rok".
                if (NumberType.HasValue)
                {
                    switch (NumberType)
                    {
                        case NumberingType.Yearly:
                            return NumberPrefix + " numer/rok";
                        case NumberingType.Monthly:
                            return NumberPrefix + " numer/miesiąc/rok";
                        case NumberingType.Unspecified:
                            // Equal bounds print one number: min 5 and max 5 give "5 znaków",
                            // while min 3 and max 10 give "3-10 znaków".
                            string len = NumberMinLength == NumberMaxLength ? string.Format("{0} znaków", NumberMinLength) : string.Format("{0}-{1} znaków", NumberMinLength, NumberMaxLength);
                            return NumberPrefix + " dowolny (" + len + ")";
                    }
                }
                return "-";
            }
        }

        public bool IsDefault { get; set; }

        public bool IsReadonly { get; set; }

        public bool IsActive { get; set; }

        public bool IsDeleted { get; set; }

        public virtual int DefaultSortBy
        {
            get
            {
                return 0;
            }
        }

        public IList<Template> Templates { get; set; }

        public Template NewTemplate(string name, int copies, bool isChecked, bool copyPageBreak, bool docPageBreak, bool save)
        {
            return new Template(this) { Name = name, Copies = copies, IsChecked = isChecked, CopyPageBreak = copyPageBreak, DocPageBreak = docPageBreak, Save = save };
        }

        public Scheme Duplicate()
        {
            // The copy is then reset so that saving it creates a new scheme: Id becomes 0, " -
            // kopia" is appended to the name, and the read-only and default flags are cleared.
            // IsActive, IdCompany and SignatureMode stay as copied.
            var duplicate = this.DeepCopy();
            duplicate.Id = 0;
            duplicate.Name += " - kopia";
            duplicate.IsReadonly = false;
            duplicate.IsDefault = false;
            // Detach only zeroes each template's Id, so every template in the copy is unsaved as
            // well.
            foreach (var template in duplicate.Templates)
            {
                template.Detach();
            }
            return duplicate;
        }

        public virtual bool CanDuplicate
        {
            get
            {
                return false;
            }
        }

        public virtual string RefersTo
        {
            get
            {
                return string.Empty;
            }
        }

        public bool IsGlobal
        {
            get
            {
                return IdCompany == 0;
            }
        }

        public int SortBy { get; set; }

        public SignatureMode SignatureMode { get; set; }

        /// <summary>
        /// A new dictionary is built on every read, so changes made to the returned one are lost.
        /// </summary>
        public IDictionary<SignatureMode, string> SignatureModes
        {
            get
            {
                return new Dictionary<SignatureMode, string>()
                {
                    { SignatureMode.None, "nie" },
                    { SignatureMode.Visible, "podpis niewymagany" },
                    { SignatureMode.Required, "podpis wymagany" }
                };
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
