/*
 * Narrows a pawnshop filter to one customer by adding an IdCustomer equality test to the base
 * criteria, and keeps that id when the filter is cleared.
 */
using System.Collections.Generic;
using Ellenia.Core.Services.Model.Criteria;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class CustomerDetailsFilterModel : Common.PawnshopFilterModel
    {
        public CustomerDetailsFilterModel()
        {
            IdCustomer = 0;
        }

        public int? IdCustomer { get; set; }

        public override IList<ICriterion> BuildCriterions()
        {
            var criterions = base.BuildCriterions();

            // A null IdCustomer adds nothing, but the constructor's 0 is not null, so it still
            // yields an IdCustomer = 0 criterion.
            if (IdCustomer.HasValue) 
                criterions.Add(Expression.Eq("IdCustomer", IdCustomer.Value));
             
            return criterions;
        }

        public override void ClearCriterions()
        {
            var idCustomer = IdCustomer;
            base.ClearCriterions();

            // After clearing, the customer criterion is kept.
            IdCustomer = idCustomer;            
        }
    }
}
