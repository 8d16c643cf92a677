using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.Store
{
    public partial class RemoveThingView
    {
        public RemoveThingView()
        {
            this.InitializeComponent();
            // Owner keeps this window above the main window; the main window must already be
            // shown.
            this.Owner = Application.Current.MainWindow;
        }
    }
}
