/*
 * Window that loads its XAML layout and takes the application's main window as its owner.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.Store
{
    public partial class JpkMagView : Window
    {
        public JpkMagView()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }
    }
}
