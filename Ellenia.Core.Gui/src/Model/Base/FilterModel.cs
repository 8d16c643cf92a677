/*
 * Base for filter objects. Subclasses override BuildCriterions to turn their fields into query
 * criteria and ClearCriterions to reset them; the base yields no criteria and blanks
 * CriterionDescription.
 */
using System.Collections.Generic;
using Ellenia.Core.Services.Model.Criteria;

namespace Ellenia.Core.Gui.Model.Base
{
    public class FilterModel : ViewModel
    {
        #region Overrides

        public virtual IList<ICriterion> BuildCriterions()
        {
            CriterionDescription = string.Empty;
            return new List<ICriterion>();
        }

        public virtual void ClearCriterions()
        {
            CriterionDescription = string.Empty;
        }

        public string CriterionDescription { get; set; }

        #endregion
    }
}
