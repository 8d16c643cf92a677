/*
 * Dialog that changes a user's password after checking the old one. Show(symbol) must be used to
 * open it: it fetches the configuration service and loads the user into Item, and both validation
 * and saving depend on them. OnValidate sets an error flag and a matching tooltip for each of the
 * three password fields, and the view binds to these pairs. OnSaving copies the new password onto
 * the user and writes it through the configuration service.
 */
using System.Linq.Expressions;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View.Main;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Gui.Model.Main {
    public class ChangePwdViewModel : DialogModel<User> {

        private IConfigurationService _configurationService;
        private string _password0;
        private string _password1;
        private string _password2;
        private string _password0ToolTip;
        private string _password1ToolTip;
        private string _password2ToolTip;
        private bool _password0Error;
        private bool _password1Error;
        private bool _password2Error;

        public ChangePwdViewModel()
            : base(new ChangePwdView()) {
                
        }

        public bool Show(string symbol) {
            // The service is obtained here, not in the constructor, so opening the dialog through
            // the parameterless Show leaves it null for OnValidate and OnSaving.
            _configurationService = ServiceLocator.GetService<IConfigurationService>();
            Item = _configurationService.GetUser(symbol);
            return Show();
        }

        protected override bool OnValidate(int page) {

            // Each Validate call is given a predicate for the failing case together with its
            // message, and the negated result becomes the field's error flag.
            Password0Error = !Validate(() => Password0, x => string.IsNullOrWhiteSpace(x), "Stare hasło nie może być puste!");
            Password0ToolTip = Password0Error ? "Stare hasło nie może być puste!" : null;
            // The old password is checked against the stored one only when it is not blank, so a
            // blank field never reaches Authenticate and shows only the "empty" message.
            if (!Password0Error) {
                // Authenticates Item.Symbol against the current pawnshop; a wrong old password
                // sets the flag and tooltip for field 0.
                Password0Error = !Validate(() => Password0, x => _configurationService.Authenticate(Item.Symbol, x, Global.PawnshopId).IsAuthenticated == false, "Nieprawidłowe hasło!");
                Password0ToolTip = Password0Error ? "Nieprawidłowe hasło!" : null;
            }
            Password1Error = !Validate(() => Password1, x => string.IsNullOrWhiteSpace(x), "Nowe hasło nie może być puste!");
            Password1ToolTip = Password1Error ? "Nowe hasło nie może być puste!" : null;
            // The confirmation must match Password1 exactly, so both fields left null pass this
            // check and only the "new password empty" error shows.
            Password2Error = !Validate(() => Password2, x => x != Password1, "Prawidłowo potwierdź hasło użytkownika!");
            Password2ToolTip = Password2Error ? "Prawidłowo potwierdź hasło użytkownika!" : null;
            // The flags above only drive the view; whether the page validates is decided by the
            // base implementation.
            return base.OnValidate(page);
        }

        protected override bool OnSaving() {
            // Only Password1 is copied onto Item; the confirmation field has already been checked
            // against it during validation.
            Item.Password = Password1;
            // The change is recorded under the current principal's identity name for the active
            // pawnshop.
            _configurationService.UpdateUser(Item, true, Global.PawnshopId, PrincipalHelper.Identity.Name);
            return base.OnSaving();
        }

        public string Password0 {
            get { return _password0; }
            set { SetProperty(ref _password0, value, () => Password0); }
        }
        public string Password1 {
            get { return _password1; }
            set { SetProperty(ref _password1, value, () => Password1); }
        }
        public string Password2 {
            get { return _password2; }
            set { SetProperty(ref _password2, value, () => Password2); }
        }

        public string Password0ToolTip {
            get { return _password0ToolTip; }
            set { SetProperty(ref _password0ToolTip, value, () => Password0ToolTip); }
        }
        public string Password1ToolTip {
            get { return _password1ToolTip; }
            set { SetProperty(ref _password1ToolTip, value, () => Password1ToolTip); }
        }
        public string Password2ToolTip {
            get { return _password2ToolTip; }
            set { SetProperty(ref _password2ToolTip, value, () => Password2ToolTip); }
        }

        public bool Password0Error {
            get { return _password0Error; }
            set { SetProperty(ref _password0Error, value, () => Password0Error); }
        }
        public bool Password1Error {
            get { return _password1Error; }
            set { SetProperty(ref _password1Error, value, () => Password1Error); }
        }
        public bool Password2Error {
            get { return _password2Error; }
            set { SetProperty(ref _password2Error, value, () => Password2Error); }
        }
    }
}
