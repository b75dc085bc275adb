/*
 * Stand-in for the network between the phone and the app's servers: a proxy on 127.0.0.1 that
 * answers "CONNECT host:443" with 200 and pipes the tunnel to the stand-in's HTTPS endpoint, and
 * pipes any other request (absolute-form "GET http://...") to its HTTP endpoint.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace GarvaTra.Stubs.ApiServer
{
    public class Relay : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly int httpPort, httpsPort;

        public int Port { get; }

        public Relay(int httpPort, int httpsPort)
        {
            this.httpPort = httpPort;
            this.httpsPort = httpsPort;
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(AcceptLoop);
        }

        async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(client));
            }
        }

        async Task Serve(TcpClient client)
        {
            using (client)
            using (var server = new TcpClient())
            {
                try
                {
                    var downstream = client.GetStream();
                    var head = await ReadHead(downstream);
                    var isConnect = Encoding.ASCII.GetString(head).StartsWith("CONNECT ", StringComparison.OrdinalIgnoreCase);
                    await server.ConnectAsync(IPAddress.Loopback, isConnect ? httpsPort : httpPort);
                    var upstream = server.GetStream();
                    if (isConnect)
                    {
                        var ok = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
                        await downstream.WriteAsync(ok, 0, ok.Length);
                    }
                    else
                        await upstream.WriteAsync(head, 0, head.Length);
                    await Task.WhenAny(Pipe(downstream, upstream, server), Pipe(upstream, downstream, client));
                }
                catch (Exception)
                {
                    // A connection that breaks ends here, as it would on a real network.
                }
            }
        }

        static async Task Pipe(Stream from, Stream to, TcpClient toClient)
        {
            await from.CopyToAsync(to);
            toClient.Client.Shutdown(SocketShutdown.Send);
        }

        /// <summary>Reads the request line and headers, up to and including the blank line.</summary>
        static async Task<byte[]> ReadHead(Stream stream)
        {
            var head = new MemoryStream();
            var one = new byte[1];
            while (!EndsWithBlankLine(head))
            {
                if (await stream.ReadAsync(one, 0, 1) == 0)
                    throw new IOException("closed before the request head ended");
                head.WriteByte(one[0]);
            }
            return head.ToArray();
        }

        static bool EndsWithBlankLine(MemoryStream s)
        {
            var b = s.GetBuffer();
            var n = (int)s.Length;
            return n >= 4 && b[n - 4] == '\r' && b[n - 3] == '\n' && b[n - 2] == '\r' && b[n - 1] == '\n';
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
