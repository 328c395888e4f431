// Stands in for the vendor's server: the actions of its web interface (form field "a") over state kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Row = System.Collections.Generic.Dictionary<string, string>;

namespace VendorServer
{
    public partial class Server
    {
        const string Text = "text/plain; charset=utf-8", Xml = "text/xml; charset=utf-8";
        // Accounts made by m_reg hold an expiry that has already passed: this server issues no licence.
        const string RegisteredExpiry = "2020-01-01", RegisteredPermissions = "100003";
        readonly Dictionary<string, List<Row>> db = new Dictionary<string, List<Row>>();
        readonly Random random = new Random();
        int nextId = 100;

        // Tables: user, favorite, userproduct, order (users.xml), scene (scenes.xml); the rest fill from requests.
        void Load()
        {
            foreach (string file in new string[] { "users.xml", "scenes.xml" })
            {
                XmlDocument d = new XmlDocument();
                d.Load(Path.Combine(dataDir, file));
                foreach (XmlNode n in d.SelectSingleNode("note").ChildNodes)
                {
                    if (n.NodeType != XmlNodeType.Element) continue;
                    Row r = new Row();
                    foreach (XmlAttribute a in n.Attributes) r[a.Name] = a.Value;
                    T(n.Name).Add(r);
                    int id;
                    if (r.ContainsKey("id") && int.TryParse(r["id"], out id) && id >= nextId) nextId = id + 1;
                }
            }
        }

        List<Row> T(string table)
        {
            if (!db.ContainsKey(table)) db[table] = new List<Row>();
            return db[table];
        }

        Row Find(string table, string key, string value)
        {
            foreach (Row r in T(table)) if (r[key] == value) return r;
            return null;
        }

        Row Add(string table, params string[] kv)
        {
            Row r = new Row();
            r["id"] = (nextId++).ToString();
            for (int i = 0; i + 1 < kv.Length; i += 2) r[kv[i]] = kv[i + 1];
            T(table).Add(r);
            return r;
        }

