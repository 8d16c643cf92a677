/*
 * Code-behind for the prolongation window: the constructor loads the XAML content and makes the
 * application's main window the owner.
 */
using System.Windows;
using System.Windows.Controls;
using Ellenia.Core.Gui.Model.Common;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Gui.View.Common;
using Ellenia.Core.Gui.Model.Base;
using System.Linq.Expressions;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Gui.Reports;

namespace Ellenia.Pawnshop.Gui.View.Contracts
{
    /// <summary>
    /// Interaction logic for PurchaseAddProlongateView.xaml
    /// </summary>
    public partial class PurchaseAddProlongateView : Window
    {
        public PurchaseAddProlongateView()
        {
            InitializeComponent();
            // In WPF an owned window stays above its owner and is minimized and closed along with
            // it.
            this.Owner = Application.Current.MainWindow;
        }
    }
}
