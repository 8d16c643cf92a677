using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Core.Gui.View
{
    public partial class AnnotationView : Window
    {
        /// <summary>
        /// Only loads the XAML; the window has no code-behind logic.
        /// </summary>
        public AnnotationView()
        {
            InitializeComponent();
        }
    }
}
