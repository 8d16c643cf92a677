/*
 * A filter for precious-metal item rows that adds equality criteria on Category and Trial to the
 * criteria built by the base point filter.
 */
using System.Collections.Generic;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Gui.Model.Common;

namespace Ellenia.Pawnshop.Gui.Model {
    public class PreciousMetalsItemsFilterModel : PointFilterModel {

        #region Private fields

        private int _category;
        private int _trial;

        #endregion

        #region Properties

        public int Category {
            get { return _category; }
            set { SetProperty(ref _category, value, () => Category); }
        }

        public int Trial {
            get { return _trial; }
            set { SetProperty(ref _trial, value, () => Trial); }
        }

        #endregion

        #region Override methods

        /// <summary>
        /// Both criteria are always added, so a value of 0 still filters for category or trial 0
        /// rather than dropping the condition.
        /// </summary>
        public override IList<ICriterion> BuildCriterions() {
            var result = base.BuildCriterions();

            result.Add(Expression.Eq("Category", Category));
            result.Add(Expression.Eq("Trial", Trial));

            return result;
        }

        #endregion

    }
}
