// Stand-in for a Redmine server: answers the REST calls the game's client makes (POST uploads,
// POST issues, GET projects) on loopback and keeps what it receives in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace RedmineStandIn
{
    public class RedmineServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread thread;

        public readonly List<byte[]> Uploads = new List<byte[]>();
        public readonly List<XElement> Issues = new List<XElement>();
        public readonly List<string> ApiKeys = new List<string>();

        public string Host { get; private set; }

        /// <summary>
        /// Listens on http://127.0.0.1:port/; port 0 takes a free one.
        /// </summary>
        public RedmineServer(int port = 0, string path = "/redmine")
        {
            if (port == 0)
            {
                var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Host = "http://127.0.0.1:" + port + path;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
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
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            byte[] body;
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }
            string name = request.Url.AbsolutePath.Split('/').Last();
            int status = 201;
            XElement answer;
            lock (this)
            {
                // Every key is recorded but none is checked, so no request is refused for a
                // missing or wrong key as a real Redmine may refuse it.
                ApiKeys.Add(request.Headers["X-Redmine-API-Key"]);
                if (request.HttpMethod == "POST" && name == "uploads.xml")
                {
                    Uploads.Add(body);
                    answer = new XElement("upload",
                        new XElement("id", Uploads.Count),
                        new XElement("token", Uploads.Count + ".upload"));
                }
                else if (request.HttpMethod == "POST" && name == "issues.xml")
                {
                    // The posted issue is echoed back with only an id added in front; a real
                    // Redmine validates it and answers with the stored issue and all its fields.
                    answer = XElement.Parse(Encoding.UTF8.GetString(body));
                    answer.AddFirst(new XElement("id", Issues.Count + 1));
                    Issues.Add(answer);
                }
                else if (request.HttpMethod == "GET" && name == "projects.xml")
                {
                    status = 200;
                    // Always an empty list with total_count 0, whereas a real Redmine lists the
                    // projects the key may see.
                    answer = new XElement("projects", new XAttribute("type", "array"),
                        new XAttribute("total_count", 0));
                }
                else
                {
                    status = 404;
                    answer = new XElement("errors", new XElement("error", "Not found"));
                }
            }
            Console.WriteLine(request.HttpMethod + " " + request.Url.AbsolutePath + " -> " + status);
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/xml; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// The upload whose token is given, or null.
        /// </summary>
        public byte[] Upload(string token)
        {
            lock (this)
            {
                int index;
                if (token == null || !int.TryParse(token.Split('.')[0], out index) || index < 1 || index > Uploads.Count)
                    return null;
                return Uploads[index - 1];
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        /// <summary>
        /// dotnet run --project stubs/Redmine/Server [port]: serves until Enter is pressed.
        /// </summary>
        public static void Main(string[] args)
        {
            using (var server = new RedmineServer(args.Length > 0 ? int.Parse(args[0]) : 3000))
            {
                Console.WriteLine("Redmine stand-in at " + server.Host + " (REDMINE_HOST); Enter stops it");
                Console.ReadLine();
            }
        }
    }
}
