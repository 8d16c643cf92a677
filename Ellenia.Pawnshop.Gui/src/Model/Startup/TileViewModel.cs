/*
 * Holds one startup tile's size, title, colours and the action it runs; its plain auto-properties
 * raise no change notifications, so values should be set before the tile is shown.
 */
using System.Windows.Media;
using Ellenia.Core.Gui.Model.Base;

namespace Ellenia.Pawnshop.Gui.Model.Startup {
    public class TileViewModel : ViewModel {
        public TileSize TileSize { get; set; }
        public string Title { get; set; }
        public System.Action Action { get; set; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
    }
}
