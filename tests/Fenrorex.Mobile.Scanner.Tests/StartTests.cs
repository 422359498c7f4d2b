/*
 * Starts the app's host assembly as a separate dotnet process. SSL_CERT_FILE points at the panel
 * host's certificate, and XDG_DATA_HOME points at a new empty temporary folder, so no panel login
 * saved by earlier runs is found. The test then reads the process's standard output for page
 * lines. It passes when both page lines appear within 60 seconds and the process is still running.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Fenrorex.Mobile.Scanner.Tests
{
    /// <summary>The app's start on the Android head's stand-in, as its own process.</summary>
    public class StartTests
    {
        [Fact]
        public async Task WithoutSavedPanelLoginTheProcesDataPageShowsWithThePanelLoginOverIt()
        {
            var host = await Panel.Host;
            var data = Directory.CreateTempSubdirectory("scanner-start").FullName;
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Fenrorex.Mobile.Scanner.Host.dll"))
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.Environment["SSL_CERT_FILE"] = host.CertFile;
            start.Environment["XDG_DATA_HOME"] = data;
            using (var app = Process.Start(start))
            {
                try
                {
                    string shown = "";
                    var until = DateTime.Now.AddSeconds(60);
                    // The loop stops when both lines are seen, at the deadline, or at the end of
                    // output.
                    while (!(shown.Contains("[page] ProcesDataPage") && shown.Contains("[page] PanelLoginPage")) && DateTime.Now < until)
                    {
                        // WaitAsync with the time left throws a TimeoutException if no line
                        // arrives in time, failing the test.
                        var line = await app.StandardOutput.ReadLineAsync().WaitAsync(until - DateTime.Now);
                        // A null line means the output closed, usually because the process exited.
                        if (line == null)
                        {
                            break;
                        }
                        shown += line + "\n";
                    }
                    Assert.Contains("[page] ProcesDataPage", shown);
                    Assert.Contains("[page] PanelLoginPage", shown);
                    Assert.False(app.HasExited);
                }
                finally
                {
                    // The kill sits in finally so the app process does not outlive the test,
                    // whatever the outcome.
                    app.Kill();
                }
            }
        }
    }
}
