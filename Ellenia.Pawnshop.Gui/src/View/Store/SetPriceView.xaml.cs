/*
 * WPF window code-behind that builds its controls from markup and is owned by the main window.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.Store
{
    public partial class SetPriceView : Window
    {
        public SetPriceView()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }
    }
}
