/*
 * Code-behind for a WPF user control; the constructor only loads its XAML-defined layout, with no
 * further logic here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Ellenia.Core.Gui.View;

namespace Ellenia.Pawnshop.Gui.View
{
    /// <summary>
    /// Interaction logic for EventsView.xaml
    /// </summary>
    public partial class EventsView : UserControl
    {
        public EventsView()
        {
            InitializeComponent();
        }
    }
}
