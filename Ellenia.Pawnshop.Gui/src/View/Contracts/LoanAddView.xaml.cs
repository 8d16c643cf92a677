/*
 * Code-behind for the loan entry window fills empty currency editors with calculated defaults when
 * they gain focus, and keeps an item's estimated value in step with its alienation value. Each
 * handler reads the window's DataContext as LoanAddViewModel, which does the calculation. Per-item
 * handlers also read the editor's own DataContext as ThingViewModel and do nothing if either cast
 * fails. The window also exposes its signature pad through ISignatureHostContiner.
 */
using System.Windows.Controls;
using Ellenia.Core.Gui.SignaturePad;
using Ellenia.Pawnshop.Gui.Model.Contracts;
using RalleLio.WPF.Controls;

namespace Ellenia.Pawnshop.Gui.View.Contracts
{
    /// <summary>
    /// Interaction logic for LoanAddView.xaml
    /// </summary>
    public partial class LoanAddView : ISignatureHostContiner
    {
        public LoanAddView()
        {
            InitializeComponent();
            // Making the main window the owner keeps this dialog above it and minimizes it along
            // with it.
            this.Owner = System.Windows.Application.Current.MainWindow;
        }

        private void CurrencyEditorEstimated_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            var loan = this.DataContext as LoanAddViewModel;
            var currency = sender as CurrencyEditor;

            // Only a zero value is replaced, so an amount the user already typed survives
            // refocusing, and read-only editors are left alone.
            if (loan != null && currency.Value == 0 && !currency.IsReadOnly)
            {
                var thing = currency.DataContext as ThingViewModel;
                if (thing != null)
                {
                    currency.Value = loan.CalculatePawnEstimatedValue(thing);
                    // Selecting the suggested amount lets the next keystroke overwrite it.
                    currency.SelectAll();
                }
            }
        }

        private void CurrencyEditorAlienation_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            var loan = this.DataContext as LoanAddViewModel;
            var currency = sender as CurrencyEditor;

            // This check has no IsReadOnly condition, so the alienation suggestion is applied even
            // when the editor is read-only.
            if (loan != null && currency.Value == 0)
            {
                var thing = currency.DataContext as ThingViewModel;
                if (thing != null)
                {
                    currency.Value = loan.CalculatePawnAlienationValue(thing);
                    currency.SelectAll();
                }
            }
        }

        private void CurrencyEditorLoan_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            var loan = this.DataContext as LoanAddViewModel;
            var currency = sender as CurrencyEditor;

            if (loan != null && currency.Value == 0)
            {
                // The loan amount is calculated for the whole loan, not from the editor's item.
                currency.Value = loan.CalculateLoanValue();
                currency.SelectAll();
            }
        }

        private void CurrencyEditorAlienation_ValueChanged(object sender, ValueChangedEditorEventArgs args)
        {
            var loan = this.DataContext as LoanAddViewModel;
            var currency = sender as CurrencyEditor;

            if (loan != null)
            {
                var thing = currency.DataContext as ThingViewModel;
                if (thing != null)
                {
                    // Every alienation change, typed or suggested, recomputes the same item's
                    // estimated value from the new amount.
                    thing.EstimatedValue = loan.CalculatePawnEstimatedValue(args.Value);
                }
            }
        }

        /// <summary>
        /// Интерфейс контрола подписи
        /// </summary>
        WacomSignatureHost ISignatureHostContiner.SignatureHost
        {
            get { return this.SignatureHost; }
        }
    }
}
