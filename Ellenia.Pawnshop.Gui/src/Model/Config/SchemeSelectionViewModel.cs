/*
 * Dialog model exposing a single bindable integer, Type, which the constructor presets to 1 so the
 * dialog opens with that choice.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.View.Config;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    /// <summary>
    /// Klasa ViewModelu dla okna wyboru schematów
    /// </summary>
    public class SchemeSelectionViewModel : DialogModel
    {
        #region Fields
        /// <summary>
        /// This backing field is 0 until the constructor sets Type to 1.
        /// </summary>
        private int _type;
        #endregion

        #region Konstruktor
        public SchemeSelectionViewModel() : base(new SchemeSelectionView())
        {
            this.Type = 1;
        }
        #endregion
        #region Properties
        public int Type
        {
            get { return this._type; }
            set { this.SetProperty(ref this._type, value, () => this.Type); }
        }
        #endregion
    }
}
