namespace Ellenia.Pawnshop.Gui.View.Config
{
    /// <summary>
    /// Interaction logic for DefineAuctionsView.xaml
    /// </summary>
    public partial class DefineAuctionsView
    {
        public DefineAuctionsView()
        {
            InitializeComponent();
            // Owned by the main window, so it stays above it and closes with it.
            this.Owner = System.Windows.Application.Current.MainWindow;
        }
    }
}
