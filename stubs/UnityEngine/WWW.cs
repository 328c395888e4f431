// Stands in for Unity's WWW and WWWForm: http(s) GET/POST on a worker thread and file:// reads; STANDIN_HOSTS sends the named hosts to this machine (as plain HTTP).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWWForm
    {
        class Part { public string Name, Text, File, Mime; public byte[] Data; }
        readonly List<Part> parts = new List<Part>();
        readonly string boundary = "standin" + Guid.NewGuid().ToString("N");
        bool multipart;

        public void AddField(string fieldName, string value)
        {
            Part p = new Part();
            p.Name = fieldName; p.Text = value ?? string.Empty; p.Data = Encoding.UTF8.GetBytes(p.Text);
            parts.Add(p);
        }

        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            bool png = contents.Length > 8 && contents[0] == 0x89 && contents[1] == 'P' && contents[2] == 'N' && contents[3] == 'G';
            Part p = new Part();
            p.Name = fieldName; p.Data = contents;
            p.File = fileName ?? fieldName + (png ? ".png" : ".dat");
            p.Mime = (png ? "image/png" : "application/octet-stream");
            parts.Add(p);
            multipart = true;
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = multipart ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                MemoryStream ms = new MemoryStream();
                if (!multipart)
                {
                    List<string> pairs = new List<string>();
                    foreach (Part p in parts) pairs.Add(WWW.EscapeURL(p.Name) + "=" + WWW.EscapeURL(p.Text));
                    byte[] b = Encoding.ASCII.GetBytes(string.Join("&", pairs.ToArray()));
                    ms.Write(b, 0, b.Length);
                    return ms.ToArray();
                }
                foreach (Part p in parts)
                {
                    string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + p.Name + "\"" +
                        (p.File != null ? "; filename=\"" + p.File + "\"\r\nContent-Type: " + p.Mime : "\r\nContent-Type: text/plain; charset=\"utf-8\"") + "\r\n\r\n";
                    Write(ms, head);
                    ms.Write(p.Data, 0, p.Data.Length);
                    Write(ms, "\r\n");
                }
                Write(ms, "--" + boundary + "--\r\n");
                return ms.ToArray();
            }
        }

        static void Write(Stream s, string text) { byte[] b = Encoding.UTF8.GetBytes(text); s.Write(b, 0, b.Length); }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string address;
        volatile bool done;
        byte[] result = new byte[0];
        string err;
        HttpWebRequest request;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            address = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = Uri.UnescapeDataString(url.Substring(7));
                if (File.Exists(path)) result = File.ReadAllBytes(path);
                else err = "Couldn't open file " + path;
                done = true;
                return;
            }
            byte[] body = form != null ? form.data : null;
            string type = form != null ? form.headers["Content-Type"] : null;
            Thread t = new Thread(delegate() { Fetch(body, type); });
            t.IsBackground = true;
            t.Start();
        }

        void Fetch(byte[] body, string type)
        {
            try
            {
                request = (HttpWebRequest)WebRequest.Create(Route(address));
                request.Proxy = null;
                if (body != null)
                {
                    request.Method = "POST";
                    request.ContentType = type;
                    request.ContentLength = body.Length;
                    using (Stream s = request.GetRequestStream()) s.Write(body, 0, body.Length);
                }
                HttpWebResponse resp;
                try { resp = (HttpWebResponse)request.GetResponse(); }
                catch (WebException e)
                {
                    resp = e.Response as HttpWebResponse;
                    if (resp == null) throw;
                }
                using (resp)
                {
                    MemoryStream ms = new MemoryStream();
                    using (Stream s = resp.GetResponseStream()) s.CopyTo(ms);
                    result = ms.ToArray();
                    int code = (int)resp.StatusCode;
                    if (code < 200 || code > 299) err = code + " " + resp.StatusDescription;
                }
            }
            catch (Exception e)
            {
                err = e.Message;
            }
            done = true;
        }

        // STANDIN_HOSTS=host=addr:port[,host2=addr2]: only those hosts and this machine are reached.
        // The replacement server there speaks plain HTTP: TLS is not rebuilt, so https goes to it as http.
        static Uri Route(string url)
        {
            UriBuilder b = new UriBuilder(url);
            string map = Environment.GetEnvironmentVariable("STANDIN_HOSTS");
            if (!string.IsNullOrEmpty(map))
                foreach (string pair in map.Split(','))
                {
                    string[] kv = pair.Split('=');
                    if (kv.Length != 2 || !string.Equals(kv[0].Trim(), b.Host, StringComparison.OrdinalIgnoreCase)) continue;
                    string[] hp = kv[1].Trim().Split(':');
                    b.Scheme = "http"; b.Port = -1;
                    b.Host = hp[0];
                    if (hp.Length > 1) b.Port = int.Parse(hp[1]);
                    return b.Uri;
                }
            if (b.Host == "127.0.0.1" || b.Host == "localhost") return b.Uri;
            throw new WebException("Cannot resolve destination host");
        }

        public override bool keepWaiting { get { return !done; } }
        public bool isDone { get { return done; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done ? result : new byte[0]; } }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                if (!t.LoadImage(bytes)) t = new Texture2D(8, 8);
                return t;
            }
        }

        public void Dispose()
        {
            HttpWebRequest r = request;
            if (!done && r != null) r.Abort();
        }

        public static string EscapeURL(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '~') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(((int)b).ToString("x2"));
            }
            return sb.ToString();
        }

        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
    }
}
