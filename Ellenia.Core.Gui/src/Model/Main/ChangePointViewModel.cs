/*
 * Lets the user choose a service point from the companies assigned to the current identity. Save
 * stays disabled until a row is selected, and the default action on a selected row executes Save
 * directly. PointsViewModel loads its rows during its own construction and reports selection
 * changes to the owning dialog. The dialog's Company property then hands back the selected company
 * with the list's TotalCount copied onto it.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.Main;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using System;
using System.Linq;
using System.Windows.Controls;

namespace Ellenia.Core.Gui.Model.Main
{
    public class ChangePointViewModel : DialogModel
    {
        private PointsViewModel _points;

        public ChangePointViewModel()
            : base(new ChangePointView())
        {
            SaveText = "Wybierz punkt obsługi klienta";
            SaveEnabled = false;
            Points = new PointsViewModel(this);
        }

        public PointsViewModel Points
        {
            get { return _points; }
            set
            {
                SetProperty(ref _points, value, () => Points);
            }
        }

        /// <summary>
        /// Each read writes TotalCount onto the selected Company object itself, so the caller gets
        /// the same instance the list holds.
        /// </summary>
        public Company Company
        {
            get
            {
                Company company = Points.SelectedItem;
                company.TotalCount = Points.TotalCount;
                return company;
            }
        }
    }

    public class PointsViewModel : ListViewModel<Company>
    {
        private readonly ICompanyService _configService;
        private readonly ChangePointViewModel _parent;

        public PointsViewModel(ChangePointViewModel parent)
        {
            // The parent is assigned before Initialize, so the overrides that use it have it in
            // place.
            _parent = parent;
            _configService = ServiceLocator.GetService<ICompanyService>();
            Initialize();
        }

        public int TotalCount { get; set; }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // TotalCount counts the result of GetCompanies called with a null array, cast so that
            // the array overload is chosen. Items is loaded through the same overload with the
            // identity's point ids.
            int[] ids = PrincipalHelper.Identity.Points;
            var all = _configService.GetCompanies((int[])null);
            TotalCount = all.Count();
            Items = _configService.GetCompanies(ids);
        }   

        protected override void OnSelectedItemChanged()
        {
            base.OnSelectedItemChanged();
            // Keeps the dialog's Save button in step with the selection: enabled only while a row
            // is selected.
            _parent.SaveEnabled = SelectedItem != null;
        }

        protected override void OnDefault()
        {
            base.OnDefault();
            if (SelectedItem != null)
            {
                _parent.SaveCommand.Execute(null);
            }
        }
    }
}
