using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.Config
{
/// <summary>
/// Interaction logic for ContactSchemeUpdateView.xaml
/// </summary>
public partial class ContactSchemeUpdateView : Window
{
  public ContactSchemeUpdateView()
  {
    InitializeComponent();
    // Owning the main window keeps this dialog above it and closes it along with the main window.
    // This requires a running Application whose MainWindow has already been shown.
    Owner = Application.Current.MainWindow;
  }
}
}
