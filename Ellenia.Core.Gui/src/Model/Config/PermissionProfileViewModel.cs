/*
 * Dialog that asks for a permission profile name, rejects a blank one and, when a profile with
 * that exact name exists, asks whether to replace it.
 */
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.Config;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Gui.Model.Config
{
    public class PermissionProfileViewModel : DialogModel
    {
        private IUserService _userService;

        public PermissionProfileViewModel() : base(new PermissionProfileView())
        {
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The service is fetched here, so OnValidate depends on OnInitialize having run.
            _userService = ServiceLocator.GetService<IUserService>();
        }

        protected override bool OnValidate(int page)
        {
            Validate(() => ProfileName,
                    x => string.IsNullOrWhiteSpace(x),
                    "Nazwa profilu nie może być pusta");

            // The name match is exact and case-sensitive; answering no stops validation.
            if (_userService.GetPermissionProfiles().Any(x => x.Name == ProfileName) && !MessageBox.ShowQuestion("Profil o takiej nazwie już istnieje. Czy chcesz zastąpić istniejący profil?", false, false, null))
            {
                return false;
            }

            return base.OnValidate(page);
        }

        public string ProfileName { get; set; }
    }
}
