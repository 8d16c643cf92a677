using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Core.Gui.View.Common
{
    public partial class TemplateSelectingView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; the control has no code-behind logic.
        /// </summary>
        public TemplateSelectingView()
        {
            InitializeComponent();
        }
    }
}
