// Stand-in for Microsoft SQL Server (which cannot run here): a TDS listener for Mono's
// System.Data.SqlClient that keeps each database in a SQLite file. This file: server state and catalog.
using System.Net;
using System.Net.Sockets;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    class DbInfo
    {
        public string Name, Collation;
        public int Id;
    }

    class TdsError : Exception
    {
        public int Number, Class;

        public TdsError(int number, string message, int cls = 16) : base(message)
        {
            Number = number;
            Class = cls;
        }
    }

    static class Server
    {
        public const string DefaultCollation = "SQL_Latin1_General_CP1_CI_AS";
        public static readonly string[] Collations =
        {
            DefaultCollation, "Latin1-General, case-insensitive, accent-sensitive, SQL Server Sort Order 52 on Code Page 1252",
            "Latin1_General_CI_AS", "Latin1-General, case-insensitive, accent-sensitive",
            "Latin1_General_CS_AS", "Latin1-General, case-sensitive, accent-sensitive",
            "Latin1_General_BIN", "Latin1-General, binary sort",
            "French_CI_AS", "French, case-insensitive, accent-sensitive",
            "Cyrillic_General_CI_AS", "Cyrillic-General, case-insensitive, accent-sensitive",
            "Greek_CI_AS", "Greek, case-insensitive, accent-sensitive",
        };
        public static readonly object Lock = new object();
        public static readonly List<Session> Sessions = new List<Session>();
        static readonly List<DbInfo> dbs = new List<DbInfo>();
        public static string DataDir = "data", Login = "sa", Password = "";

        static void Main(string[] args)
        {
            int port = 1433;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string v = args[i + 1];
                switch (args[i])
                {
                    case "--port": port = int.Parse(v); break;
                    case "--data": DataDir = v; break;
                    case "--login": Login = v; break;
                    case "--password": Password = v; break;
                }
            }
            Directory.CreateDirectory(DataDir);
            using (var m = Open("master"))
            {
                Exec(m, "CREATE TABLE IF NOT EXISTS databases(name TEXT, database_id INT, collation_name TEXT)");
                using (var cmd = m.CreateCommand())
                {
                    cmd.CommandText = "SELECT name, database_id, collation_name FROM databases";
                    using (var r = cmd.ExecuteReader())
                        while (r.Read())
                            dbs.Add(new DbInfo { Name = r.GetString(0), Id = r.GetInt32(1), Collation = r.GetString(2) });
                }
            }
            if (Find("master") == null)
            {
                dbs.Add(new DbInfo { Name = "master", Id = 1, Collation = DefaultCollation });
                Save();
            }
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + port);
            while (true)
                new Thread(new Session(listener.AcceptTcpClient()).Run) { IsBackground = true }.Start();
        }

        public static SqliteConnection Open(string file)
        {
            if (!file.Contains('/'))
                file = Path.Combine(DataDir, file + ".db");
            var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Pooling = false }.ToString());
            c.Open();
            // Dates are kept as text; one written without its time compares as midnight of that day.
            c.CreateCollation("SQLDATE", (a, b) => string.CompareOrdinal(FullDate(a), FullDate(b)));
            return c;
        }

        static string FullDate(string s) => s.Length < 23 ? s + "0000-00-00 00:00:00.000".Substring(s.Length) : s;

        public static void Exec(SqliteConnection c, string sql, params object[] args)
        {
            using (var cmd = c.CreateCommand())
            {
                cmd.CommandText = sql;
                for (int i = 0; i < args.Length; i++)
                    cmd.Parameters.AddWithValue("@" + i, args[i] ?? DBNull.Value);
                cmd.ExecuteNonQuery();
            }
        }

        public static DbInfo[] Databases()
        {
            lock (Lock)
                return dbs.ToArray();
        }

        public static DbInfo Find(string name)
        {
            return Databases().FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public static DbInfo Need(string name)
        {
            return Find(name) ?? throw new TdsError(911, $"Database '{name}' does not exist. Make sure that the name is entered correctly.");
        }

        public static string Collation(string c)
        {
            int i = Array.FindIndex(Collations, x => x.Equals(c, StringComparison.OrdinalIgnoreCase));
            // Only the seven names in Collations are accepted, not their descriptions, while SQL
            // Server accepts thousands of collations and gives error 448 only for unknown names.
            return i >= 0 && i % 2 == 0 ? Collations[i] : throw new TdsError(448, $"Invalid collation '{c}'.");
        }

        static void Save()
        {
            using (var m = Open("master"))
            {
                Exec(m, "DELETE FROM databases");
                foreach (var d in dbs)
                    Exec(m, "INSERT INTO databases VALUES(@0, @1, @2)", d.Name, d.Id, d.Collation);
            }
        }

        static void Delete(string name)
        {
            foreach (string x in new[] { "", "-journal", "-wal", "-shm" })
                File.Delete(Path.Combine(DataDir, name + ".db" + x));
        }

        public static void Create(string name, string collation)
        {
            lock (Lock)
            {
                if (Find(name) != null)
                    throw new TdsError(1801, $"Database '{name}' already exists. Choose a different database name.");
                Delete(name);
                dbs.Add(new DbInfo { Name = name, Id = dbs.Max(d => d.Id) + 1, Collation = collation });
                Save();
            }
            Open(name).Dispose();
        }

        public static void Drop(string name)
        {
            lock (Lock)
            {
                var d = Find(name) ?? throw new TdsError(3701, $"Cannot drop the database '{name}', because it does not exist or you do not have permission.");
                // master is the only system database here, so new databases start at id 2; SQL
                // Server also has tempdb, model and msdb with ids 2 to 4, and its user databases
                // start at 5.
                if (d.Id == 1)
                    throw new TdsError(3708, $"Cannot drop the database '{d.Name}' because it is a system database.");
                if (Sessions.Any(s => s.Db == d.Name))
                    throw new TdsError(3702, $"Cannot drop database \"{d.Name}\" because it is currently in use.");
                dbs.Remove(d);
                Save();
                Delete(d.Name);
            }
        }

        public static void SetCollation(string name, string collation)
        {
            lock (Lock)
            {
                Need(name).Collation = collation;
                Save();
            }
        }

        // SINGLE_USER WITH ROLLBACK IMMEDIATE: every other session on the database is cut off.
        public static void SingleUser(string name, Session keep)
        {
            // Other sessions are cut off but the mode does not stay set, so later logins can still
            // open the database, whereas SQL Server keeps it to one connection until MULTI_USER is
            // set.
            var d = Need(name);
            lock (Lock)
                foreach (var s in Sessions.Where(s => s != keep && s.Db == d.Name).ToList())
                {
                    Sessions.Remove(s);
                    s.Kill();
                }
        }

        public static void Backup(string name, string file)
        {
            // The file written is a SQLite copy of the database rather than SQL Server's backup
            // format, so RESTORE DATABASE in SQL Server could not read it.
            using (var src = Open(Need(name).Name))
            using (var dst = Open(Path.GetFullPath(file)))
                src.BackupDatabase(dst);
        }
    }
}
