namespace Ellenia.Pawnshop.Gui.View.Config
{
    /// <summary>
    /// Interaction logic for DefineThingSamplesView.xaml
    /// </summary>
    public partial class DefineThingSamplesView
    {
        public DefineThingSamplesView()
        {
            InitializeComponent();
            // Owned by the main window, so it stays above it and closes with it.
            this.Owner = System.Windows.Application.Current.MainWindow;
        }
    }
}
