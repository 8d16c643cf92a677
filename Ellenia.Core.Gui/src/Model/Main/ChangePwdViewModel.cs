/*
 * Runs a dialog that changes a user's password. Show resolves the user and security services,
 * pre-fills the old password if one is given, and loads the user by symbol. Show must therefore
 * run before validation or saving, because the constructor leaves both services null. OnValidate
 * checks the old password (non-blank, then authenticated), then the new password (non-blank), then
 * the confirmation (equal to the new password). It mirrors each result into an Error flag and a
 * ToolTip for the view. OnSaving writes the new password into the user and updates it under the
 * current company and identity name.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.Main;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Gui.Model.Main
{
    public class ChangePwdViewModel : DialogModel<User>
    {
        private IUserService _userService;
        private ISecurityService _securityService;

        private string _password0, _password1, _password2;
        private string _password0ToolTip, _password1ToolTip, _password2ToolTip;
        private bool _password0Error, _password1Error, _password2Error;
        /// <summary>
        /// Fixed at construction and exposed read-only; the validation and save logic here do not
        /// consult it.
        /// </summary>
        public bool StartupMode { get; private set; }

        public ChangePwdViewModel(bool startupMode=false) : base(new ChangePwdView())
        {
            StartupMode = startupMode;

        }

        /// <summary>
        /// The symbol selects the user; oldPassword, when supplied, spares the user from retyping
        /// it.
        /// </summary>
        public bool Show(string symbol, string oldPassword=null)
        {
            _userService = ServiceLocator.GetService <IUserService>();
            _securityService = ServiceLocator.GetService<ISecurityService>();
            
            Password0 = oldPassword;
            Item = _userService.GetUser(symbol);
            return Show();
        }

        protected override bool OnValidate(int page)
        {
            // Validate returns false when the predicate flags an error, so comparing with false
            // gives the error flag. The tooltip repeats the message for the view.
            Password0Error = false == this.Validate(() => Password0, x => string.IsNullOrWhiteSpace(x), "Stare hasło nie może być puste!");
            Password0ToolTip = Password0Error ? "Stare hasło nie może być puste!" : null;

            // Authentication is attempted only for a non-blank old password, using the user's
            // symbol and the current company Id; a failure replaces the flag and tooltip with the
            // wrong-password message.
            if (!Password0Error)
            {
                var service = ServiceLocator.GetService<IUserService>();
                Password0Error = false == this.Validate(() => Password0, x => !_securityService.Authenticate(Item.Symbol, x, PrincipalHelper.Identity.Company.Id).IsAuthenticated, "Nieprawidłowe hasło!");
                Password0ToolTip = Password0Error ? "Nieprawidłowe hasło!" : null;
            }

            Password1Error = false == this.Validate(() => Password1, x => string.IsNullOrWhiteSpace(x), "Nowe hasło nie może być puste!");
            Password1ToolTip = Password1Error ? "Nowe hasło nie może być puste!" : null;

            // Plain string inequality is case- and space-sensitive. If both new fields are empty
            // this check passes, but the empty-password check above still fails.
            Password2Error = false == this.Validate(() => Password2, x => x != Password1, "Prawidłowo potwierdź hasło użytkownika!");
            Password2ToolTip = Password2Error ? "Prawidłowo potwierdź hasło użytkownika!" : null;

            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            Item.Password = Password1;
            // The identity must be a GenericIdentity, or the cast throws before the update is
            // sent.
            _userService.UpdateUser(Item, true, PrincipalHelper.Identity.Company.Id, ((System.Security.Principal.GenericIdentity)PrincipalHelper.Identity).Name);
            return base.OnSaving();
        }

        public string Password0
        {
            get { return _password0; }
            set {
               SetProperty(ref _password0, value, () => Password0);
                
            }
        }

        public string Password1
        {
            get { return _password1; }
            set { SetProperty(ref _password1, value, () => Password1); }
        }

        public string Password2
        {
            get { return _password2; }
            set { SetProperty(ref _password2, value, () => Password2); }
        }

        public string Password0ToolTip
        {
            get { return _password0ToolTip; }
            set { SetProperty(ref _password0ToolTip, value, () => Password0ToolTip); }
        }

        public string Password1ToolTip
        {
            get { return _password1ToolTip; }
            set { SetProperty(ref _password1ToolTip, value, () => Password1ToolTip); }
        }

        public string Password2ToolTip
        {
            get { return _password2ToolTip; }
            set { SetProperty(ref _password2ToolTip, value, () => Password2ToolTip); }
        }

        public bool Password0Error
        {
            get { return _password0Error; }
            set { SetProperty(ref _password0Error, value, () => Password0Error); }
        }

        public bool Password1Error
        {
            get { return _password1Error; }
            set { SetProperty(ref _password1Error, value, () => Password1Error); }
        }

        public bool Password2Error
        {
            get { return _password2Error; }
            set { SetProperty(ref _password2Error, value, () => Password2Error); }
        }
    }
}
