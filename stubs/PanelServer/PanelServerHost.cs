// Stand-in for the shop's admin panel (and its print service), for tests and trial runs: starts
// the https panel on localhost with a self-signed certificate for localhost, written as PEM (put
// its path into SSL_CERT_FILE), and the plain-http print service on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace PanelServer
{
	public sealed class PanelServerHost
	{
		static X509Certificate2 certificate;

		WebApplication app;

		public int Port { get; private set; }
		public int PrintPort { get; private set; }
		public string CertFile { get; private set; }
		public PanelStore Store { get; private set; }
		/// <summary>What the user types as the panel name: localhost:PORT.</summary>
		public string PanelName => $"localhost:{Port}";

		/// <summary>
		/// Port 0 picks a free port; certFile null writes the PEM into the temp folder; seedPath null
		/// takes seed.json beside this assembly.
		/// </summary>
		public static async Task<PanelServerHost> StartAsync(int port = 0, string certFile = null, string seedPath = null, int printPort = 0)
		{
			port = port > 0 ? port : FreePort();
			printPort = printPort > 0 ? printPort : FreePort();
			certFile = Path.GetFullPath(certFile ?? Path.Combine(Path.GetTempPath(), $"panelserver-{port}.pem"));
			seedPath = seedPath ?? Path.Combine(Path.GetDirectoryName(typeof(PanelServerHost).Assembly.Location), "seed.json");
			var store = PanelStore.Load(seedPath, printPort);
			certificate = certificate ?? MakeCertificate();
			File.WriteAllText(certFile, certificate.ExportCertificatePem());
			// This process trusts the certificate too (for in-process tests): .NET reads the native
			// SSL_CERT_FILE at its first certificate chain, which Kestrel builds at start. Later
			// hosts of this process reuse the same certificate.
			Environment.SetEnvironmentVariable("SSL_CERT_FILE", certFile);
			if (!OperatingSystem.IsWindows())
			{
				SetNativeEnvironment("SSL_CERT_FILE", certFile, 1);
			}

			var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
			builder.Logging.ClearProviders();
			builder.WebHost.ConfigureKestrel(kestrel =>
			{
				kestrel.Limits.MaxRequestBodySize = null;
				kestrel.ListenLocalhost(port, listen => listen.UseHttps(certificate));
				kestrel.Listen(IPAddress.Loopback, printPort);
			});
			var app = builder.Build();
			var gates = new Gates(store);
			var print = new PrintService(store);
			app.Run(async context =>
			{
				string answer;
				if (context.Connection.LocalPort == printPort)
				{
					if (!context.Request.HasFormContentType)
					{
						context.Response.StatusCode = 400;
						return;
					}
					var form = await context.Request.ReadFormAsync();
					answer = print.Handle(form["action"], form["key"], form["data"]);
				}
				else
				{
					if (context.Request.Path != "/api/" || !HttpMethods.IsPost(context.Request.Method))
					{
						context.Response.StatusCode = 404;
						return;
					}
					using (var reader = new StreamReader(context.Request.Body, Encoding.UTF8))
					{
						answer = gates.Handle(context.Request.Query["gate"], await reader.ReadToEndAsync());
					}
				}
				context.Response.ContentType = "application/json; charset=utf-8";
				await context.Response.WriteAsync(answer);
			});
			await app.StartAsync();
			return new PanelServerHost { app = app, Port = port, PrintPort = printPort, CertFile = certFile, Store = store };
		}

		public Task WaitForShutdownAsync() => app.WaitForShutdownAsync();

		public async Task StopAsync()
		{
			await app.StopAsync();
			await app.DisposeAsync();
		}

		[DllImport("libc", EntryPoint = "setenv")]
		static extern int SetNativeEnvironment(string name, string value, int overwrite);

		static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>Self-signed certificate for CN=localhost, SAN DNS localhost, for server authentication.</summary>
		static X509Certificate2 MakeCertificate()
		{
			using (var rsa = RSA.Create(2048))
			{
				var request = new CertificateRequest("CN=localhost", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				var names = new SubjectAlternativeNameBuilder();
				names.AddDnsName("localhost");
				request.CertificateExtensions.Add(names.Build());
				request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, true));
				request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, true));
				request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
				using (var certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1)))
				{
					return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
				}
			}
		}
	}
}
