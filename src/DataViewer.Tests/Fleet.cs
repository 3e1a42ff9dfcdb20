using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using DataViewer.Host;
using Microsoft.Maui.Controls;

namespace DataViewer.Tests
{
    /// <summary>
    /// The app as a user runs it: the stand-in server on this machine, the settings pointing the
    /// app at it, then the app started through the host. One of each a test run.
    /// </summary>
    static class Fleet
    {
        static FleetHost host;
        static Process server;

        public const string Email = "anna.berger@fleet.example";
        public const string Password = "Feuer-2026";

        public static string SaveDir { get; } = Directory.CreateTempSubdirectory("fleet").FullName;

        public static FleetHost Host
        {
            get
            {
                if (host == null)
                {
                    CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
                    string url = StartServer();
                    Environment.SetEnvironmentVariable("CONNECTED_FLEET_DATA_URL", url + "/api/fleet/v1/firehub/interface/data/");
                    Environment.SetEnvironmentVariable("CONNECTED_FLEET_ACCOUNT_URL", url + "/api/account/v1/login/");
                    Environment.SetEnvironmentVariable("DATAVIEWER_SAVE_DIR", SaveDir);
                    host = new FleetHost();
                }
                return host;
            }
        }

        static string StartServer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "DataScience.sln")))
                dir = Path.GetDirectoryName(dir);
            dir = Path.Combine(dir, "stubs/FleetServer/bin/Debug/net10.0");
            server = Process.Start(new ProcessStartInfo("dotnet", ["FleetServer.dll", "--urls", url]) { WorkingDirectory = dir, RedirectStandardOutput = true });
            while (!(server.StandardOutput.ReadLine() ?? throw new Exception("the server did not start")).Contains("listening"))
            {
            }
            return url;
        }

        public static void StopServer() => server?.Kill();

        /// <summary>
        /// Back to the first page, as the user's back button does.
        /// </summary>
        public static Page BackToStart()
        {
            Host.Run(() => Host.CurrentPage.Navigation.PopToRootAsync(false));
            Host.WaitFor(() => Host.CurrentPage is LoginPage);
            return Host.CurrentPage;
        }

        /// <summary>
        /// Signed in on the login page with the example account, on the vehicle page.
        /// </summary>
        public static AssetsPage SignedIn()
        {
            var login = (LoginPage)BackToStart();
            Host.Run(() =>
            {
                login.FindByName<Entry>("txtUser").Text = Email;
                login.FindByName<Entry>("txtPassword").Text = Password;
                login.FindByName<Button>("LoginBtn").SendClicked();
            });
            Host.WaitFor(() => Host.CurrentPage is AssetsPage);
            return (AssetsPage)Host.CurrentPage;
        }

        public static T Find<T>(Page page, string name) where T : Element => Host.Run(() => page.FindByName<T>(name));
    }
}
