/*
 * Loan list window, owned by the application's main window once its XAML loads.
 */
namespace Ellenia.Pawnshop.Gui.View.Contracts
{
	using System.Windows;

	public partial class LoanListView
	{
		public LoanListView()
		{
			InitializeComponent();
			Owner = Application.Current.MainWindow;
		}
	}
}
