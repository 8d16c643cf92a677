namespace Ellenia.Pawnshop.Gui.View.Config
{
    /// <summary>
    /// Interaction logic for DefineThingMarksView.xaml
    /// </summary>
    public partial class DefineThingMarksView
    {
        public DefineThingMarksView()
        {
            InitializeComponent();
            // Owned by the main window, so it stays above it and closes with it.
            this.Owner = System.Windows.Application.Current.MainWindow;
        }
    }
}
