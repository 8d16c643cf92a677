using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.Config
{
/// <summary>
/// Interaction logic for StoreReceiptSchemeUpdateView.xaml
/// </summary>
public partial class StoreReceiptSchemeUpdateView : Window
{
  public StoreReceiptSchemeUpdateView()
  {
    InitializeComponent();
    // Owning the main window keeps this dialog in front of it, minimizes it together with it, and
    // closes it when the main window closes.
    Owner = Application.Current.MainWindow;
  }
}
}
