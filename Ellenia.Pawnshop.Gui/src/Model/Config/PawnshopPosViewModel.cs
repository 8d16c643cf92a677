/*
 * A list of customer service points (Pawnshop records) shown on one page of the parent
 * PawnshopViewModel, with add, edit and delete commands. Rows are loaded lazily through the
 * configuration service's data loader. Each change made in a dialog reloads the list. Every
 * command is active only while the parent's POS page is the active one, and refreshing command
 * state here also refreshes the parent.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Gui.Properties;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
	/// <summary>
	/// Punkty obsługi klienta
	/// </summary>
	public class PawnshopPosViewModel : ListViewModel<Services.Model.Config.Pawnshop> {
		#region Fields

		private IConfigurationService _configService;
		private PawnshopViewModel _parentView;

		#endregion

		#region Constructors

		/// <summary>
		/// Both fields are set before Initialize, so anything it triggers can already use the
		/// configuration service and the parent view.
		/// </summary>
		public PawnshopPosViewModel(PawnshopViewModel parentView) {
			_configService = Core.Services.Model.ServiceLocator.GetService<IConfigurationService>();
			_parentView = parentView;

			Initialize();
		}

		#endregion

		#region Methods

		protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
		{
			// Add needs only the POS page to be active. Edit (Enter) and Delete (Delete) also need
			// a selected row through IsSelectedItem.
			return mcBuilder
				.AddNewCommand(new DelegateCommand(OnAddNewPos),
					Resources.CMD_PAWNSHOP_POS_ADD, Resources.CMD_PAWNSHOP_POS_ADD_TOOLTIP,
					Properties.Resources.RIBBONCOMMANDS_MODULEGROUPNAME_CONFIG,
					"add.png", Key.Insert, () => _parentView.IsActive((int)PawnshopViewModel.Page.POS))
				.AddNewCommand(new DelegateCommand(OnEditPos, IsSelectedItem),
					Resources.CMD_PAWNSHOP_POS_EDIT, Resources.CMD_PAWNSHOP_POS_EDIT_TOOLTIP,
					Properties.Resources.RIBBONCOMMANDS_MODULEGROUPNAME_CONFIG,
					"edit.png", Key.Enter, () => _parentView.IsActive((int)PawnshopViewModel.Page.POS))
				.AddNewCommand(new DelegateCommand(OnDeletePos, IsSelectedItem),
					Resources.CMD_PAWNSHOP_POS_DEL, Resources.CMD_PAWNSHOP_POS_DEL_TOOLTIP,
					Properties.Resources.RIBBONCOMMANDS_MODULEGROUPNAME_CONFIG,
					"delete.png", Key.Delete, () => _parentView.IsActive((int)PawnshopViewModel.Page.POS))
				.ToList();
		}

		public override void RefreshCommandsState()
		{
			base.RefreshCommandsState();

			// The parent's command state is refreshed as well, so the parent's commands follow
			// changes on this page.
			if (_parentView != null)
				_parentView.RefreshCommandsState();
		}

		///<inheritdoc />
		protected override IList<Services.Model.Config.Pawnshop> BuildItems() {
			// Rows come from the service's generic data loader for the Pawnshop type, wrapped in a
			// VirtualizingCollection rather than loaded as one full list.
			return new VirtualizingCollection<Services.Model.Config.Pawnshop>(_configService.GetDataLoader(typeof(Services.Model.Config.Pawnshop)));
		}

		public void Refresh() {
			RefreshItems();
			// After reloading, selection moves back to the first row.
			SelectedIndex = 0;
		}

		#region Commands Actions

		private void OnAddNewPos() {
			var pos = new PawnshopPosUpdateViewModel();
			// The list is reloaded only when the dialog reports success through Show returning
			// true.
			if (pos.Show()) RefreshItems();
		}

		private void OnEditPos() {
			var pos = new PawnshopPosUpdateViewModel(SelectedItem);
			if (!pos.Show()) {
				return;
			}

			//odświeżenie konfiguracji
			if (SelectedItem.IsMain) _parentView.Refresh();

			RefreshItems();
		}

		private void OnDeletePos() {
			try {
				// The main point and the point currently in use are rejected with a message before
				// any confirmation is asked.
				if (SelectedItem.IsMain) {
					MessageBox.ShowMessage("Główny punkt obsługi klienta nie może zostać usunięty.", false);
					return;
				}

				if (SelectedItem.IsCurrent) {
					MessageBox.ShowMessage("Nie można usunąć bieżącego punktu obsługi klienta.", false);
					return;
				}

				if (MessageBox.ShowQuestion("Czy na pewno chcesz usunąć dane wybranego punktu obsługi klienta?")) {
					// The delete request carries the current pawnshop id and the logged-in user's
					// name along with the deleted record's id.
					_configService.DeletePawnshop(SelectedItem.Id, Global.PawnshopId, PrincipalHelper.Identity.Name);
					RefreshItems();
				}
			} catch (Exception ex) {
				// Any exception from the checks or the service call is shown in an error box
				// instead of escaping the command.
				MessageBox.ShowError(ex.Message, ex);
			}
		}
		#endregion
		#endregion
	}
}
