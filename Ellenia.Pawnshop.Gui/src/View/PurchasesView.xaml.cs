/*
 * WPF user control code-behind for the purchases list; the constructor only loads its XAML layout.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Ellenia.Pawnshop.Gui.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Gui.View
{
    public partial class PurchasesView : UserControl
    {
        public PurchasesView()
        {
            InitializeComponent();
        }
    }
}
