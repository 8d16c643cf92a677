/*
 * Configuration contract joining the company, user, scheme, settings and data-loading services. It
 * adds a check whether configuration is still required and summarises or clears the event log.
 */
using System.Collections.Generic;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Core.Services.Model.Criteria;

namespace Ellenia.Core.Services.Model
{
    public interface ICoreConfigurationService : ICompanyService, IDataLoaderService, IUserService, ISchemeService, ISettingsService
    {
        bool ConfigurationRequired();

        IList<EventsLog> GetLogsSummary(IList<ICriterion> filter);

        void ClearEventLog();
    }
}
