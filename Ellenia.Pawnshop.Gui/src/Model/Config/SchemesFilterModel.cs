/*
 * Filter for schemes. Name and ReferTo are bound inputs, and Types supplies the choices for
 * ReferTo. BuildCriterions turns the non-empty inputs into criteria added to the base ones, and
 * ClearCriterions resets both inputs to their no-filter values.
 */
using System.Collections.Generic;

using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model.Criteria;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    /// <summary>
    /// Klasa ViewModelu filtra schematów
    /// </summary>
    public class SchemesFilterModel : FilterModel
    {
        #region Fields
        private int _referTo;
        private string _name;
        #endregion
        #region Konstruktory
        public SchemesFilterModel() { }
        #endregion
        #region Properties
        public int ReferTo
        {
            get { return this._referTo; }
            set { this.SetProperty(ref this._referTo, value, () => this.ReferTo); }
        }
        public string Name
        {
            get { return this._name; }
            set { this.SetProperty(ref this._name, value, () => this.Name); }
        }
        public IDictionary<int, string> Types
        {
            get
            {
                // A new dictionary is built on every read. Key 0, with an empty label, is the
                // no-filter entry and matches the ReferTo > 0 test in BuildCriterions.
                IDictionary<int, string> types = new Dictionary<int, string>
                {
                    { 0, "" },
                    {1, "Umowy pożyczek"},
                    {2, "Obsługa pożyczek"},
                    {3, "Umowy kupna-sprzedaży"},
                    {9, "Obsługa umów kupna-sprzedaży"},
                    {4, "Sprzedaż towarów"},
                    {5, "Operacje kasowe"},
                    {6, "Operacje magazynowe"},
                    {7, "Opłaty inne, monity"},
                    {8, "Kontakty z klientem"}
                };
                return types;
            }
        }
        #endregion
        public override IList<ICriterion> BuildCriterions()
        {
            IList<ICriterion> criterions = base.BuildCriterions();
            if (!string.IsNullOrEmpty(this.Name))
            {
                // This is a substring match: Name "kasa" yields the pattern "%kasa%".
                criterions.Add(Expression.Like("Name", "%" + this.Name + "%"));
            }
            // A value of 0, the empty Types entry, adds no Type condition; any positive key
            // filters by equality.
            if (this.ReferTo > 0)
            {
                criterions.Add(Expression.Eq("Type", this.ReferTo));
            }
            return criterions;
        }
        public override void ClearCriterions()
        {
            base.ClearCriterions();
            // Resetting to null and 0 makes the next BuildCriterions add no name or type
            // condition.
            this.Name = null;
            this.ReferTo = 0;
        }
    }
}
