/*
 * Keeps the accounting report filter on top of the period filter: the chosen report set id, a flag
 * that enables the filter, and the report sets offered for choice. ReportSets is rebuilt from the
 * global list on every read. Because of that, raising a change notification after the
 * define-report-set dialog confirms is enough to refresh bound views. Clearing the criteria resets
 * the selection to 0, the same value the constructor sets. GetPoints and the description helper
 * read the current principal's identity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Pawnshop.Gui.Model.Config;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using System.Windows.Input;

namespace Ellenia.Pawnshop.Gui.Model
{
    public partial class AccountingFilterModel : PeriodFilterModel
    {
        public AccountingFilterModel()
        {
            this.ReportSetId = 0;
            this.EnableFilter = true;

            // The command opens the define-report-set dialog with id 0, while DefineReportSets
            // lets a caller pass an id.
            this.DefineReportSetsCommand = new DelegateCommand(OnDefineReportSet);
        }

        #region Properties

        private int _reportSetId;
        public int ReportSetId
        {
            get { return _reportSetId; }
            set { SetProperty(ref _reportSetId, value, () => ReportSetId); }
        }

        private bool _enableFilter;
        /// <summary>
        /// Определяет доступно ли ТОО выбору. True - доступно, False - недоступно.
        /// </summary>
        public bool EnableFilter
        {
            get { return _enableFilter; }
            set { SetProperty(ref _enableFilter, value, () => EnableFilter); }
        }

        public IList<ReportSet> ReportSets
        {
            get
            {
                // Sets with a null or empty description are left out, and the list is a fresh copy
                // on each get.
                return Global.ReportSets
                    .Where(x => !String.IsNullOrEmpty(x.Description))
                    .ToList();
            }
        }


        #endregion

        #region Method

        public override IList<ICriterion> BuildCriterions()
        {
            return base.BuildCriterions();
        }

        // The overload BuildCriterions(int reportId, out string) and its helpers are in
        // AccountingFilterModel.ReportCriteria.cs, left out of the build (RegistryType is defined
        // nowhere in this program); the pawnshop's reports (ReportNames.AccountingReports) take the
        // period and points of this filter.

        public Int32[] GetPoints()
        {
            var lIdentity = PrincipalHelper.Identity;
            var points = lIdentity.Points;

            // A non-null empty point list becomes a one-element array holding the company id,
            // whereas a null list is returned unchanged.
            if (points != null && !points.Any())
                return new int[] {Global.IdCompany};

            return points;
        }

        public override void ClearCriterions()
        {
            base.ClearCriterions();

            // This runs after the base reset, so the report set selection returns to 0 whatever
            // the base does.
            this.ReportSetId = 0;
        }

        #endregion

        #region Commands

        public ICommand DefineReportSetsCommand { get; set; }

        private void OnDefineReportSet()
        {
            var viewModel = new DefineReportSetViewModel(0);

            if (viewModel.Show())
            {
                // The notification is raised only when Show returns true, so the bound list
                // re-reads the global sets after a confirmed edit.
                OnPropertyChanged(() => ReportSets);
            }
        }

        public void DefineReportSets(int id)
        {
            var viewModel = new DefineReportSetViewModel(id);

            if (viewModel.Show())
            {
                OnPropertyChanged(() => ReportSets);
            }
        }

        /// <summary>
        /// Заполняет описание состояния для видов складской самообработки
        /// </summary>        
        internal void StateOnlyCritrionDescription()
        {
            var lIdentity = PrincipalHelper.Identity;

            // The description is replaced only when there is more than one company. Otherwise the
            // date text below is appended to the existing description.
            if (lIdentity.Company.TotalCount > 1)
                this.CriterionDescription = "Punkt: " + lIdentity.Company.Symbol;

            // With no end date the current date is used, for example "Stan na dzień:" followed by
            // today in short format.
            this.CriterionDescription += String.Format("  Stan na dzień: {0}", (this.ToDate ?? DateTime.Now).ToShortDateString());
        }

        #endregion

        #region Main

        private static Object _sync = new Object();

        #endregion
    }
}
