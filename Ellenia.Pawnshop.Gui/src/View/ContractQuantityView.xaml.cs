/*
 * Code-behind for a WPF user control whose constructor only builds the element tree declared in
 * its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Gui.View
{
    /// <summary>
    /// Interaction logic for ContractQuantityView.xaml
    /// </summary>
    public partial class ContractQuantityView : UserControl
    {
        public ContractQuantityView()
        {
            InitializeComponent();
        }
    }
}
