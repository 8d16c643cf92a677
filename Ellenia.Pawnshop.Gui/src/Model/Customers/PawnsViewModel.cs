/*
 * A pawns view model that adds nothing to its ViewModel base.
 */
using Ellenia.Core.Gui.Model.Base;

namespace Ellenia.Pawnshop.Gui.Model.Customers
{
    public class PawnsViewModel : ViewModel
    {
        public PawnsViewModel()
        {
        }
    }
}
