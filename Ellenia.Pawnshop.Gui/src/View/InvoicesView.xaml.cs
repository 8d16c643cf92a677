/*
 * Code-behind for a WPF user control whose only code runs InitializeComponent, building the visual
 * tree declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Gui.View
{
    /// <summary>
    /// Interaction logic for InvoicesView.xaml
    /// </summary>
    public partial class InvoicesView : UserControl
    {
        public InvoicesView()
        {
            InitializeComponent();
        }
    }
}
