/*
 * Window owned by the application's main window that hands its signature control to
 * ISignatureHostContiner users.
 */
using System.Windows;
using Ellenia.Core.Gui.SignaturePad;

namespace Ellenia.Pawnshop.Gui.View.Events
{
    public partial class CorrectInvoiceView : Window, ISignatureHostContiner
    {
        public CorrectInvoiceView()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }

        /// <summary>
        /// Explicit implementation, reachable only through the interface; returns the SignatureHost
        /// element named in the XAML.
        /// </summary>
        WacomSignatureHost ISignatureHostContiner.SignatureHost
        {
            get { return SignatureHost; }
        }
    }
}
