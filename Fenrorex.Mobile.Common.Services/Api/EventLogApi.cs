/*
 * Sends a batch of event log entries to gate eventlog/addEvents/84/json through the shared
 * authenticated post.
 */
using System;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common.Services.Models.EventLog;

namespace Fenrorex.Mobile.Common.Services.Api
{
    public class EventLogApi : BasePanelApi
    {
        public EventLogApi(Session session) : base(session, "eventlog")
        {
        }

        public async Task<AddEventsResponse> AddEvents(AddEventsRequest request)
        {
            return await PostAsync<AddEventsRequest, AddEventsResponse>(84, "addEvents", request);
        }
    }
}
