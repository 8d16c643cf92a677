/*
 * A dialog that asks for a permission profile name. Validation rejects a blank name. If a profile
 * with the same name already exists, the user is asked to confirm, and declining stops the dialog
 * from validating.
 */
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
	public class PermissionProfileViewModel : DialogModel {
		#region Fields

        private Services.Model.IConfigurationService _configurationService;

		#endregion

		#region Properties

		public string ProfileName { get; set; }

		#endregion
		#region Constructors

		public PermissionProfileViewModel()
			:	base(new PermissionProfileView()) {}

		#endregion

		#region Methods

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The service is fetched in OnInitialize, after the base initialization. OnValidate
            // relies on it having been set here.
            _configurationService = ServiceLocator.GetService<Services.Model.IConfigurationService>();
        }

		protected override bool OnValidate(int page) {
			// Null, empty and whitespace-only names are all reported as errors.
			Validate<string>(() => ProfileName, str => string.IsNullOrWhiteSpace(str), Resources.ERROR_PROFILE_NAME_EMPTY);
            // Names are compared with ==, so the check is case-sensitive and exact. A name that
            // differs only in letter case is not treated as existing.
            if (_configurationService.GetPermissionProfiles().Any(x => x.Name == ProfileName) &&
                !MessageBox.ShowQuestion(Resources.CONFIG_PREMISSION_PROFILE_EXISTS))
                return false;

            return base.OnValidate(page);
		}

		#endregion
	}
}
