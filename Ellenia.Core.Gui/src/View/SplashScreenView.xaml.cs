using System.Windows;

namespace Ellenia.Core.Gui.View
{
    public partial class SplashScreenView : Window
    {
        /// <summary>
        /// Only loads the XAML; the window has no code-behind logic.
        /// </summary>
        public SplashScreenView()
        {
            InitializeComponent();
        }
    }
}
