/*
 * A flat view model for one permission with an id, a name and a checked flag. Only Checked raises
 * change notifications, through SetProperty.
 */
using Ellenia.Core.Gui.Model.Base;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    /// <summary>
    /// Widok premisji
    /// </summary>
    public class PermissionViewModel : ViewModel
    {
        #region Fields

        private bool _checked;

        #endregion

        #region Properties

        /// <summary>
        /// Id
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// Nazwa
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Status uprawnień
        /// </summary>
        public bool Checked
        {
            get { return _checked; }
            // SetProperty stores the value and notifies binding listeners under the name Checked.
            set { SetProperty(ref _checked, value, () => Checked); }
        }
        #endregion
        #region Constructors

        #endregion
    }
}
