/*
 * Edits the ordered list of payment forms in a dialog. OnInitialize loads the forms from the
 * configuration service, keeps them in OriginPaymentForms and wraps each one in a
 * PaymentFormViewModel in Items. The wrappers hold those same instances, so edits made through
 * them change the objects directly. The commands add, delete and move wrappers within Items, and
 * the order of Items becomes the saved order. OnSaving renumbers Sequence from 1, saves, reloads
 * OriginPaymentForms and resets the payment forms held by Global.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    public class DefinePaymentFormsViewModel : DialogModel
    {
        #region Constructor

            public DefinePaymentFormsViewModel()
                : base(new DefinePaymentFormsView())
            {
                // Maps each value from 0 through 30 to itself, giving 31 entries, as the choices
                // offered for a form's Days.
                Days = Enumerable.Range(0, 31).ToDictionary(x => x, y => y);

                Items = new ObservableCollection<PaymentFormViewModel>();

                AddPaymentFormCommand = new DelegateCommand(OnAddPaymentForm);
                DeletePaymentFormCommand = new DelegateCommand<PaymentFormViewModel>(OnDeletePaymentForm);
                UpCommand = new DelegateCommand<PaymentFormViewModel>(OnUp);
                DownCommand = new DelegateCommand<PaymentFormViewModel>(OnDown);
            }

        #endregion

        #region Fields

            private IConfigurationService _configurationService;

            private IDictionary<int, int> _days;

        #endregion

        #region Properties

            public IDictionary<int, int> Days
            {
                get { return _days; }
                set { SetProperty(ref _days, value, () => Days); }
            }

            public IList<PaymentForm> OriginPaymentForms { get; set; }
            public ObservableCollection<PaymentFormViewModel> Items { get; set; }
            public PaymentForm SelectedItem { get; set; }

        #endregion

        #region Commands

            public ICommand AddPaymentFormCommand { get; set; }
            public ICommand DeletePaymentFormCommand { get; set; }
            public ICommand UpCommand { get; set; }
            public ICommand DownCommand { get; set; }

        #endregion

        #region Methods

            protected override void OnInitialize()
            {
                base.OnInitialize();

                _configurationService = ServiceLocator.GetService<IConfigurationService>();

                // The same PaymentForm objects end up wrapped in Items, so OriginPaymentForms sees
                // every edit made in the grid until it is reloaded on save.
                OriginPaymentForms = _configurationService.GetPaymentForms();

                foreach (var item in OriginPaymentForms)
                {
                    Items.Add(new PaymentFormViewModel(item));
                }
            }

            protected override bool OnValidate(int page)
            {
                Validate(() => Items, x => x.Any(y => string.IsNullOrWhiteSpace(y.Description)), "Wprowadź opis formy płatności");

                return base.OnValidate(page);
            }

            protected override bool OnSaving()
            {
                var items = new List<PaymentForm>();

                // Sequence follows the current position in Items, starting at 1: with three rows
                // the forms get 1, 2 and 3, whatever their sequences were on load. This is how the
                // up and down commands take effect.
                var seq = 1;
                foreach (var item in Items)
                {
                    item.PaymentForm.Sequence = seq++;

                    items.Add(item.PaymentForm);
                }

                _configurationService.SavePaymentForms(items);

                // Reloads from the service so OriginPaymentForms holds what was stored rather than
                // the edited instances.
                OriginPaymentForms = _configurationService.GetPaymentForms();

                // Resets the payment forms held by Global once the new list has been saved.
                Global.ResetPaymentForms();

                return base.OnSaving();
            }

            private void OnAddPaymentForm()
            {
                var item = new PaymentForm();
                
                Items.Add(new PaymentFormViewModel(item));
            }

            private void OnDeletePaymentForm(PaymentFormViewModel item)
            {
                if (item != null)
                {
                    // Deletion is refused when the service reports the form's Id as in use; the
                    // row then stays in Items.
                    if (!_configurationService.CanDeletePaymentForm(item.PaymentForm.Id))
                    {
                        MessageBox.ShowMessage("Wybrana forma płatności jest używana i nie może być usunięta!", false);

                        return;
                    }

                    Items.Remove(item); 
                }
            }

            private void OnUp(PaymentFormViewModel item)
            {
                var index = Items.IndexOf(item);
                // The index > 0 test skips both the first row and an item not found in Items, for
                // which IndexOf returns -1.
                if (index > 0)
                {
                    Items.Remove(item);
                    Items.Insert(index - 1, item);
                }
            }

            private void OnDown(PaymentFormViewModel item)
            {
                var index = Items.IndexOf(item);
                // Excludes the last row and an item not found. With three rows, moving the row at
                // index 1 removes it, leaving two, and inserting at index 2 appends it at the end.
                if (index >= 0 && index < Items.Count - 1)
                {
                    Items.Remove(item);
                    Items.Insert(index + 1, item);
                }
            }

        #endregion
    }
}
