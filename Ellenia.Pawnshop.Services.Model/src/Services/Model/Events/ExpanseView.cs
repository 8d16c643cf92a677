/*
 * One row of an expenses listing: a dated, numbered document with supplement, expense and balance
 * amounts, and a Type code turned into a label.
 */
using System;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    [Serializable]
    public class ExpanseView
    {

        public int Id { get; set; }

        public int IdCompany { get; set; }

        public int IdSchema { get; set; }

        public DateTime? Date { get; set; }

        public Number DocumentNo { get; set; }

        public Boolean? SkipInSettlement { get; set; }

        public Int32? Type { get; set; }

        /// <summary>
        /// Type 0 gives one label and null gives null. Any other value, not only 1, gives the other
        /// label.
        /// </summary>
        public String TypeDesc { get { return Type == 0 ? "Wydatki" : (Type == null ? null : "Uzupełnienia"); } }

        public String Description { get; set; }

        public decimal? Supplements { get; set; }

        public decimal? Expenses { get; set; }

        public decimal? Balance { get; set; }

        public Boolean IsFinancial { get; set; }

    }

}
