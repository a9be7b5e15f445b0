/*
 * One background thread accepts loopback connections and starts a thread per client; each client
 * gets exactly one request, whose head is read byte by byte up to the blank line and whose body is
 * drained by Content-Length, and then one reply: the newest file's info for the POST, a byte range
 * of a named file for a GET under /Files/, or 404 otherwise, before the connection is closed.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;

namespace VALDENOR.Stubs.UpdateServer
{
    /// <summary>
    /// Stand-in for the remote update server, an HTTP server on 127.0.0.1 serving a folder of update
    /// files. Each file's name carries its version (e.g. VALDENOR_2.0.0.pgcupdate). A POST to
    /// /Device/LatestUpdateInfo is answered with the newest file's version, size and MD5 and the
    /// address it is served from; a GET of /Files/&lt;name&gt; with a byte range sends that part of the file.
    /// </summary>
    public class UpdateServerStandIn
    {
        private static readonly Regex VersionInName = new Regex(@"\d+\.\d+\.\d+(\.\d+)?");
        private readonly string folder;
        private readonly TcpListener listener;

        public UpdateServerStandIn(string folder, int port)
        {
            this.folder = folder;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() => {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    string head = ReadHead(stream);
                    Match length = Regex.Match(head, @"Content-Length:\s*(\d+)", RegexOptions.IgnoreCase);
                    byte[] body = new byte[length.Success ? int.Parse(length.Groups[1].Value) : 0];
                    for (int read = 0, n; read < body.Length && (n = stream.Read(body, read, body.Length - read)) > 0; read += n) ;
                    string[] request = head.Split(' ');
                    byte[] reply = request[0] == "POST" && request[1] == "/Device/LatestUpdateInfo" ? LatestUpdateInfo()
                        : request[0] == "GET" && request[1].StartsWith("/Files/") ? Download(Path.GetFileName(request[1]), head)
                        : Encoding.ASCII.GetBytes("HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\n\r\n");
                    stream.Write(reply, 0, reply.Length);
                    Thread.Sleep(200);
                }
                catch (Exception e) { Console.Error.WriteLine("Update server: " + e.Message); }
            }
        }

        private static string ReadHead(NetworkStream stream)
        {
            StringBuilder head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0) break;
                head.Append((char)b);
            }
            return head.ToString();
        }

        /// <summary>The newest update file by the version in its name, or null.</summary>
        private string Newest()
        {
            return Directory.GetFiles(folder).Where(f => VersionInName.IsMatch(Path.GetFileName(f)))
                .OrderByDescending(f => new Version(VersionInName.Match(Path.GetFileName(f)).Value)).FirstOrDefault();
        }

        private byte[] LatestUpdateInfo()
        {
            string file = Newest();
            object result = null;
            if (file != null)
            {
                Version version = new Version(VersionInName.Match(Path.GetFileName(file)).Value);
                string md5;
                using (FileStream stream = File.OpenRead(file))
                    md5 = BitConverter.ToString(MD5.Create().ComputeHash(stream)).Replace("-", string.Empty).ToLower();
                result = new
                {
                    ProgramInfo = new
                    {
                        MajorVersion = version.Major, MinorVersion = version.Minor, BuildVersion = version.Build,
                        RevisionVersion = version.Revision >= 0 ? (int?)version.Revision : null,
                        PublishTime = File.GetLastWriteTime(file), Description = Path.GetFileName(file),
                        Path = "/Files", PackagePath = Path.GetFileName(file), HashCode = md5, Size = new FileInfo(file).Length
                    },
                    ServerUrls = new[] { "http://127.0.0.1" }
                };
            }
            string json = JsonConvert.SerializeObject(new { ResponseResult = result, ResponseCode = file != null ? 200 : 404, IsSucceed = file != null });
            int size = Encoding.UTF8.GetByteCount(json);
            return Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json; charset=utf-8\r\nTransfer-Encoding: chunked\r\n\r\n"
                + size.ToString("x") + "\r\n" + json + "\r\n0\r\n\r\n");
        }

        /// <summary>The bytes of the file that the Range header asks for, with the headers a web server sends.</summary>
        private byte[] Download(string name, string head)
        {
            string file = Path.Combine(folder, name);
            if (!File.Exists(file)) return Encoding.ASCII.GetBytes("HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\n\r\n");
            byte[] all = File.ReadAllBytes(file);
            Match range = Regex.Match(head, @"Range:\s*bytes=(\d+)-(\d+)", RegexOptions.IgnoreCase);
            long start = range.Success ? long.Parse(range.Groups[1].Value) : 0;
            long end = range.Success ? Math.Min(long.Parse(range.Groups[2].Value), all.Length - 1) : all.Length - 1;
            string headers = string.Format(CultureInfo.InvariantCulture,
                "HTTP/1.1 {0}\r\nDate: {1:R}\r\nServer: update-server-stand-in\r\nLast-Modified: {2:R}\r\nAccept-Ranges: bytes\r\n"
                + "Content-Type: application/octet-stream\r\nContent-Range: bytes {3}-{4}/{5}\r\nContent-Length: {6}\r\nConnection: close\r\n\r\n",
                range.Success ? "206 Partial Content" : "200 OK", DateTime.UtcNow, File.GetLastWriteTimeUtc(file), start, end, all.Length, end - start + 1);
            byte[] head2 = Encoding.ASCII.GetBytes(headers);
            byte[] reply = new byte[head2.Length + end - start + 1];
            head2.CopyTo(reply, 0);
            Array.Copy(all, start, reply, head2.Length, end - start + 1);
            return reply;
        }
    }
}
