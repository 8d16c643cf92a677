/*
 * Window that loads its XAML layout and takes the application's main window as owner.
 */
using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.Store
{
    public partial class AddThingView : Window
    {
        public AddThingView()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }
    }
}
