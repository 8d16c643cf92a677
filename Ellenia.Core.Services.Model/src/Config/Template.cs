/*
 * Holds one template of a Scheme: its name, copy count, page-break and save flags, printer name,
 * and a back-reference to the owning Scheme. That reference is set by the Scheme(scheme)
 * constructor, which Scheme.NewTemplate uses. Detach, which Scheme.Duplicate calls, only zeroes
 * Id.
 */
using System;

namespace Ellenia.Core.Services.Model.Config
{
    [Serializable]
    public class Template
    {
        public Template()
        {
        }

        public Template(Scheme scheme)
        {
            Scheme = scheme;
        }

        public int Id { get; set; }

        public bool IsChecked { get; set; }

        public string Name { get; set; }

        public int Copies { get; set; }

        public bool CopyPageBreak { get; set; }

        public bool DocPageBreak { get; set; }

        public bool Save { get; set; }

        public string Printer { get; set; }

        public Scheme Scheme { get; set; }

        /// <summary>
        /// The copy keeps the same Id and the same Scheme reference, unlike a detached template.
        /// </summary>
        public Template Duplicate()
        {
            return new Template(Scheme)
            {
                Id = Id,
                Name = Name,
                Copies = Copies,
                CopyPageBreak = CopyPageBreak,
                DocPageBreak = DocPageBreak,
                IsChecked = IsChecked,
                Printer = Printer,
                Save = Save
            };
        }

        /// <summary>
        /// Builds a new array from 0 to 4 on each read.
        /// </summary>
        public int[] MaxCopies
        {
            get { return new int[] { 0, 1, 2, 3, 4 }; }
        }

        internal void Detach()
        {
            Id = 0;
        }
    }
}
