/*
 * Edits five free-text parameters that are stored together in one configuration setting as a
 * single '|'-separated string for the current pawnshop. The constructor loads the setting and
 * splits it into the five properties. Validation rejects any value containing '|'. Saving joins
 * the five values back and writes the setting with the current user's name. Keeping '|' out of the
 * values is what lets a saved string split back into the same five fields.
 */
using System;
using System.Linq;

using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Gui.Model.Config {
    public class CustomizedDescriptionsViewModel : DialogModel {
        private IConfigurationService _configurationService;

        private Setting _setting;

        private string _parameter1;
        private string _parameter2;
        private string _parameter3;
        private string _parameter4;
        private string _parameter5;

        public CustomizedDescriptionsViewModel()
            : base(new CustomizedDescriptionsView()) {
            // Start every parameter empty, so fields missing from the stored value stay as empty
            // strings rather than null.
            Parameter1 = Parameter2 = Parameter3 = Parameter4 = Parameter5 = String.Empty;

            _configurationService = ServiceLocator.GetService<IConfigurationService>();
            _setting = _configurationService.GetSetting(17, Global.PawnshopId);

            if (!String.IsNullOrEmpty(_setting.Value)) {
                // Fields are taken by position: extras past the fifth are ignored and missing ones
                // stay empty. For example "a|b" gives Parameter1 "a", Parameter2 "b" and leaves
                // the other three empty.
                string[] values = _setting.Value.Split('|');
                
                if (values.Length >= 1)
                    Parameter1 = values[0];
                if (values.Length >= 2)
                    Parameter2 = values[1];
                if (values.Length >= 3)
                    Parameter3 = values[2];
                if (values.Length >= 4)
                    Parameter4 = values[3];
                if (values.Length >= 5)
                    Parameter5 = values[4];
            }
        }

        public string Parameter1 {
            get { return _parameter1; }
            set { SetProperty(ref _parameter1, value, () => Parameter1); }
        }

        public string Parameter2 {
            get { return _parameter2; }
            set { SetProperty(ref _parameter2, value, () => Parameter2); }
        }

        public string Parameter3 {
            get { return _parameter3; }
            set { SetProperty(ref _parameter3, value, () => Parameter3); }
        }

        public string Parameter4 {
            get { return _parameter4; }
            set { SetProperty(ref _parameter4, value, () => Parameter4); }
        }

        public string Parameter5 {
            get { return _parameter5; }
            set { SetProperty(ref _parameter5, value, () => Parameter5); }
        }

        protected override bool OnValidate(int page) {
            const string error = "Nazwa parametru zawiera zastrzeżony znak '|'";

            // Each predicate marks a value as invalid when it contains the separator, because such
            // a value would shift every later field on the next load.
            Validate(() => Parameter1, x => x.Contains('|'), error);
            Validate(() => Parameter2, x => x.Contains('|'), error);
            Validate(() => Parameter3, x => x.Contains('|'), error);
            Validate(() => Parameter4, x => x.Contains('|'), error);
            Validate(() => Parameter5, x => x.Contains('|'), error);

            return base.OnValidate(page);
        }

        protected override bool OnSaving() {
            string[] values = new string[] { Parameter1, Parameter2, Parameter3, Parameter4, Parameter5 };

            // Always writes five fields, so empty trailing parameters keep their slots. For
            // example "a", "b" and three empties save as "a|b|||".
            _setting.Value = String.Join("|", values);
            _configurationService.UpdateSetting(_setting, Global.PawnshopId, PrincipalHelper.Identity.Name);

            return base.OnSaving();
        }
    }
}
