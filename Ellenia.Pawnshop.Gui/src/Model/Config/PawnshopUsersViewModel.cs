/*
 * The list of users shown on the USERS page of the parent PawnshopViewModel, with add, edit and
 * delete commands. Rows are loaded lazily through the configuration service, and the list is
 * reloaded after each successful dialog. Command availability depends on the parent's active page.
 * Editing the logged-in user forces a logout so the changes take effect.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Gui.Properties;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    /// <summary>
    /// Użytkownicy
    /// </summary>
	public class PawnshopUsersViewModel : ListViewModel<User> {
		#region Fields

		private IConfigurationService _configService;
		private PawnshopViewModel _parentView;

		#endregion

		#region Constructors

		/// <summary>
		/// The service and the parent are stored before Initialize, so the command lambdas and
		/// BuildItems have what they read.
		/// </summary>
		public PawnshopUsersViewModel(PawnshopViewModel parentView) {
			_configService = Core.Services.Model.ServiceLocator.GetService<IConfigurationService>();
			_parentView = parentView;
			Initialize();
		}

		#endregion

		#region Methods

		protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
		{
			// All three commands require the USERS page to be active. Edit and Delete also require
			// a selected row.
			return mcBuilder
				.AddNewCommand(new DelegateCommand(OnAddNewUser),
					Resources.CMD_USERS_ADD, Resources.CMD_USERS_ADD_TOOLTIP,
					Properties.Resources.RIBBONCOMMANDS_MODULEGROUPNAME_CONFIG,
					"add.png", Key.Insert,
					() => _parentView.IsActive((int)PawnshopViewModel.Page.USERS))
				.AddNewCommand(new DelegateCommand(OnEditUser, IsSelectedItem),
					Resources.CMD_USERS_EDIT, Resources.CMD_USERS_EDIT_TOOLTIP,
					Properties.Resources.RIBBONCOMMANDS_MODULEGROUPNAME_CONFIG,
					"edit.png", Key.Enter, () => _parentView.IsActive((int)PawnshopViewModel.Page.USERS))
				.AddNewCommand(new DelegateCommand(OnDeleteUser, IsSelectedItem),
					Resources.CMD_USERS_DEL, Resources.CMD_USERS_DEL_TOOLTIP,
					Properties.Resources.RIBBONCOMMANDS_MODULEGROUPNAME_CONFIG,
					"delete.png", Key.Delete,
					() => _parentView.IsActive((int)PawnshopViewModel.Page.USERS))
				.ToList();
		}

		public override void RefreshCommandsState()
		{
			base.RefreshCommandsState();

			// Command state changes here are passed on to the parent view.
			if (_parentView != null)
				_parentView.RefreshCommandsState();
		}

		///<inheritdoc />
		protected override IList<User> BuildItems() {
			// Rows are loaded through the service's data loader for the User type and wrapped in a
			// VirtualizingCollection.
			return new VirtualizingCollection<User>(_configService.GetDataLoader(typeof(User)));
		}

		public void Refresh() {
			RefreshItems();
			// Reloading resets the selection to the first row.
			SelectedIndex = 0;
		}

		#region Commands Actions

		public void OnAddNewUser() {
			var user = new UserUpdateViewModel();
			// The dialog is given 0 as the user id where editing passes a real id.
			if (user.Show(0)) RefreshItems();
		}

		public void OnEditUser() {
			var user = new UserUpdateViewModel();
			// A cancelled dialog leaves the list as it is.
			if (!user.Show(SelectedItem.Id)) return;

			RefreshItems();

			// Jeżeli jest current user to od razu wylogować
			if (user.IsCurrentUser) {
				MessageBox.ShowMessage("Dokonano zmiany danych aktualnie zalogowanego użytkownika. \nAby zmiany odniosły skutek należy ponownie zalogować się do programu.", false);
				MainWindowModel.Current.LogoutUser();
			}
		}

		public void OnDeleteUser() {
			// Users flagged Internal are refused before any confirmation is asked.
			if (SelectedItem.Internal) {
				MessageBox.ShowMessage("Administrator nie może zostać usunięty", false);
				return;
			}

			if (MessageBox.ShowQuestion("Czy na pewno chcesz usunąć dane wybranego użytkownika?")) {
				// The delete call carries the pawnshop id and the current user's name, and the
				// list is reloaded afterwards.
				_configService.DeleteUser(SelectedItem.Id, Global.PawnshopId, PrincipalHelper.Identity.Name);
				RefreshItems();
			}
		}
		#endregion
		#endregion
	}
}
