/*
 * Lists the available scheme types, creates a Scheme from an integer type, and wraps an existing
 * Scheme in an update view model, with a flag that marks the edit as a duplicate.
 */
using Ellenia.Core.Services.Model.Config;
using System.Collections.Generic;

namespace Ellenia.Core.Gui.Model.Config
{
    public interface ISchemeHelper
    {
        IList<SchemaTypeViewModel> SchemeTypes { get; }

        ISchemeUpdateViewModel CreateModel<T>(T item, bool duplicate) where T : Scheme;
        Scheme CreateScheme(int type);
    }
}
