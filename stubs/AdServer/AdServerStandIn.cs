// Stand-in for the studio's ad server (the version check, ad priority and banner refresh that
// AdRequest asks for, and its house ads): a plain HTTP server on loopback that answers each page
// with its line from adserver.txt. "{server}" in an answer becomes the stand-in's own address;
// other paths are files of the output folder (the house ads' images).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace AdServer
{
    public static class AdServerStandIn
    {
        static HttpListener listener;

        /// <summary>Starts the stand-in on a free loopback port and returns its address.</summary>
        public static string Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string address = "http://127.0.0.1:" + port;
            var answers = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "adserver.txt")))
            {
                int space = line.IndexOf(' ');
                if (space > 0 && !line.StartsWith("#"))
                    answers["/" + line.Substring(0, space)] = line.Substring(space + 1).Replace("{server}", address);
            }
            listener = new HttpListener();
            listener.Prefixes.Add(address + "/");
            listener.Start();
            new Thread(() => Serve(answers)) { IsBackground = true, Name = "ad server stand-in" }.Start();
            return address;
        }

        static void Serve(Dictionary<string, string> answers)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                string path = context.Request.Url.AbsolutePath;
                string file = Path.Combine(AppContext.BaseDirectory, path.TrimStart('/'));
                byte[] body = answers.ContainsKey(path) ? Encoding.UTF8.GetBytes(answers[path])
                    : File.Exists(file) ? File.ReadAllBytes(file) : null;
                context.Response.StatusCode = body == null ? 404 : 200;
                if (body != null)
                    context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
