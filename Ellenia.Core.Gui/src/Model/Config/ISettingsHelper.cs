/*
 * Shows an update for a Setting and returns a boolean result, or refreshes a Setting.
 */
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Gui.Model.Config
{
    public interface ISettingsHelper
    {
        bool ShowUpdate(Setting item);

        void Refresh(Setting item);
    }
}
