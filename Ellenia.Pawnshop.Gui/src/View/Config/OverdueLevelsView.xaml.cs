/*
 * Backs a WPF window; the constructor only loads the content declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View.Config
{
    public partial class OverdueLevelsView : Window
    {
        public OverdueLevelsView()
        {
            InitializeComponent();
        }
    }
}
