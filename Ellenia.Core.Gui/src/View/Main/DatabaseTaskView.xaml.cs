using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Core.Gui.View.Main
{
    public partial class DatabaseTaskView : Window
    {
        /// <summary>
        /// Only loads the XAML; the window has no code-behind logic.
        /// </summary>
        public DatabaseTaskView()
        {
            InitializeComponent();
        }
    }
}
