using System;
using System.Collections.Generic;

using Ellenia.Core.Gui.Model.Base;

namespace Ellenia.Pawnshop.Gui.Model
{
    /// <summary>
    /// Implemented by the window that hosts modules.
    /// </summary>
    public interface IModulesViewModel
    {
        /// <summary>
        /// Shows a module of type T and passes it to action, then returns it.
        /// </summary>
        T ShowModule<T>(Action<T> action) where T : ModuleViewModel;

        Module CurrentModule { get; }

        /// <summary>
        /// The modules of the logged user, each with its options' view models.
        /// </summary>
        IList<Module> Modules { get; }
    }
}
