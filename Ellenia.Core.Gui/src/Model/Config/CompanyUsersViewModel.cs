/*
 * Shows the active users of type 0 as a list that loads 100 rows at a time through the user
 * service. Commands to add, edit, delete and block are gated on the parent view's IsActive(0). Add
 * and edit open CompanyUserUpdateViewModel with the parent's permission list and the settings
 * getter. Every successful change calls the parent's AnyUserModified and then reloads the list.
 * RefreshItems is overridden to set the filter criteria on the collection instead of reloading it
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Helpers;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Properties;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;

namespace Ellenia.Core.Gui.Model.Config
{
    public class CompanyUsersViewModel : ListViewModel<User>
    {
        readonly IUserService _userService;
        /// <summary>
        /// Supplies the permission list and the gate for the commands, and is told about user
        /// changes.
        /// </summary>
        private readonly CompanyViewModel _parentView;
        /// <summary>
        /// Passed on as it is to each user dialog rather than read here.
        /// </summary>
        private readonly Func<CoreSettings> _getSettings;

        public CompanyUsersViewModel(CompanyViewModel parentView, Func<CoreSettings> getSettings)
        {
            _userService = ServiceLocator.GetService<IUserService>();
            _parentView = parentView;
            _getSettings = getSettings;
            Initialize();
        }

        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            // Every command except add also needs a selected row.
            return mcBuilder.AddNewCommand(new DelegateCommand(OnAddNewUser),
                                    Resources.CMD_USERS_ADD, Resources.CMD_USERS_ADD_TOOLTIP, "520", "add.png", System.Windows.Input.Key.Insert,
                                    () => _parentView.IsActive(0))
                    .AddNewCommand(new DelegateCommand(OnEditUser, IsSelectedItem),
                                    Resources.CMD_USERS_EDIT, Resources.CMD_USERS_EDIT_TOOLTIP, "520", "edit.png", System.Windows.Input.Key.Return,
                                    () => _parentView.IsActive(0))
                    .AddNewCommand(new DelegateCommand(OnDeleteUser, IsSelectedItem),
                                    Resources.CMD_USERS_DEL, Resources.CMD_USERS_DEL_TOOLTIP, "520", "delete.png", System.Windows.Input.Key.Delete,
                                    () => _parentView.IsActive(0))
                    .AddNewCommand(new DelegateCommand(OnBlockUser, IsSelectedItem),
                                    Resources.CMD_USERS_BLOCK, Resources.CMD_USERS_BLOCK_TOOLTIP, "520", "lock.png", System.Windows.Input.Key.F4,
                                    () => _parentView.IsActive(0))
                .ToList();
        }

        public override void RefreshCommandsState()
        {
            base.RefreshCommandsState();
            // The parent may be null, in which case only this view's commands are refreshed.
            if (_parentView != null)
                _parentView.RefreshCommandsState();
        }

        protected override IList<User> BuildItems()
        {
            // Page size 100; the filter is applied later, in RefreshItems.
            return new VirtualizingCollection<User>(_userService.GetDataLoader(typeof(User)), 100);
        }

        protected override void RefreshItems()
        {
            // The wait cursor is shown until the using block disposes the OverrideCursor, even if
            // the filter call throws.
            using (new OverrideCursor(System.Windows.Input.Cursors.Wait))
            {
                // The selection is cleared so that no row from before the reload stays selected.
                SelectedItem = null;
                // If Items is not a virtualizing collection, no filter is applied and only the
                // selection and CountDesc are updated.
                var itms = Items as IVirtualizingCollection<User>;
                if (itms != null)
                    ((ICriterionable)itms).Where(new[] { Expression.Eq("IsActive", true),
                               Expression.Eq("Type", 0) });
                // Raised by hand because the row count can change after the filter is applied.
                OnPropertyChanged(() => CountDesc);
            }
        }

        public void Refresh()
        {
            RefreshItems();
            SelectedIndex = 0;
        }

        public void OnAddNewUser()
        {
            var model = new CompanyUserUpdateViewModel(_parentView.AllPermissions, _getSettings);
            // Passing null opens the dialog for a new user; editing passes the selected user's
            // Symbol instead.
            if (model.Show(null))
            {
                _parentView.AnyUserModified();
                RefreshItems();
            }
        }

        public void OnEditUser()
        {
            var model = new CompanyUserUpdateViewModel(_parentView.AllPermissions, _getSettings);
            if (model.Show(SelectedItem.Symbol))
            {
                _parentView.AnyUserModified();
                RefreshItems();
                // When the edited user is the one logged in, a message says the changes take
                // effect after logging in again, and the parent is told through CurrUserModified.
                if (model.IsCurrentUser)
                {
                    MessageBox.ShowMessage("Dokonano zmiany danych aktualnie zalogowanego użytkownika. \nAby zmiany odniosły skutek należy ponownie zalogować się do programu.");
                    _parentView.CurrUserModified();
                }
            }
        }

        public void OnDeleteUser()
        {
            // Internal users are refused before the confirmation question, both here and in
            // OnBlockUser.
            if (SelectedItem.Internal)
            {
                MessageBox.ShowMessage("Administrator nie może zostać usunięty");
                return;
            }
            if (MessageBox.ShowQuestion("Czy na pewno chcesz usunąć dane wybranego użytkownika?"))
            {
                // The current company id and the user name taken from the GenericIdentity go with
                // the user id.
                _userService.DeleteUser(SelectedItem.Id, PrincipalHelper.Identity.Company.Id, ((GenericIdentity)PrincipalHelper.Identity).Name);
                _parentView.AnyUserModified();
                RefreshItems();
            }
        }

        public void OnBlockUser()
        {
            if (SelectedItem.Internal)
            {
                MessageBox.ShowMessage("Administrator nie może zostać zablokowany");
                return;
            }
            if (MessageBox.ShowQuestion("Czy na pewno chcesz zablokować wybranego użytkownika?"))
            {
                // Passes the negation of the current IsBlocked flag, so on a blocked user the same
                // command unblocks.
                _userService.BlockUser(SelectedItem.Id, !SelectedItem.IsBlocked, PrincipalHelper.Identity.Company.Id, ((GenericIdentity)PrincipalHelper.Identity).Name);
                _parentView.AnyUserModified();
                RefreshItems();
            }
        }
    }
}
