/*
 * Code-behind for the purchase payment window: it loads its layout and makes the main window its
 * owner. It exposes its signature pad control through ISignatureHostContiner, so code holding only
 * that interface can reach the pad.
 */
using Ellenia.Core.Gui.SignaturePad;

namespace Ellenia.Pawnshop.Gui.View.Contracts
{
    /// <summary>
    /// Interaction logic for PurchaseAddPaymentView.xaml
    /// </summary>
    public partial class PurchaseAddPaymentView : ISignatureHostContiner
    {
        public PurchaseAddPaymentView()
        {
            InitializeComponent();
            this.Owner = System.Windows.Application.Current.MainWindow;
        }

        WacomSignatureHost ISignatureHostContiner.SignatureHost
        {
            get { return this.SignatureHost; }
        }
    }
}
