using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Core.Gui.View.Common
{
    public partial class AttachmentNameView : Window
    {
        /// <summary>
        /// Only loads the XAML; the window has no code-behind logic.
        /// </summary>
        public AttachmentNameView()
        {
            InitializeComponent();
        }
    }
}
