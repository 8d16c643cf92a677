/*
 * WPF window code-behind; its constructor only loads the XAML layout.
 */
using System.Windows;

namespace Ellenia.Pawnshop.Gui.View
{
    public partial class UpdatesView : Window
    {
        public UpdatesView()
        {
            InitializeComponent();
        }
    }
}
