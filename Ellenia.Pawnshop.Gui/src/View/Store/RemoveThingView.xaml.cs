/*
 * Window code-behind that loads its markup, then sets the main window as owner.
 */
using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.Store
{
    public partial class RemoveThingView : Window
    {
        public RemoveThingView()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }
    }
}
