// Stand-in for the network: WWW makes a real HTTP GET when it is created, but no request
// leaves this machine. A setting (WWW.Redirect) sends a named host to a local server; any
// other host answers with an offline error. TimeServer is the clock service the game asks
// for network time, run on 127.0.0.1: it answers "0=" and the current Unix time in ms.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };

        /// <summary>Host name to "127.0.0.1:port": where a request for that host really goes.</summary>
        public static readonly Dictionary<string, string> Redirect = new Dictionary<string, string>();

        public string text { get; } = "";
        public string error { get; }

        /// <summary>The request was made when the object was created, so it never keeps a coroutine waiting.</summary>
        public override bool keepWaiting => false;

        public WWW(string url)
        {
            try
            {
                var uri = new UriBuilder(url);
                if (Redirect.TryGetValue(uri.Host, out var local))
                {
                    var parts = local.Split(':');
                    uri.Host = parts[0];
                    uri.Port = int.Parse(parts[1]);
                }
                if (!IPAddress.TryParse(uri.Host, out var ip) || !IPAddress.IsLoopback(ip))
                {
                    error = "Cannot resolve destination host (offline)";
                    return;
                }
                text = client.GetStringAsync(uri.Uri).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}

namespace UnityStandIn
{
    /// <summary>The clock service on this machine.</summary>
    public static class TimeServer
    {
        static TcpListener listener;

        /// <summary>Starts the server once per process; returns "127.0.0.1:port".</summary>
        public static string Start()
        {
            lock (typeof(TimeServer))
            {
                if (listener == null)
                {
                    listener = new TcpListener(IPAddress.Loopback, 0);
                    listener.Start();
                    new Thread(Serve) { IsBackground = true, Name = "time server" }.Start();
                }
                return "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            }
        }

        static void Serve()
        {
            while (true)
            {
                using var client = listener.AcceptTcpClient();
                try
                {
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    string body = "0=" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    var reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: "
                        + body.Length + "\r\nConnection: close\r\n\r\n" + body);
                    stream.Write(reply, 0, reply.Length);
                }
                catch (IOException) { }
            }
        }
    }
}
