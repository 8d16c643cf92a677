/*
 * Dialog for editing the list of overdue statuses, each made of a day count and a name, kept in a
 * single company setting as text. The constructor loads the setting and parses it into Items.
 * Validation enforces the rules that keep that text parseable and unique. On save the items are
 * sorted by days, serialized back and the setting is updated under the current identity's name.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    public class OverdueLevelsViewModel : DialogModel
    {
        private readonly IConfigurationService _configurationService;
        private readonly Setting _setting;

        public OverdueLevelsViewModel()
            : base(new OverdueLevelsView())
        {
            AddItemCommand = new DelegateCommand(OnAddItem);
            DeleteItemCommand = new DelegateCommand(OnDeleteItem);

            Items = new ObservableCollection<OverdueStatus>();

            _configurationService = ServiceLocator.GetService<IConfigurationService>();

            // Setting 13 for the current company; its Value holds entries such as "30;A|60;B".
            _setting = _configurationService.GetSetting(13, Global.IdCompany);

            if (!string.IsNullOrEmpty(_setting.Value))
            {
                // Blank pieces, such as one after a trailing '|', are skipped. A non-numeric day
                // makes int.Parse throw, and a piece with no ';' throws at dat[1].
                foreach (string item in _setting.Value.Split('|'))
                {
                    if (!string.IsNullOrWhiteSpace(item))
                    {
                        string[] dat = item.Split(';');

                        Items.Add(new OverdueStatus { Days = int.Parse(dat[0]), Name = dat[1] });
                    }
                }
            }
        }

        public ObservableCollection<OverdueStatus> Items { get; set; }

        /// <summary>
        /// Not notified and not read anywhere here.
        /// </summary>
        public OverdueStatus SelectedItem { get; set; }

        public DelegateCommand AddItemCommand { get; private set; }

        private void OnAddItem()
        {
            Items.Add(new OverdueStatus());
        }

        public DelegateCommand DeleteItemCommand { get; private set; }

        private void OnDeleteItem()
        {
            // The item to delete comes from the command's Parameter, not from SelectedItem.
            OverdueStatus overdueStatus = (OverdueStatus)DeleteItemCommand.Parameter;

            Items.Remove(overdueStatus);
        }

        protected override bool OnValidate(int page)
        {
            // Item count captured for the uniqueness comparison below.
            int cnt = Items.Count;

            // The checks are nested, so each later one runs only when Validate returns true for
            // the one before. The separator check calls Contains on Name, so it has to come after
            // the blank-name check.
            if (Validate(() => Items, x => x.Any(y => y.Days == 0), "Wprowadź ilość dni przeterminowania"))
            {
                if (Validate(() => Items, x => x.Any(y => string.IsNullOrWhiteSpace(y.Name)), "Wprowadź nazwy statusu przeterminowania"))
                {
                    // ';' and '|' are the separators in the stored text, so a name containing
                    // either would split wrongly on the next load.
                    if (Validate(() => Items, x => x.Any(y => y.Name.Contains(";") || y.Name.Contains("|")), "W nazwie statusu nie można używać znaków: ';', '|'"))
                    {
                        // Compares distinct counts with cnt: days 30, 30, 60 give 2 distinct
                        // values against 3 items and fail. Names are compared case-sensitively.
                        Validate(() => Items, x => x.Select(y => y.Days).Distinct().Count() != cnt || x.Select(y => y.Name).Distinct().Count() != cnt, "Wprowadź unikalne wartości dni i nazw statusów przeterminowania");
                    }
                }
            }

            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            // Items (60,"B") and (30,"A") are saved as "30;A|60;B"; an empty list gives an empty
            // string.
            _setting.Value = string.Join("|", Items.OrderBy(x => x.Days).Select(x => string.Format("{0};{1}", x.Days, x.Name)));

            _configurationService.UpdateSetting(_setting, Global.IdCompany, Ellenia.Core.Services.Model.PrincipalHelper.Identity.Name);

            return base.OnSaving();
        }
    }
}
