/*
 * WPF window code-behind; the constructor only loads the XAML layout, leaving Owner unset.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View.Events
{
    public partial class SetCategoriesView : Window
    {
        public SetCategoriesView()
        {
            InitializeComponent();
        }
    }
}
