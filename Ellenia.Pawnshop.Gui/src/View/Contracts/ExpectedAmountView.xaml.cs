using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.Contracts
{
	/// <summary>
	/// Interaction logic for ExpectedAmountView.xaml
	/// </summary>
	public partial class ExpectedAmountView
	{
		public ExpectedAmountView()
		{
			InitializeComponent();
			// The main window becomes the owner, so this dialog stays in front of it and closes
			// with it.
			this.Owner= System.Windows.Application.Current.MainWindow;
		}
	}
}
