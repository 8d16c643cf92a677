using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View.Config
{
    /// <summary>
    /// Interaction logic for DefineThingParametersView.xaml
    /// </summary>
    public partial class DefineThingParametersView
    {
        public DefineThingParametersView()
        {
            InitializeComponent();
            // Owned by the main window, so it stays above it and is minimized and closed with it.
            this.Owner = System.Windows.Application.Current.MainWindow;
        }
    }
}
