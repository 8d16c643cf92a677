/*
 * Describes an item with a display name, a sort order and a checked state that callers can read
 * and set.
 */
namespace Ellenia.Core.Gui.Model.Base
{
    public interface IDrawer
    {
        string Name { get; }

        bool IsChecked { get; set; }

        int Order { get; }
    }
}
