/*
 * Code-behind that makes the application's main window this view's Owner and, on each NumberEditor
 * text change, copies the editor's Value back into InputBase.ValueProperty.
 */
using System.Windows;
using System.Windows.Controls;
using RalleLio.WPF.Controls;

namespace Ellenia.Pawnshop.Gui.View.Contracts
{
	/// <summary>
	/// Interaction logic for PaymentDetailsView.xaml
	/// </summary>
	public partial class PaymentDetailsView
	{
		public PaymentDetailsView()
		{
			InitializeComponent();
			this.Owner= System.Windows.Application.Current.MainWindow;
		}

		/// <summary>
		/// The null check skips any sender that is not a NumberEditor.
		/// </summary>
		private void NumberEditor_TextChanged(object sender, TextChangedEventArgs e)
		{
			RalleLio.WPF.Controls.NumberEditor c= sender as RalleLio.WPF.Controls.NumberEditor;
			if(c!=null)
				c.SetValue(RalleLio.WPF.Controls.InputBase.ValueProperty, c.Value);
		}
	}
}
