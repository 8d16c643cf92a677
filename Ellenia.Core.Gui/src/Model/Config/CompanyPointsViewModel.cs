/*
 * Shows the company's points as a list that loads 100 rows at a time through the company service's
 * data loader. Add, edit and delete each open an update dialog or ask for confirmation. After a
 * confirmed change they reload the list, fetch the logged-in company again and pass it to the
 * principal's SetPoint. All three commands are gated on the parent view's IsActive(1), and
 * refreshing command state here also refreshes the parent's commands.
 */
using System;
using System.Collections.Generic;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Helpers;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Properties;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;

namespace Ellenia.Core.Gui.Model.Config
{
    public class CompanyPointsViewModel : ListViewModel<Company>
    {
        /// <summary>
        /// Obtained from the service locator and used for paging, creating, reading and deleting
        /// points.
        /// </summary>
        readonly ICompanyService _companyService;
        /// <summary>
        /// Owner view; it gates the commands, receives cascaded command refreshes and is refreshed
        /// after a main point is edited.
        /// </summary>
        private readonly CompanyViewModel _parentView;

        public CompanyPointsViewModel(CompanyViewModel parentView)
        {
            _companyService = ServiceLocator.GetService<ICompanyService>();
            _parentView = parentView;
            // Both fields are assigned first because BuildItems and the command predicates read
            // them.
            Initialize();
        }

        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            // Edit and delete also need IsSelectedItem, so they stay disabled until a row is
            // selected; add needs only the parent gate.
            return mcBuilder.AddNewCommand(new DelegateCommand(OnAddNewPos),
                                    Resources.CMD_COMPANY_POS_ADD, Resources.CMD_COMPANY_POS_ADD_TOOLTIP, "515", "add.png", System.Windows.Input.Key.Insert,
                                    () => _parentView.IsActive(1))
                    .AddNewCommand(new DelegateCommand(OnEditPos, IsSelectedItem),
                                    Resources.CMD_COMPANY_POS_EDIT, Resources.CMD_COMPANY_POS_EDIT_TOOLTIP, "515", "edit.png", System.Windows.Input.Key.Return,
                                    () => _parentView.IsActive(1))
                    .AddNewCommand(new DelegateCommand(OnDeletePos, IsSelectedItem),
                                    Resources.CMD_COMPANY_POS_DEL, Resources.CMD_COMPANY_POS_DEL_TOOLTIP, "515", "delete.png", System.Windows.Input.Key.Delete,
                                    () => _parentView.IsActive(1))
                .ToList();
        }

        public override void RefreshCommandsState()
        {
            base.RefreshCommandsState();
            // The parent may be null here, so the cascade is skipped in that case.
            if (_parentView != null)
                _parentView.RefreshCommandsState();
        }

        protected override IList<Company> BuildItems()
        {
            // A virtualizing collection with a page size of 100, fed by the loader the service
            // returns for Company.
            return new VirtualizingCollection<Company>(_companyService.GetDataLoader(typeof(Company)), 100);
        }

        public void Refresh()
        {
            RefreshItems();
            // After the reload the first row is selected.
            SelectedIndex = 0;
        }

        void OnAddNewPos()
        {
            // The new point is created by the company returned from GetCompany(false), not built
            // here.
            var company = _companyService.GetCompany(false).NewPoint();
            var model = new CompanyUpdateViewModel(company);
            if (model.Show())
            {
                // Runs only when the dialog reports success, so a cancelled dialog leaves both the
                // list and the principal unchanged.
                RefreshItems();
                company = _companyService.GetCompany(PrincipalHelper.Identity.Company.Id, false);
                // The company is read again by the identity's company id, so the principal holds
                // data that includes the saved point.
                PrincipalHelper.Principal.SetPoint(company);
            }
        }

        void OnEditPos()
        {
            var model = new CompanyUpdateViewModel(SelectedItem);
            if (model.Show())
            {
                // Only a main point also makes the parent view refresh; any other point reloads
                // just this list.
                if (SelectedItem.IsMain)
                    _parentView.Refresh();

                RefreshItems();
                var company = _companyService.GetCompany(PrincipalHelper.Identity.Company.Id, false);
                PrincipalHelper.Principal.SetPoint(company);
            }
        }

        void OnDeletePos()
        {
            try
            {
                // The main point and the current point are refused with a message before any
                // confirmation is asked for.
                if (SelectedItem.IsMain)
                {
                    MessageBox.ShowMessage("Główny punkt obsługi klienta nie może zostać usunięty.");
                    return;
                }
                if (SelectedItem.IsCurrent)
                {
                    MessageBox.ShowMessage("Nie można usunąć bieżącego punktu obsługi klienta.");
                    return;
                }
                if (MessageBox.ShowQuestion("Czy na pewno chcesz usunąć dane wybranego punktu obsługi klienta?"))
                {
                    // Besides the point id, the call passes the logged-in company id and the user
                    // name taken from the identity as a GenericIdentity.
                    _companyService.DeleteCompany(SelectedItem.Id, PrincipalHelper.Identity.Company.Id, ((System.Security.Principal.GenericIdentity)PrincipalHelper.Identity).Name);
                    RefreshItems();
                    var company = _companyService.GetCompany(PrincipalHelper.Identity.Company.Id, false);
                    PrincipalHelper.Principal.SetPoint(company);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the checks, the delete or the reload ends up in this error
                // dialog, and nothing later in the try block runs.
                MessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
