/*
 * Window code-behind that builds its controls from markup and ties itself to the main window.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.Store
{
    public partial class PreciousMetalsDetailsView : Window
    {
        public PreciousMetalsDetailsView()
        {
            InitializeComponent();
            // An owned window stays in front of its owner and closes when it does.
            Owner = Application.Current.MainWindow;
        }
    }
}
