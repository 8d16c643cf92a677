/*
 * Exposes visibility flags and an observable list of module commands for customer details. The
 * customer is chosen by integer id through SetCustomer, and OnFilterVisibleChanged is called when
 * the filter's visibility changes.
 */
using Ellenia.Core.Gui.Model.Base;
using System.Collections.ObjectModel;

namespace Ellenia.Core.Gui.Model
{
    public interface ICustomerDetailsViewModel
    {
        bool Visible { get; }

        bool FilterButtonVisible { get; }

        ObservableCollection<ModuleCommand> Commands { get; }

        void SetCustomer(int id);

        void OnFilterVisibleChanged();
    }
}
