/*
 * Drives the pawnshop configuration module. It loads the pawnshop record from the configuration
 * service, exposes its address and VAT text, and hosts two child view models, one for users and
 * one for points of sale. The module's command list is the edit command followed by the children's
 * commands. The selected page decides which child gets refreshed. Editing the pawnshop reloads the
 * record, resets Global and refreshes the active page.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.Model.Config;
using Ps = Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Gui.Properties;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class PawnshopViewModel : ModuleViewModel
    {
        private Ps.IConfigurationService _configService;

        public PawnshopViewModel()
            : base()
        {
            _configService = Core.Services.Model.ServiceLocator.GetService<Ps.IConfigurationService>();

            PawnshopUsersViewModel = new PawnshopUsersViewModel(this);
            PawnshopPosViewModel = new PawnshopPosViewModel(this);

            // Set on the field rather than the property, so construction does not run the setter's
            // page refresh and command-state update.
            _selectedPage = 0;

        }

        protected override void OnInitialize()
        {
            Pawnshop = _configService.GetPawnshop();
                      
            base.OnInitialize();            
        }

        #region Base Overrides

        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            var commands = mcBuilder.AddNewCommand(new DelegateCommand(OnEditPawnshop), Resources.CMD_PAWNSHOP_EDIT, Resources.CMD_PAWNSHOP_EDIT_TOOLTIP, "510", "edit.png")                
                .ToList();
            
            // Child commands are appended after the edit command, users first and then points of
            // sale.
            foreach (var cmd in PawnshopUsersViewModel.Commands)
            {
                commands.Add(cmd);
            }

            foreach (var cmd in PawnshopPosViewModel.Commands)
            {
                commands.Add(cmd);
            }            

            return commands;
        }

        #endregion

        internal bool IsActive(int page)
        {
            return (this.SelectedPage == page);
        }

        
        
        private void RefreshDetails()
        {
            switch (SelectedPage)
            {
                // Page 0 is users and page 1 is points of sale. Any other page refreshes nothing.
                case 0:
                    PawnshopUsersViewModel.Refresh();
                    break;

                case 1:
                    PawnshopPosViewModel.Refresh();
                    break;
            }
        }

        #region Properties

        public PawnshopUsersViewModel PawnshopUsersViewModel { get; set; }

        public PawnshopPosViewModel PawnshopPosViewModel { get; set; }

        private int _selectedPage;
        public int SelectedPage
        {
            get
            {
                return _selectedPage;
            }
            set
            {
                SetProperty(ref _selectedPage, value, () => SelectedPage);

                RefreshDetails();
                RefreshCommandsState();                
            }
        }

        public Ps.Config.Pawnshop Pawnshop 
        {
            get { return _pawnshop; }
            set 
            {
                SetProperty(ref _pawnshop, value, () => this.Pawnshop);
                // Address is a separate notifying property, rebuilt from the record's address each
                // time Pawnshop is set. It requires a non-null record that has a non-null Address.
                Address = this.Pawnshop.Address.ToString();

                // VatPayerInfo is computed from Pawnshop, so its change has to be raised by hand.
                OnPropertyChanged(() => VatPayerInfo);
            }
        }
        
        private Ps.Config.Pawnshop _pawnshop;

        public string Address
        {
            get { return _address; }
            set { SetProperty(ref _address, value, () => Address); }
        }
        private string _address;

        public string VatPayerInfo 
        {
            get
            {
                if (this.Pawnshop.VatPayer)
                    return "Firma jest płatnikiem VAT";
                else
                    return null;
            }
        }

        public bool PosVisible
        {
            get 
            {
                // Points of sale are available only when the license Id is above zero.
                return (App.License.Id > 0);
                 
            }
        }

        #endregion

        public void Refresh()
        {                                    
            Pawnshop = _configService.GetPawnshop();
            Global.Reset();
        }

        public void OnEditPawnshop()
        {
            var wm = new PawnshopUpdateViewModel();
            // Only a true result from the dialog reloads the record and refreshes the active page.
            if (wm.Show())
            {                
                Refresh();
                RefreshDetails();
            }
        }
    }
}
