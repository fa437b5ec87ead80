// Stands in for the maker's update web server that UpdateChecker2 asks (AppConfig
// DownloadUpdates.* URLs): serves the files of a folder over HTTP on 127.0.0.1 only.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace UpdateServer
{
    public sealed class UpdateServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string folder;

        /// <param name="prefix">e.g. http://127.0.0.1:8393/</param>
        public UpdateServer(string folder, string prefix)
        {
            if (!new Uri(prefix).IsLoopback)
            {
                throw new ArgumentException("Loopback addresses only", "prefix");
            }
            this.folder = Path.GetFullPath(folder);
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string path = Path.GetFullPath(Path.Combine(folder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/'))));
                using (HttpListenerResponse response = context.Response)
                {
                    // One request a connection, so no client reuses a connection of a closed server.
                    response.KeepAlive = false;
                    if (!path.StartsWith(folder + Path.DirectorySeparatorChar) || !File.Exists(path))
                    {
                        response.StatusCode = 404;
                        continue;
                    }
                    byte[] body = File.ReadAllBytes(path);
                    response.ContentType = path.EndsWith(".html") ? "text/html" : "text/plain";
                    response.ContentLength64 = body.Length;
                    response.OutputStream.Write(body, 0, body.Length);
                }
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        public static void Main(string[] args)
        {
            string folder = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "www");
            string prefix = args.Length > 1 ? args[1] : "http://127.0.0.1:8393/";
            using (new UpdateServer(folder, prefix))
            {
                Console.WriteLine("Serving {0} on {1}; Enter stops.", folder, prefix);
                Console.ReadLine();
            }
        }
    }
}
