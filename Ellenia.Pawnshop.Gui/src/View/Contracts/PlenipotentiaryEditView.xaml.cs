/*
 * Window that loads its XAML layout and takes the application's main window as owner, staying
 * above it.
 */
using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.Contracts
{
    public partial class PlenipotentiaryEditView : Window
    {
        public PlenipotentiaryEditView()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }
    }
}
