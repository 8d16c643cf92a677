/*
 * A WPF window whose constructor builds its controls from XAML and adds nothing else.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View.Config
{
    public partial class DefineThingSamplesView : Window
    {
        public DefineThingSamplesView()
        {
            InitializeComponent();
        }
    }
}
