using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Core.Gui.View.Base
{
    public partial class PeriodControl : UserControl
    {
        /// <summary>
        /// Only loads the XAML; the control has no code-behind logic.
        /// </summary>
        public PeriodControl()
        {
            InitializeComponent();
        }
    }
}
