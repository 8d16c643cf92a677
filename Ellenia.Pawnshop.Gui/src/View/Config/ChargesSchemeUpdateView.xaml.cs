/*
 * Window code-behind; its constructor does nothing but load the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View.Config
{
    public partial class ChargesSchemeUpdateView : Window
    {
        public ChargesSchemeUpdateView()
        {
            InitializeComponent();
        }
    }
}
