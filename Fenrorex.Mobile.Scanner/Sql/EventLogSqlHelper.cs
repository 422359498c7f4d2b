/*
 * Stores app events for the configured panel in the local EventLog table and uploads the unsent
 * ones, in pages of ten, through a remote event API. The session and API client are built lazily
 * from the panel credentials in config. Without a panel user, events are still stored but never
 * uploaded. AddEvent saves a record and then calls SendEvents. For each page, SendEvents stamps
 * the rows with a package id, uploads them, and marks them sent only after a successful call; a
 * failed upload is recorded as a new error event. Clear deletes this panel's entries whose
 * LocalTime is a month old or older.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Xamarin.Forms;

using Fenrorex.Mobile.Common.Extensions;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Services.Api;
using Fenrorex.Mobile.Scanner.Sql.Models;

using Fenrorex.Mobile.Common.Services.Models.EventLog;
using Fenrorex.Mobile.Scanner.Common;

[assembly: Dependency(typeof(Fenrorex.Mobile.Scanner.Sql.EventLogSqlHelper))]
namespace Fenrorex.Mobile.Scanner.Sql
{
    public class EventLogSqlHelper : SqlHelper<EventLog>, IEventLogSqlHelper
    {
        /// <summary>
        /// By default SendEvents does nothing until at least this many unsent events exist. For
        /// example, 9 pending events wait, while 10 or more are split into pages of this size.
        /// </summary>
        const int pageSize = 10;

        readonly IConfig config;

        Session _session;
        EventLogApi _eventLogApi;

        Session session
        {
            get
            {
                if (string.IsNullOrEmpty(config.PanelUser))
                {
                    return null;
                }
                else
                {
                    // Once created, the session is cached, so later changes to the panel
                    // credentials in config do not replace it.
                    if (_session == null)
                    {
                        _session = new Session(config.PanelUser, config.PanelPassword, config.PanelName, 60);
                    }
                    return _session;
                }
            }
        }

        EventLogApi eventLogApi
        {
            get
            {
                if (session == null)
                {
                    return null;
                }
                else
                {
                    if (_eventLogApi == null)
                    {
                        // The client is built on the cached _session field, after the session
                        // getter has confirmed that a panel user exists.
                        _eventLogApi = new EventLogApi(_session);
                    }
                    return _eventLogApi;
                }
            }
        }

        public EventLogSqlHelper() : this(DependencyService.Get<IConfig>(), DependencyService.Get<IDbHelper>())
        {
        }

        public EventLogSqlHelper(IConfig conf, IDbHelper dbHelper) : base(dbHelper)
        {
            config = conf;
        }

        public async Task AddEvent(string message, bool send = true)
        {
            await AddEvent(EventCode.scanner_app_info, message, send);
        }

        public async Task AddEvent(EventCode code, string message, bool send = true)
        {
            // With no PanelName set, the event is dropped without being stored.
            if (string.IsNullOrWhiteSpace(config.PanelName))
            {
                return;
            }

            var time = DateTime.Now;
            try
            {
                // The event time comes from the server when a session exists and from the local
                // clock otherwise. If the session reports an error, an extra unsent error event
                // with local time is stored.
                time = session == null ? DateTime.Now : await session.ServerTime();
                if (session?.LastError != null)
                {
                    var logError = new EventLog()
                    {
                        PanelName = config.PanelName,
                        EventCode = EventCode.scanner_app_error,
                        Message = session.LastError.faultString,
                        User = config.User ?? string.Empty,
                        IsSend = false,
                        PanelTime = DateTime.Now
                    };
                    await SaveItemAsync(logError);
                }
            }
            catch (Exception e)
            {
                // If fetching the server time throws, an unsent error event is stored, and the
                // original event keeps the local time set above.
                var logError = new EventLog()
                {
                    PanelName = config.PanelName,
                    EventCode = EventCode.scanner_app_error,
                    Message = e.InnerException?.Message ?? e.Message,
                    User = config.User ?? string.Empty,
                    IsSend = false,
                    PanelTime = DateTime.Now
                };
                await SaveItemAsync(logError);
            }

            // Only error and warning codes are stored with IsSend false. Every other code is
            // stored as already sent, so SendEvents never uploads it.
            var item = new EventLog()
            {
                PanelName = config.PanelName,
                EventCode = code,
                Message = message,
                User = config.User ?? string.Empty,
                IsSend = code != EventCode.scanner_app_error && code != EventCode.scanner_app_warning,
                PanelTime = time
            };

            await SaveItemAsync(item);

            if (send)
            {
                await SendEvents();
            }
        }

        public async Task SendEvents(bool onlyIfIsPage = true)
        {
            var panelName = config.PanelName;

            // Fetches this panel's unsent rows, ordered by Id.
            var events = await GetItemsAsync(x => x.PanelName == panelName && !x.IsSend, x => x.Id, true);
            if (onlyIfIsPage && events.Count < pageSize)
            {
                return;
            }

            var eventsPage = events.MakePage(pageSize);

            foreach (var pageEvents in eventsPage)
            {
                // Empty pages are skipped, so SendEvents(pageEvents) always receives at least one
                // element for ElementAt(0).
                if (pageEvents.Count() > 0)
                {
                    await SendEvents(pageEvents);
                }
            }
        }

        protected async Task SendEvents(IEnumerable<EventLog> pageEvents)
        {
            if (eventLogApi == null)
            {
                return;
            }

            var packageIdent = Guid.NewGuid().ToString();
            // A page whose first row already has a package id reuses it, so a page retried after a
            // failed upload keeps the same id; otherwise a new GUID is used.
            if (!string.IsNullOrEmpty(pageEvents.ElementAt(0).PackageIdent))
            {
                packageIdent = pageEvents.ElementAt(0).PackageIdent;
            }

            AddEventsRequest request = new AddEventsRequest
            {
                @params = new AddEventsParams()
                {
                    events = ConvertEventList(pageEvents).ToList(),
                    idPackage = packageIdent
                }
            };

            // The package id is saved before the upload, so a later retry reuses it.
            foreach (var item in pageEvents)
            {
                item.PackageIdent = packageIdent;
                await SaveItemAsync(item);
            }
            try
            {
                await eventLogApi.AddEvents(request);

                foreach (var item in pageEvents)
                {
                    item.IsSend = true;
                    await SaveItemAsync(item);
                }
            }
            catch (Exception e)
            {
                // The failure is logged with send set to false so this call does not trigger
                // another upload. The new error event stays unsent and goes with a later batch.
                await AddEvent(EventCode.scanner_app_error, e.ToString(), false);
            }
        }

        protected IEnumerable<AddEventsEvent> ConvertEventList(IEnumerable<EventLog> eventsLog)
        {
            foreach (var item in eventsLog)
            {
                yield return ConvertEvent(item);
            }
        }

        protected AddEventsEvent ConvertEvent(EventLog eventsLog)
        {
            return new AddEventsEvent
            {
                module = AddEventsModule.scanner,
                event_code = eventsLog.EventCodeString,
                event_datetime = eventsLog.PanelTime,
                element_id = BaseApi.AppVersion.ToString(),
                user = eventsLog.User,
                details = eventsLog.Message
            };
        }

        public async Task Clear()
        {
            var panelName = config.PanelName;
            // Selects rows by LocalTime, not PanelTime, and only for the current panel.
            var timeToDelete = DateTime.Now.AddMonths(-1);
            await Database.Table<EventLog>().DeleteAsync(x => x.PanelName == panelName && x.LocalTime <= timeToDelete);
        }
    }
}
