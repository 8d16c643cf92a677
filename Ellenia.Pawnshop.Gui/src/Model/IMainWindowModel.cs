/*
 * Contract for the main window's model: module access, user logout, settable status text and
 * balance refresh.
 */
namespace Ellenia.Pawnshop.Gui.Model
{
    using Ellenia.Core.Gui.Model;

    using Ellenia.Pawnshop.Services.Model.Contracts;

    public interface IMainWindowModel
    {
        IModulesViewModel Modules { get; }
        
        void LogoutUser();

        string StatusInfo { set; get; }

        void RefreshBalance();
    }
}
