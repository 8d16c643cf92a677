/*
 * Holds the user's store-list filter inputs and turns them into query criteria. Each property
 * setter goes through SetProperty with its own name. BuildCriterions takes the base criteria list
 * and adds fixed conditions, then one optional condition each for contract number, category and
 * description. ClearCriterions nulls the category and description before the base reset.
 */
namespace Ellenia.Pawnshop.Gui.Model.Store
{
    using System.Collections.Generic;
    using Core.Services.Model.Criteria;
    using Gui.Model.Common;
    using Core.Gui.Model.Common;

    public class StoreListFilterModel : PointFilterModel
    {
        private ThingCategoryViewModel _category;
        private string _description;
        private string _contractNo;

        public IList<ThingCategoryViewModel> ThingCategories
        {
            get { return Global.ThingCategoriesTree[1]; }
        }

        public ThingCategoryViewModel Category
        {
            get
            {
                return _category;
            }
            set
            {
                SetProperty(ref _category, value, () => Category);
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                SetProperty(ref _description, value, () => Description);
            }
        }

        public string ContractNo
        {
            get
            {
                return _contractNo;
            }
            set
            {
                SetProperty(ref _contractNo, value, () => ContractNo);
            }
        }

        public override IList<ICriterion> BuildCriterions()
        {
            var criterions = base.BuildCriterions();
            // These two conditions are added on every call, whatever the inputs: the OutDate field
            // must be null and Status must be one of three contract statuses.
            criterions.Add(Expression.IsNull("OutDate"));
            criterions.Add(Expression.In("Status", new[] { (int)ContractStatus.Normal, (int)ContractStatus.AwaitingSale, (int)ContractStatus.AwaitingCommission}));
            if (!string.IsNullOrWhiteSpace(ContractNo)) criterions.Add(DocNumberCriterion("ContractNo", ContractNo));
            // Matches items whose category or parent category equals the selected Id; an Id of
            // zero or below adds no category condition.
            if (Category != null && Category.Id > 0) criterions.Add(Expression.Or(Expression.Eq("Category", Category.Id),
                                            Expression.Eq("CategoryParent", Category.Id)));
            // One text box serves two fields: a multi-pattern like on Description, or an exact
            // Barcode match. Unlike ContractNo, whitespace-only text still adds this condition.
            if (!string.IsNullOrEmpty(Description)) criterions.Add(Expression.Or(Expression.MultiLike("Description", Description), Expression.Eq("Barcode", Description)));

            return criterions;
        }

        public override void ClearCriterions()
        {
            Category = null;
            Description = null;
            base.ClearCriterions();
        }
    }
}
