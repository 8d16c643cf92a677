/*
 * Code-behind for a WPF window that adds no behaviour beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View.Config
{
    public partial class DefineThingParametersView : Window
    {
        public DefineThingParametersView()
        {
            InitializeComponent();
        }
    }
}
