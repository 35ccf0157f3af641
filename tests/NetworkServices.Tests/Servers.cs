using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using SupportServerStandIn;
using TccFileServiceStandIn;
using Xunit;

// The program keeps its settings and its TCC session in process-wide statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NetworkServices.Tests
{
    /// <summary>
    /// The stand-ins on free ports of 127.0.0.1, and the program's settings store in a temp folder.
    /// </summary>
    public sealed class Servers : IDisposable
    {
        public const string TccUser = "D100";
        public const string TccPassword = "tcc-pass";
        public const string TccOrganization = "SurveyOrg";
        public const string AuthUser = "support";
        public const string AuthPassword = "support-pass";
        public const string FtpUser = "logs";
        public const string FtpPassword = "logs-pass";

        private static readonly object _registryLock = new object();
        private static string _registryPath;

        public Servers()
        {
            Root = Path.Combine(Path.GetTempPath(), "netsvc_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
            InitializeRegistry();

            Tcc = new TccService(FreePort(), Path.Combine(Root, "tcc"), TccUser, TccPassword, TccOrganization);
            Tcc.Start();
            // A port is free again once probed, so the second probe may give the first port back.
            int httpPort = FreePort(), ftpPort;
            do ftpPort = FreePort(); while (ftpPort == httpPort);
            Support = new SupportService(httpPort, ftpPort, Path.Combine(Root, "support"), AuthUser, AuthPassword,
                new[] { "/support/download/" }, FtpUser, FtpPassword);
            Support.Start();
        }

        public string Root { get; }

        public TccService Tcc { get; }

        public SupportService Support { get; }

        /// <summary>One settings database for the test run, as the program opens one at start.</summary>
        private static void InitializeRegistry()
        {
            lock (_registryLock)
            {
                if (_registryPath != null)
                    return;
                _registryPath = Path.Combine(Path.GetTempPath(), "netsvc_reg_" + Guid.NewGuid().ToString("N") + ".db");
                RegistryMgr.Initialize(new DBConnection(), _registryPath);
                AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
                {
                    try { File.Delete(_registryPath); } catch { }
                };
            }
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            Tcc.Dispose();
            Support.Dispose();
            try { Directory.Delete(Root, true); } catch { }
        }
    }
}
