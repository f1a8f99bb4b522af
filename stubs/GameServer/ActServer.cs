// Stand-in for the game's servers (the game HTTP API and the account/Spp API): not a game server, it answers
// each "?act=Module.method" request from a data file.
//   <acts>/X.json               the answer to act X
//   <acts>/X/field=value.json   the answer when the request's field has that value (first match by name wins);
//                               the account (puid) that logged in, and the name and sex it created (User.main), come back
//                               as cookies with every later request
//   <acts>/X/field@Y.json       the answer when an earlier request of act Y carried the same value of that field
//                               (on this server or its Peer); X/field=value@Y.json when one carried that value
//   <acts>/X/field=value/...    a variant's own variants, tried when the request meets it (field=value.json beside
//                               it answers when none of them is met)
//   <acts>/<path>.json          the answer to a request with no act, by its path (the resource registry, packages)
//   <acts>/_missing.json        the answer to an act with no file ({act} is its name)
//   <conf>/<dtype>.json         the table that StaticData.getConf puts where its answer says {conf}
// An answer may name request fields in braces, {field}, filled from the request (JSON-escaped), or one of the
// server's Values (the addresses of the other stand-in servers), or count from numeric fields: {200-50*num} (+ - *, and /
// dropping the fraction).
// {ct} is the game clock's time (Unix seconds: the servers' start time plus the engine's virtual time),
// {start+N} / {start-N} a time N seconds from the start.
// The server keeps each account's user from its login (Index.main; User.main for a new account) as answers leave it: an
// answer's currUser names what the act changed, set on the kept user, which the answer then carries. An answer names the
// kept user's fields as {user_X} and counts from them as from request fields: "gold":{user_gold-20}; a variant names them
// as request fields too (X/user_viplv=2.json). EXP gained levels the kept user up as conf/role_exp.json counts.
// A file sent in a multipart form is kept and served at uploads/<id> (a GET of that path); its field names that path.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServer
{
    public class ActServer
    {
        private readonly string mActs;
        private readonly string mConf;
        private HttpListener mListener = new HttpListener();
        private readonly bool mFreePort;
        private Thread mThread;

        public int Port { get; private set; }

        public string Url
        {
            get { return "http://127.0.0.1:" + Port + "/"; }
        }

        /// <summary>
        /// The clock's start, Unix seconds: today at 10:00 on this machine's clock, so that a run meets the same times
        /// of day (the world boss's hours) whenever it runs.
        /// </summary>
        public long StartTime = new DateTimeOffset(DateTime.Today.AddHours(10)).ToUnixTimeSeconds();

        /// <summary>The game clock: the start time plus the engine's virtual time, which stands still while a request is answered.</summary>
        public long Now
        {
            get { return StartTime + (long)UnityEngine.Time.realtimeSinceStartup; }
        }

        /// <summary>Values that answers may name besides the request's fields.</summary>
        public readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        /// <summary>Raised when an act has been answered, with the request's fields, before the answer is sent.</summary>
        public event Action<string, Dictionary<string, string>> Answered;

        /// <summary>Every act received, in order ("Module.method").</summary>
        public readonly List<string> Received = new List<string>();

        /// <summary>When set: the server whose requests count as earlier ones for field@Act variants too (the account server's paid orders, for the game server).</summary>
        public ActServer Peer;

        /// <summary>When set: the session cookie's name; a request without a session of this server gets a new one (Set-Cookie), as the account server does.</summary>
        public string SessionCookie;

        private readonly HashSet<string> mSessions = new HashSet<string>();

        // the files sent in forms, by the path they are served at
        private readonly Dictionary<string, byte[]> mUploads = new Dictionary<string, byte[]>();

        // each request's act and fields, in order (for the field@Y variants)
        private readonly List<KeyValuePair<string, Dictionary<string, string>>> mRequests =
            new List<KeyValuePair<string, Dictionary<string, string>>>();

        // each logged-in account's user as the answers left it, by puid
        private readonly Dictionary<string, JsonObject> mUsers = new Dictionary<string, JsonObject>();

        private static readonly JsonSerializerOptions sWrite = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public ActServer(string actsFolder, string confFolder = null, int port = 0)
        {
            mActs = actsFolder;
            mConf = confFolder;
            mFreePort = port == 0;
            Port = mFreePort ? FreePort() : port;
            mListener.Prefixes.Add(Url);
        }

        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Start()
        {
            // a free port may be taken by another program between the probe and the start: then another one
            for (int tries = 1; ; tries++)
            {
                try
                {
                    mListener.Start();
                    break;
                }
                catch (HttpListenerException) when (mFreePort && tries < 10)
                {
                    Port = FreePort();
                    mListener = new HttpListener();
                    mListener.Prefixes.Add(Url);
                }
            }
            mThread = new Thread(Serve) { IsBackground = true, Name = "ActServer:" + Port };
            mThread.Start();
        }

        public void Stop()
        {
            mListener.Close();
        }

        private void Serve()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = mListener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            byte[] upload;
            lock (mUploads)
            {
                mUploads.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out upload);
            }
            if (upload != null)
            {
                context.Response.ContentType = "application/octet-stream";
                context.Response.ContentLength64 = upload.Length;
                context.Response.OutputStream.Write(upload, 0, upload.Length);
                context.Response.Close();
                return;
            }
            string body;
            string answeredAct = null;
            Dictionary<string, string> answeredFields = null;
            try
            {
                Dictionary<string, string> fields = ReadFields(context.Request);
                // a request with no act (the resource registry and packages) is answered by its path: acts/<path>.json
                string act = context.Request.QueryString["act"] ?? context.Request.Url.AbsolutePath.TrimStart('/');
                lock (Received)
                {
                    Received.Add(act);
                }
                body = Respond(act, fields);
                answeredAct = act;
                answeredFields = fields;
                // the login's account (puid) and the nickname and sex it created (User.main) are kept as session cookies,
                // so later answers may differ by account and name it
                string puid, nick;
                Cookie session = context.Request.Cookies["puid"];
                if (fields.TryGetValue("puid", out puid) && (session == null || session.Value != puid))
                {
                    context.Response.AppendHeader("Set-Cookie", "puid=" + Uri.EscapeDataString(puid) + "; Path=/");
                }
                if (act == "User.main" && fields.TryGetValue("name", out nick))
                {
                    context.Response.AppendHeader("Set-Cookie", "name=" + Uri.EscapeDataString(nick) + "; Path=/");
                    context.Response.AppendHeader("Set-Cookie", "sex=" + Uri.EscapeDataString(fields["sex"]) + "; Path=/");
                }
            }
            catch (Exception e)
            {
                context.Response.StatusCode = 500;
                body = e.Message;
            }
            if (SessionCookie != null)
            {
                Cookie session = context.Request.Cookies[SessionCookie];
                lock (mSessions)
                {
                    if (session == null || !mSessions.Contains(session.Value))
                    {
                        string id = Guid.NewGuid().ToString("N");
                        mSessions.Add(id);
                        context.Response.AppendHeader("Set-Cookie", SessionCookie + "=" + id + "; path=/");
                    }
                }
            }
            if (answeredAct != null && Answered != null)
            {
                Answered(answeredAct, answeredFields);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>The answer to one act with its request fields.</summary>
        public string Respond(string act, Dictionary<string, string> fields)
        {
            // the kept user's fields count as fields of the request (user_X), for variants too
            string puid;
            JsonObject user;
            lock (mUsers)
            {
                if (fields.TryGetValue("puid", out puid) && mUsers.TryGetValue(puid, out user))
                {
                    foreach (KeyValuePair<string, JsonNode> value in user)
                    {
                        fields["user_" + value.Key] = value.Value.ToString();
                    }
                }
            }
            string file = Choose(mActs, act, fields);
            lock (mRequests)
            {
                mRequests.Add(new KeyValuePair<string, Dictionary<string, string>>(act, fields));
            }
            if (!File.Exists(file))
            {
                file = Path.Combine(mActs, "_missing.json");
                fields = new Dictionary<string, string>(fields);
                fields["act"] = act;
            }
            string text = Fill(File.ReadAllText(file), fields);
            return puid == null ? text : Keep(act, text, puid);
        }

        /// <summary>The text with what it names filled in: {conf}, times, sums of numeric fields, request fields and Values.</summary>
        private string Fill(string text, Dictionary<string, string> fields)
        {
            string dtype;
            if (mConf != null && fields.TryGetValue("dtype", out dtype))
            {
                string conf = Path.Combine(mConf, Path.GetFileName(dtype) + ".json");
                text = text.Replace("{conf}", File.Exists(conf) ? File.ReadAllText(conf) : "[]");
            }
            text = Regex.Replace(text, @"\{ct\}|\{start([+-][0-9]+)?\}", m =>
                (m.Value == "{ct}" ? Now : StartTime + (m.Groups[1].Success ? long.Parse(m.Groups[1].Value) : 0)).ToString());
            // {a+b*c/d}: a sum of numbers and numeric request fields (what the answer counts from the request), fraction dropped
            text = Regex.Replace(text, @"\{([A-Za-z0-9_]+(?:[-+*/][A-Za-z0-9_]+)+)\}", m =>
            {
                string sum = Regex.Replace(m.Groups[1].Value, @"[A-Za-z_][A-Za-z0-9_]*", f =>
                    fields.TryGetValue(f.Value, out string number) && long.TryParse(number, out long n) ? n.ToString() : f.Value);
                return Convert.ToInt64(Math.Truncate(Convert.ToDecimal(new DataTable().Compute(sum, null)))).ToString();
            });
            return Regex.Replace(text, @"\{([A-Za-z_][A-Za-z0-9_]*)\}", m =>
            {
                string value;
                return fields.TryGetValue(m.Groups[1].Value, out value) || Values.TryGetValue(m.Groups[1].Value, out value)
                    ? Escape(value) : m.Value;
            });
        }

        /// <summary>
        /// The answer carrying the asking account's own user: a login's user (Index.main, or User.main for a new account) is
        /// kept for the account, and the fields an answer's currUser names are set on the kept user, which it then carries.
        /// </summary>
        private string Keep(string act, string text, string puid)
        {
            bool login = act == "Index.main" || act == "User.main";
            if (!login && !text.Contains("\"currUser\""))
            {
                return text;
            }
            JsonNode answer = JsonNode.Parse(text);
            // (a push file's list of notices carries no user)
            JsonObject changed = (answer as JsonObject)?["data"]?[login ? "user" : "currUser"] as JsonObject, user;
            lock (mUsers)
            {
                if (login && changed != null)
                {
                    mUsers[puid] = (JsonObject)changed.DeepClone();
                }
                if (login || changed == null || !mUsers.TryGetValue(puid, out user))
                {
                    return text;
                }
                foreach (KeyValuePair<string, JsonNode> value in changed)
                {
                    user[value.Key] = value.Value?.DeepClone();
                }
                if (changed.ContainsKey("exp") && !changed.ContainsKey("lv"))
                {
                    LevelUp(user);
                }
                answer["data"]["currUser"] = user.DeepClone();
            }
            return answer.ToJsonString(sWrite);
        }

        // the level table (conf/role_exp.json), read once
        private JsonArray mLevels;

        /// <summary>
        /// The kept user's level as its EXP allows: each level's EXP (conf/role_exp.json) is spent on the next level, as
        /// the real server counts it; a level the table doesn't name stays.
        /// </summary>
        private void LevelUp(JsonObject user)
        {
            if (mLevels == null)
            {
                string table = mConf == null ? null : Path.Combine(mConf, "role_exp.json");
                if (table == null || !File.Exists(table))
                {
                    return;
                }
                mLevels = JsonNode.Parse(File.ReadAllText(table)).AsArray();
            }
            JsonArray levels = mLevels;
            long lv = user["lv"].GetValue<long>(), exp = user["exp"].GetValue<long>();
            JsonNode need;
            while ((need = levels.FirstOrDefault(l => l["lv"].GetValue<long>() == lv)) != null && exp >= need["exp"].GetValue<long>())
            {
                exp -= need["exp"].GetValue<long>();
                lv++;
            }
            user["lv"] = lv;
            user["exp"] = exp;
        }

        /// <summary>
        /// The file under folder for act: the first variant (by name) whose condition the request meets, then the first of
        /// that variant's own variants (in its folder of the same name) that it meets, and so on; else act.json.
        /// </summary>
        public string Choose(string folder, string act, Dictionary<string, string> fields)
        {
            string file = Path.Combine(folder, act + ".json");
            string variants = Path.Combine(folder, act);
            while (Directory.Exists(variants))
            {
                var names = new List<string>();
                foreach (string path in Directory.GetFiles(variants, "*.json"))
                {
                    names.Add(Path.GetFileNameWithoutExtension(path));
                }
                foreach (string path in Directory.GetDirectories(variants))
                {
                    names.Add(Path.GetFileName(path));
                }
                names.Sort(StringComparer.Ordinal);
                string met = names.Find(name => Meets(name, fields));
                if (met == null)
                {
                    break;
                }
                if (File.Exists(Path.Combine(variants, met + ".json")))
                {
                    file = Path.Combine(variants, met + ".json");
                }
                variants = Path.Combine(variants, met);
            }
            return file;
        }

        /// <summary>Whether the request meets a variant's condition: field=value, field@Act, or field=value@Act.</summary>
        private bool Meets(string condition, Dictionary<string, string> fields)
        {
            string[] earlier = condition.Split(new[] { '@' }, 2);
            string[] pair = earlier[0].Split(new[] { '=' }, 2);
            string value;
            if (earlier.Length == 2)
            {
                return pair.Length == 2 ? SentSince(0, earlier[1], pair[0], pair[1])
                    : fields.TryGetValue(earlier[0], out value) && SentSince(0, earlier[1], earlier[0], value);
            }
            return pair.Length == 2 && fields.TryGetValue(pair[0], out value) && value == pair[1];
        }

        /// <summary>How many requests have been answered: a mark for SentSince.</summary>
        public int Mark
        {
            get
            {
                lock (mRequests)
                {
                    return mRequests.Count;
                }
            }
        }

        /// <summary>
        /// Whether a request of act after the mark carried that value of field; from the start (mark 0) the Peer's
        /// requests count too.
        /// </summary>
        public bool SentSince(int mark, string act, string field, string value)
        {
            Predicate<KeyValuePair<string, Dictionary<string, string>>> sent =
                r => r.Key == act && r.Value.TryGetValue(field, out string had) && had == value;
            lock (mRequests)
            {
                if (mRequests.FindIndex(mark, sent) >= 0)
                {
                    return true;
                }
            }
            if (mark == 0 && Peer != null)
            {
                lock (Peer.mRequests)
                {
                    return Peer.mRequests.Exists(sent);
                }
            }
            return false;
        }

        private static string Escape(string value)
        {
            var sb = new StringBuilder();
            foreach (char c in value)
            {
                if (c == '"' || c == '\\')
                {
                    sb.Append('\\').Append(c);
                }
                else if (c < ' ')
                {
                    sb.AppendFormat("\\u{0:x4}", (int)c);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>The request's fields: its cookies, then the query string, then the form (urlencoded or multipart; a file part is kept, its field names where).</summary>
        private Dictionary<string, string> ReadFields(HttpListenerRequest request)
        {
            var fields = new Dictionary<string, string>();
            foreach (Cookie cookie in request.Cookies)
            {
                fields[cookie.Name] = Uri.UnescapeDataString(cookie.Value);
            }
            foreach (string key in request.QueryString.AllKeys)
            {
                if (key != null)
                {
                    fields[key] = request.QueryString[key];
                }
            }
            if (!request.HasEntityBody)
            {
                return fields;
            }
            byte[] data;
            using (var copy = new MemoryStream())
            {
                request.InputStream.CopyTo(copy);
                data = copy.ToArray();
            }
            string body = Encoding.UTF8.GetString(data);
            string type = request.ContentType ?? string.Empty;
            int boundaryAt = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && boundaryAt >= 0)
            {
                // Latin-1 keeps each byte as one char, so a file part comes back byte for byte
                string boundary = "--" + type.Substring(boundaryAt + 9).Trim('"');
                foreach (string part in Encoding.Latin1.GetString(data).Split(new[] { boundary }, StringSplitOptions.None))
                {
                    Match name = Regex.Match(part, "; name=\"?([^\";\r\n]*)");
                    int start = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    if (!name.Success || start < 0)
                    {
                        continue;
                    }
                    if (part.Contains("filename="))
                    {
                        // the part ends with the line break before the next boundary
                        string path = "uploads/" + Guid.NewGuid().ToString("N");
                        lock (mUploads)
                        {
                            mUploads[path] = Encoding.Latin1.GetBytes(part.Substring(start + 4, part.Length - start - 6));
                        }
                        fields[name.Groups[1].Value] = path;
                    }
                    else
                    {
                        fields[name.Groups[1].Value] = Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(part.Substring(start + 4).TrimEnd('\r', '\n')));
                    }
                }
                return fields;
            }
            foreach (string pair in body.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                string[] kv = pair.Split(new[] { '=' }, 2);
                fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : string.Empty;
            }
            return fields;
        }
    }
}
