/*
 * Event-log store over ISqlHelper<EventLog>: adds events, optionally with an EventCode and with
 * send defaulting to true, then sends events and clears the log.
 */
using Fenrorex.Mobile.Scanner.Sql.Models;
using System.Threading.Tasks;

namespace Fenrorex.Mobile.Scanner.Sql
{
    public interface IEventLogSqlHelper : ISqlHelper<EventLog>
    {
        Task AddEvent(string message, bool send = true);
        Task AddEvent(EventCode code, string message, bool send = true);

        Task SendEvents(bool onlyIfIsPage = true);

        Task Clear();
    }
}
