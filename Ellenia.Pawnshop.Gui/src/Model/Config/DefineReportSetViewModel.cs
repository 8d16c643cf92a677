/*
 * Edits the description and the checked accounting reports of each report set in a dialog.
 * OnInitialize turns every stored set into a ReportSetViewModel holding one ReportItem per entry
 * of ReportNames.AccountingReports. An item is checked when the set's Reports string contains that
 * report's id wrapped in semicolons. OnSaving writes the checked ids back in the same
 * semicolon-delimited form, saves all sets and resets the report sets held by Global. The id
 * passed to the constructor picks which set is selected first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.Reports;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    public class DefineReportSetViewModel : DialogModel
    {
        #region Constructor

            public DefineReportSetViewModel(int id = 0)
                : base(new DefineReportSetView())
            {
                // Zero by default; it is used only to choose the initially selected set.
                _id = id;
                _configurationService = ServiceLocator.GetService<IConfigurationService>();
            }

        #endregion

        #region Properties

            public IList<ReportSetViewModel> Items { get; set; }

            public ReportSetViewModel SelectedItem
            {
                get { return _selectedItem; }
                set { SetProperty(ref _selectedItem, value, () => SelectedItem); }
            }

        #endregion

        #region Fields

            private readonly IConfigurationService _configurationService;

            private readonly int _id;

            private ReportSetViewModel _selectedItem;

        #endregion

        #region Methods

            protected override void OnInitialize()
            {
                base.OnInitialize();

                var reportSets = _configurationService.GetReportSets();

                // For a stored Reports value of ";3;7;", reports 3 and 7 are checked; the
                // surrounding semicolons keep report 3 from matching inside ";37;". A null Reports
                // value leaves every report unchecked.
                Items = reportSets
                    .Select(x =>
                        new ReportSetViewModel 
                        { 
                            Id = x.Id,
                            Description = x.Description,
                            Reports = ReportNames.AccountingReports
                                .Select(r =>new ReportItem
                                    {
                                        Id = r.Item1,
                                        Group = r.Item2,
                                        Template = r.Item3,
                                        IsChecked = x.Reports?.Contains(string.Format(";{0};", r.Item1)) ?? false
                                    }
                                )
                                .ToList()
                        })
                    .ToList();

                // Falls back to the first set when no set has that id, and to null when there are
                // no sets at all.
                SelectedItem = Items.FirstOrDefault(x => x.Id == _id) ?? Items.FirstOrDefault();
            }

            protected override bool OnValidate(int page)
            {
                // Only a set with a blank description and at least one checked report fails, while
                // a blank set with nothing checked passes. On failure the first such set is made
                // the selected set.
                if (!Validate(() => Items,
                    x => x.Any(y => 
                        string.IsNullOrWhiteSpace(y.Description) &&
                        y.Reports.Any(r => r.IsChecked)), "Wprowadź nazwę zestawu"))
                {
                    SelectedItem = Items.FirstOrDefault(y => 
                        string.IsNullOrWhiteSpace(y.Description) &&
                        y.Reports.Any(r => r.IsChecked));
                }

                return base.OnValidate(page);
            }

            protected override bool OnSaving()
            {
                // Each set is rebuilt from its id. With reports 3 and 7 checked, Reports becomes
                // ";3;7;", and with none checked it becomes ";;".
                var sets = Items.Select(x => 
                    new ReportSet(x.Id) 
                    {
                        Description = x.Description,
                        Reports = ";" + string.Join(";", x.Reports.Where(r => r.IsChecked).Select(r => r.Id)) + ";"
                    }).ToList();

                _configurationService.SaveReportSets(sets);

                Global.ResetReportSets();

                return base.OnSaving();
            }

        #endregion
    }
}
