using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Ellenia.Core.Common;
using Ellenia.Core.Gui.Common;
using Ellenia.Core.Gui.View;
using Ellenia.Core.Model.Common;
using Ellenia.Core.Services.Animations;
using Ellenia.Pawnshop.Gui.Common;
using Ellenia.Pawnshop.Gui.ViewModel;
using Ellenia.Pawnshop.Gui.ViewModel.EventView;
using Ellenia.Pawnshop.Services.Dao;

namespace Ellenia.Pawnshop.Gui.View
{
    /// <summary>
    /// Interaction logic for EventsView.xaml
    /// </summary>
    public partial class EventsView : UserControl
    {
        /// <summary>
        /// Holds no logic of its own; everything shown on this screen is declared in the XAML
        /// markup.
        /// </summary>
        public EventsView()
        {
            // Loads the XAML tree; any code added to this constructor must come after this call.
            InitializeComponent();
        }
    }
}
