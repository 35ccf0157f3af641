// Stand-in for the support server that the update check and the log sending reach. It serves the
// files of a folder over http://127.0.0.1:<port>/ (ProgramInformation.xml, manage.xml, ...), asking
// for basic authentication except under the public prefixes; records each request to a CGI (the
// mail CGI) in mail-requests.log of that folder; and takes FTP uploads into its ftp/ sub-folder
// on 127.0.0.1:<ftp port> for one user (the FTP server is the FubarDev.FtpServer package).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Claims;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FubarDev.FtpServer;
using FubarDev.FtpServer.AccountManagement;
using FubarDev.FtpServer.FileSystem.DotNet;
using Microsoft.Extensions.DependencyInjection;

namespace SupportServerStandIn
{
    public sealed class SupportService : IDisposable
    {
        private readonly string _root;
        private readonly string _authUser;
        private readonly string _authPassword;
        private readonly string[] _publicPrefixes;
        private readonly string _ftpUser;
        private readonly string _ftpPassword;
        private readonly object _recordLock = new object();
        private HttpListener _listener;
        private ServiceProvider _ftpServices;
        private IFtpServerHost _ftpHost;

        /// <param name="root">Folder served; the FTP uploads go to its ftp/ sub-folder.</param>
        /// <param name="publicPrefixes">URL paths served without authentication.</param>
        public SupportService(int httpPort, int ftpPort, string root, string authUser, string authPassword,
            IEnumerable<string> publicPrefixes, string ftpUser, string ftpPassword)
        {
            HttpPort = httpPort;
            FtpPort = ftpPort;
            _root = Path.GetFullPath(root);
            _authUser = authUser;
            _authPassword = authPassword;
            _publicPrefixes = (publicPrefixes ?? Enumerable.Empty<string>()).ToArray();
            _ftpUser = ftpUser;
            _ftpPassword = ftpPassword;
        }

        public int HttpPort { get; }

        public int FtpPort { get; }

        public string BaseUrl => "http://127.0.0.1:" + HttpPort + "/";

        /// <summary>Where uploads arrive.</summary>
        public string FtpRoot => Path.Combine(_root, "ftp");

        /// <summary>One line a mail request: its path and query.</summary>
        public string MailLog => Path.Combine(_root, "mail-requests.log");

        public void Start()
        {
            Directory.CreateDirectory(Path.Combine(FtpRoot, "logfiles"));

            _listener = new HttpListener();
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            Task.Run(Listen);

            var services = new ServiceCollection();
            services.Configure<DotNetFileSystemOptions>(o => o.RootPath = FtpRoot);
            services.Configure<FtpServerOptions>(o =>
            {
                o.ServerAddress = "127.0.0.1";
                o.Port = FtpPort;
            });
            services.AddFtpServer(builder => builder.UseDotNetFileSystem());
            services.AddSingleton<IMembershipProvider>(new OneUser(_ftpUser, _ftpPassword));
            _ftpServices = services.BuildServiceProvider();
            _ftpHost = _ftpServices.GetRequiredService<IFtpServerHost>();
            _ftpHost.StartAsync(CancellationToken.None).GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            try { _listener?.Close(); } catch (ObjectDisposedException) { }
            _ftpHost?.StopAsync(CancellationToken.None).GetAwaiter().GetResult();
            _ftpServices?.Dispose();
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                var path = request.Url.AbsolutePath;
                if (!_publicPrefixes.Any(p => path.StartsWith(p, StringComparison.Ordinal)) && !IsAuthorized(request))
                {
                    response.Headers["WWW-Authenticate"] = "Basic realm=\"support\"";
                    Write(response, 401, "text/plain", Encoding.UTF8.GetBytes("Authorization required"));
                    return;
                }

                if (path.EndsWith(".cgi", StringComparison.OrdinalIgnoreCase))
                {
                    lock (_recordLock)
                    {
                        File.AppendAllText(MailLog, request.Url.PathAndQuery + Environment.NewLine);
                    }
                    Write(response, 200, "text/plain", Encoding.UTF8.GetBytes("OK"));
                    return;
                }

                var file = Path.Combine(_root, Uri.UnescapeDataString(path).TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
                if (!File.Exists(file))
                {
                    Write(response, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
                    return;
                }

                Write(response, 200, file.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) ? "text/xml" : "application/octet-stream", File.ReadAllBytes(file));
            }
            catch (Exception ex)
            {
                Write(response, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message));
            }
        }

        private bool IsAuthorized(HttpListenerRequest request)
        {
            var header = request.Headers["Authorization"];
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return false;
            try
            {
                var pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
                return pair == _authUser + ":" + _authPassword;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        private static void Write(HttpListenerResponse response, int status, string contentType, byte[] body)
        {
            try
            {
                response.StatusCode = status;
                response.ContentType = contentType;
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
                response.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>The one FTP account the server is started with.</summary>
        private sealed class OneUser : IMembershipProvider
        {
            private readonly string _user;
            private readonly string _password;

            public OneUser(string user, string password)
            {
                _user = user;
                _password = password;
            }

            public Task<MemberValidationResult> ValidateUserAsync(string username, string password)
            {
                if (username != _user || password != _password)
                    return Task.FromResult(new MemberValidationResult(MemberValidationStatus.InvalidLogin));

                var identity = new ClaimsIdentity(new[] { new Claim(ClaimsIdentity.DefaultNameClaimType, username) }, "ftp");
                return Task.FromResult(new MemberValidationResult(MemberValidationStatus.AuthenticatedUser, new ClaimsPrincipal(identity)));
            }
        }
    }
}
