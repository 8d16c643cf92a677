using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View.Config
{
    /// <summary>
    /// Interaction logic for DefineCorrectionReasonsView.xaml
    /// </summary>
    public partial class DefineCorrectionReasonsView
    {
        public DefineCorrectionReasonsView()
        {
            InitializeComponent();
            // Owned by the main window, so it stays above it and is minimized and closed with it.
            this.Owner = System.Windows.Application.Current.MainWindow;
        }
    }
}
