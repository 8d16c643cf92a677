/*
 * WPF window code-behind; the constructor only loads the XAML layout and leaves Owner unset.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View.Main
{
    public partial class NewLegalRegulationView : Window
    {
        public NewLegalRegulationView()
        {
            InitializeComponent();
        }
    }
}
