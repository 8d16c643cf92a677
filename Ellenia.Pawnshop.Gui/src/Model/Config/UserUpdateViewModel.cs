/*
 * Edits or creates a user together with that user's permissions. The dialog is opened through
 * Show(userId), which loads or creates Item, fills Login and the password fields, builds the
 * PermissionTreeModel from the semicolon-wrapped permission string and loads the saved profiles.
 * OnSaving and CanModifyPermissions read the Item and tree set up there. OnSaving joins the tree's
 * enabled identifiers back into Item.Permissions and sends the user to UpdateUser. The profile
 * commands save the current tree under a name, replace the tree from a chosen profile, or delete a
 * profile, and each reloads the list after a change.
 */
using System.Collections.Generic;
using System.Linq;

using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    /// <summary>
    /// Klasa ViewModelu okna edycji/szczegółów użytkownika
    /// </summary>
    public class UserUpdateViewModel : DialogModel<User>
    {
        #region Fields
        /// <summary>
        /// SErwis do obsługi konfiguracji
        /// </summary>
        private IConfigurationService _configurationService;
        /// <summary>
        /// Oryginalne hasło
        /// </summary>
        private string _originPassword;
        /// <summary>
        /// Login
        /// </summary>
        private string _login;
        /// <summary>
        /// Hasło 1
        /// </summary>
        private string _password1;
        /// <summary>
        /// Hasło 2
        /// </summary>
        private string _password2;
        /// <summary>
        /// ToolTip dla hasła 1
        /// </summary>
        private string _password1ToolTip;
        /// <summary>
        /// ToolTip dla hasła 2
        /// </summary>
        private string _password2ToolTip;
        /// <summary>
        /// Czy jest błąd w haśle 1
        /// </summary>
        private bool _password1Error;
        /// <summary>
        /// Czy jest błąd w haśle 2
        /// </summary>
        private bool _password2Error;
        /// <summary>
        /// ViewModel zawierający drzewo uprawnień.
        /// </summary>
        private PermissionTreeModel _permissionTreeModel;
        #endregion

        #region Constructor
        /// <summary>
        /// Konstruktor
        /// </summary>
        public UserUpdateViewModel() : base(new UserUpdateView())
        {
            // The service and commands are created in the constructor, so they exist before
            // Show(userId) uses the service.
            this._configurationService = ServiceLocator.GetService<IConfigurationService>();
            this.PermissionProfileSave = new DelegateCommand(this.OnPermissionProfileSave);
            this.PermissionProfileLoad = new DelegateCommand(this.OnPermissionProfileLoad);
            this.PermissionProfileDelete = new DelegateCommand(this.OnPermissionProfileDelete);
        }
        #endregion
        #region Methods

        /// <summary>
        /// Pokazuje okno.
        /// </summary>
        /// <param name="userId">Id użytkownika</param>
        public bool Show(int userId)
        {
            // Any id of 0 or less is treated as a new user.
            if (userId > 0)
            {
                this.Item = this._configurationService.GetUser(userId);
                this.Login = this.Item.Symbol;
                // All three password fields get only the first 5 characters of the stored
                // password, so the stored value needs at least 5 characters; for example,
                // "secret123" shows as "secre". OnSaving compares Password1 with this snapshot, so
                // leaving it untouched sends passwordChanged as false and keeps the stored
                // password.
                this._originPassword = this.Password1 = this.Password2 = this.Item.Password.Substring(0, 5);
                // Only the existing-user branch sets this flag.
                this.IsCurrentUser = this.Item.Symbol == Ellenia.Pawnshop.Services.Model.PrincipalHelper.Identity.Name;
            }
            else
            {
                this.Item = new User();
                this.Item.IdPawnshop = Global.Pawnshop.Id;
                // A new user starts with every permission and belongs to the pawnshop currently
                // selected in Global.
                this.Item.Permissions = Permissions.GetAllPermissions();
            }
            // Wraps the list in ';' at both ends, so "A;B" becomes ";A;B;". GetPermissionString
            // stores the joined form without this wrapping.
            var permittedPermissions = string.Format(";{0};", this.Item.Permissions);
            // The third argument is the same !Item.Internal value exposed as CanModifyPermissions.
            this.PermissionTreeModel = new PermissionTreeModel(Permissions.AllPermissions, permittedPermissions, !this.Item.Internal);
            this.LoadProfiles();
            return base.Show();
        }
        protected override bool OnValidate(int page)
        {
            this.Validate(() => this.Login, x => string.IsNullOrWhiteSpace(x), "Symbol użytkownika nie może być pusty");
            // Validate returns true when the value passes, so the negation gives the error flag.
            // The tooltip repeats the message and is cleared to null when the check passes.
            this.Password1Error = !this.Validate(() => this.Password1, x => string.IsNullOrWhiteSpace(x), "Hasło nie może być puste!");
            this.Password1ToolTip = this.Password1Error ? "Hasło nie może być puste!" : null;
            // The confirmation is compared to Password1 by string equality; two null values pass
            // this check, but Password1 has already failed in that case.
            this.Password2Error = !this.Validate(() => this.Password2, x => x != this.Password1, "Prawidłowo potwierdź hasło użytkownika!");
            this.Password2ToolTip = this.Password2Error ? "Prawidłowo potwierdź hasło użytkownika!" : null;
            return base.OnValidate(page);
        }
        protected override bool OnSaving()
        {
            // The comparison is against the 5-character snapshot taken in Show. For a new user the
            // snapshot is null, so any entered password counts as changed.
            bool passwordChanged = this._originPassword != this.Password1;
            if (passwordChanged)
            {
                this.Item.Password = this.Password1;
            }
            this.Item.Symbol = this.Login;
            // Permissions always come from the tree, so a profile applied with
            // PermissionProfileLoad takes effect here.
            this.Item.Permissions = this.GetPermissionString();
            // passwordChanged is false when Item.Password was left as loaded.
            this._configurationService.UpdateUser(this.Item, passwordChanged, Global.PawnshopId, PrincipalHelper.Identity.Name);
            return base.OnSaving();
        }

        private string GetPermissionString()
        {
            // Joins with ';' and adds no leading or trailing separator, so identifiers A and B
            // give "A;B".
            return string.Join(';'.ToString(), this.PermissionTreeModel.GetEnabledPermissionIdentifiers());
        }

        #endregion

        #region Properties

        /// <summary>
        /// Określa czy zapisywany profil dotyczy aktualnie zalogonego użytkownika.
        /// </summary>
        public bool IsCurrentUser { get; set; }

        public bool CanModifyPermissions
        {
            // Item must already be set by Show(userId) before the view reads this.
            get { return !this.Item.Internal; }
        }

        public string Login
        {
            get { return this._login; }
            set { this.SetProperty(ref this._login, value, () => this.Login); }
        }
        public string Password1
        {
            get { return this._password1; }
            set { this.SetProperty(ref this._password1, value, () => this.Password1); }
        }
        public string Password2
        {
            get { return this._password2; }
            set { this.SetProperty(ref this._password2, value, () => this.Password2); }
        }
        public string Password1ToolTip
        {
            get { return this._password1ToolTip; }
            set { this.SetProperty(ref this._password1ToolTip, value, () => this.Password1ToolTip); }
        }
        public string Password2ToolTip
        {
            get { return this._password2ToolTip; }
            set { this.SetProperty(ref this._password2ToolTip, value, () => this.Password2ToolTip); }
        }
        public bool Password1Error
        {
            get { return this._password1Error; }
            set { this.SetProperty(ref this._password1Error, value, () => this.Password1Error); }
        }
        public bool Password2Error
        {
            get { return this._password2Error; }
            set { this.SetProperty(ref this._password2Error, value, () => this.Password2Error); }
        }
        public PermissionTreeModel PermissionTreeModel
        {
            get { return this._permissionTreeModel; }
            set { this.SetProperty(ref this._permissionTreeModel, value, () => this.PermissionTreeModel); }
        }
        public DelegateCommand PermissionProfileSave { get; private set; }

        /// <summary>
        /// Zapisuje bieżące uprawnienia jako nowy profil.
        /// </summary>
        private void OnPermissionProfileSave()
        {
            // The permission string is taken from the tree before the name dialog opens, and
            // nothing is saved if the dialog returns false.
            var permissions = this.GetPermissionString();
            var profileViewModel = new PermissionProfileViewModel();
            if (profileViewModel.Show())
            {
                this._configurationService.SavePermissionProfile(profileViewModel.ProfileName, permissions);
                this.LoadProfiles();
                MessageBox.ShowMessage("Bieżący profil uprawnień został zapisany!");
            }
        }
        public DelegateCommand PermissionProfileLoad { get; private set; }

        /// <summary>
        /// Ustawia uprawnienia użytkownika zgodnie z wybranym profilem.
        /// </summary>
        private void OnPermissionProfileLoad()
        {
            if (MessageBox.ShowQuestion("Czy na pewno chcesz ustawić uprawnienia zgodnie z wybranym profilem?"))
            {
                // The profile is looked up by the name passed as the command parameter. If no
                // profile matches, nothing is changed.
                var profile = this.PermissionProfiles.FirstOrDefault(x => this.PermissionProfileLoad.Parameter != null && x.Name == this.PermissionProfileLoad.Parameter.ToString());
                if (profile == null)
                {
                    return;
                }
                var permissions = string.Format(";{0};", profile.Permissions);
                // Replaces the whole tree, so unsaved changes in the previous tree are lost.
                // Item.Permissions itself changes only in OnSaving.
                this.PermissionTreeModel = new PermissionTreeModel(Permissions.AllPermissions, permissions, !this.Item.Internal);
            }
        }

        public DelegateCommand PermissionProfileDelete { get; private set; }

        /// <summary>
        /// Usuwa wybrany profil uprawnień.
        /// </summary>
        private void OnPermissionProfileDelete()
        {
            if (MessageBox.ShowQuestion("Czy na pewno chcesz usunąć wybrany profil uprawnień?"))
            {
                // This looks up by name and then deletes by name; a missing match deletes nothing.
                var profile = this.PermissionProfiles.FirstOrDefault(x => this.PermissionProfileDelete.Parameter != null && x.Name == this.PermissionProfileDelete.Parameter.ToString());
                if (profile == null)
                {
                    return;
                }
                // The list is reloaded afterwards, so the deleted profile disappears from
                // PermissionProfiles.
                this._configurationService.DeletePermissionProfile(profile.Name);
                this.LoadProfiles();
            }
        }

        /// <summary>
        /// PermissionProfiles and PermissionProfileExist are announced after reloading;
        /// PermissionProfileExist throws if the service returns null.
        /// </summary>
        private void LoadProfiles()
        {
            // PermissionProfiles is a plain auto-property, so change notification has to be raised
            // by hand here.
            this.PermissionProfiles = this._configurationService.GetPermissionProfiles();
            this.OnPropertyChanged(() => this.PermissionProfiles);
            this.OnPropertyChanged(() => this.PermissionProfileExist);
        }

        /// <summary>
        /// Lista istniejących profili uprawnień.
        /// </summary>
        public IList<PermissionProfile> PermissionProfiles { get; set; }

        public bool PermissionProfileExist
        {
            get { return this.PermissionProfiles.Any(); }
        }
        #endregion   

    }
}
