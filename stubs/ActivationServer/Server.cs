// Stand-in for the licence activation server that 001_ActionCenter's Activation class asks (the
// real one can't be had). It answers plain HTTP GET requests on the loopback address only, for a
// bounded time, and it refuses everything: it has issued no licence key, no online activation code
// and no trial, so no key, code or machine is ever accepted. /ping answers "Connected" so that the
// client's internet check can tell the server is there.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ActivationServerStandIn
{
    public sealed class Server : IDisposable
    {
        private readonly TcpListener listener;
        private readonly Timer lifetimeTimer;

        public int Port { get; }

        private Server(int port, TimeSpan lifetime)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            lifetimeTimer = new Timer(_ => Dispose(), null, lifetime, Timeout.InfiniteTimeSpan);
            new Thread(AcceptLoop) { IsBackground = true, Name = "ActivationServer" }.Start();
        }

        /// <summary>Listens on 127.0.0.1:port (0 picks a free port) and stops after lifetime.</summary>
        public static Server Start(int port, TimeSpan lifetime)
        {
            return new Server(port, lifetime);
        }

        public void Dispose()
        {
            lifetimeTimer.Dispose();
            listener.Stop();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }      // stopped
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        private static void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string requestLine = reader.ReadLine();
                    // The headers are read and ignored; a GET carries no body.
                    string header;
                    while (!string.IsNullOrEmpty(header = reader.ReadLine())) { }
                    string[] parts = (requestLine ?? string.Empty).Split(' ');
                    int status = 400;
                    string body = string.Empty;
                    if (parts.Length == 3 && parts[0] == "GET")
                    {
                        // Through a proxy the target is an absolute URI; directly it is a path.
                        Uri uri = new Uri(new Uri("http://localhost/"), parts[1]);
                        body = Answer(uri.AbsolutePath.Trim('/'), ParseQuery(uri.Query));
                        status = body == null ? 404 : 200;
                        body = body ?? string.Empty;
                    }
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Error") + "\r\n" +
                        "Content-Type: text/plain; charset=utf-8\r\n" +
                        "Content-Length: " + bytes.Length + "\r\n" +
                        "Connection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Flush();
                }
                catch (IOException) { }
            }
        }

        private static NameValueCollection ParseQuery(string query)
        {
            NameValueCollection values = new NameValueCollection();
            foreach (string pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string name = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
                values[Uri.UnescapeDataString(name)] = Uri.UnescapeDataString(value.Replace('+', ' '));
            }
            return values;
        }

        /// <summary>
        /// The server's answer to one request, one status line ending in "\n"; null for an unknown
        /// request. The stand-in has issued nothing, so every lookup of a key, code or machine fails.
        /// </summary>
        private static string Answer(string request, NameValueCollection query)
        {
            string machine = query["machine"] ?? string.Empty;
            string key = query["key"] ?? string.Empty;
            string code = query["code"] ?? string.Empty;
            switch (request)
            {
                case "ping":
                    return "Connected\n";
                case "status":
                    if (machine.Length == 0)
                        return "Sorry, your installation is corrupt\n";
                    if (key.Length > 0)
                        return "Sorry, this license key is invalid\n";
                    if (code.Length > 0)
                        return "Sorry, this activation code is invalid\n";
                    // No trial was ever granted to this machine.
                    return "Your trial has ended\n";
                case "activate":
                    if (machine.Length == 0)
                        return "Sorry, your installation is corrupt\n";
                    return "Sorry, this license key is invalid\n";
                case "onlineactivate":
                    if (machine.Length == 0)
                        return "Sorry, your installation is corrupt\n";
                    return "Sorry, this activation code is invalid\n";
                case "onlinedeactivate":
                    return "Sorry, this activation is unknown\n";
                default:
                    return null;
            }
        }
    }
}
