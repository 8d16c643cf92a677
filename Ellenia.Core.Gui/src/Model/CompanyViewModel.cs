/*
 * Backs the company module screen. It loads the company when initialized, derives a display
 * address and VAT text from it, and hosts two child view models for users and points. Their
 * commands are appended after this module's own edit command. SelectedPage selects which child is
 * refreshed. After a confirmed edit, Refresh reloads the company and re-sets the principal's
 * point, then RefreshDetails refreshes only the child shown on the current page.
 */
using System;
using System.Collections.Generic;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Model.Config;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Security;

namespace Ellenia.Core.Gui.Model
{
    public class CompanyViewModel : ModuleViewModel
    {
        private readonly ICompanyService _companyService;

        /// <summary>
        /// Stored exactly as passed in; the child view models receive this instance and can reach
        /// these callbacks and AllPermissions through it.
        /// </summary>
        public Action CurrUserModified;
        public Action AnyUserModified;

        public CompanyViewModel(IList<Permission> allPermissions, Action currUserModified, Action anyUserModified, Func<CoreSettings> getSettings)
        {
            AllPermissions = allPermissions;
            CurrUserModified = currUserModified;
            AnyUserModified = anyUserModified;

            _companyService = ServiceLocator.GetService<ICompanyService>();

            // Both children must exist before BuildCommands runs, because it reads their Commands
            // lists.
            CompanyUsersViewModel = new CompanyUsersViewModel(this, getSettings);
            CompanyPointsViewModel = new CompanyPointsViewModel(this);
            // Sets the backing field directly so construction skips the setter's RefreshDetails
            // and RefreshCommandsState calls.
            _selectedPage = 0;
        }

        protected override void OnInitialize()
        {
            // Loaded before base.OnInitialize; the Company setter dereferences Address, so a null
            // company would throw here.
            Company = _companyService.GetCompany(false);
            base.OnInitialize();
        }

        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            // The edit command comes first, followed by the users child's commands and then the
            // points child's commands, in that order.
            var commands = mcBuilder
                .AddNewCommand(new DelegateCommand(OnEditCompany), Properties.Resources.CMD_COMPANY_EDIT, Properties.Resources.CMD_COMPANY_EDIT_TOOLTIP, "510", "edit.png")
                .ToList();

            foreach (var command in CompanyUsersViewModel.Commands)
                commands.Add(command);

            foreach (var command in CompanyPointsViewModel.Commands)
                commands.Add(command);

            return commands;
        }
        
        public bool IsActive(int page)
        {
            return page == _selectedPage;
        }

        protected virtual void RefreshDetails()
        {
            // Page 0 refreshes users and page 1 refreshes points; any other value refreshes
            // nothing.
            switch (SelectedPage)
            {
                case 0:
                    this.CompanyUsersViewModel.Refresh();
                    break;

                case 1:
                    this.CompanyPointsViewModel.Refresh();
                    break;
            }
        }

        public void Refresh()
        {
            Company = _companyService.GetCompany(false);

            var currPoint = PrincipalHelper.Identity.Company.Id;
            // Reuses the loaded company when the identity's point is that company; otherwise it
            // fetches the point by id. For example, identity point 7 and company id 1 lead to
            // GetCompany(7, false).
            var current = currPoint == Company.Id ? Company : _companyService.GetCompany(currPoint, false);
            PrincipalHelper.Principal.SetPoint(current);
        }

        public void OnEditCompany()
        {
            var viewModel = new CompanyUpdateViewModel(_companyService.GetCompany(false));
            // The company and details are reloaded only when the dialog returns true.
            if (viewModel.Show())
            {
                Refresh();
                RefreshDetails();
            }
        }
        
        #region Properties

        public IList<Permission> AllPermissions { get; set; }
        public CompanyUsersViewModel CompanyUsersViewModel { get; set; }
        public CompanyPointsViewModel CompanyPointsViewModel { get; set; }


        private int _selectedPage;
        public int SelectedPage
        {
            get { return _selectedPage; }
            set
            {
                SetProperty(ref _selectedPage, value, () => SelectedPage);
                // These run on every assignment, even when SetProperty sees no change.
                RefreshDetails();
                RefreshCommandsState();
            }
        }

        private Company _company;
        public Company Company
        {
            get { return _company; }
            set
            {
                SetProperty(ref _company, value, () => Company);
                // Address is a derived copy, updated only through this setter.
                Address = _company.Address.ToString();

                // VatPayerInfo is computed, so its change must be raised by hand.
                OnPropertyChanged(() => VatPayerInfo);
            }
        }

        private string _address;
        public string Address
        {
            get { return _address; }
            set { SetProperty(ref _address, value, () => Address); }
        }

        public string VatPayerInfo
        {
            // Returns null for non-VAT payers, so nothing is shown.
            get { return Company.VatPayer ? "Firma jest płatnikiem VAT" : null; }
        }

        public bool PointsVisible
        {
            // Points are visible only when the current licence id is positive.
            get { return License.Current.Id > 0; }
        }

        #endregion
    }
}
