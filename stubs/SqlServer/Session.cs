// Stand-in for Microsoft SQL Server: one client connection, reading TDS requests and
// answering them from the session's SQLite database.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServer
{
    class Session
    {
        const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        const string Version = "Microsoft SQL Server 2019 - 15.0.2000.5 (X64) SQLite stand-in";
        static readonly byte[] Coll = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static int lastSpid = 50;

        public readonly int Spid = Interlocked.Increment(ref lastSpid);
        public int ClientPid;
        public string Db, User, Host, App;
        string loginDb;
        readonly TcpClient client;
        readonly Stream net;
        readonly MemoryStream ms = new MemoryStream();
        readonly BinaryWriter w;
        SqliteConnection con;
        bool noCount, inRpc;
        long lastDone = -1;

        public Session(TcpClient c)
        {
            client = c;
            client.NoDelay = true;
            net = c.GetStream();
            w = new BinaryWriter(ms);
        }

        public void Kill()
        {
            Db = null;
            client.Close();
        }

        public void Run()
        {
            try
            {
                if (!Login())
                    return;
                lock (Server.Lock)
                    Server.Sessions.Add(this);
                while (true)
                {
                    byte[] d = Read(out int type, out int status);
                    if (d == null)
                        break;
                    if ((status & 0x18) != 0)
                    {
                        // RESETCONNECTION on a pooled connection: back to the login's database.
                        noCount = false;
                        // Only NOCOUNT and the database are put back, while SQL Server's reset
                        // also restores every other SET option, drops the session's temporary
                        // tables and rolls back any open transaction.
                        if (Db != loginDb)
                            Use(loginDb, false);
                    }
                    if (type == 1)
                    {
                        inRpc = false;
                        Exec(Encoding.Unicode.GetString(d, Hdr(d), d.Length - Hdr(d)), new Dictionary<string, object>());
                        if (lastDone < 0)
                            Done(0, 0, 0);
                        else
                            ms.GetBuffer()[lastDone + 1] &= 0xFE;
                    }
                    else if (type == 3)
                        Rpc(d);
                    else if (type == 6)
                        Done(0x20, 0, 0);
                    else
                    {
                        Error(new TdsError(50000, $"Request type {type} is not supported."));
                        Done(2, 0, 0);
                    }
                    Send();
                }
            }
            catch (Exception e) when (!(e is IOException || e is ObjectDisposedException))
            {
                Console.Error.WriteLine(e);
            }
            catch (Exception)
            {
                // the client went away, or SINGLE_USER closed this session
            }
            finally
            {
                lock (Server.Lock)
                    Server.Sessions.Remove(this);
                con?.Dispose();
                client.Close();
            }
        }

        static int U(byte[] d, int o) => BitConverter.ToUInt16(d, o);

        static int Hdr(byte[] d) => BitConverter.ToInt32(d, 0);

        static string Text(DateTime t) => t.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv);

        bool Login()
        {
            byte[] d = Read(out int type, out _);
            if (type == 0x12)
            {
                // PRELOGIN answer: VERSION, ENCRYPTION = NOT_SUP, INSTOPT ok, MARS off.
                w.Write(new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF, 15, 0, 7, 0xD0, 0, 0, 2, 0, 0 });
                Send();
                d = Read(out type, out _);
            }
            if (d == null || type != 0x10)
                return false;
            string S(int o) => Encoding.Unicode.GetString(d, U(d, o), U(d, o + 2) * 2);
            // The owner of the client's socket, when /proc shows it, goes into hostprocess ahead
            // of the id the client sent at login, which is all SQL Server uses.
            ClientPid = HostPid() ?? BitConverter.ToInt32(d, 16);
            Host = S(36);
            User = S(40);
            App = S(48);
            string db = S(68);
            var pwd = new byte[U(d, 46) * 2];
            for (int i = 0; i < pwd.Length; i++)
            {
                int b = d[U(d, 44) + i] ^ 0xA5;
                pwd[i] = (byte)(b << 4 | b >> 4);
            }
            bool sspi = (d[25] & 0x80) != 0 || U(d, 80) > 0;
            try
            {
                // An integrated-security login is accepted with no SSPI exchange and named after
                // this machine's current user, unlike SQL Server, which authenticates the client's
                // own Windows identity.
                if (sspi)
                    User = Environment.MachineName + "\\" + Environment.UserName;
                else if (User != Server.Login || Encoding.Unicode.GetString(pwd) != Server.Password)
                    throw new TdsError(18456, $"Login failed for user '{User}'.", 14);
                if (db == "")
                    db = "master";
                if (Server.Find(db) == null)
                    throw new TdsError(4060, $"Cannot open database \"{db}\" requested by the login. The login failed.", 11);
                Use(db, true);
            }
            catch (TdsError e)
            {
                Error(e);
                Done(2, 0, 0);
                Send();
                return false;
            }
            loginDb = Db;
            EnvChange(4, BitConverter.ToInt32(d, 8).ToString(), "4096");
            w.Write((byte)0xE3);
            w.Write((ushort)8);
            w.Write(new byte[] { 7, 5 });
            w.Write(Coll);
            w.Write((byte)0);
            string prog = "Microsoft SQL Server";
            w.Write((byte)0xAD);
            w.Write((ushort)(10 + prog.Length * 2));
            w.Write(new byte[] { 1, 0x74, 0, 0, 4 });
            BStr(prog);
            w.Write(new byte[] { 15, 0, 7, 0xD0 });
            Done(0, 0, 0);
            Send();
            return true;
        }

        // The client's real process id: the owner of its end of this loopback connection.
        int? HostPid()
        {
            try
            {
                string me = $":{((IPEndPoint)client.Client.LocalEndPoint).Port:X4}", it = $":{((IPEndPoint)client.Client.RemoteEndPoint).Port:X4}";
                string sock = "socket:[" + File.ReadLines("/proc/net/tcp").Concat(File.ReadLines("/proc/net/tcp6"))
                    .Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                    .First(f => f[1].EndsWith(it) && f[2].EndsWith(me))[9] + "]";
                foreach (string p in Directory.GetDirectories("/proc"))
                    try
                    {
                        if (Directory.GetFiles(p + "/fd").Any(f => new FileInfo(f).LinkTarget == sock))
                            return int.Parse(Path.GetFileName(p));
                    }
                    catch (Exception)
                    {
                    }
            }
            catch (Exception)
            {
            }
            return null;
        }

        byte[] Read(out int type, out int status)
        {
            var b = new MemoryStream();
            var h = new byte[8];
            type = status = 0;
            do
            {
                if (!Fill(h))
                    return null;
                type = h[0];
                status |= h[1];
                var p = new byte[(h[2] << 8 | h[3]) - 8];
                if (!Fill(p))
                    return null;
                b.Write(p);
            }
            while ((h[1] & 1) == 0);
            return b.ToArray();
        }

        bool Fill(byte[] b)
        {
            for (int n = 0, k; n < b.Length; n += k)
                if ((k = net.Read(b, n, b.Length - n)) <= 0)
                    return false;
            return true;
        }

        void Send()
        {
            byte[] d = ms.ToArray();
            for (int o = 0, id = 1; o < d.Length; o += 4088, id++)
            {
                int n = Math.Min(4088, d.Length - o);
                net.Write(new byte[] { 4, (byte)(o + n == d.Length ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), (byte)(Spid >> 8), (byte)Spid, (byte)id, 0 });
                net.Write(d, o, n);
            }
            ms.SetLength(0);
            lastDone = -1;
        }

        void BStr(string s)
        {
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        void EnvChange(int type, string value, string old)
        {
            w.Write((byte)0xE3);
            w.Write((ushort)(3 + 2 * (value.Length + old.Length)));
            w.Write((byte)type);
            BStr(value);
            BStr(old);
        }

        void Done(int status, int cmd, long count)
        {
            lastDone = ms.Position;
            w.Write((byte)(inRpc ? 0xFF : 0xFD));
            w.Write((ushort)status);
            w.Write((ushort)cmd);
            w.Write(count);
        }

        void Error(TdsError e)
        {
            string m = e.Message, srv = Environment.MachineName;
            w.Write((byte)0xAA);
            w.Write((ushort)(14 + 2 * (m.Length + srv.Length)));
            w.Write(e.Number);
            w.Write((byte)1);
            w.Write((byte)e.Class);
            w.Write((ushort)m.Length);
            w.Write(Encoding.Unicode.GetBytes(m));
            BStr(srv);
            w.Write((byte)0);
            w.Write(1);
        }

        void Use(string name, bool env)
        {
            var d = Server.Need(name);
            var c = Server.Open(d.Name);
            // These views carry only the columns created here, so asking for any other gives error
            // 207, unlike SQL Server's fuller catalog views; they are per-connection copies in
            // memory.
            Server.Exec(c, "ATTACH ':memory:' AS sys;" +
                "CREATE TABLE sys.databases(name NVARCHAR(128) COLLATE NOCASE, database_id INT, collation_name NVARCHAR(128));" +
                "CREATE TABLE sys.sysprocesses(spid SMALLINT, dbid SMALLINT, hostprocess NCHAR(10), loginame NVARCHAR(128), hostname NCHAR(128), program_name NCHAR(128));" +
                "CREATE TABLE sys.tables(name NVARCHAR(128) COLLATE NOCASE, object_id INT);" +
                "CREATE TABLE sys.information_schema_tables(TABLE_CATALOG NVARCHAR(128), TABLE_SCHEMA NVARCHAR(128), TABLE_NAME NVARCHAR(128), TABLE_TYPE NVARCHAR(10));" +
                "CREATE TABLE sys.fn_helpcollations(name NVARCHAR(128), description NVARCHAR(1000))");
            for (int i = 0; i < Server.Collations.Length; i += 2)
                Server.Exec(c, "INSERT INTO sys.fn_helpcollations VALUES(@0, @1)", Server.Collations[i], Server.Collations[i + 1]);
            c.CreateFunction("db_id", (string n) => (long?)Server.Find(n)?.Id);
            c.CreateFunction("db_id", () => (long?)Server.Find(Db)?.Id);
            c.CreateFunction("db_name", () => Db);
            c.CreateFunction("db_name", (long id) => Server.Databases().FirstOrDefault(x => x.Id == id)?.Name);
            // databasepropertyex answers only Collation and serverproperty only Collation,
            // ProductVersion, ServerName and MachineName; every other name gives NULL, which SQL
            // Server returns only for properties it does not know.
            c.CreateFunction("databasepropertyex", (string n, string p) => p.Equals("Collation", StringComparison.OrdinalIgnoreCase) ? Server.Find(n)?.Collation : null);
            c.CreateFunction("serverproperty", (string p) => p.ToLowerInvariant() switch
            {
                "collation" => Server.DefaultCollation,
                "productversion" => "15.0.2000.5",
                "servername" or "machinename" => Environment.MachineName,
                _ => null,
            });
            con?.Dispose();
            con = c;
            if (env)
                EnvChange(1, d.Name, Db ?? "master");
            Db = d.Name;
        }

        // Fills the attached in-memory sys tables from the server's current state.
        void Refresh()
        {
            Server.Exec(con, "DELETE FROM sys.databases; DELETE FROM sys.sysprocesses; DELETE FROM sys.tables; DELETE FROM sys.information_schema_tables;" +
                "INSERT INTO sys.tables SELECT name, rowid FROM main.sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%' AND NOT (@0 = 'master' AND name = 'databases');" +
                "INSERT INTO sys.information_schema_tables SELECT @0, 'dbo', name, 'BASE TABLE' FROM sys.tables", Db);
            foreach (var d in Server.Databases())
                Server.Exec(con, "INSERT INTO sys.databases VALUES(@0, @1, @2)", d.Name, d.Id, d.Collation);
            Session[] all;
            lock (Server.Lock)
                all = Server.Sessions.ToArray();
            foreach (var s in all)
                Server.Exec(con, "INSERT INTO sys.sysprocesses VALUES(@0, @1, @2, @3, @4, @5)", s.Spid, Server.Find(s.Db)?.Id ?? 0, s.ClientPid.ToString(), s.User, s.Host, s.App);
        }

        void Rpc(byte[] d)
        {
            int p = Hdr(d), n = U(d, p);
            string proc;
            if (n == 0xFFFF)
            {
                // Only sp_executesql is carried out; any other procedure, by name or by number,
                // gets error 2812, which SQL Server raises only for procedures that do not exist.
                proc = U(d, p + 2) == 10 ? "sp_executesql" : "#" + U(d, p + 2);
                p += 4;
            }
            else
            {
                proc = Encoding.Unicode.GetString(d, p + 2, n * 2);
                p += 2 + n * 2;
            }
            p += 2;
            var vals = new List<object>();
            var prm = new Dictionary<string, object>();
            while (p < d.Length && d[p] < 0x80)
            {
                string name = Encoding.Unicode.GetString(d, p + 1, d[p] * 2);
                p += 2 + d[p] * 2;
                object v = Value(d, ref p);
                vals.Add(v);
                if (name != "")
                    prm[name.StartsWith("@") ? name : "@" + name] = v;
            }
            inRpc = true;
            bool ok = false;
            if (!Regex.IsMatch(proc, @"^(.*\.)?sp_executesql$", I))
            {
                Error(new TdsError(2812, $"Could not find stored procedure '{proc}'."));
                Done(3, 0, 0);
            }
            else
                ok = Exec(vals[0] as string ?? "", prm);
            w.Write((byte)0x79);
            w.Write(0);
            w.Write((byte)0xFE);
            w.Write((ushort)(ok ? 0 : 2));
            w.Write((ushort)0xE0);
            w.Write(0L);
        }

        // Reads one RPC parameter value (TYPE_INFO then data) as long, double, string, byte[] or null.
        static object Value(byte[] d, ref int p)
        {
            int t = d[p++], scale = 0, max = 0;
            if (t == 0x6A || t == 0x6C)
            {
                scale = d[p + 2];
                p += 3;
            }
            else if (t == 0x2A)
                scale = d[p++];
            else if (t == 0x22 || t == 0x23 || t == 0x63)
            {
                max = -1;
                p += 4;
            }
            else if (t == 0xA5 || t == 0xA7 || t == 0xAD || t == 0xAF || t == 0xE7 || t == 0xEF)
            {
                max = U(d, p);
                p += 2;
            }
            else if (t != 0x28)
                p++;
            if (t == 0x23 || t == 0x63 || t == 0xA7 || t == 0xAF || t == 0xE7 || t == 0xEF)
                p += 5;
            int len;
            byte[] b;
            if (max == 0xFFFF)
            {
                if (BitConverter.ToUInt64(d, p) == ulong.MaxValue)
                {
                    p += 8;
                    return null;
                }
                var s = new MemoryStream();
                for (p += 8; (len = BitConverter.ToInt32(d, p)) > 0; p += 4 + len)
                    s.Write(d, p + 4, len);
                p += 4;
                b = s.ToArray();
            }
            else
            {
                len = max < 0 ? BitConverter.ToInt32(d, p) : max > 0 ? U(d, p) : d[p];
                p += max < 0 ? 4 : max > 0 ? 2 : 1;
                if (max < 0 && len < 0 || max > 0 && len == 0xFFFF || max == 0 && len == 0)
                    return null;
                b = d[p..(p + len)];
                p += len;
            }
            switch (t)
            {
                case 0xE7: case 0xEF: case 0x63:
                    return Encoding.Unicode.GetString(b);
                case 0xA7: case 0xAF: case 0x23:
                    // VARCHAR and CHAR values are decoded as Latin-1 whatever collation comes with
                    // them, while SQL Server uses the collation's code page, for example 1253 for
                    // Greek_CI_AS.
                    return Encoding.Latin1.GetString(b);
                case 0xA5: case 0xAD: case 0x22:
                    return b;
                case 0x26:
                    return b.Length == 1 ? b[0] : b.Length == 2 ? BitConverter.ToInt16(b) : b.Length == 4 ? BitConverter.ToInt32(b) : BitConverter.ToInt64(b);
                case 0x68:
                    return (long)b[0];
                case 0x6D:
                    return b.Length == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
                // MONEY, DECIMAL and NUMERIC parameters become double, so digits past about
                // fifteen significant ones are lost, unlike SQL Server, which keeps them exact.
                case 0x6E:
                    return (double)((b.Length == 4 ? BitConverter.ToInt32(b) : (long)BitConverter.ToInt32(b) << 32 | BitConverter.ToUInt32(b, 4)) / 10000m);
                case 0x6A: case 0x6C:
                    var m = new byte[16];
                    Array.Copy(b, 1, m, 0, b.Length - 1);
                    return (double)new decimal(BitConverter.ToInt32(m, 0), BitConverter.ToInt32(m, 4), BitConverter.ToInt32(m, 8), b[0] == 0, (byte)scale);
                case 0x24:
                    return new Guid(b).ToString();
                case 0x6F:
                    var t0 = new DateTime(1900, 1, 1);
                    return Text(b.Length == 4 ? t0.AddDays(U(b, 0)).AddMinutes(U(b, 2)) : t0.AddDays(BitConverter.ToInt32(b)).AddMilliseconds(Math.Round(BitConverter.ToInt32(b, 4) / 0.3)));
            }
            // DATEN, DATETIME2N: time in 10^-scale s, then days since 0001-01-01.
            int tl = b.Length - 3;
            long ticks = 0;
            for (int i = tl - 1; i >= 0; i--)
                ticks = ticks << 8 | b[i];
            return Text(new DateTime(1, 1, 1).AddDays(b[tl] | b[tl + 1] << 8 | b[tl + 2] << 16).AddTicks(ticks * (long)Math.Pow(10, 7 - scale)));
        }

        // Splits a batch at semicolons outside quotes, [brackets] and -- comments.
        static List<string> Split(string s)
        {
            var r = new List<string>();
            int start = 0;
            char q = '\0';
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (q != '\0')
                    q = c == q ? '\0' : q;
                else if (c == '\'' || c == '"')
                    q = c;
                else if (c == '[')
                    q = ']';
                else if (c == '-' && i + 1 < s.Length && s[i + 1] == '-')
                    q = '\n';
                else if (c == ';')
                {
                    r.Add(s[start..i]);
                    start = i + 1;
                }
            }
            r.Add(s[start..]);
            return r.Where(x => x.Trim().Length > 0).ToList();
        }

        bool Exec(string batch, Dictionary<string, object> prm)
        {
            prm = new Dictionary<string, object>(prm, StringComparer.OrdinalIgnoreCase);
            foreach (string s in Split(batch))
            {
                long pos = ms.Position;
                try
                {
                    Statement(s.Trim(), prm);
                }
                catch (Exception e) when (!(e is IOException))
                {
                    // The first failing statement ends the batch: its partial output is dropped,
                    // earlier results stay and later statements never run, whereas in SQL Server
                    // errors such as a primary key violation end only the statement.
                    ms.SetLength(pos);
                    Error(e as TdsError ?? Map(e.Message));
                    Done(3, 0, 0);
                    return false;
                }
            }
            return true;
        }

        static TdsError Map(string m)
        {
            Match x;
            if ((x = Regex.Match(m, @"no such table: (?:\w+\.)?([^\s']+)")).Success)
                return new TdsError(208, $"Invalid object name '{x.Groups[1]}'.");
            if ((x = Regex.Match(m, @"no such column: (?:\w+\.)?([^\s']+)")).Success)
                return new TdsError(207, $"Invalid column name '{x.Groups[1]}'.");
            if ((x = Regex.Match(m, "near \"(.*)\": syntax error")).Success)
                return new TdsError(102, $"Incorrect syntax near '{x.Groups[1]}'.");
            if (m.Contains("syntax error") || m.Contains("incomplete input"))
                return new TdsError(102, "Incorrect syntax near the end of the statement.");
            if ((x = Regex.Match(m, @"table ([^\s']+) already exists")).Success)
                return new TdsError(2714, $"There is already an object named '{x.Groups[1]}' in the database.");
            return new TdsError(50000, m);
        }

        static string Name(Group g) => g.Value.StartsWith("[") ? g.Value[1..^1].Replace("]]", "]") : g.Value;

        // Server-level statements are carried out here; everything else goes to SQLite.
        void Statement(string s, Dictionary<string, object> prm)
        {
            Match m = null;
            bool Is(string re) => (m = Regex.Match(s, "^" + re + @"\s*$", I)).Success;
            const string N = @"\s+(\[(?:[^\]]|\]\])*\]|[^\s\[\];]+)";
            // Besides NOCOUNT, any SET option switched ON or OFF is accepted and ignored, unlike
            // SQL Server, which applies it to the session.
            if (Is(@"SET\s+NOCOUNT\s+(ON|OFF)"))
                noCount = m.Groups[1].Value.ToUpperInvariant() == "ON";
            else if (Is(@"SET\s+\w+(\s+\w+)?\s+(ON|OFF)"))
            {
            }
            else if (Is("USE" + N))
                Use(Name(m.Groups[1]), true);
            else if (Is(@"CREATE\s+DATABASE" + N + @"(\s+COLLATE\s+(\w+))?"))
                Server.Create(Name(m.Groups[1]), m.Groups[3].Success ? Server.Collation(m.Groups[3].Value) : Server.DefaultCollation);
            else if (Is(@"DROP\s+DATABASE" + N))
                Server.Drop(Name(m.Groups[1]));
            else if (Is(@"ALTER\s+DATABASE" + N + @"\s+SET\s+SINGLE_USER.*"))
                Server.SingleUser(Name(m.Groups[1]), this);
            else if (Is(@"ALTER\s+DATABASE" + N + @"\s+SET\s+MULTI_USER.*"))
                Server.Need(Name(m.Groups[1]));
            else if (Is(@"ALTER\s+DATABASE" + N + @"\s+COLLATE\s+(\w+)"))
                Server.SetCollation(Name(m.Groups[1]), Server.Collation(m.Groups[2].Value));
            else if (Is(@"BACKUP\s+DATABASE" + N + @"\s+TO\s+DISK\s*=\s*(?:N?'((?:[^']|'')*)'|(@\w+)).*"))
                Server.Backup(Name(m.Groups[1]), m.Groups[2].Success ? m.Groups[2].Value.Replace("''", "'") : prm.GetValueOrDefault(m.Groups[3].Value) as string);
            else if (Is(@"ALTER\s+INDEX\s+ALL\s+ON" + N + @"\s+REBUILD.*") || Is(@"DBCC\s+DBREINDEX\s*\(\s*N?'?([^',)]+?)'?\s*(,.*)?\)"))
            {
                Sql("REINDEX " + m.Groups[1].Value, prm);
                return;
            }
            else
            {
                Sql(s, prm);
                return;
            }
            Done(1, 0, 0);
        }

        string Rewrite(string s)
        {
            s = Regex.Replace(s, @"\[?master\]?\.(\[?(dbo|sys)\]?)?\.", "sys.", I);
            s = Regex.Replace(s, @"\[dbo\]\.|\bdbo\.", "", I);
            s = Regex.Replace(s, @"\bsys\.fn_helpcollations\s*\(\s*\)", "sys.fn_helpcollations", I);
            s = Regex.Replace(s, @"\bINFORMATION_SCHEMA\.TABLES\b", "sys.information_schema_tables", I);
            // The seed and increment are dropped and values come from SQLite's rowid, which fills
            // in only when the column is also the PRIMARY KEY, so IDENTITY(100, 10) numbers rows
            // 1, 2, 3 here rather than 100, 110, 120 as in SQL Server.
            s = Regex.Replace(s, @"\b\w*INT\s+IDENTITY(\s*\(\s*\d+\s*,\s*\d+\s*\))?", "INTEGER", I);
            s = Regex.Replace(s, @"\(\s*MAX\s*\)", "", I);
            s = Regex.Replace(s, @"\bGETDATE\s*\(\s*\)", "'" + Text(DateTime.Now) + "'", I);
            s = Regex.Replace(s, @"\bSCOPE_IDENTITY\s*\(\s*\)", "last_insert_rowid()", I);
            s = Regex.Replace(s, @"\bISNULL\s*\(", "IFNULL(", I);
            // A _CI collation becomes NOCASE, which folds only ASCII letters, so 'É' and 'é' still
            // differ, unlike in SQL Server; any other collation is dropped and compares as binary.
            s = Regex.Replace(s, @"\bCOLLATE\s+(\w+)", x => x.Groups[1].Value.ToUpperInvariant().Contains("_CI") ? "COLLATE NOCASE" : "", I);
            if (Regex.IsMatch(s, @"^\s*CREATE\s+TABLE", I))
                s = Regex.Replace(s, @"\bDATETIME\b", "DATETIME COLLATE SQLDATE", I);
            s = Regex.Replace(s, @"@@VERSION\b", "'" + Version + "'", I);
            s = Regex.Replace(s, @"@@SPID\b", Spid.ToString(), I);
            s = Regex.Replace(s, @"(?<![\w'])N'", "'");
            // Only a numeric TOP at the very start becomes LIMIT; TOP in a subquery, TOP PERCENT
            // or TOP (@n) reaches SQLite as written, which knows no TOP, though SQL Server accepts
            // them all.
            var top = Regex.Match(s, @"^\s*SELECT\s+TOP\s*\(?\s*(\d+)\s*\)?", I);
            return top.Success ? "SELECT " + s[top.Length..] + " LIMIT " + top.Groups[1].Value : s;
        }

        TdsError Fail() => Map(raw.sqlite3_errmsg(con.Handle).utf8_to_string());

        void Sql(string s, Dictionary<string, object> prm)
        {
            string verb = Regex.Match(s, @"^\s*(\w+)").Groups[1].Value.ToUpperInvariant();
            int cmd = verb == "INSERT" ? 0xC3 : verb == "DELETE" ? 0xC4 : verb == "UPDATE" ? 0xC5 : 0;
            s = Rewrite(s);
            if (Regex.IsMatch(s, @"\bsys\.", I))
                Refresh();
            var db = con.Handle;
            while (s.Trim().Length > 0)
            {
                if (raw.sqlite3_prepare_v2(db, s, out sqlite3_stmt st, out s) != 0)
                    throw Fail();
                using (st)
                {
                    if (st == null || st.IsInvalid)
                        continue;
                    for (int i = 1; i <= raw.sqlite3_bind_parameter_count(st); i++)
                    {
                        object v = prm.GetValueOrDefault(raw.sqlite3_bind_parameter_name(st, i).utf8_to_string() ?? "");
                        _ = v is long l ? raw.sqlite3_bind_int64(st, i, l) : v is double f ? raw.sqlite3_bind_double(st, i, f)
                            : v is string t ? raw.sqlite3_bind_text(st, i, t) : v is byte[] b ? raw.sqlite3_bind_blob(st, i, b) : raw.sqlite3_bind_null(st, i);
                    }
                    int n = raw.sqlite3_column_count(st), rc;
                    var rows = new List<object[]>();
                    while ((rc = raw.sqlite3_step(st)) == raw.SQLITE_ROW)
                    {
                        var r = new object[n];
                        for (int i = 0; i < n; i++)
                            r[i] = raw.sqlite3_column_type(st, i) switch
                            {
                                1 => raw.sqlite3_column_int64(st, i),
                                2 => raw.sqlite3_column_double(st, i),
                                3 => raw.sqlite3_column_text(st, i).utf8_to_string(),
                                4 => raw.sqlite3_column_blob(st, i).ToArray(),
                                _ => null,
                            };
                        rows.Add(r);
                    }
                    if (rc != raw.SQLITE_DONE)
                        throw Fail();
                    if (n > 0)
                    {
                        Result(st, n, rows);
                        Done(noCount ? 1 : 0x11, 0xC1, rows.Count);
                    }
                    else
                        Done(cmd == 0 || noCount ? 1 : 0x11, cmd, cmd == 0 ? 0 : raw.sqlite3_changes(db));
                }
            }
        }

        // COLMETADATA and ROW tokens; types from the declared column type, else from the values.
        void Result(sqlite3_stmt st, int n, List<object[]> rows)
        {
            var kind = new char[n];
            var arg = new int[n];
            w.Write((byte)0x81);
            w.Write((ushort)n);
            for (int i = 0; i < n; i++)
            {
                string t = raw.sqlite3_column_decltype(st, i).utf8_to_string()?.ToUpperInvariant() ?? "";
                object first = rows.Select(r => r[i]).FirstOrDefault(v => v != null);
                if (t == "")
                    t = first is long ? "INTEGER" : first is double ? "FLOAT" : first is byte[] ? "BLOB" : "TEXT";
                // A column declared INT holding a value outside the 32-bit range, such as
                // 3000000000, is sent as BIGINT, since SQLite keeps any integer whatever the
                // declared type; SQL Server would refuse to store it.
                bool big = rows.Any(r => r[i] is long l && (l > int.MaxValue || l < int.MinValue));
                w.Write(0);
                w.Write((ushort)1);
                if (t.Contains("INT"))
                {
                    kind[i] = 'i';
                    arg[i] = t.Contains("BIGINT") || big ? 8 : t.Contains("TINYINT") ? 1 : t.Contains("SMALLINT") ? 2 : 4;
                    w.Write(new byte[] { 0x26, (byte)arg[i] });
                }
                else if (t.StartsWith("BIT"))
                {
                    kind[i] = 'b';
                    w.Write(new byte[] { 0x68, 1 });
                }
                else if (t.Contains("DEC") || t.Contains("NUMERIC") || t.Contains("MONEY"))
                {
                    kind[i] = 'd';
                    var sc = Regex.Match(t, @"\(\s*\d+\s*,\s*(\d+)");
                    arg[i] = sc.Success ? int.Parse(sc.Groups[1].Value) : t.Contains("MONEY") ? 4 : 0;
                    w.Write(new byte[] { 0x6A, 17, 38, (byte)arg[i] });
                }
                else if (t.Contains("FLOA") || t.Contains("REAL") || t.Contains("DOUB"))
                {
                    kind[i] = 'f';
                    w.Write(new byte[] { 0x6D, 8 });
                }
                else if (t.Contains("DATE"))
                {
                    kind[i] = 't';
                    // DATE, DATETIME2 and SMALLDATETIME columns are all sent as DATETIME, rounded
                    // to 1/300 s, unlike SQL Server, which sends each as its own type; text that
                    // DateTime.TryParse can't read goes out as NULL.
                    w.Write(new byte[] { 0x6F, 8 });
                }
                else
                {
                    kind[i] = t.Contains("BLOB") || t.Contains("BINARY") || t.Contains("IMAGE") ? 'x' : 's';
                    // Text columns always go out as NVARCHAR(4000), or NVARCHAR(MAX) once a value
                    // passes 4000 characters, and binary ones likewise as VARBINARY past 8000
                    // bytes, whatever their declared type, unlike SQL Server.
                    arg[i] = rows.Any(r => r[i] is byte[] b ? b.Length > 8000 : r[i] is string s && s.Length > 4000) ? -1 : 0;
                    w.Write((byte)(kind[i] == 'x' ? 0xA5 : 0xE7));
                    w.Write((ushort)(arg[i] < 0 ? 0xFFFF : 8000));
                    if (kind[i] == 's')
                        w.Write(Coll);
                }
                BStr(raw.sqlite3_column_name(st, i).utf8_to_string() ?? "");
            }
            foreach (var r in rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < n; i++)
                    Cell(kind[i], arg[i], r[i]);
            }
        }

        void Cell(char k, int a, object v)
        {
            DateTime dt = default;
            if (k == 't' && !(v is string s && DateTime.TryParse(s, Inv, DateTimeStyles.None, out dt)))
                v = null;
            if (v == null)
            {
                if (k != 's' && k != 'x')
                    w.Write((byte)0);
                else if (a < 0)
                    w.Write(ulong.MaxValue);
                else
                    w.Write((ushort)0xFFFF);
                return;
            }
            switch (k)
            {
                case 'i':
                    long l = Convert.ToInt64(v, Inv);
                    w.Write((byte)a);
                    w.Write(BitConverter.GetBytes(l), 0, a);
                    break;
                case 'b':
                    w.Write(new byte[] { 1, (byte)(Convert.ToDouble(v, Inv) != 0 ? 1 : 0) });
                    break;
                case 'f':
                    w.Write((byte)8);
                    w.Write(Convert.ToDouble(v, Inv));
                    break;
                case 'd':
                    var bi = new BigInteger(Math.Round(Convert.ToDecimal(v, Inv) * (decimal)Math.Pow(10, a)));
                    var mag = BigInteger.Abs(bi).ToByteArray();
                    Array.Resize(ref mag, 16);
                    w.Write(new byte[] { 17, (byte)(bi.Sign < 0 ? 0 : 1) });
                    w.Write(mag);
                    break;
                case 't':
                    w.Write((byte)8);
                    w.Write((dt.Date - new DateTime(1900, 1, 1)).Days);
                    w.Write((int)Math.Round(dt.TimeOfDay.TotalMilliseconds * 0.3));
                    break;
                default:
                    byte[] b = v as byte[] ?? (k == 's' ? Encoding.Unicode : Encoding.UTF8).GetBytes(Convert.ToString(v, Inv));
                    if (k == 's' && v is byte[])
                        b = Encoding.Unicode.GetBytes(Convert.ToBase64String(b));
                    if (a < 0)
                    {
                        w.Write((ulong)b.Length);
                        if (b.Length > 0)
                        {
                            w.Write(b.Length);
                            w.Write(b);
                        }
                        w.Write(0);
                    }
                    else
                    {
                        w.Write((ushort)b.Length);
                        w.Write(b);
                    }
                    break;
            }
        }
    }
}
