/*
 * WPF user control code-behind whose constructor only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View
{
	public partial class LoansPerStateView: UserControl
	{
		public LoansPerStateView()
		{
			InitializeComponent();
		}
	}
}
