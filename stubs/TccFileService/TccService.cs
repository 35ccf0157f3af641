// Stand-in for the TCC file service that the job sync signs in to. It listens on
// http://127.0.0.1:<port>/ and serves a folder of this machine: each folder directly under it is a
// file space. One user (the one it is started with) signs in at Login and gets a ticket; every
// other command needs that ticket as the "ticket" cookie. dir lists, getFile sends (with
// Content-MD5), PutFile stores (checking the md5hash sent with it), MkDir and del change the folder.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace TccFileServiceStandIn
{
    public sealed class TccService : IDisposable
    {
        private readonly string _root;
        private readonly string _user;
        private readonly string _password;
        private readonly string _organization;
        private readonly ConcurrentDictionary<string, string> _tickets = new ConcurrentDictionary<string, string>();
        private HttpListener _listener;

        /// <param name="port">Port on 127.0.0.1.</param>
        /// <param name="root">Folder served; its sub-folders are the file spaces.</param>
        public TccService(int port, string root, string user, string password, string organization)
        {
            Port = port;
            _root = Path.GetFullPath(root);
            _user = user;
            _password = password;
            _organization = organization ?? string.Empty;
        }

        public int Port { get; }

        public string BaseUrl => "http://127.0.0.1:" + Port + "/";

        public void Start()
        {
            Directory.CreateDirectory(_root);
            _listener = new HttpListener();
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            Task.Run(Listen);
        }

        public void Dispose()
        {
            try { _listener?.Close(); } catch (ObjectDisposedException) { }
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
                var command = request.Url.AbsolutePath.Trim('/').ToLowerInvariant();
                if (command == "login")
                {
                    Login(request, response);
                    return;
                }

                var ticket = request.Cookies["ticket"];
                if (ticket == null || !_tickets.ContainsKey(ticket.Value))
                {
                    Error(response, 401, "NOT_LOGGED_IN", "No valid ticket; sign in first.");
                    return;
                }

                var q = request.QueryString;
                switch (command)
                {
                    case "getfilespaces":
                        Json(response, new
                        {
                            filespaces = Directory.GetDirectories(_root).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).Select(n => new
                            {
                                fileSpaceId = n,
                                shortname = n,
                                title = n,
                                description = string.Empty,
                                orgId = _organization,
                                orgShortname = _organization,
                                orgDisplayName = _organization
                            }).ToArray()
                        });
                        return;
                    case "dir":
                        Dir(response, q["filespaceid"], q["path"], string.Equals(q["recursive"], "true", StringComparison.OrdinalIgnoreCase));
                        return;
                    case "mkdir":
                        Directory.CreateDirectory(Resolve(q["filespaceid"], q["path"]));
                        Json(response, new { success = true });
                        return;
                    case "getfile":
                        GetFile(response, Resolve(q["filespaceid"], q["path"]));
                        return;
                    case "putfile":
                        PutFile(request, response);
                        return;
                    case "del":
                        Delete(response, Resolve(q["filespaceid"], q["path"]));
                        return;
                    default:
                        Error(response, 404, "UNKNOWN_COMMAND", "Unknown command " + command);
                        return;
                }
            }
            catch (FileNotFoundException ex)
            {
                Error(response, 404, "NOT_FOUND", ex.Message);
            }
            catch (Exception ex)
            {
                Error(response, 500, "SERVER_ERROR", ex.Message);
            }
        }

        private void Login(HttpListenerRequest request, HttpListenerResponse response)
        {
            string user, password;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            using (var json = JsonDocument.Parse(reader.ReadToEnd()))
            {
                user = Text(json.RootElement, "username");
                password = Text(json.RootElement, "password");
            }

            if (user != _user || password != _password)
            {
                Error(response, 401, "INVALID_LOGIN", "The user name or password is wrong.");
                return;
            }

            var ticket = Guid.NewGuid().ToString("N");
            _tickets[ticket] = user;
            Json(response, new { success = true, ticket, username = _user, orgname = _organization });
        }

        private static string Text(JsonElement element, string name)
        {
            return element.TryGetProperty(name, out var value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }

        /// <summary>The folder or file of a file space that a slash path names.</summary>
        private string Resolve(string fileSpaceId, string path)
        {
            if (string.IsNullOrEmpty(fileSpaceId) || !Directory.Exists(Path.Combine(_root, fileSpaceId)))
                throw new FileNotFoundException("No file space " + fileSpaceId);

            var relative = (path ?? string.Empty).Replace('/', Path.DirectorySeparatorChar).Trim(Path.DirectorySeparatorChar);
            return Path.Combine(_root, fileSpaceId, relative);
        }

        private void Dir(HttpListenerResponse response, string fileSpaceId, string path, bool recursive)
        {
            var full = Resolve(fileSpaceId, path);
            FileEntry[] entries;
            if (File.Exists(full))
                entries = new[] { Entry(full, Path.GetFileName(full), false) };
            else if (Directory.Exists(full))
                entries = Children(full, string.Empty, recursive);
            else
            {
                Error(response, 404, "NOT_FOUND", "No such path " + path);
                return;
            }

            Json(response, new { entries, fileSpaceShortName = fileSpaceId, FileSpaceTitle = fileSpaceId, OrgShortname = _organization, OrgTitle = _organization });
        }

        /// <summary>Entries of a folder, named by their path below the listed folder.</summary>
        private static FileEntry[] Children(string folder, string prefix, bool recursive)
        {
            var list = new List<FileEntry>();
            foreach (var dir in Directory.GetDirectories(folder).OrderBy(d => d, StringComparer.Ordinal))
                list.Add(Entry(dir, prefix + Path.GetFileName(dir), recursive));
            foreach (var file in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
                list.Add(Entry(file, prefix + Path.GetFileName(file), false));
            return list.ToArray();
        }

        private static FileEntry Entry(string full, string name, bool recursive)
        {
            bool isFolder = Directory.Exists(full);
            var info = isFolder ? (FileSystemInfo)new DirectoryInfo(full) : new FileInfo(full);
            return new FileEntry
            {
                entryName = name,
                isFolder = isFolder,
                leaf = !isFolder,
                type = isFolder ? "folder" : "file",
                size = isFolder ? "0" : ((FileInfo)info).Length.ToString(),
                createTime = info.CreationTimeUtc.ToString("o"),
                modifyTime = info.LastWriteTimeUtc.ToString("o"),
                entries = isFolder && recursive ? Children(full, name + "/", true) : new FileEntry[0]
            };
        }

        private static void GetFile(HttpListenerResponse response, string full)
        {
            if (!File.Exists(full))
            {
                Error(response, 404, "NOT_FOUND", "No such file");
                return;
            }

            var data = File.ReadAllBytes(full);
            response.StatusCode = 200;
            response.ContentType = "application/octet-stream";
            response.Headers["Content-MD5"] = Convert.ToBase64String(MD5.HashData(data));
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.Close();
        }

        private void PutFile(HttpListenerRequest request, HttpListenerResponse response)
        {
            var form = ReadForm(request);
            form.TryGetValue("filespaceId", out var space);
            form.TryGetValue("path", out var path);
            form.TryGetValue("replace", out var replace);
            form.TryGetValue("md5hash", out var md5hash);
            if (!form.TryGetValue("upfile", out var content))
            {
                Error(response, 400, "NO_FILE", "No upfile part");
                return;
            }

            var data = content;
            var hex = Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant();
            if (md5hash != null && !string.Equals(Encoding.UTF8.GetString(md5hash), hex, StringComparison.OrdinalIgnoreCase))
            {
                Error(response, 400, "MD5_MISMATCH", "The file does not match its md5hash.");
                return;
            }

            var pathText = path == null ? null : Encoding.UTF8.GetString(path);
            var full = Resolve(space == null ? null : Encoding.UTF8.GetString(space), pathText);
            if (File.Exists(full) && !(replace != null && Encoding.UTF8.GetString(replace).Equals("true", StringComparison.OrdinalIgnoreCase)))
            {
                Error(response, 409, "FILE_EXISTS", "The file exists and replace is not set.");
                return;
            }
            if (!Directory.Exists(Path.GetDirectoryName(full)))
            {
                Error(response, 404, "NOT_FOUND", "No such folder");
                return;
            }

            File.WriteAllBytes(full, data);
            Json(response, new { success = true, entryId = pathText, path = pathText, md5hash = hex });
        }

        private static void Delete(HttpListenerResponse response, string full)
        {
            if (File.Exists(full))
                File.Delete(full);
            else if (Directory.Exists(full))
                Directory.Delete(full, true);
            else
            {
                Error(response, 404, "NOT_FOUND", "No such path");
                return;
            }

            Json(response, new Dictionary<string, string> { { "success", "true" } });
        }

        /// <summary>The parts of a multipart/form-data body by their names.</summary>
        private static Dictionary<string, byte[]> ReadForm(HttpListenerRequest request)
        {
            var parts = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
            var boundary = Regex.Match(request.ContentType ?? string.Empty, "boundary=\"?([^\";]+)").Groups[1].Value;
            byte[] body;
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }

            var delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            var headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            int pos = body.AsSpan().IndexOf(delimiter);
            while (pos >= 0)
            {
                int start = pos + delimiter.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-')
                    break;
                start += 2;
                int headersLength = body.AsSpan(start).IndexOf(headerEnd);
                if (headersLength < 0)
                    break;
                var headers = Encoding.UTF8.GetString(body, start, headersLength);
                int contentStart = start + headersLength + headerEnd.Length;
                int contentLength = body.AsSpan(contentStart).IndexOf(delimiter);
                if (contentLength < 0)
                    break;
                var name = Regex.Match(headers, "name=\"([^\"]*)\"").Groups[1].Value;
                parts[name] = body.AsSpan(contentStart, Math.Max(0, contentLength - 2)).ToArray();
                pos = contentStart + contentLength;
            }

            return parts;
        }

        private static void Json(HttpListenerResponse response, object value)
        {
            Write(response, 200, JsonSerializer.SerializeToUtf8Bytes(value));
        }

        private static void Error(HttpListenerResponse response, int status, string id, string message)
        {
            Write(response, status, JsonSerializer.SerializeToUtf8Bytes(new { Errorid = id, Message = message }));
        }

        private static void Write(HttpListenerResponse response, int status, byte[] body)
        {
            try
            {
                response.StatusCode = status;
                response.ContentType = "application/json";
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
                response.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>One entry of a dir answer, in the client's field names.</summary>
        private sealed class FileEntry
        {
            public string entryName { get; set; }
            public bool isFolder { get; set; }
            public bool leaf { get; set; }
            public string type { get; set; }
            public string size { get; set; }
            public string createTime { get; set; }
            public string modifyTime { get; set; }
            public FileEntry[] entries { get; set; }
        }
    }
}
