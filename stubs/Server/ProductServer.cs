// Stand-in for the product's web server (sign-in and token, VIP price list, AR project deletion,
// template material copy, files): an HttpListener on 127.0.0.1, a route table, the record of requests.
using System;
using System.Reflection;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Server
{
    public partial class ProductServer
    {
        class Route
        {
            public string Method;   // null: any method
            public string PathEnd;  // matched against the end of the path, so a prefix (url_root) may come before it
            public Func<ReceivedRequest, Reply> Answer;
        }

        readonly List<Route> routes = new List<Route>();
        readonly List<ReceivedRequest> requests = new List<ReceivedRequest>();
        HttpListener listener;
        Thread loop;

        /// <summary>Port 0 picks a free port; <see cref="Port"/> then tells which.</summary>
        public ProductServer(int port, string dataFolder)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            DataFolder = Path.GetFullPath(dataFolder);
            // Each AddXxxRoutes method of this partial class adds its answers.
            foreach (var m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
                if (m.Name.StartsWith("Add") && m.Name.EndsWith("Routes") && m.GetParameters().Length == 0) m.Invoke(this, null);
        }

        public int Port { get; private set; }
        public string DataFolder { get; private set; }
        /// <summary>http://127.0.0.1:PORT (no slash at the end).</summary>
        public string Url { get { return "http://127.0.0.1:" + Port; } }

        /// <summary>Every request received so far, oldest first (a copy).</summary>
        public IList<ReceivedRequest> Requests { get { lock (requests) return requests.ToArray(); } }

        public void ClearRequests() { lock (requests) requests.Clear(); }

        /// <summary>Adds an answer for METHOD (null: any) on paths ending with pathEnd; the latest one added wins.</summary>
        public void Map(string method, string pathEnd, Func<ReceivedRequest, Reply> answer)
        {
            lock (routes) routes.Insert(0, new Route { Method = method, PathEnd = pathEnd, Answer = answer });
        }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            loop = new Thread(Listen) { IsBackground = true, Name = "ProductServer" };
            loop.Start();
        }

        public void Stop()
        {
            var l = listener;
            listener = null;
            if (l == null) return;
            try { l.Stop(); l.Close(); } catch (Exception) { }
        }

        void Listen()
        {
            var l = listener;
            while (l != null && l.IsListening)
            {
                HttpListenerContext context;
                try { context = l.GetContext(); }
                catch (Exception) { break; }
                new Thread(() => Handle(context)) { IsBackground = true }.Start();
            }
        }

        void Handle(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                var request = new ReceivedRequest(context.Request);
                lock (requests) requests.Add(request);
                reply = Answer(request);
            }
            catch (Exception e)
            {
                reply = Reply.Text(500, e.Message);
            }
            try
            {
                var response = context.Response;
                response.StatusCode = reply.Status;
                response.ContentType = reply.ContentType;
                response.ContentLength64 = reply.Body.Length;
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                response.Close();
            }
            catch (Exception) { }
        }

        Reply Answer(ReceivedRequest request)
        {
            Route[] table;
            lock (routes) table = routes.ToArray();
            foreach (var route in table)
            {
                if (route.Method != null && route.Method != request.Method) continue;
                if (request.Path.EndsWith(route.PathEnd, StringComparison.OrdinalIgnoreCase))
                    return route.Answer(request);
            }
            return request.Method == "GET" ? StaticFile(request.Path) : Reply.Text(404, "not found");
        }

        /// <summary>Any other GET: the file at that path under DATA_FOLDER/files/.</summary>
        Reply StaticFile(string path)
        {
            string root = Path.Combine(DataFolder, "files") + Path.DirectorySeparatorChar;
            string file = Path.GetFullPath(Path.Combine(root, path.TrimStart('/', '\\')));
            if (!file.StartsWith(root, StringComparison.Ordinal) || !File.Exists(file))
                return Reply.Text(404, "not found");
            return Reply.Bytes(File.ReadAllBytes(file), "application/octet-stream");
        }

        /// <summary>Server.exe PORT DATA_FOLDER: serves until the process is ended.</summary>
        public static int Main(string[] args)
        {
            int port;
            if (args.Length != 2 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: Server.exe PORT DATA_FOLDER");
                return 2;
            }
            var server = new ProductServer(port, args[1]);
            server.Start();
            Console.WriteLine("listening on " + server.Url + "/");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
