// Stand-in for the FingerPoint release server (http://releases.example/download.php and the documents,
// icons and .cab files it names), which can't be had. Run as: mono ReleaseServer.exe <port> <folder>.
// It listens on 127.0.0.1:<port> and answers each GET with the file <folder>/<host>/<path>, 404 when
// there is none. FingerPoint reaches it as its HTTP proxy (http_proxy=http://127.0.0.1:<port>), so the
// request line carries the whole URL; a plain path is taken with the Host header.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ReleaseServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("Release server on 127.0.0.1:" + args[0] + ", serving " + args[1]);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try
                    {
                        Answer(client.GetStream(), args[1]);
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }

        private static void Answer(NetworkStream stream, string folder)
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string[] requestLine = (reader.ReadLine() ?? string.Empty).Split(' ');
            string host = string.Empty;
            string line;
            while (!string.IsNullOrEmpty(line = reader.ReadLine()))
            {
                if (line.StartsWith("Host:", StringComparison.OrdinalIgnoreCase))
                {
                    host = line.Substring(5).Trim();
                }
            }

            Uri url;
            string file = null;
            if (requestLine.Length > 1 && requestLine[0] == "GET" &&
                Uri.TryCreate(requestLine[1].StartsWith("/") ? "http://" + host + requestLine[1] : requestLine[1], UriKind.Absolute, out url))
            {
                file = Path.Combine(folder, url.Host + Uri.UnescapeDataString(url.AbsolutePath));
            }

            byte[] body;
            string status;
            if (file != null && File.Exists(file))
            {
                body = File.ReadAllBytes(file);
                status = "200 OK";
            }
            else
            {
                body = Encoding.ASCII.GetBytes("Not found");
                status = "404 Not Found";
            }
            Console.WriteLine(status + ": " + string.Join(" ", requestLine));

            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 " + status + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
        }
    }
}
