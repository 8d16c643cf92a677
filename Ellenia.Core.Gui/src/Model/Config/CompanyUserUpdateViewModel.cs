/*
 * Creates or edits a company user in a dialog. Show either loads the user by symbol or builds a
 * new active user holding all permissions joined together. It then fills the login, password,
 * point and permission fields, loads the saved permission profiles and opens the dialog.
 * OnValidate checks the login, the password confirmation and the point selection. OnSaving copies
 * the fields back onto Item and passes it to the user service. The signature pad is started and
 * stopped as the wizard page changes, and stopped again when the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ellenia.Core.Gui.Converters;
using Ellenia.Core.Gui.Extensions;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.SignaturePad;
using Ellenia.Core.Gui.View.Config;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Security;

namespace Ellenia.Core.Gui.Model.Config
{
	public class CompanyUserUpdateViewModel : DialogModel<User>
	{
		#region Fields

		/// <summary>
		/// Resolved through ServiceLocator in the constructor and used for loading and saving the
		/// user and its permission profiles.
		/// </summary>
		private readonly IUserService _userService;
		private readonly ICompanyService _companyService;
		/// <summary>
		/// Placeholder shown in both password boxes for an existing user; OnSaving treats any other
		/// Password1 as a new password.
		/// </summary>
		private string _originPassword;
		private readonly IList<Permission> _allPermissions;

		/// <summary>
		/// Point access mode: -1 stores null points, 0 stores an empty string, -2 stores the
		/// selected point ids.
		/// </summary>
		private int _pointType;
		private string _login;
		private string _password1;
		private string _password2;
		private string _password1ToolTip;
		private string _password2ToolTip;
		private bool _password1Error;
		private bool _password2Error;
		private PermissionTreeModel _permissionTreeModel;
		private ImageSource _image;
		private int _currentPage;

		#endregion

		#region Construction

		/// <summary>
		/// getSettings is called once, so signature settings changed later do not reach an open
		/// dialog.
		/// </summary>
		public CompanyUserUpdateViewModel(IList<Permission> allPermissions, Func<CoreSettings> getSettings)
			: base(new CompanyUserUpdateView())
		{
			var settings = getSettings();

			_allPermissions = allPermissions;
			_userService = ServiceLocator.GetService<IUserService>();
			_companyService = ServiceLocator.GetService<ICompanyService>();

			PermissionProfileSave = new DelegateCommand(OnPermissionProfileSave);
			PermissionProfileLoad = new DelegateCommand(OnPermissionProfileLoad);
			PermissionProfileDelete = new DelegateCommand(OnPermissionProfileDelete);

			//Signature
			SignatureEnabled = settings.SignaturePad;
			SignaturePen = settings.SignaturePadPen;
		}

		#endregion

		#region Signature

		public bool SignatureEnabled { get; private set; }
		public int SignaturePen { get; private set; }
		/// <summary>
		/// The cast relies on the view that the base constructor receives being a
		/// CompanyUserUpdateView.
		/// </summary>
		private WacomSignatureHost SignatureHost
		{
			get { return (View as CompanyUserUpdateView).SignatureHost; }
		}

		#endregion

		#region Public methods

		public bool Show(string userSymbol)
		{
			if (!string.IsNullOrEmpty(userSymbol))
			{
				Item = _userService.GetUser(userSymbol);
				Login = Item.Symbol;
                // Only the first five characters of the stored password fill both boxes, so the
                // two boxes match unless the user edits them. Saving then leaves the password
                // unchanged.
                _originPassword = Password1 = Password2 = Item.Password.Substring(0, 5);
				// Compares the loaded symbol with the logged-in identity's name.
				IsCurrentUser = Item.Symbol == PrincipalHelper.Identity.Name;
				Image = GetSignatureImageSource();
			}
			else
			{
				Item = new User
				{
					Permissions = CorePermissions.JoinPermissions(_allPermissions),
					IsActive = true
				};
				PointType = 0;
			}
			// Runs for both branches, so a new user's name is also normalised.
			Item.Name = CharacterCasingConverter.ApplyCharacterCasing(Item.Name);
			// LoadPointInfo sets PointType from Item.Points, replacing the value set for a new
			// user above.
			LoadPointInfo(Item);
			// Stored permissions have no outer separators, so they are wrapped here. For example,
			// "A;B" becomes ";A;B;", so each identifier, including the first and last, sits
			// between semicolons.
			var permissionString = string.Format(";{0};", Item.Permissions);
			PermissionTreeModel = new PermissionTreeModel(_allPermissions, permissionString, Item.Internal);
			// Must run before the dialog opens, because PermissionProfileExist reads
			// PermissionProfiles.
			LoadProfiles();

			return Show();
		}

		#endregion

		#region Overrides

		protected override void OnClosed()
		{
			// The pad is stopped only when signatures are enabled and the pad is connected.
			if (SignatureEnabled && SignatureHost.SignaturePad.IsConnected)
			{
				SignatureHost.Stop();
			}
			base.OnClosed();
		}

		protected override bool OnValidate(int page)
		{
			Validate(() => Login, x => string.IsNullOrWhiteSpace(x), "Symbol użytkownika nie może być pusty");
			Password1Error = !Validate(() => Password1, x => string.IsNullOrWhiteSpace(x), "Hasło nie może być puste!");
			Password1ToolTip = Password1Error ? "Hasło nie może być puste!" : null;
			// The confirmation must equal Password1 exactly.
			Password2Error = !Validate(() => Password2, x => x != Password1, "Prawidłowo potwierdź hasło użytkownika!");
			Password2ToolTip = Password2Error ? "Prawidłowo potwierdź hasło użytkownika!" : null;

			// As with the password checks, the predicate describes the failing case. Mode -2 with
			// no point ticked shows an error and stops validation before the base check runs.
			if (!Validate(() => Points, x => PointType == -2 && !Points.SelectedItems.Any(), "Nie wybrano punktów"))
			{
				MessageBox.ShowError("Ten typ uprawnień wymaga wybrania conajmniej jednego punktu!");
				return false;
			}

			return base.OnValidate(page);
		}

		protected override bool OnSaving()
		{
			// An untouched password still equals the five-character placeholder, so no change is
			// sent.
			var changePassword = _originPassword != Password1;
			if (changePassword)
			{
				Item.Password = Password1;
			}
			Item.Symbol = Login;
			Item.Permissions = GetPermissionString();
			Item.Points = GetPointString();
			if (SignatureEnabled)
			{
				var bitmap = SignatureHost.GetSignature();
				// A missing or blank signature is stored as null; otherwise the bitmap is stored
				// as bytes.
				Item.Signature = bitmap == null || bitmap.IsBlank() ? null : bitmap != null ? bitmap.ToBytes() : null;
			}

			// The caller's company id and name are sent along with the user and the
			// password-change flag.
			_userService.UpdateUser(Item, changePassword, PrincipalHelper.Identity.Company.Id, PrincipalHelper.Identity.Name);
			return base.OnSaving();
		}

		#endregion

		#region Private methods

		private BitmapSource GetSignatureImageSource()
		{
			// A user without a stored signature gets no image, and CurrentPageChanged then starts
			// the pad for a fresh capture.
			if (Item.Signature == null)
			{
				return null;
			}

			var source = new BitmapImage();
			source.LoadFrom(Item.Signature);

			return source;
		}

		private void LoadPointInfo(User user)
		{
			// Each company becomes one tuple of id, a display text "Symbol - Address" and the
			// symbol.
			var points = _companyService.GetCompanies().Select(x => new Tuple<int, string, string>(x.Id, string.Format("{0} - {1}", x.Symbol, x.Address), x.Symbol)).ToList();
			Points = new MultiCheckViewModel(points, user.Points);

			// The mode is derived from the user's stored points: null gives -1, an empty string
			// gives 0 and any other value gives -2.
			if (Item.Points == null)
			{
				PointType = -1;
				return;
			}
			if (Item.Points == string.Empty)
			{
				PointType = 0;
				return;
			}
			PointType = -2;
		}

		private string GetPermissionString()
		{
			// The result is joined without outer semicolons. Show and the profile load add them
			// back before building a tree.
			return string.Join(';'.ToString(), PermissionTreeModel.GetEnabledPermissionIdentifiers());
		}

		private string GetPointString()
		{
			if (PointType == -1)
			{
				return null;
			}
			if (PointType == 0)
			{
				return string.Empty;
			}
			// For example, selected ids 3 and 7 give ";3;7;".
			return ";" + string.Join(";", Points.SelectedItems.Select(x => x.Id)) + ";";
		}

		#endregion

		#region Properties

		public MultiCheckViewModel Points { get; set; }

		/// <summary>
		/// Builds a new dictionary on every read. Its keys are the same codes that PointType and
		/// GetPointString use.
		/// </summary>
		public IDictionary<int, string> PointTypes
		{
			get { return new Dictionary<int, string>
			          {
			          	{-1, "wszystkich punktów z możliwością przełączania"},
			          	{0, "wszystkich punktów zgodnie z lokalizacją"},
			          	{-2, "wybranych punktów"}
			          }; }
		}

		public int PointType
		{
			get { return _pointType; }
			set { SetProperty(ref _pointType, value, () => PointType); }
		}

		public bool IsCurrentUser { get; set; }

		public bool CanModifyPermissions
		{
			// Internal users' permissions cannot be changed.
			get { return !Item.Internal; }
		}

		public string Login
		{
			get { return _login; }
			set { SetProperty(ref _login, value, () => Login); }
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

		public PermissionTreeModel PermissionTreeModel
		{
			get { return _permissionTreeModel; }
			set { SetProperty(ref _permissionTreeModel, value, () => PermissionTreeModel); }
		}

		#endregion

		#region Commands

		#region PermissionProfileSave command

		public DelegateCommand PermissionProfileSave { get; private set; }

		private void OnPermissionProfileSave()
		{
			// Reads the current tree before asking for a profile name, so the saved profile
			// matches what is on screen.
			var permissions = GetPermissionString();
			var vm = new PermissionProfileViewModel();
			if (vm.Show())
			{
				_userService.SavePermissionProfile(vm.ProfileName, permissions);
				// Reloads the profile list so the new profile appears and PermissionProfileExist
				// updates.
				LoadProfiles();
				MessageBox.ShowMessage("Bieżący profil uprawnień został zapisany!", false);
			}
		}

		#endregion

		#region PermissionProfileLoad command

		public DelegateCommand PermissionProfileLoad { get; private set; }

		private void OnPermissionProfileLoad()
		{
			if (MessageBox.ShowQuestion("Czy na pewno chcesz ustawić uprawnienia zgodnie z wybranym profilem?"))
			{
				// Profiles are matched by name against the command parameter. A null parameter
				// matches nothing, so the method returns without changing anything.
				var profile = PermissionProfiles.FirstOrDefault(x => PermissionProfileLoad.Parameter != null && x.Name == PermissionProfileLoad.Parameter.ToString());
				if (profile == null)
				{
					return;
				}
				var permissionString = string.Format(";{0};", profile.Permissions);
				// Replaces the whole tree. SetProperty raises the change, so the view rebinds to
				// the profile's permissions.
				PermissionTreeModel = new PermissionTreeModel(_allPermissions, permissionString, Item.Internal);
			}
		}

		#endregion

		#region PermissionProfileDelete command

		public DelegateCommand PermissionProfileDelete { get; private set; }

		private void OnPermissionProfileDelete()
		{
			if (MessageBox.ShowQuestion("Czy na pewno chcesz usunąć wybrany profil uprawnień?"))
			{
				var profile = PermissionProfiles.FirstOrDefault(x => PermissionProfileDelete.Parameter != null && x.Name == PermissionProfileDelete.Parameter.ToString());
				if (profile == null)
				{
					return;
				}
				// Deletes by the profile's name, then reloads the list.
				_userService.DeletePermissionProfile(profile.Name);
				LoadProfiles();
			}
		}

		#endregion

		#endregion

		public ImageSource Image
		{
			get { return _image; }
			set { SetProperty(ref _image, value, () => Image); }
		}

		/// <summary>
		/// PermissionProfiles does not notify on its own, so it and PermissionProfileExist are
		/// raised here after each reload.
		/// </summary>
		private void LoadProfiles()
		{
			PermissionProfiles = _userService.GetPermissionProfiles();
			OnPropertyChanged(() => PermissionProfiles);
			OnPropertyChanged(() => PermissionProfileExist);
		}

		#region Wizard

		public int CurrentPage
		{
			get { return _currentPage; }
			set
			{
				SetProperty(ref _currentPage, value, () => CurrentPage);
				// Runs on every assignment, so the pad is started or stopped according to the new
				// page.
				CurrentPageChanged();
			}
		}

		public IList<PermissionProfile> PermissionProfiles { get; set; }

		public bool PermissionProfileExist
		{
			get { return PermissionProfiles.Any(); }
		}


		private void CurrentPageChanged()
		{
			// Page 1 is the signature page. If no signature is loaded, the pad is started after a
			// 100 ms delay unless it is already connected. If a signature exists, only the pen
			// parameters are set.
			if (CurrentPage == 1 && SignatureEnabled)
			{
				var parameters = new Parameters
				{
					PenSize = SignaturePen,
				};

				if (Image == null)
				{
					if (!SignatureHost.SignaturePad.IsConnected)
					{
						ActionExtensions.StartWithDelay(() => SignatureHost.Start(parameters), 100);
					}
				}
				else
				{
					SignatureHost.SetDefaultParameters(parameters);
				}
			}
			else
			{
				// On any other page, or when signatures are disabled, a connected pad is stopped.
				if (SignatureHost.SignaturePad.IsConnected)
				{
					SignatureHost.Stop();
				}
			}
		}

		#endregion
	}
}
