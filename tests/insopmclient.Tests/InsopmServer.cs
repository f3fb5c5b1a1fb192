/*
 * Runs insopm-server.dll as a child process on a free loopback port and waits until its standard
 * output reports "lauscht". Dispose kills the process. SocketHandlerTests uses this class as a
 * class fixture, so one process serves all of that class's tests. FreierPort is static and is also
 * used by other tests to pick a port nothing listens on.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace insopmclient.Tests
{
    /// <summary>
    /// Starts the stand-in of the billing webservice (stubs/insopm-server, built next to the tests)
    /// on a free loopback port and stops it when the tests are done.
    /// </summary>
    public sealed class InsopmServer : IDisposable
    {
        private readonly Process _prozess;

        public int Port { get; }

        public InsopmServer()
        {
            Port = FreierPort();
            // The host comes from DOTNET_HOST_PATH. When the test process itself runs under dotnet
            // (with or without .exe), its own executable is used instead, and plain "dotnet" from
            // PATH is the last resort.
            string host = Environment.GetEnvironmentVariable("DOTNET_HOST_PATH");
            if (Path.GetFileNameWithoutExtension(Environment.ProcessPath) == "dotnet")
                host = Environment.ProcessPath;
            ProcessStartInfo start = new ProcessStartInfo(host ?? "dotnet")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            // ArgumentList passes each argument separately, so a base directory path containing
            // spaces needs no quoting.
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "insopm-server.dll"));
            start.ArgumentList.Add(Port.ToString());

            ManualResetEventSlim lauscht = new ManualResetEventSlim(false);
            _prozess = new Process { StartInfo = start };
            // The handler is attached before Start, so no output line is missed. e.Data is null
            // when the stream ends.
            _prozess.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.Contains("lauscht")) lauscht.Set(); };
            _prozess.Start();
            _prozess.BeginOutputReadLine();
            // A constructor that throws never hands out the object, so nothing else would call
            // Dispose on it; the process is killed here before the exception is raised.
            if (!lauscht.Wait(30000))
            {
                Dispose();
                throw new InvalidOperationException("insopm-server did not start");
            }
        }

        /// <summary>A loopback port that nothing listens on right now.</summary>
        public static int FreierPort()
        {
            // Port 0 lets the operating system choose a free port. Stopping the listener releases
            // the port for the caller to use.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Dispose()
        {
            // Kill runs only while the process is still alive, and the wait after it is capped at
            // ten seconds.
            if (!_prozess.HasExited)
            {
                _prozess.Kill();
                _prozess.WaitForExit(10000);
            }
            _prozess.Dispose();
        }
    }
}