        static string Md5(byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            using (MD5 md5 = MD5.Create()) foreach (byte b in md5.ComputeHash(data)) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        static string Md5(string s) { return Md5(Encoding.UTF8.GetBytes(s)); }

        static string[] R(string body) { return new string[] { "200", Text, body }; }

        static XmlElement El(XmlNode parent, string name, params string[] kv)
        {
            XmlDocument d = parent as XmlDocument ?? parent.OwnerDocument;
            XmlElement e = d.CreateElement(name);
            for (int i = 0; i + 1 < kv.Length; i += 2) e.SetAttribute(kv[i], kv[i + 1]);
            parent.AppendChild(e);
            return e;
        }

        // A verification code "sent" by SMS: printed, since no gateway is rebuilt. Answers its id.
        string SendCode(string coutrycode, string tel, string name)
        {
            string code = random.Next(100000, 1000000).ToString();
            Row r = Add("code", "code", code, "tel", tel, "coutrycode", coutrycode, "name", name);
            Console.WriteLine("[server] SMS to +" + coutrycode + " " + tel + ": verification code " + code + " (id " + r["id"] + ")");
            return r["id"];
        }

        // The code of that id if it was sent to that phone number and matches (the caller removes it once used).
        Row Code(Dictionary<string, string> f, string tel)
        {
            Row r = Find("code", "id", Get(f, "VerificationId"));
            return r != null && r["code"] == Get(f, "VerificationCode") && r["tel"] == tel ? r : null;
        }

        // A copy of a table's rows (e.g. "open", "click"), so a test can read what the app reported.
        public List<Row> Rows(string table)
        {
            lock (this) return new List<Row>(T(table));
        }

        string[] Act(string a, Dictionary<string, string> f, Dictionary<string, byte[]> files)
        {
            Row u = Find("user", "name", Get(f, "name"));
            Row user = Find("user", "name", Get(f, "username"));
            switch (a)
            {
                case "m_login":
                    if (u == null) return R("-2");
                    if (u["password"] != Get(f, "password").ToLowerInvariant()) return R("-1");
                    if (u["advid"] == string.Empty) u["advid"] = Get(f, "advid");
                    else if (u["advid"] != Get(f, "advid")) return R("-5");
                    return R(string.Join("*", new string[] { u["brand"], u["nickname"], u["tel"], u["sex"], u["coutrycode"], u["expiry"], u["permissions"], u["role"] }));
                case "m_reg":
                    {
                        string tel = Get(f, "tel"), invite = Get(f, "InviteCode"), brand = "1";
                        Row code = Code(f, tel);
                        if (code == null) return R("-5");
                        if (u != null) return R("-1");
                        if (Find("user", "tel", tel) != null) return R("-2");
                        if (invite != string.Empty)
                        {
                            Row inviter = Find("user", "name", invite.ToLowerInvariant());
                            if (inviter == null) return R("-6");
                            brand = inviter["brand"];
                        }
                        Row n = Add("user", "name", Get(f, "name"), "password", Md5(Get(f, "password")), "nickname", Get(f, "name").Replace("*", ""),
                            "tel", tel, "coutrycode", Get(f, "coutrycode"), "sex", "", "brand", brand, "expiry", RegisteredExpiry,
                            "permissions", RegisteredPermissions, "role", Get(f, "type"), "advid", "");
                        n.Remove("id");
                        T("code").Remove(code);
                        return R("1");
                    }
                case "message":
                    if (f.ContainsKey("name"))
                        return R(u == null ? "-2" : SendCode(u["coutrycode"], u["tel"], u["name"]));
                    if (!System.Text.RegularExpressions.Regex.IsMatch(Get(f, "tel"), "^[0-9]+$")) return R("-1");
                    return R(SendCode(Get(f, "coutrycode"), Get(f, "tel"), string.Empty));
                case "modify":
                    if (f.ContainsKey("oldpassword"))
                    {
                        if (u == null) return R("-2");
                        if (u["password"] != Md5(Get(f, "oldpassword"))) return R("-1");
                        u["password"] = Md5(Get(f, "newpassword"));
                        return R("1");
                    }
                    if (u == null || Get(f, "nickname").Contains("*")) return R("-1");
                    if (f.ContainsKey("nickname")) u["nickname"] = f["nickname"];
                    if (f.ContainsKey("xingbie")) u["sex"] = f["xingbie"];
                    return R("1");
                case "modifypassword":
                    {
                        if (u == null) return R("-2");
                        Row code = Code(f, u["tel"]);
                        if (code == null) return R("-1");
                        T("code").Remove(code);
                        u["password"] = Md5(Get(f, "newpassword"));
                        return R("1");
                    }
                case "modifytel":
                    {
                        Row other = Find("user", "tel", Get(f, "tel")), code = Code(f, Get(f, "tel"));
                        if (u == null || (other != null && other != u) || code == null) return R("-1");
                        T("code").Remove(code);
                        u["tel"] = f["tel"];
                        u["coutrycode"] = Get(f, "coutrycode");
                        return R("1");
                    }
                case "xieyi":
                    {
                        XmlDocument d = new XmlDocument();
                        d.Load(Path.Combine(dataDir, "xieyi.xml"));
                        foreach (XmlNode n in d.SelectSingleNode("note").ChildNodes)
                            if (n.Attributes != null && n.Attributes["brandid"].Value == Get(f, "brandid")) return R(n.InnerText);
                        return new string[] { "404", Text, "No agreement" };
                    }
                case "sceneuse":
                    {
                        XmlDocument d = new XmlDocument();
                        XmlElement note = El(d, "note");
                        foreach (Row s in T("scene")) El(note, "scene", "id", s["id"], "usenum", s["usenum"]);
                        return new string[] { "200", Xml, d.OuterXml };
                    }
                case "openscenenum":
                    {
                        Row s = Find("scene", "id", Get(f, "sceneid"));
                        if (s == null) return R("-1");
                        s["usenum"] = (int.Parse(s["usenum"]) + 1).ToString();
                        return R("1*" + Add("open", "username", Get(f, "username"), "sceneid", s["id"], "brandid", Get(f, "brandid"), "time", Now())["id"]);
                    }
                case "productclick":
                    if (Get(f, "productid") == string.Empty) return R("-1");
                    Add("click", "username", Get(f, "username"), "sceneid", Get(f, "sceneid"), "productid", Get(f, "productid"), "time", Now());
                    return R("1");
                case "feedback":
                    if (u == null || Get(f, "title") == string.Empty || Get(f, "content") == string.Empty) return R("-1");
                    Add("feedback", "name", u["name"], "title", f["title"], "content", f["content"], "time", Now());
                    return R("1");
                case "Get_Userfavorite":
                    {
                        XmlDocument d = new XmlDocument();
                        XmlElement note = El(d, "note");
                        foreach (Row r in T("favorite"))
                            if (r["user"] == Get(f, "username")) El(note, "favorite", "id", r["id"], "proid", r["proid"]);
                        return new string[] { "200", Xml, d.OuterXml };
                    }
                case "Del_Userfavorite":
                    return R(T("favorite").Remove(Find("favorite", "id", Get(f, "id"))) ? "1" : "-1");
                case "delproduct":
                    {
                        Row p = Find("userproduct", "id", Get(f, "id"));
                        return R(p != null && p["user"] == Get(f, "name") && T("userproduct").Remove(p) ? "1" : "-1");
                    }
                case "addcustomer":
                    if (user == null) return R("-1*User does not exist");
                    if (Get(f, "customername") == string.Empty || Get(f, "customerphone") == string.Empty) return R("-1*Please enter the name and phone number");
                    foreach (Row c in T("customer"))
                        if (c["username"] == user["name"] && c["phone"] == f["customerphone"]) return R("-1*The customer already exists");
                    Add("customer", "username", user["name"], "name", f["customername"], "phone", f["customerphone"], "address", Get(f, "customeraddress"));
                    return R("1");
                case "orderadd":
                    {
                        if (user == null) return R("-1*User does not exist");
                        if (Get(f, "pro") == string.Empty) return R("-1*The order holds no product");
                        Row o = Add("order", "username", user["name"], "state", "0", "time", Now(), "customer", Get(f, "sname"), "total", Get(f, "total"),
                            "pro", f["pro"]);
                        o["number"] = DateTime.Now.ToString("yyyyMMddHHmmss") + "-" + o["id"];
                        return R("1*" + o["number"]);
                    }
                case "orderlist":
                    {
                        // Reply: <note><order id number state time customer total/>...</note>; state "all" or "0".."8".
                        XmlDocument d = new XmlDocument();
                        XmlElement note = El(d, "note");
                        string state = Get(f, "state");
                        foreach (Row o in T("order"))
                            if (o["username"] == Get(f, "username") && (state == "all" || state == o["state"]))
                                El(note, "order", "id", o["id"], "number", o["number"], "state", o["state"], "time", o["time"], "customer", o["customer"], "total", o["total"]);
                        return new string[] { "200", Xml, d.OuterXml };
                    }
                case "uploadvr":
                    {
                        if (Find("user", "name", Get(f, "userid")) == null) return R("-1*User does not exist");
                        string[] faces = { "up", "down", "left", "right", "front", "back" };
                        foreach (string face in faces)
                            if (!files.ContainsKey(face) || files[face].Length == 0) return R("-1*The panorama is incomplete, please try again");
                        Row v = Add("vr", "userid", f["userid"], "brandid", Get(f, "brandid"), "time", Now());
                        return R("1*" + Base + "/vr/" + v["id"]);
                    }
                case "rlistxml":
                    return new string[] { "200", Xml, ListXml(Get(f, "brandid")) };
                case "product":
                    return ProductPage(Get(f, "brandid"), Get(f, "id"), Get(f, "type"));
            }
            return null;
        }

        static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }

