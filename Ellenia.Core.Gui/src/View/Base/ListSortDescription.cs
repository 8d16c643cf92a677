using System.Windows.Input;

namespace Ellenia.Core.Gui.View.Base
{
    /// <summary>
    /// Parameter of a list's Sort command: the column (or comma-separated columns) and direction.
    /// </summary>
    public class ListSortDescription
    {
        public string Property { get; set; }
        public bool Asc { get; set; }
    }

    /// <summary>
    /// Parameter of a list's PreviewKey command: the key pressed and its modifiers, the model of
    /// the focused part of the screen; Handled when a command shown with the key ran.
    /// </summary>
    public class PreviewKeyDescription
    {
        public Key Key { get; set; }
        public ModifierKeys ModifierKeys { get; set; }
        public Model.Base.ModuleViewModel Part { get; set; }
        public bool Handled { get; set; }
    }
}
