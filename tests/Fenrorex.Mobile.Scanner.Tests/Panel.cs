using System;
using System.Threading.Tasks;
using PanelServer;

namespace Fenrorex.Mobile.Scanner.Tests
{
    /// <summary>One panel server stand-in for the whole run: the process trusts one certificate.</summary>
    static class Panel
    {
        static readonly Lazy<Task<PanelServerHost>> host = new Lazy<Task<PanelServerHost>>(() => PanelServerHost.StartAsync());

        public static Task<PanelServerHost> Host => host.Value;
    }
}
