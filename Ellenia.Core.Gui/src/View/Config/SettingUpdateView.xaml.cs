using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Core.Gui.View.Config
{
    public partial class SettingUpdateView : Window
    {
        /// <summary>
        /// Only loads the XAML; the window has no code-behind logic.
        /// </summary>
        public SettingUpdateView()
        {
            InitializeComponent();
        }
    }
}