        // zips.xml: one "xml" node a file (title = path under Files/, version = content hash), one "scene" node a scene.
        string ListXml(string brand)
        {
            XmlDocument d = new XmlDocument();
            XmlElement note = El(d, "note");
            string root = Path.Combine(dataDir, "files");
            if (brand == string.Empty || !Directory.Exists(Path.Combine(root, brand))) return d.OuterXml;
            List<string> all = new List<string>(Directory.GetFiles(root, "*", SearchOption.AllDirectories));
            all.Sort(StringComparer.Ordinal);
            foreach (string file in all)
            {
                string rel = file.Substring(root.Length + 1).Replace('\\', '/');
                string top = rel.Split('/')[0];
                if ((top == brand || top == "help" || top == "scene") && !rel.EndsWith(".unity3d"))
                    El(note, "xml", "title", rel, "url", Base + "/files/" + Uri.EscapeUriString(rel), "version", Md5(File.ReadAllBytes(file)).Substring(0, 8));
            }
            foreach (Row s in T("scene"))
            {
                string title = "scene/" + s["name"] + ".unity3d";
                El(note, "scene", "id", s["id"], "name", s["name"], "src", "scene/" + s["name"] + ".jpg", "version", s["version"], "text", s["text"],
                    "FunctionSpace", s["FunctionSpace"], "SpaceStyle", s["SpaceStyle"], "ProductCate", s["ProductCate"],
                    "url", Base + "/files/" + Uri.EscapeUriString(title), "title", title, "istour", s["istour"], "usenum", s["usenum"], "area", s["area"]);
            }
            return d.OuterXml;
        }

        // What a product's QR code names: with type=peizhuanbao, the URL of the product's tile image.
        string[] ProductPage(string brand, string id, string type)
        {
            string file = Path.Combine(dataDir, "files/" + brand + "/xml/products_content.xml");
            if (brand.Contains("..") || !File.Exists(file)) return new string[] { "404", Text, "No such brand" };
            XmlDocument d = new XmlDocument();
            d.Load(file);
            foreach (XmlNode n in d.SelectSingleNode("note").ChildNodes)
            {
                if (n.Attributes != null && n.Attributes["cid"].Value == id && type == "peizhuanbao")
                    return R(Base + "/files/" + brand + "/product/" + n.Attributes["puthumb"].Value);
            }
            return new string[] { "404", Text, "No such product" };
        }
    }
}
