/*
 * Window code-behind that only loads its XAML layout and picks an owner.
 */
using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.Config
{
    /// <summary>
    /// Interaction logic for CustomizedDescriptionsView.xaml
    /// </summary>
    public partial class CustomizedDescriptionsView : Window
    {
        public CustomizedDescriptionsView()
        {
            InitializeComponent();
            // Owned windows stay above the main window and minimize along with it.
            Owner = Application.Current.MainWindow;
        }
    }
}
