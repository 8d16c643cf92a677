/*
 * Narrows a filter to the signed-in user's company. It also adds a helper for a document-number
 * criterion that matches either of two parsed forms.
 */
using System.Collections.Generic;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;

namespace Ellenia.Core.Gui.Model.Common
{
    public class PointFilterModel : FilterModel
    {
        public override IList<ICriterion> BuildCriterions()
        {
            // The base list must accept additions, because the company criterion is appended to
            // it.
            var criterionList = base.BuildCriterions();
            
            var identity = PrincipalHelper.Identity;

            criterionList.Add(Expression.Eq("IdCompany", identity.Company.Id));
            // The point label goes into the description only when the company's TotalCount exceeds
            // 1.
            if (identity.Company.TotalCount > 1)
            {
                CriterionDescription = CriterionDescription + "Punkt: " + identity.Company.Symbol;
            }
            
            return criterionList;
        }
        protected ICriterion DocNumberCriterion(string property, string docNumber)
        {
            Number alternativeNumber;
            Number number = Number.Parse(docNumber, out alternativeNumber);

            // When parsing also yields an alternative number, a match on either form passes.
            if (alternativeNumber != null)
                return Expression.Or(Expression.Like(property, number), Expression.Like(property, alternativeNumber));
            else
                return Expression.Like(property, number);            
        }        
    }
}
