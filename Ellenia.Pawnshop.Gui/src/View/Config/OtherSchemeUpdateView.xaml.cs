/*
 * WPF window code-behind; the constructor only loads the XAML layout and leaves Owner unset.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View.Config
{
    public partial class OtherSchemeUpdateView : Window
    {
        public OtherSchemeUpdateView()
        {
            InitializeComponent();
        }
    }
}
