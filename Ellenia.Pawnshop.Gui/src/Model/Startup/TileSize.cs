/*
 * Three tile sizes whose default underlying values are 0, 1 and 2.
 */
namespace Ellenia.Pawnshop.Gui.Model.Startup
{
    public enum TileSize
    {
        Small,
        Normal,
        Large
    }
}
