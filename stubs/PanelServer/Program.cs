// Stand-in for the shop's admin panel (and its print service), for tests and trial runs.
// PanelServer [--port PORT] [--cert-file PATH] [--seed PATH] [--print-port PORT]
// Prints "listening https://localhost:PORT print http://127.0.0.1:PRINTPORT" when ready.
using System;
using System.Threading.Tasks;

namespace PanelServer
{
	public static class Program
	{
		public static async Task<int> Main(string[] args)
		{
			int port = 0, printPort = 0;
			string certFile = null, seed = null;
			for (var i = 0; i < args.Length; i++)
			{
				var value = i + 1 < args.Length ? args[i + 1] : null;
				switch (args[i])
				{
					case "--port": port = int.Parse(value); i++; break;
					case "--print-port": printPort = int.Parse(value); i++; break;
					case "--cert-file": certFile = value; i++; break;
					case "--seed": seed = value; i++; break;
					default:
						Console.Error.WriteLine("usage: PanelServer [--port PORT] [--cert-file PATH] [--seed PATH] [--print-port PORT]");
						return 2;
				}
			}
			var host = await PanelServerHost.StartAsync(port, certFile, seed, printPort);
			Console.WriteLine($"listening https://localhost:{host.Port} print http://127.0.0.1:{host.PrintPort}");
			Console.Out.Flush();
			await host.WaitForShutdownAsync();
			return 0;
		}
	}
}
