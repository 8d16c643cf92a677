/*
 * WPF window code-behind that builds the window from its XAML layout and makes the application's
 * main window its owner.
 */
using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.Config
{
  /// <summary>
  /// Interaction logic for CustomerCustomDescView.xaml
  /// </summary>
  public partial class CustomerCustomDescView : Window
  {
    public CustomerCustomDescView()
    {
      InitializeComponent();
      // An owned window stays in front of its owner and is closed together with it.
      Owner = Application.Current.MainWindow;
    }
  }
}
