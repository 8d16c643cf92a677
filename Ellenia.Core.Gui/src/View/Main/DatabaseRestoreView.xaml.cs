using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Core.Gui.View.Main
{
    public partial class DatabaseRestoreView : Window
    {
        /// <summary>
        /// Only loads the XAML; the window has no code-behind logic.
        /// </summary>
        public DatabaseRestoreView()
        {
            InitializeComponent();
        }
    }
}
