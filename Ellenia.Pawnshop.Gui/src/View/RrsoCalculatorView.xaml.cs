/*
 * Window that loads its XAML layout and takes the application's main window as owner, staying
 * above it.
 */
using System.Windows;

namespace Ellenia.Pawnshop.Gui.View
{
    public partial class RrsoCalculatorView : Window
    {
        public RrsoCalculatorView()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }
    }
}
