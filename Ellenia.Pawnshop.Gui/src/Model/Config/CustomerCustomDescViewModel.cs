/*
 * Edits five customer description parameters that are stored together in one configuration setting
 * for the current company, joined by the '|' character. The constructor loads the setting and
 * spreads its pieces over Parameter1 to Parameter5. OnValidate rejects any value that contains the
 * separator. OnSaving joins the five values again and writes the setting back under the current
 * user's name.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model;
using System;
using System.Linq;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    public class CustomerCustomDescViewModel : DialogModel
    {
        private readonly IConfigurationService _configurationService;
        private readonly Setting _setting;

        public CustomerCustomDescViewModel()
            : base(new CustomerCustomDescView())
        {
            // Every parameter starts empty, so any position the stored value does not reach stays
            // empty rather than null.
            Parameter1 = Parameter2 = Parameter3 = Parameter4 = Parameter5 = string.Empty;
            
            _configurationService = ServiceLocator.GetService<IConfigurationService>();
            _setting = _configurationService.GetSetting(17, Global.IdCompany);

            // Positions are matched in order. A stored value of "a|b" fills only Parameter1 and
            // Parameter2, and any pieces after the fifth are ignored.
            if (!string.IsNullOrEmpty(_setting.Value))
            {
                var array = _setting.Value.Split(new char[] { '|' });
                if (array.Length > 0) Parameter1 = array[0];
                if (array.Length > 1) Parameter2 = array[1];
                if (array.Length > 2) Parameter3 = array[2];
                if (array.Length > 3) Parameter4 = array[3];
                if (array.Length > 4) Parameter5 = array[4];
            }
        }

        string _parameter1;
        public string Parameter1
        {
            get
            {
                return _parameter1;
            }
            set
            {
                SetProperty(ref _parameter1, value, () => Parameter1);
            }
        }

        string _parameter2;
        public string Parameter2
        {
            get
            {
                return _parameter2;
            }
            set
            {
                SetProperty(ref _parameter2, value, () => Parameter2);
            }
        }

        string _parameter3;
        public string Parameter3
        {
            get
            {
                return _parameter3;
            }
            set
            {
                SetProperty(ref _parameter3, value, () => Parameter3);
            }
        }

        string _parameter4;
        public string Parameter4
        {
            get
            {
                return _parameter4;
            }
            set
            {
                SetProperty(ref _parameter4, value, () => Parameter4);
            }
        }

        string _parameter5;
        public string Parameter5
        {
            get
            {
                return _parameter5;
            }
            set
            {
                SetProperty(ref _parameter5, value, () => Parameter5);
            }
        }

        protected override bool OnValidate(int page)
        {
            // A '|' inside a value would become an extra separator when saved, which would shift
            // the later parameters along by one the next time the setting is split.
            var error = "Nazwa parametru zawiera zastrzeżony znak '|'";

            Validate(() => Parameter1, x => x.Contains('|'), error);
            Validate(() => Parameter2, x => x.Contains('|'), error);
            Validate(() => Parameter3, x => x.Contains('|'), error);
            Validate(() => Parameter4, x => x.Contains('|'), error);
            Validate(() => Parameter5, x => x.Contains('|'), error);

            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            // All five positions are always written, so empty parameters still keep their place.
            // For example, only "a" in Parameter1 is stored as "a||||", which splits back into the
            // same five slots.
            var array = new string[] { Parameter1, Parameter2, Parameter3, Parameter4, Parameter5 };
            _setting.Value = string.Join("|", array);
            _configurationService.UpdateSetting(_setting, Global.IdCompany, PrincipalHelper.Identity.Name);
            return base.OnSaving();
        }
    }
}
