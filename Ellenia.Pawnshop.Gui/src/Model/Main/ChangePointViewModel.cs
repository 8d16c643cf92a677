/*
 * Dialog for choosing a customer service point from the PawnshopPointsViewModel list. The Save
 * button stays disabled until that list reports a selection. PawnshopId and PawnshopSymbol read
 * straight from the selected item, so they are meaningful only after a point has been chosen.
 */
using System.Linq.Expressions;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View.Main;

namespace Ellenia.Pawnshop.Gui.Model.Main {
    public class ChangePointViewModel : DialogModel {

        private PawnshopPointsViewModel _points;

        public ChangePointViewModel()
            : base(new ChangePointView()) {

            SaveText = "Wybierz punkt obsługi klienta";
            SaveEnabled = false;

            // The child list gets this dialog so it can enable Save and trigger it on the list's
            // default action.
            Points = new PawnshopPointsViewModel(this);
        }

        public PawnshopPointsViewModel Points {
            get { return _points; }
            set { SetProperty(ref _points, value, ()=>Points); }
        }

        public int PawnshopId {
            get {
                return Points.SelectedItem.Id;
            }
        }

        public string PawnshopSymbol
        {
            get
            {
                return Points.SelectedItem.Symbol;
            }
        }
    }
}
