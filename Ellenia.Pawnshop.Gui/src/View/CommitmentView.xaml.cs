/*
 * Code-behind for a WPF user control whose only logic is the constructor loading the control's
 * XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View
{
    /// <summary>
    /// Interaction logic for CommitmentView.xaml
    /// </summary>
    public partial class CommitmentView : UserControl
    {
        public CommitmentView()
        {
            InitializeComponent();
        }
    }
}
