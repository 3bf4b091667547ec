// Stand-in for the app's back end (not the real server): a small HTTP server on loopback, fed by data.json.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace LanlaTix.Server
{
    /// <summary>
    /// POST /api/login {email, password} -> {status: "invalid" | "no_orders" | "connected", token};
    /// GET /api/videos and GET /api/videos/{mediaKey}/content need "Authorization: Bearer token".
    /// </summary>
    public sealed class LanlaTixServer : IDisposable
    {
        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions(JsonSerializerDefaults.Web)
        {
            ReadCommentHandling = JsonCommentHandling.Skip,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        private readonly HttpListener _listener = new HttpListener();
        private readonly ServerData _data;
        private readonly ConcurrentDictionary<string, string> _sessions = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Whether the account (by its e-mail) bought the product. Always false: the order check
        /// stays in force. Only test code in tests/ may replace it.
        /// </summary>
        public Func<string, bool> HasOrders { get; set; } = email => false;

        public Uri BaseAddress { get; }

        /// <summary>
        /// Port 0 picks a free port; dataFile defaults to data.json beside the assembly.
        /// </summary>
        public LanlaTixServer(int port = 0, string dataFile = null)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            dataFile = dataFile ?? Path.Combine(AppContext.BaseDirectory, "data.json");
            _data = JsonSerializer.Deserialize<ServerData>(File.ReadAllText(dataFile), Json);
            BaseAddress = new Uri($"http://127.0.0.1:{port}/");
            _listener.Prefixes.Add(BaseAddress.ToString());
            _listener.Prefixes.Add($"http://localhost:{port}/");
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(Listen);
        }

        public void Stop()
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
            }
        }

        public void ForgetSessions()
        {
            _sessions.Clear();
        }

        public void Dispose()
        {
            Stop();
            _listener.Close();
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
            int status;
            object body;
            try
            {
                (status, body) = Answer(context.Request);
            }
            catch (JsonException)
            {
                (status, body) = (400, new { error = "bad request" });
            }

            var bytes = JsonSerializer.SerializeToUtf8Bytes(body, Json);
            var response = context.Response;
            response.StatusCode = status;
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            try
            {
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception)
            {
                response.Abort();
            }
        }

        private (int, object) Answer(HttpListenerRequest request)
        {
            var path = request.Url.AbsolutePath.TrimEnd('/');
            if (path == "/api/login")
            {
                return request.HttpMethod == "POST" ? Login(request) : (405, new { error = "method not allowed" });
            }

            var parts = path.Split('/');
            var isList = path == "/api/videos";
            var isContent = parts.Length == 5 && path.StartsWith("/api/videos/") && parts[4] == "content";
            if (!isList && !isContent)
            {
                return (404, new { error = "not found" });
            }
            if (request.HttpMethod != "GET")
            {
                return (405, new { error = "method not allowed" });
            }
            if (!HasValidSession(request))
            {
                return (401, new { error = "unauthorized" });
            }
            if (isList)
            {
                return (200, _data.Videos.Select(v => new { v.MediaKey, v.Title, v.Description, v.Level, v.ThumbnailUrl }));
            }

            var mediaKey = Uri.UnescapeDataString(parts[3]);
            var video = _data.Videos.FirstOrDefault(v => v.MediaKey == mediaKey);
            if (video == null)
            {
                return (404, new { error = "not found" });
            }
            return (200, new
            {
                Progressives = video.Renditions.Select(r => new
                {
                    Id = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(video.MediaKey + "/" + r.Quality))),
                    Profile = r.Height,
                    r.Url,
                    Mime = "video/mp4",
                    Fps = 25,
                    Cdn = "stand-in",
                    r.Quality,
                    Origin = "stand-in",
                    r.Width,
                    r.Height
                }),
                TextTracks = video.TextTracks
            });
        }

        /// <summary>
        /// Unknown account or wrong password -> invalid; a good account without orders -> no_orders;
        /// with orders a new session token.
        /// </summary>
        private (int, object) Login(HttpListenerRequest request)
        {
            Credentials credentials;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                credentials = JsonSerializer.Deserialize<Credentials>(reader.ReadToEnd(), Json);
            }
            if (credentials?.Email == null || credentials.Password == null)
            {
                return (400, new { error = "email and password expected" });
            }

            var account = _data.Accounts.FirstOrDefault(a => string.Equals(a.Email, credentials.Email.Trim(), StringComparison.OrdinalIgnoreCase));
            if (account == null || account.Password != credentials.Password)
            {
                return (200, new { status = "invalid" });
            }
            if (!HasOrders(account.Email))
            {
                return (200, new { status = "no_orders" });
            }

            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
            _sessions[token] = account.Email;
            return (200, new { status = "connected", token });
        }

        private bool HasValidSession(HttpListenerRequest request)
        {
            var header = request.Headers["Authorization"];
            const string prefix = "Bearer ";
            return header != null && header.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)
                && _sessions.ContainsKey(header.Substring(prefix.Length).Trim());
        }

        private sealed class ServerData
        {
            public List<Credentials> Accounts { get; set; } = new List<Credentials>();
            public List<Video> Videos { get; set; } = new List<Video>();
        }

        private sealed class Credentials
        {
            public string Email { get; set; }
            public string Password { get; set; }
        }

        private sealed class Video
        {
            public string MediaKey { get; set; }
            public string Title { get; set; }
            public string Description { get; set; }
            public int Level { get; set; }
            public string ThumbnailUrl { get; set; }
            public List<Rendition> Renditions { get; set; } = new List<Rendition>();
            public List<TextTrack> TextTracks { get; set; } = new List<TextTrack>();
        }

        private sealed class Rendition
        {
            public string Quality { get; set; }
            public int Width { get; set; }
            public int Height { get; set; }
            public string Url { get; set; }
        }

        private sealed class TextTrack
        {
            public string Lang { get; set; }
            public string Label { get; set; }
            public string Url { get; set; }
        }
    }
}
