/*
 * Categories for logged events: app info, warning, error and configuration change; the lower-case
 * names are returned as written by ToString.
 */
using SQLite;
using Newtonsoft.Json;
using Fenrorex.Mobile.Scanner.Common;

namespace Fenrorex.Mobile.Scanner.Sql.Models
{
    public enum EventCode
    {
        scanner_app_info,
        scanner_app_warning,
        scanner_app_error,
        scanner_app_config_change
    }
}
