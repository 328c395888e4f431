// Stands in for the vendor's server: an HttpListener on 127.0.0.1 serving the web interface, the files and the pages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;

namespace VendorServer
{
    public partial class Server
    {
        readonly int port;
        readonly string dataDir;
        HttpListener listener;
        Thread loop;

        string Base { get { return "http://127.0.0.1:" + port; } }

        public Server(int port)
        {
            this.port = port;
            dataDir = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "data");
            Load();
        }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add(Base + "/");
            listener.Start();
            loop = new Thread(Loop);
            loop.IsBackground = true;
            loop.Start();
        }

        public void Stop()
        {
            listener.Stop();
            listener.Close();
            loop.Join(2000);
        }

        public static void Main(string[] args)
        {
            string p = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SERVER_PORT");
            Server s = new Server(string.IsNullOrEmpty(p) ? 8080 : int.Parse(p));
            s.Start();
            Console.WriteLine("[server] listening on " + s.Base + "/ (data " + s.dataDir + ")");
            Thread.Sleep(Timeout.Infinite);
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext c;
                try { c = listener.GetContext(); }
                catch { return; }
                ThreadPool.QueueUserWorkItem(Handle, c);
            }
        }

        void Handle(object state)
        {
            HttpListenerContext c = (HttpListenerContext)state;
            try
            {
                string path = Uri.UnescapeDataString(c.Request.Url.AbsolutePath);
                if (path.StartsWith("/files/"))
                    SendFile(c, Path.Combine(dataDir, "files"), path.Substring(7));
                else if (path == "/update.xml")
                    SendFile(c, dataDir, "update.xml");
                else if (path == "/front/" || path == "/front")
                {
                    Dictionary<string, string> f = new Dictionary<string, string>();
                    Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
                    ParseUrlEncoded(c.Request.Url.Query.TrimStart('?'), f);
                    ReadBody(c.Request, f, files);
                    string[] reply;
                    lock (this) reply = Act(Get(f, "a"), f, files);
                    if (reply == null) Send(c, 404, "text/plain", Encoding.UTF8.GetBytes("Unknown action"));
                    else Send(c, int.Parse(reply[0]), reply[1], Encoding.UTF8.GetBytes(reply[2]));
                }
                else Send(c, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
            }
            catch (Exception e)
            {
                Console.WriteLine("[server] " + e);
                try { Send(c, 500, "text/plain", Encoding.UTF8.GetBytes("Server error")); } catch { }
            }
        }

        static void Send(HttpListenerContext c, int status, string type, byte[] body)
        {
            c.Response.StatusCode = status;
            c.Response.ContentType = type;
            c.Response.ContentLength64 = body.Length;
            c.Response.OutputStream.Write(body, 0, body.Length);
            c.Response.Close();
        }

        // A file under root.
        static void SendFile(HttpListenerContext c, string root, string rel)
        {
            string full = Path.GetFullPath(Path.Combine(root, rel));
            if (!full.StartsWith(Path.GetFullPath(root) + Path.DirectorySeparatorChar) || !File.Exists(full))
            {
                Send(c, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
                return;
            }
            byte[] data = File.ReadAllBytes(full);
            string type = TypeOf(full);
            Send(c, 200, type, data);
        }

        static string TypeOf(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".xml": return "text/xml; charset=utf-8";
                case ".html": return "text/html; charset=utf-8";
                case ".jpg": return "image/jpeg";
                case ".png": return "image/png";
                default: return "application/octet-stream";
            }
        }

        static string Get(Dictionary<string, string> f, string key)
        {
            string v;
            return f.TryGetValue(key, out v) ? v : string.Empty;
        }

        static void ParseUrlEncoded(string s, Dictionary<string, string> f)
        {
            foreach (string pair in s.Split('&'))
            {
                if (pair == string.Empty) continue;
                int i = pair.IndexOf('=');
                string k = i < 0 ? pair : pair.Substring(0, i);
                string v = i < 0 ? string.Empty : pair.Substring(i + 1);
                f[Uri.UnescapeDataString(k.Replace('+', ' '))] = Uri.UnescapeDataString(v.Replace('+', ' '));
            }
        }

        // The form of a POST: urlencoded, or multipart when it carries binary data (AddBinaryData).
        static void ReadBody(HttpListenerRequest req, Dictionary<string, string> f, Dictionary<string, byte[]> files)
        {
            if (!req.HasEntityBody) return;
            MemoryStream ms = new MemoryStream();
            req.InputStream.CopyTo(ms);
            byte[] body = ms.ToArray();
            string type = req.ContentType ?? string.Empty;
            int b = type.IndexOf("boundary=");
            if (!type.StartsWith("multipart/") || b < 0)
            {
                ParseUrlEncoded(Encoding.UTF8.GetString(body), f);
                return;
            }
            byte[] delim = Encoding.ASCII.GetBytes("--" + type.Substring(b + 9).Split(';')[0].Trim('"'));
            int pos = IndexOf(body, delim, 0);
            while (pos >= 0)
            {
                int start = pos + delim.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') break;
                int headEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                int next = IndexOf(body, delim, start);
                if (headEnd < 0 || next < 0) break;
                string head = Encoding.UTF8.GetString(body, start, headEnd - start);
                int len = next - 2 - (headEnd + 4);
                byte[] content = new byte[Math.Max(0, len)];
                Array.Copy(body, headEnd + 4, content, 0, content.Length);
                string name = HeaderValue(head, "name");
                if (name != null)
                {
                    files[name] = content;
                    if (HeaderValue(head, "filename") == null) f[name] = Encoding.UTF8.GetString(content);
                }
                pos = next;
            }
        }

        static string HeaderValue(string head, string key)
        {
            foreach (string part in head.Split(';', '\r', '\n'))
            {
                string p = part.Trim();
                if (p.StartsWith(key + "=")) return p.Substring(key.Length + 1).Trim('"');
            }
            return null;
        }

        static int IndexOf(byte[] data, byte[] pat, int from)
        {
            for (int i = from; i <= data.Length - pat.Length; i++)
            {
                int j = 0;
                while (j < pat.Length && data[i + j] == pat[j]) j++;
                if (j == pat.Length) return i;
            }
            return -1;
        }
    }
}
