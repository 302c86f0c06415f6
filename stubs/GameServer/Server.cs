// Stands in for the game's server: the HTTP front (an HttpListener on a loopback address).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// The game server on a loopback address: POST &lt;base&gt;&lt;Method&gt; and POST &lt;base&gt;Batch answer
    /// the client's GameAPI calls, GET &lt;base&gt;master/&lt;file&gt; serves the master data files and
    /// GET &lt;base&gt;banner/&lt;id&gt;.png the default banners' picture.
    /// </summary>
    public class Server
    {
        private readonly HttpListener m_Listener = new HttpListener();
        private readonly Game m_Game;
        private readonly string m_BasePath;
        private Thread m_Thread;

        /// <summary>The address clients call, ending with "/".</summary>
        public string BaseUrl { get; private set; }

        /// <summary>prefix: e.g. "http://127.0.0.1:5123/" (port 0 picks a free port); dataDir: the
        /// folder of the master data files (default: Data/ next to the program, else src/Data above it).</summary>
        public Server(string prefix, string dataDir = null)
        {
            Uri uri = new Uri(prefix.EndsWith("/") ? prefix : prefix + "/");
            if (!uri.IsLoopback)
            {
                throw new ArgumentException("The game server listens on a loopback address only: " + prefix);
            }
            int port = uri.Port;
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUrl = uri.Scheme + "://" + uri.Host + ":" + port + uri.AbsolutePath;
            m_BasePath = uri.AbsolutePath;
            m_Listener.Prefixes.Add(BaseUrl);
            m_Game = new Game(new MasterData(dataDir ?? FindDataDir()), BaseUrl);
        }

        private static string FindDataDir()
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Data");
            if (Directory.Exists(dir))
            {
                return dir;
            }
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                if (Directory.Exists(Path.Combine(d.FullName, "src", "Data")))
                {
                    return Path.Combine(d.FullName, "src", "Data");
                }
            }
            return dir;
        }

        public void Start()
        {
            m_Listener.Start();
            m_Thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            m_Thread.Start();
        }

        public void Stop()
        {
            if (m_Listener.IsListening)
            {
                m_Listener.Stop();
            }
            m_Listener.Close();
        }

        private void Loop()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath;
                string route = path.StartsWith(m_BasePath, StringComparison.Ordinal) ? path.Substring(m_BasePath.Length) : path.TrimStart('/');
                if (ctx.Request.HttpMethod == "GET" && route.StartsWith("master/", StringComparison.Ordinal))
                {
                    byte[] file = m_Game.MasterFile(Uri.UnescapeDataString(route.Substring("master/".Length)));
                    Send(ctx, file == null ? 404 : 200, "text/plain; charset=utf-8", file ?? Encoding.UTF8.GetBytes("no such file"));
                    return;
                }
                if (ctx.Request.HttpMethod == "GET" && route.StartsWith("banner/", StringComparison.Ordinal))
                {
                    Send(ctx, 200, "image/png", Game.BannerPng);
                    return;
                }
                if (ctx.Request.HttpMethod != "POST")
                {
                    Send(ctx, 405, "text/plain", Encoding.UTF8.GetBytes("POST <base><Method>"));
                    return;
                }
                string text;
                using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    text = reader.ReadToEnd();
                }
                JObject answer;
                JObject body = null;
                try
                {
                    body = JObject.Parse(string.IsNullOrWhiteSpace(text) ? "{}" : text);
                }
                catch (JsonException)
                {
                }
                if (body == null)
                {
                    answer = new JObject { ["error_code"] = Game.BAD_DATA };
                }
                else if (route == "Batch")
                {
                    JArray results = new JArray();
                    foreach (JToken call in body["calls"] as JArray ?? new JArray())
                    {
                        results.Add(m_Game.Answer((string)call["method"], body, call["params"] as JObject));
                    }
                    answer = new JObject { ["error_code"] = 0, ["results"] = results };
                }
                else
                {
                    answer = m_Game.Answer(route, body, body["params"] as JObject);
                }
                Send(ctx, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(answer.ToString(Formatting.None)));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + e);
                try
                {
                    Send(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
                }
                catch (Exception)
                {
                }
            }
        }

        private static void Send(HttpListenerContext ctx, int status, string type, byte[] bytes)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.OutputStream.Close();
        }
    }
}
