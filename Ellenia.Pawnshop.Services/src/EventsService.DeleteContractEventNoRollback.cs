/*
 * Deletes a contract event and its documents in one session. It first reads the event's document
 * links, and only when there are none does it widen the id set, either to the contracts related to
 * a contract row or to all events of the event's contract, and then reads the links for that set.
 * Inside one transaction it deletes the links, then the linked documents, then the events, all by
 * id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NHibernate.Transform;
using NHibernate.Linq;
using NHibernate.Criterion;

using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Contracts;

using Ellenia.Core.Services;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Criteria;

using ICriterion = Ellenia.Core.Services.Model.Criteria.ICriterion;

namespace Ellenia.Pawnshop.Services
{
    // The shorter contract-event delete: it deletes the event and its documents and widens to
    // related events, without rolling the contract back. Left out of the build:
    // EventsService.DeleteContractEvent.cs defines DeleteContractEvent with the same signature,
    // the one built.
    public partial class EventsService
    {
        public void DeleteContractEvent(int idEvent, string userSymbol)
        {
            HandleException(() =>
                {
                    // The set starts with the one event and grows only on the no-links path.
                    int[] toDelete = new[] { idEvent };

                    using (var session = SessionFactory.OpenSession())
                    {
                        var criteria = session.CreateCriteria<EventDocument>();
                        criteria.Add(Restrictions.Eq("IdEvent", idEvent));

                        var links = criteria.List<EventDocument>();

                        if (links.Count == 0)
                        {
                            // The event must exist and have a contract id; if Get returns null or
                            // IdContract is empty, the exception goes to HandleException.
                            int contractId = session.Get<Event>(idEvent).IdContract.Value;

                            // Equal ids mean the event is the contract's own row; in that case the
                            // contracts pointing to it through IdRelatedContract are added, not
                            // its events.
                            if (contractId == idEvent)
                            {
                                criteria = session.CreateCriteria<Contract>()
                                                  .Add(Restrictions.Eq("IdRelatedContract", idEvent))
                                                  .SetProjection(Projections.Property("Id"));

                                var relatedContracts = criteria.List<int>();
                                toDelete = toDelete.Union(relatedContracts).Distinct().ToArray();
                            }
                            else
                            {
                                // For an ordinary event, every event of the same contract joins
                                // the set.
                                criteria = session.CreateCriteria<Event>()
                                                  .Add(Restrictions.Eq("IdContract", contractId))
                                                  .SetProjection(Projections.Property("Id"));

                                var events = criteria.List<int>();
                                toDelete = toDelete.Union(events).Distinct().ToArray();
                            }

                            criteria = session.CreateCriteria<EventDocument>();
                            criteria.Add(Restrictions.In("IdEvent", toDelete));

                            links = criteria.List<EventDocument>();
                        }

                        // Reached on both paths. When links existed at first, toDelete still holds
                        // only idEvent, so the reread returns the same links.
                        criteria.Add(Restrictions.In("IdEvent", toDelete));

                        links = criteria.List<EventDocument>();

                        using (var transaction = session.BeginTransaction())
                        {
                            // Links go first so that no link row is left referring to a document
                            // or event removed after it. The Distinct below means a document
                            // shared by several events gets only one delete.
                            foreach (var link in links) session.Delete(link);
                            foreach (var id in links.Select(x => x.IdDocument).Distinct())
                            {
                                session.Delete(string.Format("FROM Document D WHERE D.Id = {0}", id));
                            }
                            foreach (var id in toDelete)
                            {
                                session.Delete(string.Format("FROM Event E WHERE E.Id = {0}", id));
                            }

                            // Nothing is written until Commit; if an exception comes earlier, the
                            // transaction is disposed uncommitted.
                            transaction.Commit();
                        }
                    }
                },
                "Błąd podczas usuwania danych!");
        }
    }
}
