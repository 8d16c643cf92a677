/*
 * Narrows the base filter to the current pawnshop by adding an IdPawnshop equality criterion. The
 * description gets the pawnshop's symbol only when more than one pawnshop exists.
 */
using System.Collections.Generic;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model.Criteria;
namespace Ellenia.Pawnshop.Gui.Model.Common
{
    public class PawnshopFilterModel : FilterModel
    {
        public override IList<ICriterion> BuildCriterions()
        {
            IList<ICriterion> criterions = base.BuildCriterions();
            criterions.Add(Expression.Eq("IdPawnshop", Global.PawnshopId));
            if (Global.Pawnshop.TotalCount > 1)
            {
                this.CriterionDescription += "Punkt: " + Global.Pawnshop.Symbol;
            }
            return criterions;
        }
    }
}
