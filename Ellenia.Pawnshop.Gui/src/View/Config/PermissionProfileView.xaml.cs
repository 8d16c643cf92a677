/*
 * Window code-behind whose constructor loads the XAML layout, then sets the running application's
 * main window as owner.
 */
using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.Config
{
    /// <summary>
    /// Interaction logic for PermissionProfileView.xaml
    /// </summary>
    public partial class PermissionProfileView : Window
    {
        public PermissionProfileView()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }
    }
}
