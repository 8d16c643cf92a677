/*
 * Exposes the current module and shows a module view model of type T; ShowModule takes an
 * Action<T> and returns the T.
 */
using Ellenia.Core.Gui.Model.Base;
using System;

namespace Ellenia.Core.Gui.Model
{
    public interface IModulesViewModel
    {
        Module CurrentModule { get; }

        T ShowModule<T>(Action<T> action) where T : ModuleViewModel;
    }
}
