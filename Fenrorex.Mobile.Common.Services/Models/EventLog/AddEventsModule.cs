/*
 * Module tags scanner and downloader for adding events, valued 0 and 1.
 */
namespace Fenrorex.Mobile.Common.Services.Models.EventLog
{
    public enum AddEventsModule
    {
        scanner,
        downloader
    }
}
