using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Core.Gui.View.Base
{
    public partial class MessageBoxView : Window
    {
        /// <summary>
        /// Only loads the XAML; the window has no code-behind logic.
        /// </summary>
        public MessageBoxView()
        {
            InitializeComponent();
        }
    }
}
