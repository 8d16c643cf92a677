/*
 * WPF user control whose constructor calls InitializeComponent to build its markup-defined
 * content.
 */
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View
{
    public partial class CustomerPurchasesView : UserControl
    {
        public CustomerPurchasesView()
        {
            InitializeComponent();
        }
    }
}
