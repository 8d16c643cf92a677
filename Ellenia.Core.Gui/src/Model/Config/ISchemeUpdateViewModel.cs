/*
 * Declares a scheme update view model whose Show call returns a boolean result.
 */
namespace Ellenia.Core.Gui.Model.Config
{
    public interface ISchemeUpdateViewModel
    {
        bool Show();
    }
}
