namespace Ellenia.Pawnshop.Gui.View.Config
{
    /// <summary>
    /// Interaction logic for DefineThingCategoriesView.xaml
    /// </summary>
    public partial class DefineThingCategoriesView
    {
        public DefineThingCategoriesView()
        {
            InitializeComponent();
            // Owned by the main window, so it stays above it and closes with it.
            this.Owner = System.Windows.Application.Current.MainWindow;
        }
    }
}
