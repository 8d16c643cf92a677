/*
 * Code-behind for a view that exposes its SignatureHost element through ISignatureHostContiner and
 * makes the application's main window its Owner.
 */
using System.Windows;
using System.Windows.Controls;
using Ellenia.Core.Gui.SignaturePad;

namespace Ellenia.Pawnshop.Gui.View.Contracts
{
	/// <summary>
	/// Interaction logic for LoanAddRefundView.xaml
	/// </summary>
	public partial class LoanAddRefundView : ISignatureHostContiner
	{
		public LoanAddRefundView()
		{
			InitializeComponent();
			this.Owner = System.Windows.Application.Current.MainWindow;
		}

		/// <summary>
		/// An explicit interface implementation, so callers reach the XAML-named SignatureHost only
		/// through ISignatureHostContiner.
		/// </summary>
		WacomSignatureHost ISignatureHostContiner.SignatureHost
		{
			get
			{
				return this.SignatureHost;
			}
		}

		/// <summary>
		/// On each text change, writes the editor's Value back into InputBase.ValueProperty;
		/// senders that are not a NumberEditor are ignored.
		/// </summary>
		private void amount_TextChanged(object sender, TextChangedEventArgs e)
		{
			RalleLio.WPF.Controls.NumberEditor c = sender as RalleLio.WPF.Controls.NumberEditor;
			if(c!=null)
				c.SetValue(RalleLio.WPF.Controls.InputBase.ValueProperty, c.Value);
		}
	}
}
