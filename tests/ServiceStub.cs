/*
 * The constructor finds a free port, launches the stub with dotnet and blocks until the
 * LoadOrganization endpoint answers with success. Only then are Port and Url ready for use.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace OrgStructure.Tests;

/// <summary>
/// Starts the service replacement (stubs/OrgStructure.ServiceStub) on the sample, on a free loopback port, and
/// stops it when disposed.
/// </summary>
public sealed class ServiceStub : IDisposable
{
    private readonly Process _process;

    public ServiceStub()
    {
        // Binding to port 0 lets the operating system choose a free port, and the listener is
        // stopped so the stub can bind it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Url = new Uri($"http://127.0.0.1:{Port}/");

        // For a base directory such as bin/Debug/net10.0/, the parent name gives "Debug", which
        // picks the matching stub build.
        var configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent!.Name;
        var dll = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/OrgStructure.ServiceStub/bin",
            configuration, "net10.0/OrgStructure.ServiceStub.dll"));
        _process = Process.Start(new ProcessStartInfo("dotnet")
        {
            ArgumentList = { dll, Sample.Path, "--urls", Url.ToString() },
            RedirectStandardOutput = true,
        })!;
        // Reading the redirected output in the background keeps the child from blocking on a full
        // pipe.
        _process.BeginOutputReadLine();

        using var http = new HttpClient();
        // Polls every 100 ms, and failures are swallowed only before the 30-second deadline and
        // while the process runs.
        for (var deadline = DateTime.Now.AddSeconds(30); ; Thread.Sleep(100))
        {
            try
            {
                http.GetAsync(new Uri(Url, "api/OrganizationClientService/LoadOrganization")).Result.EnsureSuccessStatusCode();
                return;
            }
            catch (Exception) when (DateTime.Now < deadline && !_process.HasExited)
            {
            }
        }
    }

    public int Port { get; }

    public Uri Url { get; }

    public void Dispose()
    {
        // Killing the whole tree stops everything started under dotnet.
        _process.Kill(entireProcessTree: true);
        _process.WaitForExit();
        _process.Dispose();
    }
}
